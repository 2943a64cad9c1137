using System;
using System.Collections.Generic;
using eDeklaracje.DataAccess.Contracts;
using eDeklaracje.Entities;
using eDeklaracje.TaxDeclarationFormContracts;

namespace eDeklaracje.Model
{
    /// <summary>
    /// The taxpayers' declarations: listed by folder and moved between folders. Each move throws
    /// (with a message for the user) when the declaration is in a folder the move does not allow.
    /// </summary>
    public interface ITaxDeclarationController
    {
        List<TaxDeclarationSummary> GetTaxDeclarationSummariesFromFolder(Folder folder, TaxPayer taxPayer);
        Dictionary<Folder, int> GetTaxDeclarationCountInFolders(TaxPayer taxPayer);
        TaxDeclaration GetTaxDeclarationById(int id);
        /// <summary>
        /// Stores the form as a new declaration of the taxpayer in Imported.
        /// </summary>
        TaxDeclaration CreateTaxDeclaration(ITaxDeclarationForm form, string customName, TaxPayer taxPayer);
        void MoveToBin(int id);
        void RestoreFromBin(int id);
        /// <summary>
        /// Only allowed for declarations in the bin.
        /// </summary>
        void Delete(int id);
        void MoveToArchive(int id);
        void MoveToDrafts(int id);
        void MoveFromDrafts(int id);
        /// <summary>
        /// A signed declaration goes back to Imported without its signature.
        /// </summary>
        void RevokeSignature(int id);
        /// <summary>
        /// A declaration the ministry rejected goes back to Imported, to be signed and sent again.
        /// </summary>
        void MoveToImported(int id);
        /// <summary>
        /// Adds an unsigned copy to Imported; the declaration itself stays as it is.
        /// </summary>
        void CopyToImported(int id);
    }

    public class TaxDeclarationController : ITaxDeclarationController
    {
        /// <summary>
        /// The folders a declaration is stored in, the bin left out.
        /// </summary>
        private static readonly Folder[] NotInBin = { Folder.Archive, Folder.Confirmed, Folder.Error, Folder.Imported, Folder.Sent, Folder.Signed, Folder.Temporary };

        private readonly ITaxDeclarationRepository repository;
        private readonly ITaxDeclarationConstructor constructor;

        public TaxDeclarationController(ITaxDeclarationRepository repository, ITaxDeclarationConstructor constructor)
        {
            if (repository == null)
                throw new ArgumentNullException("repository");
            if (constructor == null)
                throw new ArgumentNullException("constructor");
            this.repository = repository;
            this.constructor = constructor;
        }

        public List<TaxDeclarationSummary> GetTaxDeclarationSummariesFromFolder(Folder folder, TaxPayer taxPayer)
        {
            return repository.GetTaxDeclarationsFromFolder(folder, taxPayer);
        }

        public Dictionary<Folder, int> GetTaxDeclarationCountInFolders(TaxPayer taxPayer)
        {
            return repository.GetTaxDeclarationCountInFolders(taxPayer);
        }

        public TaxDeclaration GetTaxDeclarationById(int id)
        {
            return repository.GetTaxDeclarationById(id);
        }

        public TaxDeclaration CreateTaxDeclaration(ITaxDeclarationForm form, string customName, TaxPayer taxPayer)
        {
            TaxDeclaration declaration = constructor.ConstructTaxDeclaration(form, customName);
            declaration.TaxPayerID = taxPayer.Id;
            repository.AddTaxDeclaration(declaration);
            return declaration;
        }

        public void MoveToBin(int id)
        {
            Move(id, Folder.Bin, "Deklaracja jest już w koszu.", NotInBin);
        }

        public void RestoreFromBin(int id)
        {
            TaxDeclaration declaration = Get(id, "Przywrócić można tylko deklarację z kosza.", Folder.Bin);
            declaration.Folder = declaration.PreviousFolder ?? Folder.Imported;
            repository.UpdateTaxDeclaration(declaration);
        }

        public void Delete(int id)
        {
            Get(id, "Usunąć można tylko deklarację z kosza.", Folder.Bin);
            repository.DeleteTaxDeclaration(id);
        }

        /// <summary>
        /// Declarations that are not being signed or sent: imported (e.g. filed on paper),
        /// confirmed or rejected ones.
        /// </summary>
        public void MoveToArchive(int id)
        {
            Move(id, Folder.Archive, "Do archiwum można przenieść tylko deklarację wprowadzoną, potwierdzoną lub błędną.", Folder.Imported, Folder.Confirmed, Folder.Error);
        }

        public void MoveToDrafts(int id)
        {
            Move(id, Folder.Temporary, "Do roboczych można przenieść tylko deklarację wprowadzoną.", Folder.Imported);
        }

        public void MoveFromDrafts(int id)
        {
            Move(id, Folder.Imported, "Do wprowadzonych można przenieść tylko deklarację roboczą.", Folder.Temporary);
        }

        public void RevokeSignature(int id)
        {
            TaxDeclaration declaration = Get(id, "Wycofać można tylko podpis podpisanej deklaracji.", Folder.Signed);
            ClearSignature(declaration);
            repository.UpdateTaxDeclaration(declaration);
        }

        public void MoveToImported(int id)
        {
            TaxDeclaration declaration = Get(id, "Do wprowadzonych można przywrócić tylko błędną deklarację.", Folder.Error);
            ClearSignature(declaration);
            repository.UpdateTaxDeclaration(declaration);
        }

        public void CopyToImported(int id)
        {
            TaxDeclaration declaration = Get(id, "Nie można skopiować deklaracji z kosza.", NotInBin);
            ClearSignature(declaration);
            declaration.CustomName += " - kopia";
            declaration.ImportDate = DateTime.Now;
            repository.AddTaxDeclaration(declaration);
        }

        /// <summary>
        /// The declaration with the given id; throws with the message when it is in none of the
        /// folders.
        /// </summary>
        private TaxDeclaration Get(int id, string message, params Folder[] folders)
        {
            TaxDeclaration declaration = repository.GetTaxDeclarationById(id);
            if (Array.IndexOf(folders, declaration.Folder) < 0)
                throw new ApplicationException(message);
            return declaration;
        }

        /// <summary>
        /// Moves the declaration from one of the folders to the target, remembering where it was
        /// (RestoreFromBin returns it there).
        /// </summary>
        private void Move(int id, Folder target, string message, params Folder[] folders)
        {
            TaxDeclaration declaration = Get(id, message, folders);
            declaration.PreviousFolder = declaration.Folder;
            declaration.Folder = target;
            repository.UpdateTaxDeclaration(declaration);
        }

        /// <summary>
        /// Back in Imported as a declaration never signed or sent.
        /// </summary>
        private static void ClearSignature(TaxDeclaration declaration)
        {
            declaration.Folder = Folder.Imported;
            declaration.PreviousFolder = null;
            declaration.SignTaxDeclaration = null;
            declaration.SignDate = null;
            declaration.SignerFullName = null;
            declaration.CertyficateSerialNumber = null;
            declaration.SendDate = null;
            declaration.ConfirmDate = null;
            declaration.ReferenceNumber = null;
            declaration.StatusNumber = 0;
            declaration.StatusDescription = null;
            declaration.DeliveryNote = null;
        }
    }
}
