/*
 * Presents the declarations module: a table of the current taxpayer's declarations in one folder,
 * folder counts, a detail pane and the actions on them. The DataSet is refilled by
 * UpdateTaxDeclarationSummaries after nearly every action, which also restores the selection and
 * rebuilds the button state. Each action reads the selected ids from the view and works through
 * the declaration controller. The form catalog resolves form types and their versions. Long
 * actions run inside the progress-report presenter through RunWithProgress and ForEach, and
 * failures go to the error presenter. The shared state is the current folder, the blocked actions
 * and the one-time initialization flag.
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
using eDeklaracje.Entities;
using eDeklaracje.Model;
using eDeklaracje.Presentation.CertyficatePres;
using eDeklaracje.Presentation.ErrorPres;
using eDeklaracje.Presentation.HelpPres;
using eDeklaracje.Presentation.ImportPres;
using eDeklaracje.Presentation.PrintPres;
using eDeklaracje.Presentation.RenamePres;
using eDeklaracje.Presentation.TaxDeclarationFormPres;
using eDeklaracje.Presentation.TaxDeclarationPreviewPres;
using eDeklaracje.Presentation.XmlPreviewPres;
using eDeklaracje.TaxDeclarationFormContracts;

namespace eDeklaracje.Presentation
{
    /// <summary>
    /// The declarations module: the current taxpayer's declarations folder by folder, with the
    /// actions on the selected ones. Actions act on every selected declaration, those that open
    /// one declaration on the last selected (the one in the detail pane).
    /// </summary>
    public class MainPresenterDeclarations : IMainPresenterDeclarations, IModulePresenter
    {
        private readonly IApplicationController applicationController;
        private readonly ITaxDeclarationController controller;
        private readonly IMainViewDeclarations view;
        /// <summary>
        /// Maps a declaration type name to its form type, version and module. A null result means
        /// no form plug-in provides the type.
        /// </summary>
        private readonly ITaxDeclarationFormTypeCatalog formCatalog;
        private readonly ILicenseManager licenseManager;

        /// <summary>
        /// The folder listed until ChangeCurrentFolder or SelectedObjectId switches it.
        /// </summary>
        private Folder currentFolder = Folder.Imported;
        /// <summary>
        /// Null until SetActionsToBlock is called. It is passed to the buttons factory every time
        /// the selection changes.
        /// </summary>
        private MainViewActionsEnum[] actionsToBlock;
        /// <summary>
        /// Guards InitializeModule so its work runs only for the first call.
        /// </summary>
        private bool moduleInitialized;

        public MainPresenterDeclarations(IApplicationController applicationController, ITaxDeclarationController controller, IMainViewDeclarations view,
            ITaxDeclarationFormTypeCatalog formCatalog, ILicenseManager licenseManager)
        {
            if (applicationController == null) throw new ArgumentNullException("applicationController");
            if (controller == null) throw new ArgumentNullException("controller");
            if (view == null) throw new ArgumentNullException("view");
            if (formCatalog == null) throw new ArgumentNullException("formCatalog");
            if (licenseManager == null) throw new ArgumentNullException("licenseManager");

            this.applicationController = applicationController;
            this.controller = controller;
            this.view = view;
            this.formCatalog = formCatalog;
            this.licenseManager = licenseManager;
            // The view binds to this data set. The shown code assigns it only here, and reloads
            // clear and refill its table in place.
            DataSet = new TaxDeclarationSummaryDataSet();

            // Attached last, so the view can use the presenter at once.
            view.AttachPresenter(this);
        }

        public TaxDeclarationSummaryDataSet DataSet { get; private set; }

        public void ChangeCurrentFolder(Folder folder)
        {
            // The new folder is listed with the selection reset to its first declaration and the
            // scroll position not kept.
            currentFolder = folder;
            view.CurrentFolderName = CurrentFolderName.dictionary[folder];
            UpdateTaxDeclarationSummaries(true, false);
        }

        /// <summary>
        /// Reloads the folder's declarations and the folder counts; the selection keeps the
        /// declarations still in the folder, and becomes the first one when it is reset or empty.
        /// </summary>
        private void UpdateTaxDeclarationSummaries(bool resetSelection, bool holdRowPosition)
        {
            // Both values are read before the table is cleared, so they still reflect the list as
            // it was before the reload.
            int topRow = view.TopVisibleRow;
            List<int> selectedIds = view.SelectedTaxDeclarationSummaryIds;

            List<TaxDeclarationSummary> summaries = controller.GetTaxDeclarationSummariesFromFolder(currentFolder, applicationController.CurrentTaxPayer);
            // BeginLoadData suspends notifications, index upkeep and constraints while the rows
            // are added; EndLoadData turns them back on.
            DataSet.TaxDeclaration.Clear();
            DataSet.TaxDeclaration.BeginLoadData();
            foreach (TaxDeclarationSummary summary in summaries)
            {
                TaxDeclarationSummaryDataSet.TaxDeclarationRow row = DataSet.TaxDeclaration.NewTaxDeclarationRow();
                row.Id = summary.Id;
                row.CustomName = summary.CustomName;
                row.TaxDeclarationType = summary.TaxDeclarationType;
                // The folder enum is stored by its name, as text.
                row.Folder = summary.Folder.ToString();
                row.ImportDate = summary.ImportDate;
                row.SignDate = summary.SignDate;
                row.SendDate = summary.SendDate;
                row.ReferenceNumber = summary.ReferenceNumber;
                row.StatusDescription = summary.StatusDescription;
                row.IsXmlValid = summary.IsXmlValid;
                DataSet.TaxDeclaration.Rows.Add(row);
            }
            DataSet.TaxDeclaration.EndLoadData();

            // The counts of all folders are refreshed too, because actions move declarations
            // between folders.
            view.UpdateTaxDeclarationCountInFolders(controller.GetTaxDeclarationCountInFolders(applicationController.CurrentTaxPayer));

            // For example, with ids 5, 9 and 12 selected and only 9 and 12 still in the folder,
            // the selection becomes 9 and 12 and the detail pane shows 12. If nothing survives, or
            // the selection is reset, the first listed id is used. An empty folder gives an empty
            // list and no detail.
            selectedIds = selectedIds.Where(id => summaries.Any(s => s.Id == id)).ToList();
            if (resetSelection || selectedIds.Count == 0)
                selectedIds = summaries.Take(1).Select(s => s.Id).ToList();

            // The top row is restored only when asked, so the list does not jump after an action
            // on the same folder.
            if (holdRowPosition)
                view.TopVisibleRow = topRow;
            view.SelectedTaxDeclarationSummaryIds = selectedIds;
            SetTaxDeclarationSummary(selectedIds.Count > 0 ? selectedIds[selectedIds.Count - 1] : (int?)null);
            view.UpdateAfterDataRefresh();
        }

        public void SetTaxDeclarationSummary(int? id)
        {
            view.TaxDeclarationSummary = id.HasValue ? controller.GetTaxDeclarationById(id.Value) : null;
            // The buttons depend on the folder, on whether anything is selected and on the blocked
            // actions. A null id also clears the detail pane.
            view.ButtonsController = MainViewButtonsControllerFactory.GetMainViewButtonsController(currentFolder, id.HasValue, actionsToBlock);
        }

        /// <summary>
        /// The form type of the declaration in the version its data belong to; null when no form
        /// plug-in provides the type.
        /// </summary>
        private ITaxDeclarationFormType GetFormType(string type, Func<ITaxDeclarationFormType, int> selectVersion)
        {
            ITaxDeclarationFormType formType = formCatalog.GetFormType(type);
            // The count is asked for the catalog's own type key. With one version, the first
            // lookup stands. With several, selectVersion reads the version from the data and the
            // type is fetched again for that version. For example, if version 2 is chosen for a
            // type that has 3 versions, the second GetFormType returns version 2.
            if (formType != null && formCatalog.GetFormTypeVersionCount(formType.Type) > 1)
                formType = formCatalog.GetFormType(formType.Type, selectVersion(formType));
            return formType;
        }

        /// <summary>
        /// The last selected declaration; null when none is selected.
        /// </summary>
        private TaxDeclaration GetSelectedTaxDeclaration()
        {
            List<int> ids = view.SelectedTaxDeclarationSummaryIds;
            // The last id is used because it is the declaration shown in the detail pane.
            return ids.Count > 0 ? controller.GetTaxDeclarationById(ids[ids.Count - 1]) : null;
        }

        private void ShowError(string message, Exception ex)
        {
            IErrorPresenter errorPresenter = applicationController.GetPresenter<IErrorPresenter>();
            errorPresenter.SetError(message, ViewMessages.ERROR, ex);
            errorPresenter.ShowView();
        }

        /// <summary>
        /// Asks the question, then applies the move to every selected declaration; the list is
        /// reloaded even when a move fails part way.
        /// </summary>
        private void MoveSelected(string question, string caption, string error, Action<int> move)
        {
            List<int> ids = view.SelectedTaxDeclarationSummaryIds;
            // Nothing is selected, or the user answered No: the list is left unchanged and not
            // reloaded.
            if (ids.Count == 0 || view.ShowMessage(question, caption, MessageType.YesNo) == DialogResult.No)
                return;
            try
            {
                // The first failing move ends the loop. Declarations moved before it stay moved,
                // and those after it are not touched.
                foreach (int id in ids)
                    move(id);
            }
            catch (Exception ex)
            {
                ShowError(error, ex);
            }
            UpdateTaxDeclarationSummaries(true, true);
        }

        /// <summary>
        /// Reads declarations from a file (XML, TXT or DBF) and stores those of this module's form
        /// types in Imported.
        /// </summary>
        public void ImportData()
        {
            // Set once files have been read, so the finally block reloads the list even when the
            // import is cancelled or fails. An early return with no data leaves it false, and
            // nothing is reloaded.
            bool dataChanged = false;
            try
            {
                IOpenFilePresenter openPres = applicationController.GetPresenter<IOpenFilePresenter>();
                openPres.ShowView();
                List<TaxDeclarationData> datas = openPres.TaxDeclarationDatas;
                // An empty list means the user cancelled or nothing was read; the list is not
                // reloaded.
                if (datas.Count == 0)
                    return;
                dataChanged = true;

                IProgressReportPresenter progressReportPres = applicationController.GetPresenter<IProgressReportPresenter>();
                progressReportPres.AllowCancel = true;
                progressReportPres.Text = MainViewMessages.IMPORT_IMPORTING_TITLE;
                progressReportPres.InformationOnStart = MainViewMessages.IMPORT_IMPORTING_START;
                progressReportPres.InformationFormat = MainViewMessages.IMPORT_IMPORTING_PROGRESS;
                // The dialog runs Import with its reporter and keeps the returned ImportResult in
                // Result.
                progressReportPres.Logic = reporter => Import(datas, reporter);

                DialogResult reportResult = progressReportPres.ShowView();
                // Abort means Import threw; its error is rethrown to the catch below and shown
                // there.
                if (reportResult == DialogResult.Abort)
                    throw progressReportPres.Error;
                // Declarations stored before the cancel remain; the finally block still reloads
                // the list.
                if (reportResult == DialogResult.Cancel)
                {
                    view.ShowMessage(MainViewMessages.IMPORT_CANCELLED, ViewMessages.INFO, MessageType.Information);
                    return;
                }

                var importResult = (ImportResult)progressReportPres.Result;
                string defaultsNote = string.Empty;
                // The note is added only when defaults were applied. A configured option other
                // than MissingOnly or All leaves it empty.
                if (openPres.DefaultValuesUsedCount > 0)
                {
                    switch (Configurator.Configurator.GetCurrentConfiguration().DefaultValuesImportOptions)
                    {
                        case DefaultValuesImportOptions.MissingOnly:
                            defaultsNote = "Wartości domyślne zostały zastosowane dla pustych pól w " + openPres.DefaultValuesUsedCount + " deklaracjach.";
                            break;
                        case DefaultValuesImportOptions.All:
                            defaultsNote = "Wartości domyślne nadpisały niektóre pola w " + openPres.DefaultValuesUsedCount + " deklaracjach.";
                            break;
                    }
                }
                view.ShowMessage(string.Format(MainViewMessages.IMPORT_SUCCESS_SUMMARY, importResult.SuccessCount, importResult.ErrorCount,
                    importResult.InvalidDeclarationTypeCount, defaultsNote).Trim(), MainViewMessages.IMPORT_WITH_ERRORS, MessageType.Information);
            }
            catch (Exception ex)
            {
                ShowError(MainViewMessages.ERROR_IMPORT, ex);
            }
            finally
            {
                if (dataChanged)
                {
                    // Recording this module makes it the one opened on the next start.
                    applicationController.SetLastUsedModule(Constants.ModuleDeclarations);
                    UpdateTaxDeclarationSummaries(true, true);
                }
            }
        }

        /// <summary>
        /// Runs in the progress dialog; a declaration whose form type is unknown, or belongs to
        /// another module, is counted and left out.
        /// </summary>
        private ImportResult Import(List<TaxDeclarationData> datas, IProgressReporter reporter)
        {
            var result = new ImportResult();
            // One progress step per read declaration, reported before each is processed.
            reporter.ReportStartWork(datas.Count);
            foreach (TaxDeclarationData data in datas)
            {
                // Cancellation is checked before each declaration, so the ones already stored are
                // kept.
                if (reporter.IsCancellationPending())
                    break;
                reporter.ReportProgress(1);

                // The version is chosen from whichever form the data came in: the XML document or
                // the field dictionary.
                ITaxDeclarationFormType formType = GetFormType(data.TaxDeclarationType,
                    type => data.IsXml ? type.SelectVersion(data.XmlDocument) : type.SelectVersion(data.TaxDeclarationFields));
                if (formType == null || formType.Module != Constants.ModuleDeclarations)
                {
                    result.InvalidDeclarationTypeCount++;
                    continue;
                }
                ITaxDeclarationForm form = data.IsXml ? formType.CreateFromXML(data.XmlDocument) : formType.CreateFromDictionary(data.TaxDeclarationFields);
                // An empty custom name falls back to the form type's display name.
                TaxDeclaration declaration = controller.CreateTaxDeclaration(form,
                    string.IsNullOrEmpty(data.CustomName) ? formType.DisplayName : data.CustomName, applicationController.CurrentTaxPayer);
                // SuccessCount counts every stored declaration, including invalid ones; ErrorCount
                // counts only the stored ones that fail XML validation. For example, 10 read
                // declarations with 2 of unknown type and 1 invalid give 8 stored, 1 with errors
                // and 2 of invalid type.
                result.SuccessCount++;
                if (!declaration.IsXmlValid)
                    result.ErrorCount++;
            }
            reporter.ReportEndWork();
            return result;
        }

        /// <summary>
        /// Signs the selected declarations with the certificate chosen in the certificate dialog,
        /// after asking whether to sign those with errors.
        /// </summary>
        public void Sign()
        {
            List<int> ids = view.SelectedTaxDeclarationSummaryIds;
            if (ids.Count == 0)
                return;
            try
            {
                // Each selected declaration is loaded to check its validity. The question is asked
                // only when at least one is invalid, and No ends the action before any certificate
                // is chosen.
                if (ids.Any(id => !controller.GetTaxDeclarationById(id).IsXmlValid)
                    && view.ShowMessage(MainViewMessages.DOCUMENTS_INCLUDE_INVALID_QUESTION, MainViewMessages.DOCUMENTS_SIGN_TITLE, MessageType.YesNo) == DialogResult.No)
                    return;
                ICertyficatePrsenter certificatePres = applicationController.GetPresenter<ICertyficatePrsenter>();
                // Closing the certificate dialog without a choice ends the action, and the list is
                // still reloaded below.
                if (!certificatePres.ShowView())
                    return;
                X509Certificate2 certificate = certificatePres.Certificate;
                // The logic returns the selected count only so that a completed run yields a
                // non-null result. Null means the run was cancelled, and the cancel message was
                // already shown.
                if (RunWithProgress(MainViewMessages.DOCUMENTS_SIGN_TITLE, MainViewMessages.DOCUMENTS_SIGN_SIGNING_START, MainViewMessages.DOCUMENTS_SIGN_SIGNING_PROGRESS,
                    MainViewMessages.DOCUMENTS_SIGNING_CANCELLED, reporter =>
                    {
                        ForEach(ids, reporter, id => controller.Sign(id, certificate));
                        return ids.Count;
                    }) != null)
                    view.ShowMessage(MainViewMessages.DOCUMENTS_SIGNED, MainViewMessages.DOCUMENTS_SIGN_TITLE, MessageType.Information);
            }
            catch (Exception ex)
            {
                ShowError(MainViewMessages.ERROR_SIGN, ex);
            }
            // The list is reloaded whatever the outcome, because some declarations may have been
            // signed and moved before a failure or cancel.
            UpdateTaxDeclarationSummaries(true, true);
        }

        /// <summary>
        /// Sending is for the registered version only, and of each declaration whose form type is
        /// licensed; one whose form type no plug-in provides cannot go electronically. Both are
        /// counted and skipped.
        /// </summary>
        public void Send()
        {
            List<int> ids = view.SelectedTaxDeclarationSummaryIds;
            if (ids.Count == 0)
                return;
            Licensee licensee = licenseManager.GetLicensee();
            // Without a licensee nothing is sent, and the confirmation question is not asked
            // either.
            if (licensee == null)
            {
                view.ShowMessage(MainViewMessages.ERROR_LICENSE_INVALID, MainViewMessages.DOCUMENTS_SEND_SENDING_TITLE, MessageType.Warning);
                return;
            }
            if (view.ShowMessage(MainViewMessages.DOCUMENTS_SEND_CONFIRM_QUESTION, MainViewMessages.DOCUMENTS_SEND_CONFIRM_QUESTION_CAPITON, MessageType.YesNo) == DialogResult.No)
                return;
            try
            {
                // Declarations without a form plug-in are counted in this captured local,
                // alongside the counters of the SendResult.
                int notElectronic = 0;
                var result = (SendResult)RunWithProgress(MainViewMessages.DOCUMENTS_SEND_SENDING_TITLE, MainViewMessages.DOCUMENTS_SEND_SENDING_START,
                    MainViewMessages.DOCUMENTS_SEND_SENDING_PROGRESS, MainViewMessages.DOCUMENTS_SEND_CANCELLED, reporter =>
                    {
                        var sendResult = new SendResult();
                        ForEach(ids, reporter, id =>
                        {
                            TaxDeclaration declaration = controller.GetTaxDeclarationById(id);
                            // The checks run in order: a missing plug-in first, then the license
                            // for that form type, and only then sending. For example, 5 selected
                            // declarations with 1 lacking a plug-in and 1 unlicensed give a
                            // summary of 3 sent, 1 not electronic and 1 without license.
                            if (formCatalog.GetFormType(declaration.TaxDeclarationType) == null)
                                notElectronic++;
                            else if (!licenseManager.IsFormTypeLicensed(declaration.TaxDeclarationType, licensee))
                                sendResult.NoLicenseCount++;
                            else
                            {
                                controller.Send(id);
                                sendResult.SendCount++;
                            }
                        });
                        return sendResult;
                    });
                // Null means the run was cancelled; only a completed run shows the counts.
                if (result != null)
                    view.ShowMessage(string.Format(MainViewMessages.DOCUMENTS_SEND_SUMMARY, result.SendCount, notElectronic, result.NoLicenseCount),
                        MainViewMessages.DOCUMENTS_SEND_SENDING_TITLE, MessageType.Information);
            }
            catch (Exception ex)
            {
                ShowError(MainViewMessages.ERROR_SEND, ex);
            }
            // Recorded and reloaded even after a failure, because declarations sent before it have
            // changed folders.
            applicationController.SetLastUsedModule(Constants.ModuleDeclarations);
            UpdateTaxDeclarationSummaries(true, true);
        }

        /// <summary>
        /// Asks the gateway for the status of the selected sent declarations: accepted ones move to
        /// Confirmed with their receipt (UPO), rejected ones to Error.
        /// </summary>
        public void GetDeliveryNote()
        {
            List<int> ids = view.SelectedTaxDeclarationSummaryIds;
            if (ids.Count == 0)
                return;
            try
            {
                var result = (ConfirmationResult)RunWithProgress(MainViewMessages.DELIVERY_NOTE_RECEIVING_TITLE, MainViewMessages.DELIVERY_NOTE_RECEIVING_START,
                    MainViewMessages.DELIVERY_NOTE_RECEIVING_PROGRESS, MainViewMessages.DELIVERY_NOTE_CANCELLED, reporter =>
                    {
                        var confirmation = new ConfirmationResult();
                        ForEach(ids, reporter, id =>
                        {
                            // The returned declaration's folder tells the outcome: Error means
                            // rejected, still in Sent means the receipt is not ready yet, and any
                            // other folder counts as accepted.
                            TaxDeclaration declaration = controller.GetDeliveryNote(id);
                            if (declaration.Folder == Folder.Error)
                                confirmation.ErrorCount++;
                            else if (declaration.Folder == Folder.Sent)
                                confirmation.ConfirmationNotReadyCount++;
                            else
                                confirmation.SuccessCount++;
                        });
                        return confirmation;
                    });
                if (result != null)
                    view.ShowMessage(string.Format(MainViewMessages.DELIVERY_NOTE_SUCCESS_SUMMARY, result.SuccessCount + result.ErrorCount, result.SuccessCount, result.ErrorCount),
                        MainViewMessages.DELIVERY_NOTE_RECEIVING_TITLE, MessageType.Information);
            }
            catch (Exception ex)
            {
                ShowError(MainViewMessages.ERROR_GET_DELIVERY_NOTE, ex);
            }
            applicationController.SetLastUsedModule(Constants.ModuleDeclarations);
            // The selection is not reset: the declarations still in the folder, such as those
            // still waiting, stay selected.
            UpdateTaxDeclarationSummaries(false, true);
        }

        /// <summary>
        /// Runs the logic in the progress dialog and returns its result; null, after telling the
        /// user, when it was cancelled. The logic's error is thrown again.
        /// </summary>
        private object RunWithProgress(string title, string start, string format, string cancelled, PracaZRaportem logic)
        {
            IProgressReportPresenter progressReportPres = applicationController.GetPresenter<IProgressReportPresenter>();
            progressReportPres.AllowCancel = true;
            progressReportPres.Text = title;
            progressReportPres.InformationOnStart = start;
            progressReportPres.InformationFormat = format;
            progressReportPres.Logic = logic;
            DialogResult result = progressReportPres.ShowView();
            // Abort is the dialog's signal that the logic threw.
            if (result == DialogResult.Abort)
                throw progressReportPres.Error;
            // Every result other than Abort and Cancel counts as completed.
            if (result != DialogResult.Cancel)
                return progressReportPres.Result;
            view.ShowMessage(cancelled, ViewMessages.INFO, MessageType.Information);
            return null;
        }

        /// <summary>
        /// Acts on the declarations one after another, reporting each, until cancelled.
        /// </summary>
        private static void ForEach(List<int> ids, IProgressReporter reporter, Action<int> act)
        {
            // The progress total is the number of ids, and one step is reported before each
            // action.
            reporter.ReportStartWork(ids.Count);
            foreach (int id in ids)
            {
                // Cancellation is seen only between declarations, so an action already started
                // always finishes.
                if (reporter.IsCancellationPending())
                    break;
                reporter.ReportProgress(1);
                act(id);
            }
            // Reached after a cancel as well; an exception from an action skips it and leaves the
            // loop.
            reporter.ReportEndWork();
        }

        public void Print()
        {
            try
            {
                List<int> ids = view.SelectedTaxDeclarationSummaryIds;
                if (ids.Count == 0)
                    return;
                IPrintPresenter printPres = applicationController.GetPresenter<IPrintPresenter>();
                // Every selected declaration is loaded in full, in selection order, before the
                // print dialog opens.
                printPres.TaxDeclarations = ids.Select(id => controller.GetTaxDeclarationById(id)).ToList();
                printPres.ShowView();
            }
            catch (Exception ex)
            {
                ShowError(MainViewMessages.ERROR_PRINT_DECLARATION_OR_UPO, ex);
            }
        }

        public void MoveToBin()
        {
            // The move actions differ only in their texts and the controller method passed as the
            // per-declaration action; all of them go through MoveSelected.
            MoveSelected(MainViewMessages.MOVE_TO_BIN_CONFIRM_QUESTION, MainViewMessages.MOVE_TO_BIN_CONFIRM_QUESTION_CAPITON, MainViewMessages.ERROR_MOVE_TO_BIN, controller.MoveToBin);
        }

        public void RestoreFromBin()
        {
            MoveSelected(MainViewMessages.RESTORE_FROM_BIN_CONFIRM_QUESTION, MainViewMessages.RESTORE_FROM_BIN_CONFIRM_QUESTION_CAPITON, MainViewMessages.ERROR_RESTORE_FROM_BIN, controller.RestoreFromBin);
        }

        public void Delete()
        {
            MoveSelected(MainViewMessages.DELETE_CONFIRM_QUESTION, MainViewMessages.DELETE_CONFIRM_QUESTION_CAPITON, MainViewMessages.ERROR_DELETE, controller.Delete);
        }

        public void MoveToArchive()
        {
            MoveSelected(MainViewMessages.MOVE_TO_ARCHIVE_CONFIRM_QUESTION, MainViewMessages.MOVE_TO_ARCHIVE_CONFIRM_QUESTION_CAPITON, MainViewMessages.ERROR_MOVE_TO_ARCHIVE, controller.MoveToArchive);
        }

        public void MoveToDrafts()
        {
            MoveSelected(MainViewMessages.MOVE_TO_DRAFTS_CONFIRM_QUESTION, MainViewMessages.MOVE_TO_DRAFTS_CONFIRM_QUESTION_CAPITON, MainViewMessages.ERROR_MOVE_TO_DRAFTS, controller.MoveToDrafts);
        }

        public void MoveFromDrafts()
        {
            MoveSelected(MainViewMessages.MOVE_FROM_DRAFTS_CONFIRM_QUESTION, MainViewMessages.MOVE_FROM_DRAFTS_CONFIRM_QUESTION_CAPITON, MainViewMessages.ERROR_MOVE_FROM_DRAFTS, controller.MoveFromDrafts);
        }

        /// <summary>
        /// Needs no gateway: the signed declaration goes back to Imported without its signature.
        /// </summary>
        public void RevokeSignature()
        {
            MoveSelected(MainViewMessages.REVOKE_SIGNATURE_CONFIRM_QUESTION, MainViewMessages.REVOKE_SIGNATURE_CONFIRM_QUESTION_CAPITON, MainViewMessages.ERROR_REVOKE_SIGNATURE, controller.RevokeSignature);
        }

        public void MoveToImported()
        {
            MoveSelected(MainViewMessages.MOVE_TO_IMPORTED_CONFIRM_QUESTION, MainViewMessages.MOVE_TO_IMPORTED_CONFIRM_QUESTION_CAPITON, MainViewMessages.ERROR_MOVE_TO_IMPORTED, controller.MoveToImported);
        }

        public void CopyToImported()
        {
            MoveSelected(MainViewMessages.COPY_TO_IMPORTED_CONFIRM_QUESTION, MainViewMessages.COPY_TO_IMPORTED_CONFIRM_QUESTION_CAPITON, MainViewMessages.ERROR_COPY_TO_IMPORTED, controller.CopyToImported);
        }

        /// <summary>
        /// Deletes every declaration of the taxpayer in the bin, once the user agrees.
        /// </summary>
        public void EmptyBinFolder()
        {
            // No ends the action before anything is deleted or reloaded.
            if (view.ShowMessage("Usunąć wszystkie deklaracje z kosza?", MainViewMessages.DELETE_CONFIRM_QUESTION_CAPITON, MessageType.YesNo) == DialogResult.No)
                return;
            try
            {
                // Only the current taxpayer's bin is emptied. The first failure stops the loop,
                // and the declarations deleted before it stay deleted.
                foreach (TaxDeclarationSummary summary in controller.GetTaxDeclarationSummariesFromFolder(Folder.Bin, applicationController.CurrentTaxPayer))
                    controller.Delete(summary.Id);
            }
            catch (Exception ex)
            {
                ShowError(MainViewMessages.ERROR_DELETE, ex);
            }
            // The selection is reset only while the bin itself is listed. Otherwise the listed
            // folder is unchanged, and only its counts need refreshing.
            UpdateTaxDeclarationSummaries(currentFolder == Folder.Bin, true);
        }

        public void Rename()
        {
            try
            {
                TaxDeclaration declaration = GetSelectedTaxDeclaration();
                if (declaration == null)
                    return;
                IRenamePresenter renamePres = applicationController.GetPresenter<IRenamePresenter>();
                renamePres.TaxDeclaration = declaration;
                // The list is reloaded only when the rename dialog reports a change, keeping the
                // selection and scroll position.
                if (renamePres.ShowView())
                    UpdateTaxDeclarationSummaries(false, true);
            }
            catch (Exception ex)
            {
                ShowError(MainViewMessages.ERROR_RENAME, ex);
            }
        }

        /// <summary>
        /// The declaration's XML (and its receipt's, once received) as text, below its name, type
        /// and sending details.
        /// </summary>
        public void ShowXML()
        {
            try
            {
                TaxDeclaration declaration = GetSelectedTaxDeclaration();
                if (declaration == null)
                    return;
                var text = new StringBuilder();
                text.Append("Deklaracja: ").AppendLine(declaration.CustomName);
                text.Append("Typ deklaracji: ").AppendLine(declaration.TaxDeclarationType);
                // The sending line appears only once the declaration has a send date.
                if (declaration.SendDate.HasValue)
                    text.AppendFormat(" wysłana w dniu: {0}, numer referencyjny: {1}, status: {2} - {3}", declaration.SendDate, declaration.ReferenceNumber,
                        declaration.StatusNumber, declaration.StatusDescription).AppendLine();
                text.AppendLine().Append(Indented(declaration.XmlTaxDeclaration));
                // The receipt section is added only when a receipt is stored.
                if (declaration.DeliveryNote != null)
                    text.AppendLine().AppendLine().AppendLine("UPO:").Append(Indented(declaration.DeliveryNote));

                IXmlPreviewPresenter xmlPres = applicationController.GetPresenter<IXmlPreviewPresenter>();
                xmlPres.XmlText = text.ToString();
                xmlPres.ShowView();
            }
            catch (Exception ex)
            {
                ShowError(MainViewMessages.ERROR_VIEW_DECLARATION, ex);
            }
        }

        internal static string Indented(XmlDocument xml)
        {
            // The writer is disposed before the text is read, so everything it buffered is flushed
            // into the StringWriter. The output uses four-space indentation.
            using (var text = new StringWriter())
            {
                using (var writer = new XmlTextWriter(text) { Formatting = Formatting.Indented, Indentation = 4 })
                    xml.WriteTo(writer);
                return text.ToString();
            }
        }

        /// <summary>
        /// The errors the declaration's form type finds in its data.
        /// </summary>
        public void ShowErrorsForDeclaration(int id)
        {
            try
            {
                // Works on the given id, not on the view's selection.
                TaxDeclaration declaration = controller.GetTaxDeclarationById(id);
                // The version is chosen from the stored XML, just as when the declaration is
                // opened.
                ITaxDeclarationFormType formType = GetFormType(declaration.TaxDeclarationType, type => type.SelectVersion(declaration.XmlTaxDeclaration));
                if (formType == null)
                {
                    view.ShowMessage(MainViewMessages.ERROR_UNSUPPORTED_DECLARATION_TYPE, ViewMessages.ERROR, MessageType.Error);
                    return;
                }
                string[] errors = formType.CreateFromXML(declaration.XmlTaxDeclaration).Validate();
                // Nothing is shown when the form returns no errors, whether as null or as an empty
                // array.
                if (errors != null && errors.Length > 0)
                    view.ShowMessage(MainViewMessages.DECLARATION_VALIDATION_ERRORS + Environment.NewLine + string.Join(Environment.NewLine, errors),
                        ViewMessages.INFO, MessageType.Warning);
            }
            catch (Exception ex)
            {
                ShowError(MainViewMessages.ERROR_VALIDATE_DECLARATION, ex);
            }
        }

        /// <summary>
        /// Opens the declaration in the preview, where it can be filled and saved while it is not
        /// signed.
        /// </summary>
        public void ShowTaxDeclaration()
        {
            try
            {
                TaxDeclaration declaration = GetSelectedTaxDeclaration();
                if (declaration == null)
                    return;
                ITaxDeclarationFormType formType = GetFormType(declaration.TaxDeclarationType, type => type.SelectVersion(declaration.XmlTaxDeclaration));
                if (formType == null)
                    throw new NotSupportedException(declaration.TaxDeclarationType);

                ITaxDeclarationPreviewPresenter previewPres = applicationController.GetPresenter<ITaxDeclarationPreviewPresenter>();
                previewPres.TaxDeclaration = declaration;
                previewPres.TaxDeclarationFormType = formType;
                previewPres.ShowView();
                applicationController.SetLastUsedModule(Constants.ModuleDeclarations);
                // Runs after the preview's ShowView returns and keeps the selection, because
                // saving may have changed the declaration.
                UpdateTaxDeclarationSummaries(false, true);
            }
            catch (System.Runtime.InteropServices.COMException ex)
            {
                ShowError(MainViewMessages.ERROR_VIEW_DECLARATION_COMERROR, ex);
            }
            catch (NotSupportedException ex)
            {
                ShowError(MainViewMessages.ERROR_VIEW_DECLARATION_FORM_MISSING, ex);
            }
            catch (Exception ex)
            {
                ShowError(MainViewMessages.ERROR_VIEW_DECLARATION, ex);
            }
        }

        /// <summary>
        /// The form list, where new declarations are made; the list is reloaded afterwards.
        /// </summary>
        public void ShowTaxDeclarationFormManager()
        {
            try
            {
                applicationController.GetPresenter<IFormManagementPresenter>().ShowView();
            }
            catch (Exception ex)
            {
                ShowError(MainViewMessages.ERROR_VIEW_TAX_FORM_MANAGER, ex);
            }
            // Recorded and reloaded even after an error, since declarations may have been created
            // before it.
            applicationController.SetLastUsedModule(Constants.ModuleDeclarations);
            UpdateTaxDeclarationSummaries(false, true);
        }

        public void SetActionsToBlock(MainViewActionsEnum[] actionsToBlock)
        {
            // Stored so that later selection changes in SetTaxDeclarationSummary apply the same
            // blocks. The buttons are rebuilt at once for the current selection.
            this.actionsToBlock = actionsToBlock;
            view.ButtonsController = MainViewButtonsControllerFactory.GetMainViewButtonsController(currentFolder,
                view.SelectedTaxDeclarationSummaryIds.Count > 0, actionsToBlock);
        }

        public void SetActionNames(Dictionary<MainViewActionsEnum, string> actionNamesDictionary)
        {
            view.ActionNames = actionNamesDictionary;
        }

        /// <summary>
        /// The module has no window of its own: it is shown inside the main window
        /// (IntsallInContainer), so showing and closing it leave nothing to do.
        /// </summary>
        public void ShowView()
        {
        }

        public void ShowView(bool modal, IWin32Window parent)
        {
        }

        public void CloseView()
        {
        }

        public void ShowHelp()
        {
            try
            {
                applicationController.GetPresenter<IHelpPresenter>().ShowView();
            }
            catch (Exception ex)
            {
                ShowError(MainViewMessages.ERROR_HELP, ex);
            }
        }

        #region IModulePresenter

        /// <summary>
        /// Once: the form filter gets the module's form types and the view opens its first folder.
        /// </summary>
        public void InitializeModule()
        {
            if (moduleInitialized)
                return;
            // The flag is set before the view calls, so a failure inside them is not retried on
            // the next call.
            moduleInitialized = true;
            // The filter is given the form types that belong to this module.
            view.UpdateTaxDeclarationFilter(formCatalog.GetModuleDeclaractionsFormTypes());
            view.InitializeModule();
        }

        public void IntsallInContainer(IModuleContainer container)
        {
            view.IntsallInContainer(container);
        }

        public void UpdateOnTaxPayerChanged()
        {
            // A different taxpayer's list starts from its first declaration, without the old
            // scroll position.
            UpdateTaxDeclarationSummaries(true, false);
        }

        /// <summary>
        /// The first selected declaration's id, -1 for none; setting it (to a stored declaration's
        /// id) opens the declaration's folder and selects it.
        /// </summary>
        public int SelectedObjectId
        {
            get
            {
                List<int> ids = view.SelectedTaxDeclarationSummaryIds;
                // The getter returns the first selected id, while the detail pane and the
                // single-declaration actions use the last one.
                return ids.Count > 0 ? ids[0] : -1;
            }
            set
            {
                TaxDeclaration declaration = controller.GetTaxDeclarationById(value);
                // Switching folders reloads that folder and selects its first declaration. The
                // next two lines then replace that selection with the requested id.
                if (declaration.Folder != currentFolder)
                    ChangeCurrentFolder(declaration.Folder);
                view.SelectedTaxDeclarationSummaryIds = new List<int> { value };
                SetTaxDeclarationSummary(value);
            }
        }

        #endregion
    }
}
