using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using eDeklaracje.Common.Controls;

namespace eDeklaracje.Model
{
    /// <summary>
    /// Supplies the declaration signing certificate from the current user's personal store.
    /// </summary>
    public class DigitalSignatureProvider : IDigitalSignatureProvider
    {
        /// <summary>
        /// The certificate with the configured thumbprint, else the first one in the store.
        /// </summary>
        public X509Certificate2 GetDefaultCertificate()
        {
            X509Certificate2Collection certificates = CertificateStore.ReadUserCertificates();
            X509Certificate2 certificate = CertificateStore.FindByThumbprint(certificates, Configurator.Configurator.GetCurrentConfiguration().DefaultCertificateThumbprint);
            return certificate ?? (certificates.Count > 0 ? certificates[0] : null);
        }

        public X509Certificate2 FindCertificateViaUI(string title, string message, IWin32Window owner)
        {
            return CertificateStore.ChooseCertificate(title, message, owner);
        }
    }
}
