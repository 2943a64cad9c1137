/*
 * Preview window contract. Show is modeless and ShowDialog is modal, each available with or
 * without an owner window. Properties carry the PDF path, the edit flag, the no-license notice
 * text and whether it is shown, a comment and the declaration name. RefreshPdfPreview lets the
 * presenter ask for the preview to be refreshed.
 */
using System.Windows.Forms;
using eDeklaracje.Common;
using eDeklaracje.Presentation.SplashPres;

namespace eDeklaracje.Presentation.TaxDeclarationPreviewPres
{
    public interface ITaxDeclarationPreviewView : ISplashSupportView
    {
        void Show();
        void Show(IWin32Window parent);

        DialogResult ShowDialog();
        DialogResult ShowDialog(IWin32Window parent);

        void Close();

        string PdfFilePath { get; set; }
        bool EditEnabled { get; set; }
        bool ShowNoLicenseText { get; set; }
        string NoLicnseText { get; set; }
        string Comment { get; set; }
        string TaxDeclarationName { get; set; }
        
        DialogResult ShowMessage(string message, string title, MessageType type);
        void RefreshPdfPreview();
        void AttatchPresenter(ITaxDeclarationPreviewPresenter presenter);
    }
}
