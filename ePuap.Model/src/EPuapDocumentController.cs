/*
 * Manages stored ePUAP documents by creating them from tax declaration forms, sending them through
 * the gateway and moving them between folders. Each operation loads the document from the
 * repository by id, changes its fields and writes it back with UpdateEPuapDocument or
 * AddEPuapDocument, so the repository is the only shared state. Folder moves check the current
 * folder first and throw when it is not an allowed source. Bin records the prior folder in
 * PreviousFolder so that RestoreFromBin can undo MoveToBin.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using eDeklaracje.Entities;
using eDeklaracje.Common;
using ePuap.Gateway;
using eDeklaracje.TaxDeclarationFormContracts;
using eDeklaracje.DataAccess.Contracts;

namespace ePuap.Model
{
    public class EPuapDocumentController : IEpuapDocumentController    
    {
        private readonly IEPuapDocumentRepository repository;
        private readonly IEPuapDocumentGateway ePuapGateway;
        private readonly IExceptionLogger logger;
        private readonly IEPuapDocumentConstructor constructor;

        public EPuapDocumentController(IEPuapDocumentRepository repository, IEPuapDocumentConstructor constructor, IEPuapDocumentGateway ePuapGateway, IExceptionLogger logger)
        {
            if (repository == null) throw new ArgumentNullException("repository");
            if (constructor == null) throw new ArgumentNullException("constructor");
            if (logger == null) throw new ArgumentNullException("logger");
            if (ePuapGateway == null) throw new ArgumentNullException("ePuapGateway");
                
            this.repository = repository;
            this.constructor = constructor;
            this.logger = logger;
            this.ePuapGateway = ePuapGateway;
        }

        public EPuapDocument CreateDocument(ITaxDeclarationForm documentForm, string customName, TaxPayer taxPayer)
        {
            // The constructor sets the starting folder to Imported or OfflineImport; only the tax
            // payer link is added here before the document is saved.
            EPuapDocument ePuapDocument = constructor.ConstructEPuapDocument(documentForm, customName);
            ePuapDocument.TaxPayerID = taxPayer.Id;
            repository.AddEPuapDocument(ePuapDocument);
            return ePuapDocument;
        }

        public List<EPuapDocumentSummary> GetEPuapDocumentSummaryFromFolder(Folder folder, TaxPayer taxPayer)
        {
            return repository.GetEPuapDocumentsFromFolder(folder, taxPayer);
        }

        public void SignAndSend(int ePuapDocumentId, X509Certificate2 certyficate, string senderId, string responseAddress, string destinationAddress, IProgressReporter reporter)
        {            
            EPuapDocument document = repository.GetEPuapDocumentById(ePuapDocumentId);
            // The production gateway is always used here and validation-only mode is off, so every
            // call is a real send.
            bool useTestGateway = false;
            EPuapSendDocumentReceipt receipt = ePuapGateway.SendDocument(senderId, destinationAddress, responseAddress, false, document.CustomName, document.DocumentFile_AsXML, certyficate, useTestGateway, reporter);
            // The fields are filled only after SendDocument returns, so if the send throws,
            // nothing is written and the document stays in its original folder. The signer name is
            // the certificate's full subject distinguished name.
            document.CertyficateSerialNumber = certyficate.SerialNumber;
            document.SignerFullName = certyficate.SubjectName.Name;
            document.SendDate = DateTime.Now;
            document.SenderId = senderId;
            document.ResponseAddress = responseAddress;
            document.DestinationAddress = destinationAddress;
            // The receipt's status code and message, UPP identifier and document identifier are
            // copied as returned, and then the document is filed under Sent.
            document.StatusNumber = receipt.StatusKod;
            document.StatusDescription = receipt.StatusKomunikat;
            document.UppReferenceNumber = receipt.IdentyfikatorUPP;
            document.ReferenceNumber = receipt.IdentyfikatorDokumentu;
            document.Folder = Folder.Sent;
            repository.UpdateEPuapDocument(document);
        }

        public void MoveToBin(int id)
        {
            EPuapDocument document = repository.GetEPuapDocumentById(id);
            // Recording the source folder is what lets RestoreFromBin put the document back;
            // moving a document that is already in Bin records Bin as its previous folder.
            document.PreviousFolder = document.Folder;
            document.Folder = Folder.Bin;
            repository.UpdateEPuapDocument(document);
        }

        public void RestoreFromBin(int id)
        {
            EPuapDocument document = repository.GetEPuapDocumentById(id);
            // A document with no recorded previous folder cannot be restored and raises
            // ApplicationException. After a restore PreviousFolder is cleared, so a later restore
            // needs a new MoveToBin first.
            if (!document.PreviousFolder.HasValue)
                throw new ApplicationException("Podany dokument nie zawiera informacji o folderze, do którego go przywrócić. Prawdopodobnie został przeniesiony do kosza w starszej wersji programu. Przywrócenie z kosza niemożliwe.");
            document.Folder = document.PreviousFolder.Value;
            document.PreviousFolder = default(Folder?);
            repository.UpdateEPuapDocument(document);
        }

        public void Delete(int id)
        {
            EPuapDocument document = repository.GetEPuapDocumentById(id);
            // Deletion is allowed only from Bin, so a document must pass through MoveToBin first.
            if (document.Folder != Folder.Bin) throw new Exception("Invalid folder, only documents from bin folder can be deleted");
            repository.DeleteEPuapDocument(id);
        }

        public void MoveToArchive(int id)
        {
            EPuapDocument document = repository.GetEPuapDocumentById(id);
            if (document.Folder != Folder.Confirmed && document.Folder != Folder.Sent) throw new Exception("Invalid folder, only documents from confirmed or sent folder can be moved to archive");
            document.Folder = Folder.Archive;
            repository.UpdateEPuapDocument(document);
        }

        public void MoveToImported(int id)
        {
            EPuapDocument document = repository.GetEPuapDocumentById(id);
            // Returning an Error document to Imported clears its confirmation date, reference
            // number and send date so it can be sent again; the other send results, such as status
            // and UPP number, are left unchanged.
            if (document.Folder != Folder.Error) throw new Exception("Invalid folder, only documents from error folder can be moved to imported");
            document.Folder = Folder.Imported;
            document.ConfirmDate = default(DateTime?);
            document.ReferenceNumber = null;
            document.SendDate = default(DateTime?);
            repository.UpdateEPuapDocument(document);
        }

        public void CopyToImported(int id)
        {
            EPuapDocument document = repository.GetEPuapDocumentById(id);
            // All send, signing and confirmation fields are reset, while the document file is
            // kept. The name gets a suffix, so "Return" becomes "Return - kopia". The loaded
            // entity itself is passed to AddEPuapDocument rather than UpdateEPuapDocument.
            document.Folder = Folder.Imported;
            document.CustomName = document.CustomName + " - kopia";            
            document.DestinationAddress = null;
            document.DestinationName = null;
            document.PreviousFolder = default(Folder?);
            document.SenderId = null;
            document.SentDocumentXmlFile = null;
            document.UppReferenceNumber = null;
            document.ResponseAddress = null;
            document.CertyficateSerialNumber = null;
            document.ImportDate = DateTime.Now;
            document.ConfirmDate = default(DateTime?);
            document.ReferenceNumber = null;
            document.SendDate = default(DateTime?);
            document.SignerFullName = null;
            document.StatusDescription = null;
            document.StatusNumber = 0;
            repository.AddEPuapDocument(document);
        }

        public EPuapDocumentSummary GetEPuapDocumentSummaryById(int id)
        {
            return repository.GetEPuapDocumentById(id);            
        }
        public EPuapDocument GetEPuapDocumentById(int id)
        {
            return repository.GetEPuapDocumentById(id);
        }

        public Dictionary<Folder, int> GetEPuapDocumentCountInFolders(TaxPayer taxPayer)
        {
            return repository.GetEPuapDocumentCountInFolders(taxPayer);
        }
    }   
}
