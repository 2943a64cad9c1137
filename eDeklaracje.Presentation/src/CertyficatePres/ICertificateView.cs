/*
 * Certificate selection dialog. Deriving from IWin32Window lets it be passed as the owner window
 * of message boxes and child dialogs. The presenter sets Certificate, reads PINCode from it and
 * reports problems through ShowMessage.
 */
using System.Windows.Forms;
using System.Security.Cryptography.X509Certificates;
using eDeklaracje.Common;

namespace eDeklaracje.Presentation.CertyficatePres
{
    public interface ICertificateView : IWin32Window
    {
        X509Certificate2 Certificate { get; set; }
        string PINCode { get; }
        void AttachPresenter(ICertyficatePrsenter certificatePresenter);
        DialogResult ShowMessage(string message, string title, MessageType type);
        DialogResult ShowDialog();
    }
}
