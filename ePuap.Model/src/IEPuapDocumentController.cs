/*
 * Contract for the folder-based document workflow: creating documents, signing and sending them,
 * moving them among folders such as Imported, Sent, Archive, Bin and Error, and reading summaries
 * and per-folder counts for a tax payer.
 */
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using eDeklaracje.Entities;
using eDeklaracje.Common;
using ePuap.Gateway;
using eDeklaracje.TaxDeclarationFormContracts;

namespace ePuap.Model
{
    public interface IEpuapDocumentController
    {
        List<EPuapDocumentSummary> GetEPuapDocumentSummaryFromFolder(Folder folder, TaxPayer taxPayer);
        EPuapDocument CreateDocument(ITaxDeclarationForm documentForm, string customName, TaxPayer taxPayer);
        /// <summary>
        /// The certificate is used to sign the send, and its serial number and signer name are
        /// stored afterwards.
        /// </summary>
        void SignAndSend(int ePuapDocumentId, X509Certificate2 certyficate, string senderId, string responseAddress, string destinationAddress, IProgressReporter reporter);
        void MoveToBin(int id);
        void RestoreFromBin(int id);
        void Delete(int id);
        void MoveToArchive(int id);
        void MoveToImported(int id);
        void CopyToImported(int id);                
        EPuapDocumentSummary GetEPuapDocumentSummaryById(int id);
        EPuapDocument GetEPuapDocumentById(int id);
        Dictionary<Folder, int> GetEPuapDocumentCountInFolders(TaxPayer taxPayer);
    }
}
