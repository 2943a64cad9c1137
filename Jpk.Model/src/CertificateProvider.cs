using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using eDeklaracje.Common.Controls;
using eDeklaracje.Configurator;

namespace Jpk.Model
{
    /// <summary>
    /// Supplies the audit file certificates from the current user's personal store.
    /// </summary>
    public class CertificateProvider : ICertificateProvider
    {
        /// <summary>
        /// The certificate with the configured thumbprint, else the first one in the store.
        /// </summary>
        public X509Certificate2 GetDefaultCertificate()
        {
            X509Certificate2Collection certificates = CertificateStore.ReadUserCertificates();
            X509Certificate2 certificate = CertificateStore.FindByThumbprint(certificates, Configurator.GetCurrentConfiguration().JpkDefaultCertificateThumbprint);
            return certificate ?? (certificates.Count > 0 ? certificates[0] : null);
        }

        /// <summary>
        /// Only the configured certificate: any other one would encrypt for the wrong recipient.
        /// </summary>
        public X509Certificate2 GetDefaultCertificateKeyEncryption()
        {
            return CertificateStore.FindByThumbprint(CertificateStore.ReadUserCertificates(), Configurator.GetCurrentConfiguration().JpkDefaultCertificateKeyEncryptionThumbprint);
        }

        public X509Certificate2 FindCertificateViaUI(string title, string message, IWin32Window owner)
        {
            return CertificateStore.ChooseCertificate(title, message, owner);
        }

        /// <summary>
        /// Adds the certificate (e.g. the ministry's key encryption one) to CurrentUser\My.
        /// </summary>
        public void InstallCertificateInUserMyStore(X509Certificate2 certificate)
        {
            var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadWrite);
            try
            {
                store.Add(certificate);
            }
            finally
            {
                store.Close();
            }
        }
    }
}
