/*
 * Abstracts finding a signing certificate, chosen either by the user through a dialog or by
 * default.
 */
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;

namespace ePuap.Model
{
    public interface ICertificateProvider
    {
        X509Certificate2 FindCertificateViaUI(string windowTitle, string message, IWin32Window parentWindow);
        X509Certificate2 GetDefaultCertificate();
    }
}
