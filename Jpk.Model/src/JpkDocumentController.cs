using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using eDeklaracje.Common;
using eDeklaracje.DataAccess.Contracts;
using eDeklaracje.Entities;
using Jpk.Forms;
using Jpk.Gateway;
using Jpk.Gateway.Internals;
using IProgressReporter = eDeklaracje.Common.IProgressReporter;

namespace Jpk.Model
{
    /// <summary>
    /// The JPK documents of the taxpayers: stored on import, listed by folder, moved between
    /// folders, signed and sent to the ministry's gateway, which answers with their status and
    /// receipt (UPO).
    /// </summary>
    public class JpkDocumentController : IJpkDocumentController
    {
        private readonly IJpkDocumentRepository repository;
        private readonly IJpkDocumentGateway gateway;

        /// <param name="gateway">The ministry's gateway; by default a JpkDocumentGateway.</param>
        public JpkDocumentController(IJpkDocumentRepository repository, IJpkDocumentGateway gateway = null)
        {
            if (repository == null)
                throw new ArgumentNullException("repository");
            this.repository = repository;
            this.gateway = gateway ?? new JpkDocumentGateway();
        }

        public List<JpkDocumentSummary> GetJpkDocumentSummariesFromFolder(Folder folder, TaxPayer taxPayer)
        {
            return repository.GetJpkDocumentsFromFolder(folder, taxPayer);
        }

        /// <summary>
        /// Stores the file in Imported; a file with validation errors is stored too, marked invalid.
        /// </summary>
        public JpkDocument CreateJpkDocument(IJpkForm jpkDocumentData, TaxPayer taxPayer)
        {
            var document = new JpkDocument
            {
                TaxPayerID = taxPayer.Id,
                NIP = jpkDocumentData.NIP,
                CustomName = jpkDocumentData.Name,
                JpkFile = jpkDocumentData.Document,
                JpkFileCharCount = jpkDocumentData.Document.OuterXml.Length,
                JpkFormCode = jpkDocumentData.FormSystemCode,
                ImportDate = DateTime.Now,
                Folder = Folder.Imported,
                IsXmlValid = jpkDocumentData.Validate().Length == 0,
            };
            repository.AddJpkDocument(document);
            return document;
        }

        /// <summary>
        /// Sends the document (always to the production gateway, as ePUAP does) and moves it to Sent
        /// with what the send used. A failure after the session was opened moves it to Error with
        /// the session's reference number; the failure is passed on either way.
        /// </summary>
        public void SignAndSend(int jpkDocumentId, X509Certificate2 certyficate, X509Certificate2 certyficateKeyEncryption, JpkDocumentType documentType, string pinCode, IProgressReporter reporter)
        {
            JpkDocument document = repository.GetJpkDocumentById(jpkDocumentId);
            JPKSendFileReceipt receipt;
            try
            {
                receipt = gateway.SignAndSend(document.CustomName, document.JpkFile, documentType, certyficateKeyEncryption, certyficate, pinCode, false, reporter);
            }
            catch (JPKServiceException ex)
            {
                document.ReferenceNumber = ex.ReferenceNumber;
                document.StatusDescription = ex.Message;
                document.Folder = Folder.Error;
                repository.UpdateJpkDocument(document);
                throw;
            }
            document.ReferenceNumber = receipt.ReferenceNumber;
            document.SignedInitUploadFile = receipt.SignedInitUpload;
            document.EncryptionKeyUsed = receipt.EncryptionKey;
            document.FileChunkSizeUsed = gateway.LastMaxFileChunkSizeUsed;
            document.SignDate = receipt.SendDate;
            document.SendDate = receipt.SendDate;
            document.CertyficateSerialNumber = certyficate.SerialNumber;
            document.SignerFullName = certyficate.SubjectName.Name;
            document.JpkDocumentType = documentType;
            document.Folder = Folder.Sent;
            repository.UpdateJpkDocument(document);
        }

