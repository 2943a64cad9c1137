using System.Security.Cryptography.X509Certificates;
using eDeklaracje.Entities;

namespace ePuap.Presentation.Module
{
    /// <summary>
    /// The send dialog: certificate, sender, reply address and recipient mailbox, read after
    /// ShowView returns true.
    /// </summary>
    public interface ISendPresenter
    {
        EPuapDocument[] EPuapDocuments { get; set; }
        X509Certificate2 Certificate { get; }
        string SenderID { get; }
        string ResponseAddress { get; }
        string DestinationAddress { get; }
        bool ShowView();
        void SearchForCertificate();
        void SetCertificateAsDefault();
        void ShowCertificateInfo();
        void ShowEPuapAddressBook();
        void ShowHelp();
        bool ValidateData();
        bool CheckIfNewEPuapMailboxAddressAndAdd();
    }
}
