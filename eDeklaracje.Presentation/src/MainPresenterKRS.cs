/*
 * Connects the KRS view to the financial statement repository for the current taxpayer. Every user
 * action reads the view's selection, changes one or more statements through the repository, and
 * then calls UpdateFinancialStatements to reload the list, the folder counts and the details. The
 * view's selected ids are the shared state: single-statement actions use the last id, while folder
 * moves and deletes use every id. Signing keeps a separate signed document that grows by one
 * signature element per signer, and removing a signature shrinks it again. Errors go to the error
 * presenter, and most actions still reload afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using eDeklaracje.Common;
using eDeklaracje.DataAccess.Contracts;
using eDeklaracje.Entities;
using eDeklaracje.Model;
using eDeklaracje.Presentation.CertyficatePres;
using eDeklaracje.Presentation.ErrorPres;
using eDeklaracje.Presentation.HelpPres;
using eDeklaracje.Presentation.XmlPreviewPres;

namespace eDeklaracje.Presentation
{
    /// <summary>
    /// Contract for the KRS module presenter: the taxpayer's financial statements by folder, their
    /// import, signatures and moves between folders. There is no sending.
    /// </summary>
    public interface IMainPresenterKRS
    {
        void ChangeCurrentFolder(Folder folder);
        /// <summary>
        /// A null id means no statement is chosen.
        /// </summary>
        void SetFinancialStatement(int? id);
        void ImportData();
        /// <summary>
        /// Sign, RemoveSignature, Rename and ShowXML act only on the last selected statement, while
        /// the folder moves and Delete act on every selected one.
        /// </summary>
        void Sign();
        void RemoveSignature();
        void Rename();
        void ShowXML();
        void MoveToArchive();
        void MoveToBin();
        void RestoreFromBin();
        void Delete();
        void EmptyBinFolder();
        void ShowHelp();
    }

    /// <summary>
    /// The KRS module: financial statements of the current taxpayer, stored through the
    /// financial statement repository. A statement may carry several signatures: its signed file
    /// holds one XAdES signature (made as the declarations' are) per signer.
    /// </summary>
    public class MainPresenterKRS : IMainPresenterKRS, IModulePresenter
    {
        private readonly IApplicationController applicationController;
        private readonly IFinancialStatementRepository repository;
        private readonly IMainViewKRS view;
        /// <summary>
        /// Every reload reads statements from this folder, and it starts at Imported, the same
        /// folder InitializeModule opens.
        /// </summary>
        private Folder currentFolder = Folder.Imported;
        /// <summary>
        /// Lets InitializeModule run its folder change only on the first call, so a repeated call
        /// does not reset the folder and selection.
        /// </summary>
        private bool moduleInitialized;

        /// <summary>
        /// Throws on any null argument, and attaches itself to the view only after all three fields
        /// are set.
        /// </summary>
        public MainPresenterKRS(IApplicationController applicationController, IFinancialStatementRepository repository, IMainViewKRS view)
        {
            if (applicationController == null) throw new ArgumentNullException("applicationController");
            if (repository == null) throw new ArgumentNullException("repository");
            if (view == null) throw new ArgumentNullException("view");

            this.applicationController = applicationController;
            this.repository = repository;
            this.view = view;
            view.AttachPresenter(this);
        }

        public void ChangeCurrentFolder(Folder folder)
        {
            currentFolder = folder;
            view.CurrentFolderName = MainViewKRSMessages.FolderNames[folder];
            // Resetting the selection means a new folder always starts with its first statement
            // chosen.
            UpdateFinancialStatements(true);
        }

        /// <summary>
        /// Reloads the folder's statements and the folder counts; the selection keeps the
        /// statements still in the folder, and becomes the first one when it is reset or empty.
        /// </summary>
        private void UpdateFinancialStatements(bool resetSelection)
        {
            // Read before the list is replaced, so the old ids can be matched against the new
            // list.
            List<int> selectedIds = view.SelectedFinancialStatementIds;
            List<FinancialStatementSummary> statements = repository.GetFinancialStatementsFromFolder(currentFolder, applicationController.CurrentTaxPayer);
            view.ShowFinancialStatements(statements);
            view.UpdateFinancialStatementCountInFolders(repository.GetFinancialStatementCountInFolders(applicationController.CurrentTaxPayer));

            // Example: the selection is [5, 9] and the folder now holds [12, 9]; without a reset
            // it stays [9], and with a reset it becomes [12]. An empty folder leaves an empty
            // selection, and the details are cleared through SetFinancialStatement(null).
            selectedIds = selectedIds.Where(id => statements.Any(s => s.Id == id)).ToList();
            if (resetSelection || selectedIds.Count == 0)
                selectedIds = statements.Take(1).Select(s => s.Id).ToList();
            view.SelectedFinancialStatementIds = selectedIds;
            // The details show the last id in the selection, the same one
            // GetSelectedFinancialStatement uses.
            SetFinancialStatement(selectedIds.Count > 0 ? selectedIds[selectedIds.Count - 1] : (int?)null);
        }

        public void SetFinancialStatement(int? id)
        {
            FinancialStatementSummary statement = id.HasValue ? repository.GetFinancialStatementSummaryById(id.Value) : null;
            // Signatures are listed in Id order, the same order RemoveSignature uses to pick the
            // remaining signer. With no statement, an empty list is passed instead of null.
            view.ShowFinancialStatement(statement, statement == null ? new List<FinancialStatementSignature>() : statement.Signatures.OrderBy(s => s.Id).ToList());
        }

        /// <summary>
        /// The last selected statement; null when none is selected.
        /// </summary>
        private FinancialStatement GetSelectedFinancialStatement()
        {
            List<int> ids = view.SelectedFinancialStatementIds;
            // Loads the full statement, including its XML documents, whereas the list only holds
            // summaries.
            return ids.Count > 0 ? repository.GetFinancialStatementById(ids[ids.Count - 1]) : null;
        }

        private void ShowError(string message, Exception ex)
        {
            IErrorPresenter errorPresenter = applicationController.GetPresenter<IErrorPresenter>();
            // Every error uses the shared ERROR caption and passes the exception to the error
            // view.
            errorPresenter.SetError(message, ViewMessages.ERROR, ex);
            errorPresenter.ShowView();
        }

        /// <summary>
        /// Stores each chosen XML file as a statement in Imported: its form code is the root
        /// element's name, its NIP the file's first NIP element. Without the statements' schemas
        /// in the program, a well-formed file counts as valid; a file that is not XML is refused
        /// with its reason.
        /// </summary>
        public void ImportData()
        {
            string[] files = view.ChooseFilesToImport();
            // A cancelled or empty choice returns without reloading the list.
            if (files == null || files.Length == 0)
                return;
            var summary = new StringBuilder();
            int imported = 0;
            try
            {
                foreach (string file in files)
                {
                    var xml = new XmlDocument();
                    try
                    {
                        // Only XmlException is handled per file. Any other failure, such as a read
                        // error or a repository error, goes to the outer catch: statements already
                        // stored stay stored, later files are skipped, and the summary is not
                        // shown.
                        xml.Load(file);
                    }
                    catch (XmlException ex)
                    {
                        summary.AppendLine().AppendFormat(MainViewKRSMessages.IMPORT_FILE_REFUSED, Path.GetFileName(file), ex.Message);
                        continue;
                    }
                    // Matching on local-name() ignores namespaces and prefixes, and the first NIP
                    // element in document order is taken. With no such element the statement's NIP
                    // is null.
                    XmlNode nip = xml.SelectSingleNode("//*[local-name()='NIP']");
                    // XmlFileCharCount is the length of the loaded document's OuterXml, not the
                    // size of the file on disk.
                    repository.AddFinancialStatement(new FinancialStatement
                    {
                        TaxPayerID = applicationController.CurrentTaxPayer.Id,
                        FormCode = xml.DocumentElement.LocalName,
                        CustomName = Path.GetFileName(file),
                        NIP = nip == null ? null : nip.InnerText.Trim(),
                        ImportDate = DateTime.Now,
                        Folder = Folder.Imported,
                        XmlFile = xml,
                        XmlFileCharCount = xml.OuterXml.Length,
                        IsXmlValid = true
                    });
                    imported++;
                }
                // Each refused file was appended after its own line break, so the message is the
                // count followed by one line per refused file. Example: three files with one
                // malformed gives a count of 2 and one refused line.
                view.ShowMessage(string.Format(MainViewKRSMessages.IMPORT_SUMMARY, imported) + summary, MainViewKRSMessages.IMPORT_TITLE, MessageType.Information);
            }
            catch (Exception ex)
            {
                ShowError(MainViewKRSMessages.ERROR_IMPORT, ex);
            }
            // Reloads even after a failure, so statements stored before it appear in Imported.
            UpdateFinancialStatements(true);
        }

        /// <summary>
        /// Adds a signature by the certificate chosen in the certificate dialog; the statement
        /// moves to Signed with this signer, serial number and date.
        /// </summary>
        public void Sign()
        {
            try
            {
                FinancialStatement statement = GetSelectedFinancialStatement();
                if (statement == null)
                    return;
                ICertyficatePrsenter certificatePres = applicationController.GetPresenter<ICertyficatePrsenter>();
                // A cancelled certificate dialog returns before any change and without reloading.
                if (!certificatePres.ShowView())
                    return;
                X509Certificate2 certificate = certificatePres.Certificate;
                var signature = new XmlDocument();
                // Each signature is made over the statement's unsigned XmlFile, not the signed
                // document, so the signatures do not depend on one another.
                signature.LoadXml(TaxDeclarationController.SignXades(statement.XmlFile, certificate));
                // The first signature creates the wrapper document; later ones are appended under
                // the same root element.
                if (statement.SignedXmlFile == null)
                {
                    statement.SignedXmlFile = new XmlDocument();
                    statement.SignedXmlFile.AppendChild(statement.SignedXmlFile.CreateElement("Podpisy"));
                }
                // ImportNode makes a deep copy owned by the signed document; the signature's own
                // node belongs to another XmlDocument and cannot be appended directly.
                statement.SignedXmlFile.DocumentElement.AppendChild(statement.SignedXmlFile.ImportNode(signature.DocumentElement, true));
                statement.Folder = Folder.Signed;
                statement.SignDate = DateTime.Now;
                // The statement's signer fields always describe the newest signature.
                statement.SignerFullName = certificate.GetNameInfo(X509NameType.SimpleName, false);
                statement.CertyficateSerialNumber = certificate.SerialNumber;
                repository.AddFinancialStatementSignature(statement, new FinancialStatementSignature
                {
                    FinancialStatementId = statement.Id,
                    SignatureId = signature.DocumentElement.GetAttribute("Id"),
                    SignDate = statement.SignDate,
                    SignerFullName = statement.SignerFullName,
                    CertificateSerialNumber = certificate.SerialNumber,
                    SignatureDescription = certificate.Subject
                });
                view.ShowMessage(MainViewKRSMessages.SIGNED, MainViewKRSMessages.SIGN_TITLE, MessageType.Information);
            }
            catch (Exception ex)
            {
                ShowError(MainViewKRSMessages.ERROR_SIGN, ex);
            }
            // Reloads without a reset, so the signed statement stays selected even though it may
            // now be in Signed while the view shows another folder.
            UpdateFinancialStatements(false);
        }

        /// <summary>
        /// Removes the signature chosen in the details; the statement keeps the last remaining
        /// signer, and with none left goes back to Imported without a signed file.
        /// </summary>
        public void RemoveSignature()
        {
            FinancialStatement statement = GetSelectedFinancialStatement();
            int? signatureId = view.SelectedSignatureId;
            // Returns without reloading when no statement or signature is chosen, or when the user
            // answers No.
            if (statement == null || !signatureId.HasValue
                || view.ShowMessage(MainViewKRSMessages.REMOVE_SIGNATURE_QUESTION, MainViewKRSMessages.REMOVE_SIGNATURE_CAPTION, MessageType.YesNo) == DialogResult.No)
                return;
            try
            {
                List<FinancialStatementSignature> signatures = statement.Signatures.OrderBy(s => s.Id).ToList();
                // Single throws if the chosen signature is not one of this statement's; that error
                // is shown and nothing is stored.
                FinancialStatementSignature removed = signatures.Single(s => s.Id == signatureId.Value);
                XmlElement element = statement.SignedXmlFile.DocumentElement.ChildNodes.OfType<XmlElement>().FirstOrDefault(e => e.GetAttribute("Id") == removed.SignatureId);
                // When no element carries the matching Id, the signed document is left unchanged,
                // but the signature record is still deleted.
                if (element != null)
                    statement.SignedXmlFile.DocumentElement.RemoveChild(element);
                // Example: signatures with Ids 3, 7 and 8. Removing 8 makes 7 the remaining
                // signer, and removing 7 keeps 8. Removing the only signature leaves none, so the
                // statement returns to Imported.
                FinancialStatementSignature last = signatures.LastOrDefault(s => s.Id != removed.Id);
                if (last == null)
                {
                    statement.SignedXmlFile = null;
                    // The folder changes only when no signature is left; with some left, the
                    // statement keeps its current folder.
                    statement.Folder = Folder.Imported;
                }
                statement.SignDate = last == null ? null : last.SignDate;
                statement.SignerFullName = last == null ? null : last.SignerFullName;
                statement.CertyficateSerialNumber = last == null ? null : last.CertificateSerialNumber;
                repository.DeleteFinancialStatementSignature(statement, removed.Id);
            }
            catch (Exception ex)
            {
                ShowError(MainViewKRSMessages.ERROR_REMOVE_SIGNATURE, ex);
            }
            UpdateFinancialStatements(false);
        }

        /// <summary>
        /// Asks the question, then changes every selected statement and stores it; the list is
        /// reloaded even when a change fails part way.
        /// </summary>
        private void ChangeSelected(string question, string caption, Action<FinancialStatement> change)
        {
            List<int> ids = view.SelectedFinancialStatementIds;
            // Returns without reloading when nothing is selected or the user answers No.
            if (ids.Count == 0 || view.ShowMessage(question, caption, MessageType.YesNo) == DialogResult.No)
                return;
            try
            {
                // Statements are loaded, changed and stored one at a time, so a failure stops the
                // loop while earlier statements keep their change.
                foreach (int id in ids)
                {
                    FinancialStatement statement = repository.GetFinancialStatementById(id);
                    change(statement);
                    repository.UpdateFinancialStatement(statement);
                }
            }
            catch (Exception ex)
            {
                ShowError(MainViewKRSMessages.ERROR_MOVE, ex);
            }
            UpdateFinancialStatements(true);
        }

        public void MoveToArchive()
        {
            ChangeSelected(MainViewKRSMessages.MOVE_TO_ARCHIVE_QUESTION, MainViewKRSMessages.MOVE_TO_ARCHIVE_CAPTION, s => s.Folder = Folder.Archive);
        }

        public void MoveToBin()
        {
            ChangeSelected(MainViewKRSMessages.MOVE_TO_BIN_QUESTION, MainViewKRSMessages.MOVE_TO_BIN_CAPTION, s =>
            {
                // Records the origin folder so RestoreFromBin can return the statement there.
                s.PreviousFolder = s.Folder;
                s.Folder = Folder.Bin;
            });
        }

        public void RestoreFromBin()
        {
            ChangeSelected(MainViewKRSMessages.RESTORE_FROM_BIN_QUESTION, MainViewKRSMessages.RESTORE_FROM_BIN_CAPTION, s =>
            {
                // A statement without a recorded folder goes to Imported. Clearing PreviousFolder
                // lets the next move to the bin record a fresh origin.
                s.Folder = s.PreviousFolder ?? Folder.Imported;
                s.PreviousFolder = null;
            });
        }

        public void Delete()
        {
            // Nothing is deleted unless something is selected and the user answers Yes.
            if (view.SelectedFinancialStatementIds.Count > 0
                && view.ShowMessage(MainViewKRSMessages.DELETE_QUESTION, MainViewKRSMessages.DELETE_CAPTION, MessageType.YesNo) == DialogResult.Yes)
                DeleteAll(view.SelectedFinancialStatementIds);
        }

        public void EmptyBinFolder()
        {
            // Asks even when the bin is empty; DeleteAll then deletes nothing and only reloads.
            if (view.ShowMessage(MainViewKRSMessages.EMPTY_BIN_QUESTION, MainViewKRSMessages.DELETE_CAPTION, MessageType.YesNo) == DialogResult.Yes)
                DeleteAll(repository.GetFinancialStatementsFromFolder(Folder.Bin, applicationController.CurrentTaxPayer).Select(s => s.Id));
        }

        /// <summary>
        /// Deletes the statements with their signatures.
        /// </summary>
        private void DeleteAll(IEnumerable<int> ids)
        {
            try
            {
                // ToList takes all ids before anything is deleted, so the deletions cannot change
                // a lazily evaluated source of ids.
                foreach (int id in ids.ToList())
                {
                    // A statement's signatures are deleted before the statement itself.
                    foreach (FinancialStatementSignature signature in repository.GetFinancialStatementSignatures(id))
                        repository.DeleteFinancialStatementSignature(signature.Id);
                    repository.DeleteFinancialStatement(id);
                }
            }
            catch (Exception ex)
            {
                ShowError(MainViewKRSMessages.ERROR_DELETE, ex);
            }
            UpdateFinancialStatements(true);
        }

        public void Rename()
        {
            try
            {
                FinancialStatement statement = GetSelectedFinancialStatement();
                // A null name, returned when no statement is selected or the dialog is cancelled,
                // ends the method without storing or reloading.
                string name = statement == null ? null : view.AskForName(statement.CustomName);
                if (name == null)
                    return;
                statement.CustomName = name;
                repository.UpdateFinancialStatement(statement);
                // The list reloads only after a successful rename; on failure the error is shown
                // and the list is not reloaded.
                UpdateFinancialStatements(false);
            }
            catch (Exception ex)
            {
                ShowError(MainViewKRSMessages.ERROR_RENAME, ex);
            }
        }

        /// <summary>
        /// The statement's XML, and its signatures once signed, as text below its name and form.
        /// </summary>
        public void ShowXML()
        {
            try
            {
                FinancialStatement statement = GetSelectedFinancialStatement();
                if (statement == null)
                    return;
                var text = new StringBuilder();
                text.Append("Sprawozdanie finansowe: ").AppendLine(statement.CustomName);
                text.Append("Formularz: ").AppendLine(statement.FormCode);
                // Uses the declarations presenter's Indented formatting, so statements are shown
                // the same way as declarations.
                text.AppendLine().Append(MainPresenterDeclarations.Indented(statement.XmlFile));
                if (statement.SignedXmlFile != null)
                    text.AppendLine().AppendLine().AppendLine("Podpisy:").Append(MainPresenterDeclarations.Indented(statement.SignedXmlFile));

                IXmlPreviewPresenter xmlPres = applicationController.GetPresenter<IXmlPreviewPresenter>();
                xmlPres.XmlText = text.ToString();
                xmlPres.ShowView();
            }
            catch (Exception ex)
            {
                ShowError(MainViewKRSMessages.ERROR_VIEW_XML, ex);
            }
        }

        public void ShowHelp()
        {
            try
            {
                applicationController.GetPresenter<IHelpPresenter>().ShowView();
            }
            catch (Exception ex)
            {
                ShowError(MainViewKRSMessages.ERROR_HELP, ex);
            }
        }

        #region IModulePresenter

        /// <summary>
        /// Once: the view opens its first folder.
        /// </summary>
        public void InitializeModule()
        {
            if (moduleInitialized)
                return;
            moduleInitialized = true;
            ChangeCurrentFolder(Folder.Imported);
        }

        public void IntsallInContainer(IModuleContainer container)
        {
            view.IntsallInContainer(container);
        }

        public void UpdateOnTaxPayerChanged()
        {
            // The current folder is kept, and its statements are reloaded for the new taxpayer
            // with the selection reset.
            UpdateFinancialStatements(true);
        }

        /// <summary>
        /// The first selected statement's id, -1 for none; setting it (to a stored statement's id)
        /// opens the statement's folder and selects it.
        /// </summary>
        public int SelectedObjectId
        {
            get
            {
                List<int> ids = view.SelectedFinancialStatementIds;
                // Gives the first selected id, whereas the details and single-statement actions
                // use the last one.
                return ids.Count > 0 ? ids[0] : -1;
            }
            set
            {
                FinancialStatementSummary statement = repository.GetFinancialStatementSummaryById(value);
                // The folder changes only when it differs; ChangeCurrentFolder then selects the
                // first statement, and the next line replaces that selection.
                if (statement.Folder != currentFolder)
                    ChangeCurrentFolder(statement.Folder);
                view.SelectedFinancialStatementIds = new List<int> { value };
                // Shows the details directly, since setting the view's selection is not shown to
                // reach SetFinancialStatement.
                SetFinancialStatement(value);
            }
        }

        #endregion
    }
}
