/*
 * Presenter contract for choosing a certificate. ShowView and ValidateCertificate each return a
 * bool outcome, and Certificate and PINCode expose the result read-only to callers.
 */
using System.Security.Cryptography.X509Certificates;

namespace eDeklaracje.Presentation.CertyficatePres
{
    public interface ICertyficatePrsenter
    {
        X509Certificate2 Certificate { get; }
        string PINCode { get; }
        bool ShowView();
        void SearchForCertificate();
        void SetCertificateAsDefault();
        void ShowHelp();

        bool ValidateCertificate();
    }
}
