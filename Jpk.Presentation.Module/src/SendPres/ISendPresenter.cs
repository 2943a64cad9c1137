/*
 * Presenter contract for sending one or more JpkDocuments. It exposes the signing certificate,
 * key-encryption certificate, document type and PIN code as read-only values. ValidateData and the
 * search and set-as-default methods act on those values.
 */
using eDeklaracje.Entities;
using System.Security.Cryptography.X509Certificates;

namespace Jpk.Presentation.Module.SendPres
{
    public interface ISendPresenter
    {
        JpkDocument[] JpkDocuments { get; set; }

        X509Certificate2 Certificate { get; }

        X509Certificate2 CertificateKeyEncryption { get; }

        JpkDocumentType JpkDocumentType { get; }
        string PINCode { get; }

        bool ShowView();

        void SearchForCertificate();
        void SearchForCertificateKeyEncryption();

        void SetCertificateAsDefault();
        void SetCertificateKeyEncryptionAsDefault();

        void ShowEncryptionKeyInfo();
        void ShowQualifiedSignarureInfo();
        void ShowHelp();

        bool ValidateData();
    }
}
