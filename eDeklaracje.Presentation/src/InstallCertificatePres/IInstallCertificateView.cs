/*
 * Installation dialog. FindCertificate returns an X509Certificate2 that the presenter can keep in
 * Certificate. Outcomes are reported with ShowMessage, and Close lets presenter code end the
 * dialog.
 */
using System.Windows.Forms;
using System.Security.Cryptography.X509Certificates;
using eDeklaracje.Common;

namespace eDeklaracje.Presentation.InstallCertificatePres
{
    public interface IInstallCertificateView
    {
        X509Certificate2 Certificate { get; set; }
        void AttachPresenter(IInstallCertificatePresenter presenter);
        DialogResult ShowMessage(string message, string title, MessageType type);
        DialogResult ShowDialog();
        void Close();
        X509Certificate2 FindCertificate();

    }
}
