/*
 * View contract with separate XML text for the document, signature and UPO, a slot for a graphical
 * form preview control, and both modeless and modal display over a parent window.
 */
using eDeklaracje.Common;
using System;
using System.Windows.Forms;

namespace Jpk.Presentation.Module.XmlPreviewPres
{
    /// <summary>
    /// Derives from IDisposable, so the code holding a view must dispose it when finished.
    /// </summary>
    public interface IXmlPreviewView : IDisposable
    {
        bool IsXmlTestJpkDocumentTooLargeToDisplay { get; set; }

        string XmlTextJpkDocument { get; set; }
        string XmlTextSignature { get; set; }
        string XmlTextUPO { get; set; }

        string NoLicnseText { get; set; }
        bool ShowNoLicenseText { get; set; }
        
        void AttachPresenter(IXmlPreviewPresenter presenter);
        void HideJpkFormGraphicalPreview();
        void SetJpkFormGraphicalPreviewControl(Control control);
        DialogResult ShowMessage(string message, string title, MessageType type);

        string GetVisibleXmlText();
        string ShowSaveDocumentAs(string documentName);
        void Activate();
        event EventHandler VisibleChanged;

        void Show(IWin32Window parent);
        DialogResult ShowDialog(IWin32Window parent);
    }
}
