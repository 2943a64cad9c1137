using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;

namespace Jpk.Model
{
    /// <summary>
    /// Source of the certificates that sign audit files and encrypt their key.
    /// </summary>
    public interface ICertificateProvider
    {
        /// <summary>
        /// The configured signing certificate; null when the store is empty.
        /// </summary>
        X509Certificate2 GetDefaultCertificate();

        /// <summary>
        /// The configured key encryption certificate; null when it is not in the store.
        /// </summary>
        X509Certificate2 GetDefaultCertificateKeyEncryption();

        /// <summary>
        /// Lets the user pick a certificate; null when nothing is chosen.
        /// </summary>
        X509Certificate2 FindCertificateViaUI(string title, string message, IWin32Window owner);

        void InstallCertificateInUserMyStore(X509Certificate2 certificate);
    }
}
