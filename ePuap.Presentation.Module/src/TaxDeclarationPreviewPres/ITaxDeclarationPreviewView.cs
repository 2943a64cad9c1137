/*
 * View contract for the PDF preview window, which can be shown modeless or as a modal dialog,
 * optionally over a parent window. It carries the PDF path, an edit switch, a comment and the
 * declaration name.
 */
using System.Windows.Forms;
using eDeklaracje.Common;
using eDeklaracje.Common.SplashPres;

namespace ePuap.Presentation.Module.TaxDeclarationPreviewPres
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
        string Comment { get; set; }
        string TaxDeclarationName { get; set; }
        /// <summary>
        /// Returns the button the user pressed, so the caller can branch on the answer to a
        /// question-type message.
        /// </summary>
        DialogResult ShowMessage(string message, string title, MessageType type);
        void RefreshPdfPreview();
        void AttatchPresenter(ITaxDeclarationPreviewPresenter presenter);

    }
}
