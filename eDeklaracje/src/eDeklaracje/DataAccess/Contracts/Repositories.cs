/*
 * Declares the storage operations the program calls, one interface per kind of stored item, all
 * identified by int ids. The document repositories for tax declarations, JPK files, financial
 * statements and ePUAP documents share one shape: add, get, update and delete by id, a count per
 * taxpayer, summaries for one folder and taxpayer, and counts per folder. The taxpayer list
 * presenter uses ITaxPayerRepository and ISigningAuthorizedPeopleRepository.
 */
using System.Collections.Generic;
using eDeklaracje.Entities;

namespace eDeklaracje.DataAccess.Contracts
{
    /// <summary>
    /// Stores ePUAP documents.
    /// </summary>
    public interface IEPuapDocumentRepository
    {
        void AddEPuapDocument(EPuapDocument ePuapDocument);
        EPuapDocument GetEPuapDocumentById(int id);
        void UpdateEPuapDocument(EPuapDocument ePuapDocument);
        void DeleteEPuapDocument(int id);
        /// <summary>
        /// Takes the taxpayer's id, while the folder queries below take the TaxPayer object.
        /// </summary>
        int GetEPuapDocumentCountForTaxPayer(int taxPayerId);
        List<EPuapDocumentSummary> GetEPuapDocumentsFromFolder(Folder folder, TaxPayer taxPayer);
        Dictionary<Folder, int> GetEPuapDocumentCountInFolders(TaxPayer taxPayer);
    }

    /// <summary>
    /// Stores ePUAP mailboxes.
    /// </summary>
    public interface IEPuapMailboxRepository
    {
        void AddEPuapMailbox(EPuapMailbox ePuapMailbox);
        void UpdateEPuapMailbox(EPuapMailbox ePuapMailbox);
        void DeleteEPuapMailbox(int id);
        List<EPuapMailbox> GetAllEPuapMailbox();
        EPuapMailbox GetEPuapMailboxById(int id);
        /// <summary>
        /// Looks a mailbox up by its address string instead of its id.
        /// </summary>
        EPuapMailbox GetEPuapMailboxByAddress(string address);
    }

    /// <summary>
    /// Stores financial statements and their signatures.
    /// </summary>
    public interface IFinancialStatementRepository
    {
        void AddFinancialStatement(FinancialStatement statement);
        FinancialStatement GetFinancialStatementById(int id);
        /// <summary>
        /// Returns for one statement the same summary type that the folder listing returns.
        /// </summary>
        FinancialStatementSummary GetFinancialStatementSummaryById(int id);
        void UpdateFinancialStatement(FinancialStatement statement);
        void DeleteFinancialStatement(int id);
        int GetFinancialStatementCountForTaxPayer(int taxPayerId);
        List<FinancialStatementSummary> GetFinancialStatementsFromFolder(Folder folder, TaxPayer taxPayer);
        Dictionary<Folder, int> GetFinancialStatementCountInFolders(TaxPayer taxPayer);
        List<FinancialStatementSignature> GetFinancialStatementSignatures(int financialStatementId);
        /// <summary>
        /// Adding a signature takes its statement; of the two delete overloads, one takes the
        /// statement and the other needs only the signature id.
        /// </summary>
        void AddFinancialStatementSignature(FinancialStatement statement, FinancialStatementSignature signature);
        void UpdateFinancialStatementSignature(FinancialStatementSignature signature);
        void DeleteFinancialStatementSignature(FinancialStatement statement, int signatureId);
        void DeleteFinancialStatementSignature(int signatureId);
    }

    /// <summary>
    /// Stores JPK audit files.
    /// </summary>
    public interface IJpkDocumentRepository
    {
        void AddJpkDocument(JpkDocument jpkDocument);
        JpkDocument GetJpkDocumentById(int id);
        JpkDocumentSummary GetJpkDocumentSummaryById(int id);
        void UpdateJpkDocument(JpkDocument jpkDocument);
        void DeleteJpkDocument(int id);
        int GetJpkDocumentCountForTaxPayer(int taxPayerId);
        List<JpkDocumentSummary> GetJpkDocumentsFromFolder(Folder folder, TaxPayer taxPayer);
        Dictionary<Folder, int> GetJpkDocumentCountInFolders(TaxPayer taxPayer);
    }

    /// <summary>
    /// Stores people authorised to sign a taxpayer's documents.
    /// </summary>
    public interface ISigningAuthorizedPeopleRepository
    {
        void Add(SigningAuthorizedPerson person);
        void Edit(SigningAuthorizedPerson person);
        /// <summary>
        /// The selection is kept per taxpayer: GetSelected reads back what was set for that
        /// taxpayer id, and the taxpayer presenter stores its result as the current signer.
        /// </summary>
        void SetSelected(int taxPayerId, SigningAuthorizedPerson person);
        SigningAuthorizedPerson GetSelected(int taxPayerId);
        SigningAuthorizedPerson GetSigningAuthorizedPersonById(int id);
        void Delete(int id);
        List<SigningAuthorizedPerson> GetAll(int taxPayerId);
    }

    /// <summary>
    /// Stores a taxpayer's default field values per form type and version.
    /// </summary>
    public interface ITaxDeclarationFormDefaultsRepository
    {
        /// <summary>
        /// Defaults are keyed by taxpayer, form type name and form type version, so each version
        /// keeps its own set.
        /// </summary>
        void SetDefaultValues(int taxPayerId, string taxDeclarationType, int taxDeclarationTypeVersion, IEnumerable<TaxDeclarationFormField> defaultFields);
        List<TaxDeclarationFormField> GetDefaultValues(int taxPayerId, string taxDeclarationType, int taxDeclarationTypeVersion);
        /// <summary>
        /// Removes the taxpayer's defaults for every form type and version at once.
        /// </summary>
        void DeleteAllDefaultValues(int taxPayerId);
    }

    /// <summary>
    /// Stores tax declarations.
    /// </summary>
    public interface ITaxDeclarationRepository
    {
        void AddTaxDeclaration(TaxDeclaration taxDeclaration);
        TaxDeclaration GetTaxDeclarationById(int id);
        void UpdateTaxDeclaration(TaxDeclaration taxDeclaration);
        void DeleteTaxDeclaration(int id);
        int GetTaxDeclarationCountForTaxPayer(int taxPayerId);
        List<TaxDeclarationSummary> GetTaxDeclarationsFromFolder(Folder folder, TaxPayer taxPayer);
        Dictionary<Folder, int> GetTaxDeclarationCountInFolders(TaxPayer taxPayer);
    }

    /// <summary>
    /// Stores taxpayers.
    /// </summary>
    public interface ITaxPayerRepository
    {
        void Add(TaxPayer taxPayer);
        /// <summary>
        /// Edit and Update both take a whole taxpayer; the taxpayer list presenter saves its
        /// dialog's result with Edit.
        /// </summary>
        void Edit(TaxPayer taxPayer);
        TaxPayer GetTaxPayerById(int id);
        /// <summary>
        /// Returns an array because one name can match more than one taxpayer.
        /// </summary>
        TaxPayer[] GetTaxPayerByName(string name);
        void Update(TaxPayer taxPayer);
        /// <summary>
        /// The taxpayer list presenter treats an ArgumentException from here as a refusal and shows
        /// a warning rather than an error.
        /// </summary>
        void Delete(int id);
        List<TaxPayer> GetAll();
        int GetTaxPayerCount();
    }
}
