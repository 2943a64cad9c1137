/*
 * Declares operations on JPK documents for a taxpayer: listing per-folder summaries and counts,
 * creating a document from form data, moving, deleting and reading documents by integer id.
 */
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using eDeklaracje.Entities;
using eDeklaracje.Common;
using Jpk.Forms;

namespace Jpk.Model
{
    public interface IJpkDocumentController
    {
        List<JpkDocumentSummary> GetJpkDocumentSummariesFromFolder(Folder folder, TaxPayer taxPayer);
        JpkDocument CreateJpkDocument(IJpkForm jpkDocumentData, TaxPayer taxPayer);

		/// <summary>
		/// Works from an already created document's id, signing with one certificate and using the
		/// second for key encryption, with the PIN and a progress reporter.
		/// </summary>
		void SignAndSend(int jpkDocumentId, X509Certificate2 certyficate, X509Certificate2 certyficateKeyEncryption, JpkDocumentType documentType, string pinCode, IProgressReporter reporter);
        void MoveToBin(int id);
        void RestoreFromBin(int id);
        void Delete(int id);
        void MoveToArchive(int id);
        void MoveToImported(int id);
        JpkDocument GetDeliveryNote(int id);
        JpkDocumentSummary GetJpkDocumentSummaryById(int id);
        JpkDocument GetJpkDocumentById(int id);
        Dictionary<Folder, int> GetJpkDocumentCountInFolders(TaxPayer taxPayer);
    }
}
