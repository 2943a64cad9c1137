using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;

namespace eDeklaracje.Model
{
    /// <summary>
    /// Source of the certificate that signs tax declarations.
    /// </summary>
    public interface IDigitalSignatureProvider
    {
        /// <summary>
        /// The configured default certificate; null when the store is empty.
        /// </summary>
        X509Certificate2 GetDefaultCertificate();

        /// <summary>
        /// Lets the user pick a certificate; null when nothing is chosen.
        /// </summary>
        X509Certificate2 FindCertificateViaUI(string title, string message, IWin32Window owner);
    }
}