        /// <summary>
        /// Asks the gateway for the sent document's status: with a receipt (UPO) the document is
        /// Confirmed, with a code of 400 or more (rejected) it goes to Error, otherwise it stays
        /// where it is with ConfirmDate empty (not processed yet).
        /// </summary>
        public JpkDocument GetDeliveryNote(int id)
        {
            JpkDocument document = repository.GetJpkDocumentById(id);
            if (string.IsNullOrEmpty(document.ReferenceNumber))
                throw new ApplicationException("Plik kontrolny \"" + document.CustomName + "\" nie został wysłany.");
            JPKStatus status = gateway.CheckStatus(document.ReferenceNumber, false);
            document.StatusNumber = status.Code;
            document.StatusDescription = status.Description;
            if (!string.IsNullOrEmpty(status.Upo))
            {
                var deliveryNote = new XmlDocument();
                deliveryNote.LoadXml(status.Upo);
                document.DeliveryNote = deliveryNote;
                document.ConfirmDate = DateTime.Now;
                document.Folder = Folder.Confirmed;
            }
            else if (status.Code >= 400)
            {
                document.Folder = Folder.Error;
            }
            repository.UpdateJpkDocument(document);
            return document;
        }

        public void MoveToBin(int id)
        {
            JpkDocument document = repository.GetJpkDocumentById(id);
            // Remembered so that RestoreFromBin returns the document where it came from.
            document.PreviousFolder = document.Folder;
            document.Folder = Folder.Bin;
            repository.UpdateJpkDocument(document);
        }

        public void RestoreFromBin(int id)
        {
            JpkDocument document = repository.GetJpkDocumentById(id);
            if (document.Folder != Folder.Bin)
                throw new ApplicationException("Przywrócić można tylko plik kontrolny z kosza.");
            document.Folder = document.PreviousFolder ?? Folder.Imported;
            document.PreviousFolder = null;
            repository.UpdateJpkDocument(document);
        }

        /// <summary>
        /// Only documents in the bin are deleted, so deleting always takes two steps.
        /// </summary>
        public void Delete(int id)
        {
            JpkDocument document = repository.GetJpkDocumentById(id);
            if (document.Folder != Folder.Bin)
                throw new ApplicationException("Usunąć można tylko plik kontrolny z kosza.");
            repository.DeleteJpkDocument(id);
        }

        public void MoveToArchive(int id)
        {
            JpkDocument document = repository.GetJpkDocumentById(id);
            if (document.Folder != Folder.Confirmed)
                throw new ApplicationException("Do archiwum można przenieść tylko potwierdzony plik kontrolny.");
            document.Folder = Folder.Archive;
            repository.UpdateJpkDocument(document);
        }

        /// <summary>
        /// A document the gateway rejected goes back to Imported to be sent again; what the failed
        /// send left is cleared.
        /// </summary>
        public void MoveToImported(int id)
        {
            JpkDocument document = repository.GetJpkDocumentById(id);
            if (document.Folder != Folder.Error)
                throw new ApplicationException("Do wprowadzonych można przenieść tylko błędny plik kontrolny.");
            document.Folder = Folder.Imported;
            document.ReferenceNumber = null;
            document.SignDate = null;
            document.SendDate = null;
            document.ConfirmDate = null;
            document.StatusNumber = null;
            document.StatusDescription = null;
            repository.UpdateJpkDocument(document);
        }

        public JpkDocumentSummary GetJpkDocumentSummaryById(int id)
        {
            return repository.GetJpkDocumentSummaryById(id);
        }

        public JpkDocument GetJpkDocumentById(int id)
        {
            return repository.GetJpkDocumentById(id);
        }

        public Dictionary<Folder, int> GetJpkDocumentCountInFolders(TaxPayer taxPayer)
        {
            return repository.GetJpkDocumentCountInFolders(taxPayer);
        }
    }
}
