/*
 * Drives the main document list: it loads the current taxpayer's documents for one folder into a
 * typed data set and keeps the view's selection, buttons and folder counters in step with it.
 * Every action the view triggers (import, send, print, fetch delivery note, moving between
 * folders, delete, rename, preview, validation errors) reads the selected ids from the view and
 * calls the document controller or opens a child presenter from the application controller. Long
 * batch operations run as a lambda inside a progress presenter, and its dialog result decides
 * between rethrowing its error, a cancel notice or a summary message. Most actions end by
 * rebuilding the list through UpdateJpkDocumentSummaries, which is the only place the data set is
 * refilled.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using eDeklaracje.Common;
using eDeklaracje.Configurator;
using eDeklaracje.DataAccess.Contracts;
using eDeklaracje.Entities;

using Jpk.Forms;
using Jpk.Model;
using Jpk.Presentation.Module.ErrorPres;
using Jpk.Presentation.Module.HelpPres;
using Jpk.Presentation.Module.ImportPres;
using Jpk.Presentation.Module.PrintPres;
using Jpk.Presentation.Module.RenamePres;
using Jpk.Presentation.Module.SendPres;
using Jpk.Presentation.Module.XmlPreviewPres;
using System.Windows.Forms;

namespace Jpk.Presentation.Module
{
    /// <summary>
    /// Holds the folder being shown and the data set bound to it; all data access goes through the
    /// injected controller, data provider and license manager.
    /// </summary>
    public class MainPresenterJPK : IMainPresenterJPK, IModulePresenter
    {
        /// <summary>
        /// Rows for the current folder only; cleared and refilled on every refresh, so row lookups
        /// such as the invalid-XML check see just what the grid shows.
        /// </summary>
        public JPKSummaryDataSet DataSet { get; private set; }
        private readonly IApplicationController applicationController;

        private readonly IMainViewJPK view;
        private readonly IJpkDocumentController controller;
        private readonly IJpkDocumentDataProvider dataProvider;
        private readonly IProgramUsageLog usageLog;
        private readonly ILicenseManager licenseManager;

        /// <summary>
        /// Starts at Imported and changes only through ChangeCurrentFolder; every refresh and every
        /// buttons controller is built for this folder.
        /// </summary>
        private Folder currentFolder;

        /// <summary>
        /// Never assigned in this class, so the buttons factory always receives its current value
        /// unchanged.
        /// </summary>
        private MainViewActionsEnum[] actionsToBlock = null;
        /// <summary>
        /// Guards InitializeModule so the view is initialized at most once per presenter.
        /// </summary>
        private bool moduleInitialized = false;

        #region Konstruktor

        /// <summary>
        /// Every dependency is required; a null argument fails right away with
        /// ArgumentNullException naming that parameter, before any field is set.
        /// </summary>
        public MainPresenterJPK(IApplicationController applicationController, IJpkDocumentController controller, IJpkDocumentDataProvider dataProvider, IMainViewJPK view, IProgramUsageLog usageLog, ILicenseManager licenseManager)
        {
            if (applicationController == null) throw new ArgumentNullException("applicationController");
            if (controller == null) throw new ArgumentNullException("controller");
            if (dataProvider == null) throw new ArgumentNullException("dataProvider");
            if (view == null) throw new ArgumentNullException("view");
            if (usageLog == null) throw new ArgumentNullException("usageLog");
            if (licenseManager == null) throw new ArgumentNullException("licenseManager");

            this.applicationController = applicationController;
            this.controller = controller;
            this.dataProvider = dataProvider;
            this.view = view;
            this.usageLog = usageLog;
            this.licenseManager = licenseManager;

            this.DataSet = new JPKSummaryDataSet();
            this.currentFolder = Folder.Imported;

            // Attaching comes last so the view can call back into a presenter whose fields, data
            // set and starting folder are already in place.
            view.AttachPresenter(this);
        }

        #endregion Konstruktor

        /// <summary>
        /// Switching folders always resets the selection to the first row and does not keep the
        /// scroll position, because the rows belong to a different folder.
        /// </summary>
        public void ChangeCurrentFolder(Folder folder)
        {
            this.currentFolder = folder;
            // Dictionary indexer: a folder with no entry in CurrentFolderName.dictionary throws
            // KeyNotFoundException before the list is reloaded.
            view.CurrentFolderName = CurrentFolderName.dictionary[folder];
            this.UpdateJpkDocumentSummaries(true, false);
        }

        /// <summary>
        /// Refresh JPK document summaries in data set (widok przegladac/importowane dane)
        /// </summary>
        private void UpdateJpkDocumentSummaries(bool resetSelection, bool holdRowPosition)
        {
            // Scroll position and selection are read before the table is cleared and reloaded, so
            // they reflect what the user had before the refresh.
            int topRow = view.TopVisibleRow;
            List<int> selectedIds = view.SelectedJpkDocumentSummaryIds;

            // The whole table is rebuilt rather than merged, so rows that left the folder (moved,
            // deleted, sent) simply disappear.
            DataSet.JpkDocument.Clear();

            List<JpkDocumentSummary> summaries = controller.GetJpkDocumentSummariesFromFolder(currentFolder, applicationController.CurrentTaxPayer);
            // BeginLoadData/EndLoadData bracket the bulk add so the DataTable suspends
            // notifications, index maintenance and constraints while rows are added one by one.
            DataSet.JpkDocument.BeginLoadData();
            foreach (JpkDocumentSummary jpkDocument in summaries)
            {
                this.AddJpkDocumentSummaryToDataSet(jpkDocument);
            }
            DataSet.JpkDocument.EndLoadData();

            // Folder counters are taken for all folders of the taxpayer, not only the current one,
            // so the view's per-folder totals stay correct after moves between folders.
            Dictionary<Folder, int> counters = controller.GetJpkDocumentCountInFolders(applicationController.CurrentTaxPayer);
            view.UpdateJpkDocumentCountInFolders(counters);

            int? newSelectedJpkDocumentSummaryId = null;
            // The previous selection is dropped when the caller asks for it or when nothing was
            // selected; e.g. an empty selection over a folder whose first summary has id 12
            // becomes [12], and an empty folder gives an empty list and later a null id.
            if (resetSelection || selectedIds.Count == 0)
            {
                JpkDocumentSummary firstSummary = summaries.FirstOrDefault();
                if (firstSummary != null)
                    selectedIds = new List<int>() { firstSummary.Id };
                else
                    selectedIds = new List<int>(); // żadna nie zaznaczona
            }
            if (selectedIds.Count > 0)
                newSelectedJpkDocumentSummaryId = selectedIds[selectedIds.Count - 1]; // centrujemy ostatnio zaznaczonego

            // Restoring the scroll position must come before setting the selection, so the grid
            // can then scroll to the selected row if needed.
            if (holdRowPosition)
                view.TopVisibleRow = topRow;
            // Musi być ustawiony przed wywołaniem view.SelectedJpkDocumentSummaryIds
            view.SelectedJpkDocumentSummaryIds = selectedIds;

            // Pushes the summary of the last selected id (or null) to the detail panel and
            // rebuilds the buttons for the current folder.
            SetJpkDocumentSummary(newSelectedJpkDocumentSummaryId);
            view.UpdateAfterDataRefresh();
        }

        /// <summary>
        /// Metoda wywoływana automatycznie przez widok danych
        /// </summary>
        public void SetJpkDocumentSummary(int? id)
        {
            // A null id leaves the summary null, which clears the detail panel and tells the
            // buttons factory there is no selection.
            JpkDocumentSummary jpkDocumentSummary = null;
            if (id.HasValue)
            {
                jpkDocumentSummary = controller.GetJpkDocumentSummaryById(id.Value);
            }

            view.JpkDocumentSummary = jpkDocumentSummary;
            // Rebuilt on every call so enabled actions always match the current folder and whether
            // anything is selected.
            view.ButtonsController = MainViewButtonsControllerFactory.GetMainViewButtonsController(currentFolder, id.HasValue, actionsToBlock);
        }

        /// <summary>
        /// Maps one summary onto a new typed row; nullable dates and the status number are assigned
        /// only when present, so absent values stay unset in their columns.
        /// </summary>
        private void AddJpkDocumentSummaryToDataSet(JpkDocumentSummary jpkDocumentSummary)
        {
            JPKSummaryDataSet.JpkDocumentRow row = DataSet.JpkDocument.NewJpkDocumentRow();
            row.Id = jpkDocumentSummary.Id;
            row.TaxPayerId = jpkDocumentSummary.TaxPayerID;
            row.CustomName = jpkDocumentSummary.CustomName;
            row.ReferenceNumber = jpkDocumentSummary.ReferenceNumber;
            row.ImportDate = jpkDocumentSummary.ImportDate;
            // Each date is also stored with its time stripped, in a separate NoTime column next to
            // the full timestamp.
            row.ImportDateNoTime = jpkDocumentSummary.ImportDate.Date;

            // SignDate is set first and its NoTime column is derived from the row value just
            // written, the same pattern as the send and confirm dates below.
            if (jpkDocumentSummary.SignDate.HasValue)
            {
                row.SignDate = jpkDocumentSummary.SignDate.Value;
                row.SignDateNoTime = row.SignDate.Date;
            }

            if (jpkDocumentSummary.SendDate.HasValue)
            {
                row.SendDate = jpkDocumentSummary.SendDate.Value;
                row.SendDateNoTime = row.SendDate.Date;
            }

            if (jpkDocumentSummary.ConfirmDate.HasValue)
            {
                row.ConfirmDate = jpkDocumentSummary.ConfirmDate.Value;
                row.ConfirmDateNoTime = row.ConfirmDate.Date;
            }

            row.CertyficateSerialNumber = jpkDocumentSummary.CertyficateSerialNumber;

            // Names longer than 30 characters are cut to 30 and suffixed with "...", e.g. a
            // 35-character name becomes 33 characters; a null name leaves the column unset.
            if (jpkDocumentSummary.SignerFullName != null)
            {
                if (jpkDocumentSummary.SignerFullName.Length > 30)
                    row.SignerFullName = jpkDocumentSummary.SignerFullName.Substring(0, 30) + "...";
                else
                    row.SignerFullName = jpkDocumentSummary.SignerFullName;
            }

            // A missing status number leaves the column unset, while the description is copied
            // even when null.
            if (jpkDocumentSummary.StatusNumber.HasValue)
            {
                row.StatusNumber = jpkDocumentSummary.StatusNumber.Value;
            }
            row.StatusDescription = jpkDocumentSummary.StatusDescription;

            // The folder is stored as the enum member's name string.
            row.Folder = jpkDocumentSummary.Folder.ToString();

            // Nowe w JPK
            row.JpkFormCode = jpkDocumentSummary.JpkFormCode;
            // Only Normal and InResponse get a display label; any other value or a missing type
            // leaves the column null.
            if (jpkDocumentSummary.JpkDocumentType.HasValue)
            {
                switch (jpkDocumentSummary.JpkDocumentType.Value)
                {
                    case JpkDocumentType.Normal:
                        row.JpkDocumentType = "Normalny / cykliczny";
                        break;
                    case JpkDocumentType.InResponse:
                        row.JpkDocumentType = "Kontrola";
                        break;
                    default:
                        row.JpkDocumentType = null;
                        break;
                }
            }
            else
            {
                row.JpkDocumentType = null;
            }
            row.IsXmlValid = jpkDocumentSummary.IsXmlValid;

            // Adding to the table makes the row visible to the grid and to
            // JpkDocumentIdListContainsInvalidXml.
            DataSet.JpkDocument.AddJpkDocumentRow(row);
        }

        #region Funkcje wywoływane przez View

        /// <summary>
        /// Importuj plik kontrolny (widok przegladac/importowane dane)
        /// </summary>
        public void ImportData()
        {
            // Set once the user picks at least one file and never cleared, so the list is
            // refreshed afterwards even when the import is cancelled or fails.
            bool importJpkDocumentsSuccessfull = false;
            try
            {
                // The open-file dialog collects the parsed forms; an empty JpkDocumentDatas means
                // the user chose nothing and the method ends without a refresh.
                IOpenFilePresenter openFilePresenter = applicationController.GetPresenter<IOpenFilePresenter>();
                openFilePresenter.ShowView();

                if (openFilePresenter.JpkDocumentDatas.Count > 0)
                {
                    importJpkDocumentsSuccessfull = true;

                    List<IJpkForm> jpkDocumentDatas = openFilePresenter.JpkDocumentDatas;
                    IProgressReportPresenter progressReportPres = applicationController.GetPresenter<IProgressReportPresenter>();
                    progressReportPres.AllowCancel = true;
                    progressReportPres.InformationOnStart = MainViewMessages.IMPORT_IMPORTING_START;
                    progressReportPres.InformationFormat = MainViewMessages.IMPORT_IMPORTING_PROGRESS;
                    progressReportPres.Text = MainViewMessages.IMPORT_IMPORTING_TITLE;
                    // Runs inside the progress presenter; each form becomes a stored document, and
                    // the counters are tallied in an ImportResult returned as the presenter's
                    // Result.
                    progressReportPres.Logic = (IProgressReporter reporter) =>
                    {
                        ImportResult importFilesResult = new ImportResult();
                        reporter.ReportStartWork(jpkDocumentDatas.Count());
                        foreach (IJpkForm jpkDocumentData in jpkDocumentDatas)
                        {
                            // Cancellation is checked before each form, so forms already created
                            // stay imported and the loop just stops.
                            if (reporter.IsCancellationPending())
                            {
                                break;
                            }
                            reporter.ReportProgress(1);
                            JpkDocument jpkDocument = controller.CreateJpkDocument(jpkDocumentData, applicationController.CurrentTaxPayer);
                            // SuccessCount counts every created document, valid or not; ErrorCount
                            // and NoLicenseCount are subsets of it, e.g. 5 files with 2 invalid
                            // and 1 unlicensed give 5, 2, 1.
                            importFilesResult.SuccessCount = importFilesResult.SuccessCount + 1;
                            if (!jpkDocument.IsXmlValid)
                            {
                                importFilesResult.ErrorCount = importFilesResult.ErrorCount + 1;
                            }

                            // A missing period bound falls back to the other bound, then to the
                            // creation date, then to now; a form with only DateTo checks the
                            // single day DateTo to DateTo.
                            DateTime docDateFrom = jpkDocumentData.DateFrom ?? jpkDocumentData.DateTo ?? jpkDocumentData.DateCreated ?? DateTime.Now;
                            DateTime docDateTo = jpkDocumentData.DateTo ?? jpkDocumentData.DateFrom ?? jpkDocumentData.DateCreated ?? DateTime.Now;
                            // The license check only counts unlicensed files for the summary; the
                            // document has already been created and stays imported.
                            if (!licenseManager.IsJpkDocumentLicensed(jpkDocumentData.FormSystemCode, docDateFrom.Date, docDateTo.Date))
                            {
                                importFilesResult.NoLicenseCount = importFilesResult.NoLicenseCount + 1;
                            }
                        }
                        reporter.ReportEndWork();
                        return importFilesResult;
                    };

                    // Unlike the other progress runs here, this one is shown with the view's
                    // window handle.
                    DialogResult result = progressReportPres.ShowView(view.WindowHandle);
                    // An Abort result means the progress presenter holds an exception; throwing it
                    // routes it to the catch below and the error presenter.
                    if (result == DialogResult.Abort)
                    {
                        throw progressReportPres.Error;
                    }
                    // After a cancel no counts are shown, only a notice; documents imported before
                    // the cancel remain.
                    if (result == DialogResult.Cancel)
                    {
                        view.ShowMessage(MainViewMessages.IMPORT_CANCELLED, "Informacja", MessageType.Information);
                    }
                    else
                    {
                        // Result is the ImportResult returned by the lambda, so the cast matches
                        // what the logic produced.
                        ImportResult importFilesResult = (ImportResult)progressReportPres.Result;

                        #region informacja o braku licencji do niektorych lub wszystkich importowanych tpv

                        string licenseInfo;
                        // Wording follows SuccessCount and NoLicenseCount: 1 of 1 unlicensed gives
                        // the single-file text, 4 of 4 the all-files text, 2 of 4 the counted
                        // plural text and 1 of 4 the counted singular text.
                        if (importFilesResult.NoLicenseCount > 0)
                        {
                            if (importFilesResult.SuccessCount > 1)
                            {
                                // dwa lub wiecej
                                if (importFilesResult.SuccessCount == importFilesResult.NoLicenseCount)
                                {
                                    // wszystkie 
                                    licenseInfo = "UWAGA: brak licencji na wysłanie zaimportowanych plików kontrolnych";
                                }
                                else
                                {
                                    // tylko niektore
                                    if (importFilesResult.NoLicenseCount > 1)
                                    {
                                        licenseInfo = "UWAGA: brak licencji na wysłanie " + importFilesResult.NoLicenseCount.ToString() + " zaimportowanych plików kontrolnych";
                                    }
                                    else
                                    {
                                        licenseInfo = "UWAGA: brak licencji na wysłanie " + importFilesResult.NoLicenseCount.ToString() + " zaimportowanego pliku kontrolnego";
                                    }
                                }
                            }
                            else
                            {
                                licenseInfo = "UWAGA: brak licencji na wysłanie zaimportowanego pliku kontrolnego";
                            }

                            // When the licensee has licensed periods, the message also gives the
                            // latest end date any of them covers.
                            Licensee activeLicense = licenseManager.GetLicensee();
                            if (activeLicense != null && activeLicense.LicensedJpkPeriods != null && activeLicense.LicensedJpkPeriods.Length > 0)
                            {
                                // Takes the latest DateTo across all periods, e.g. periods ending
                                // in two different months give the later month's end date.
                                DateTime maxLicencedDate = activeLicense.LicensedJpkPeriods.Max(p => p.DateTo);
                                licenseInfo += Environment.NewLine + "Posiadana licencja pozwala na wysyłkę plików kontrolnych zawierających dane do dnia: " + maxLicencedDate.ToShortDateString();
                            }
                        }
                        else
                        {
                            // An empty license line still goes into the format; Trim removes the
                            // trailing whitespace it would leave.
                            licenseInfo = string.Empty;
                        }

                        #endregion

                        // The summary format takes four values: created count, invalid count,
                        // InvalidDeclarationTypeCount (left at its ImportResult value) and the
                        // license text.
                        view.ShowMessage(
                            string.Format(MainViewMessages.IMPORT_SUCCESS_SUMMARY,
                                importFilesResult.SuccessCount,
                                importFilesResult.ErrorCount,
                                importFilesResult.InvalidDeclarationTypeCount,
                                licenseInfo
                                ).Trim(),
                            "Informacja", MessageType.Information
                        );
                    }
                }
            }
            catch (Exception ex)
            {
                IErrorPresenter errorPresenter = applicationController.GetPresenter<IErrorPresenter>();
                errorPresenter.SetError(MainViewMessages.ERROR_IMPORT, "Błąd", ex);
                errorPresenter.ShowView();
            }
            // Recording the module and refreshing run outside the try, so they happen after an
            // error too; the refresh resets selection and keeps the scroll position.
            if (importJpkDocumentsSuccessfull)
            {
                applicationController.SetLastUsedModule(Constants.ModuleJPK);
                UpdateJpkDocumentSummaries(true, true);
            }
        }

        public void Send()
        {
            // Becomes true only after the progress run returns normally or is cancelled; after an
            // exception the refresh keeps the user's selection.
            bool resetSelection = false;
            try
            {
                List<int> selectedIds = this.view.SelectedJpkDocumentSummaryIds;
                if (selectedIds.Count > 0)
                {
                    // The invalid-XML check uses the rows currently in the data set, so it depends
                    // on the grid having been refreshed for the current folder.
                    if (JpkDocumentIdListContainsInvalidXml(selectedIds))
                    {
                        DialogResult invalidDocumentsResult = view.ShowMessage(MainViewMessages.DOCUMENTS_INCLUDE_INVALID_QUESTION, MainViewMessages.DOCUMENTS_SEND_SENDING_TITLE, MessageType.Question);
                        // Answering No returns from inside the try, which skips the final refresh
                        // and SetLastUsedModule at the end of the method.
                        if (invalidDocumentsResult == DialogResult.No)
                        {
                            return;
                        }
                    }

                    // Full documents are loaded for the dialog in selection order, and the array
                    // is materialized here so the controller is queried once per id.
                    ISendPresenter sendPresenter = this.applicationController.GetPresenter<ISendPresenter>();
                    var docs = from id in selectedIds select this.controller.GetJpkDocumentById(id);
                    sendPresenter.JpkDocuments = docs.ToArray();
                    
                    // A false result from the send dialog ends the action with no refresh, like
                    // declining the invalid-XML question.
                    if (!sendPresenter.ShowView())
                    {
                        return;
                    }
                    
                    // The PIN and the certificate settings read from sendPresenter are captured by
                    // the lambda and reused for every document.
                    string pinCode = sendPresenter.PINCode;
                    
                    IProgressReportPresenter progressReportPres = applicationController.GetPresenter<IProgressReportPresenter>();
                    progressReportPres.AllowCancel = true;
                    progressReportPres.InformationOnStart = MainViewMessages.DOCUMENTS_SEND_SENDING_TITLE;
                    progressReportPres.InformationFormat = MainViewMessages.DOCUMENTS_SEND_SENDING_PROGRESS;
                    progressReportPres.Text = MainViewMessages.DOCUMENTS_SEND_SENDING_TITLE;
                    // Each selected id is reloaded from the controller and re-parsed, so the
                    // license check uses the stored file rather than the grid row.
                    progressReportPres.Logic = (IProgressReporter reporter) =>
                    {
                        SendResult sendResult = new SendResult();
                        for (int i = 0; i < selectedIds.Count; i++)
                        {
                            // The progress format is rebuilt per document with the position
                            // prefixed and a literal {0} left for the progress text, e.g. the
                            // second of three gives "(2/3) {0}".
                            progressReportPres.InformationFormat = string.Format("({0}/{1}) {2}", i + 1, selectedIds.Count, "{0}");
                            if (reporter.IsCancellationPending())
                            {
                                break;
                            }
                            int id = selectedIds[i];
                            JpkDocument jpkDocument = controller.GetJpkDocumentById(id);
                            // The form is parsed again from the stored file to read its form code
                            // and period, which the license check needs.
                            IJpkForm jpkForm = this.dataProvider.GetJpkDocumentData(jpkDocument.CustomName, jpkDocument.JpkFile);
                            DateTime docDateFrom = jpkForm.DateFrom ?? jpkForm.DateTo ?? jpkForm.DateCreated ?? DateTime.Now;
                            DateTime docDateTo = jpkForm.DateTo ?? jpkForm.DateFrom ?? jpkForm.DateCreated ?? DateTime.Now;
                            // Unlicensed documents are skipped without signing and only counted;
                            // the loop carries on with the next id.
                            if (licenseManager.IsJpkDocumentLicensed(jpkForm.FormSystemCode, docDateFrom.Date, docDateTo.Date))
                            {
                                controller.SignAndSend(
                                    id,
                                    sendPresenter.Certificate,
                                    sendPresenter.CertificateKeyEncryption,
                                    sendPresenter.JpkDocumentType,
                                    pinCode,
                                    reporter);
                                sendResult.SendCount = sendResult.SendCount + 1;
                            }
                            else
                            {
                                // SendCount plus NoLicenseCount equals the number of documents
                                // processed before any cancel.
                                sendResult.NoLicenseCount = sendResult.NoLicenseCount + 1;
                            }
                        }
                        return sendResult;
                    };

                    // Abort is rethrown into the catch below, cancel shows a notice, and otherwise
                    // the sent and unlicensed counts are reported.
                    DialogResult result = progressReportPres.ShowView();
                    if (result == DialogResult.Abort)
                    {
                        throw progressReportPres.Error;
                    }
                    if (result == DialogResult.Cancel)
                    {
                        view.ShowMessage(MainViewMessages.DOCUMENTS_SEND_CANCELLED, "Informacja", MessageType.Information);
                    }
                    else
                    {
                        SendResult sendResult = (SendResult)progressReportPres.Result;
                        view.ShowMessage(string.Format(MainViewMessages.DOCUMENTS_SEND_SUMMARY, sendResult.SendCount, sendResult.NoLicenseCount), "Informacja", MessageType.Information);
                    }
                    // Set after both the cancel and the normal path, so the following refresh
                    // selects the first row of the reloaded folder.
                    resetSelection = true;
                }
            }
            catch (Exception ex)
            {
                IErrorPresenter errorPresenter = this.applicationController.GetPresenter<IErrorPresenter>();
                errorPresenter.SetError(MainViewMessages.ERROR_SEND, "Błąd", ex);
                errorPresenter.ShowView();
            }
            // Runs on every path that did not return early, including after an exception.
            this.applicationController.SetLastUsedModule(Constants.ModuleJPK);
            UpdateJpkDocumentSummaries(resetSelection, true);
        }

        public void Print()
        {
            try
            {
                // Printing changes no data, so neither a refresh nor SetLastUsedModule follows.
                List<int> selectedIds = view.SelectedJpkDocumentSummaryIds;
                if (selectedIds.Count > 0)
                {
                    List<JpkDocument> jpkDocuments = new List<JpkDocument>();
                    // Documents are loaded one by one in selection order; a failure on any id ends
                    // in the error presenter and nothing is printed.
                    foreach (int id in selectedIds)
                    {
                        jpkDocuments.Add(controller.GetJpkDocumentById(id));
                    }
                    IPrintPresenter printPres = applicationController.GetPresenter<IPrintPresenter>();
                    printPres.JpkDocuments = jpkDocuments.ToArray();
                    printPres.ShowView();
                }
            }
            catch (Exception ex)
            {
                IErrorPresenter errorPresenter = applicationController.GetPresenter<IErrorPresenter>();
                errorPresenter.SetError(MainViewMessages.ERROR_PRINT_JPK_DOCUMENT_OR_UPO, "Błąd", ex);
                errorPresenter.ShowView();
            }
        }

        public void GetDeliveryNote()
        {
            try
            {
                List<int> selectedJpkDocumentSummaryIds = view.SelectedJpkDocumentSummaryIds;
                if (selectedJpkDocumentSummaryIds.Count > 0)
                {
                    // The delivery note is requested per selected id inside the progress
                    // presenter, and the outcome is tallied in a ConfirmationResult.
                    IProgressReportPresenter progressReportPres = applicationController.GetPresenter<IProgressReportPresenter>();
                    progressReportPres.AllowCancel = true;
                    progressReportPres.InformationOnStart = MainViewMessages.DELIVERY_NOTE_RECEIVING_START;
                    progressReportPres.InformationFormat = MainViewMessages.DELIVERY_NOTE_RECEIVING_PROGRESS;
                    progressReportPres.Text = MainViewMessages.DELIVERY_NOTE_RECEIVING_TITLE;
                    progressReportPres.Logic = (IProgressReporter reporter) =>
                    {
                        ConfirmationResult confirmationResult = new ConfirmationResult();
                        reporter.ReportStartWork(selectedJpkDocumentSummaryIds.Count());
                        foreach (int id in selectedJpkDocumentSummaryIds)
                        {
                            if (reporter.IsCancellationPending())
                            {
                                break;
                            }
                            reporter.ReportProgress(1);
                            JpkDocument jpkDocument = controller.GetDeliveryNote(id);
                            // A document that comes back in the Error folder counts as an error;
                            // every other one counts as a success whether or not it already has a
                            // confirmation date.
                            if (jpkDocument.Folder == Folder.Error)
                            {
                                confirmationResult.ErrorCount = confirmationResult.ErrorCount + 1;
                            }
                            else
                            {
                                confirmationResult.SuccessCount = confirmationResult.SuccessCount + 1;
                                // Successes without a ConfirmDate are counted separately so the
                                // summary can report how many are really confirmed.
                                if (!jpkDocument.ConfirmDate.HasValue)
                                {
                                    confirmationResult.ConfirmationNotReadyCount = confirmationResult.ConfirmationNotReadyCount + 1;
                                }
                            }
                        }
                        reporter.ReportEndWork();
                        return confirmationResult;
                    };

                    DialogResult result = progressReportPres.ShowView();
                    if (result == DialogResult.Abort)
                    {
                        throw progressReportPres.Error;
                    }
                    if (result == DialogResult.Cancel)
                    {
                        view.ShowMessage(MainViewMessages.DELIVERY_NOTE_CANCELLED, "Informacja", MessageType.Information);
                    }
                    else
                    {
                        ConfirmationResult confirmationResult = (ConfirmationResult)progressReportPres.Result;
                        // The second value is confirmed documents: e.g. 4 ids with 1 error, 3
                        // successes and 1 without a confirm date give 3, 2 and 1.
                        view.ShowMessage(string.Format(MainViewMessages.DELIVERY_NOTE_SUCCESS_SUMMARY, confirmationResult.SuccessCount, (confirmationResult.SuccessCount - confirmationResult.ConfirmationNotReadyCount), confirmationResult.ErrorCount),
                            "Informacja", MessageType.Information
                        );
                    }
                }
            }
            catch (Exception ex)
            {
                IErrorPresenter errorPresenter = applicationController.GetPresenter<IErrorPresenter>();
                errorPresenter.SetError(MainViewMessages.ERROR_GET_DELIVERY_NOTE, "Błąd", ex);
                errorPresenter.ShowView();
            }
            // The refresh keeps the selection and scroll position, because fetching notes only
            // updates the documents and may move them between folders.
            applicationController.SetLastUsedModule(Constants.ModuleJPK);
            UpdateJpkDocumentSummaries(false, true);
        }

        public void MoveToBin()
        {
            try
            {
                // Same pattern as the other folder actions: ask, apply the controller call to each
                // selected id in turn, then refresh with the first row selected.
                List<int> ids = view.SelectedJpkDocumentSummaryIds;
                if (ids.Count > 0)
                {
                    DialogResult answer = view.ShowMessage(MainViewMessages.MOVE_TO_BIN_CONFIRM_QUESTION, MainViewMessages.MOVE_TO_BIN_CONFIRM_QUESTION_CAPITON, MessageType.Question);
                    // Only an explicit No stops; any other answer from the question dialog goes
                    // ahead.
                    if (answer == DialogResult.No)
                    {
                        return;
                    }

                    // If a call throws partway, ids processed before it keep their new state, and
                    // the refresh below is skipped because control jumps to the catch.
                    foreach (int id in ids)
                    {
                        controller.MoveToBin(id);
                    }
                    // Selection is reset because the moved rows leave the current folder.
                    UpdateJpkDocumentSummaries(true, true);
                }
            }
            catch (Exception ex)
            {
                IErrorPresenter errorPresenter = applicationController.GetPresenter<IErrorPresenter>();
                errorPresenter.SetError(MainViewMessages.ERROR_MOVE_TO_BIN, "Błąd", ex);
                errorPresenter.ShowView();
            }
        }

        public void RestoreFromBin()
        {
            try
            {
                List<int> ids = view.SelectedJpkDocumentSummaryIds;
                if (ids.Count > 0)
                {
                    DialogResult answer = view.ShowMessage(MainViewMessages.RESTORE_FROM_BIN_CONFIRM_QUESTION, MainViewMessages.RESTORE_FROM_BIN_CONFIRM_QUESTION_CAPITON, MessageType.Question);
                    if (answer == DialogResult.No)
                    {
                        return;
                    }

                    foreach (int id in ids)
                    {
                        controller.RestoreFromBin(id);
                    }
                    UpdateJpkDocumentSummaries(true, true);
                }
            }
            catch (Exception ex)
            {
                IErrorPresenter errorPresenter = applicationController.GetPresenter<IErrorPresenter>();
                errorPresenter.SetError(MainViewMessages.ERROR_RESTORE_FROM_BIN, "Błąd", ex);
                errorPresenter.ShowView();
            }
        }

        public void Delete()
        {
            try
            {
                // Deletes each selected id through the controller after confirmation; the refresh
                // and the failure behaviour are the same as in MoveToBin.
                List<int> ids = view.SelectedJpkDocumentSummaryIds;
                if (ids.Count > 0)
                {
                    DialogResult answer = view.ShowMessage(MainViewMessages.DELETE_CONFIRM_QUESTION, MainViewMessages.DELETE_CONFIRM_QUESTION_CAPITON, MessageType.Question);
                    if (answer == DialogResult.No)
                    {
                        return;
                    }

                    foreach (int id in ids)
                    {
                        controller.Delete(id);
                    }
                    UpdateJpkDocumentSummaries(true, true);
                }
            }
            catch (Exception ex)
            {
                IErrorPresenter errorPresenter = applicationController.GetPresenter<IErrorPresenter>();
                errorPresenter.SetError(MainViewMessages.ERROR_DELETE, "Błąd", ex);
                errorPresenter.ShowView();
            }
        }

        public void MoveToArchive()
        {
            try
            {
                // Moves each selected id to the archive after confirmation, with the same
                // confirmation, partial-failure and refresh rules as MoveToBin.
                List<int> ids = view.SelectedJpkDocumentSummaryIds;
                if (ids.Count > 0)
                {
                    DialogResult answer = view.ShowMessage(MainViewMessages.MOVE_TO_ARCHIVE_CONFIRM_QUESTION, MainViewMessages.MOVE_TO_ARCHIVE_CONFIRM_QUESTION_CAPITON, MessageType.Question);
                    if (answer == DialogResult.No)
                    {
                        return;
                    }

                    foreach (int id in ids)
                    {
                        controller.MoveToArchive(id);
                    }
                    UpdateJpkDocumentSummaries(true, true);
                }
            }
            catch (Exception ex)
            {
                IErrorPresenter errorPresenter = applicationController.GetPresenter<IErrorPresenter>();
                errorPresenter.SetError(MainViewMessages.ERROR_MOVE_TO_ARCHIVE, "Błąd", ex);
                errorPresenter.ShowView();
            }
        }

        /// <summary>
        /// Documents the gateway rejected (Error folder) go back to Imported to be sent again.
        /// </summary>
        public void MoveToImported()
        {
            try
            {
                // Moves each selected id to Imported after confirmation, with the same
                // confirmation, partial-failure and refresh rules as MoveToBin.
                List<int> ids = view.SelectedJpkDocumentSummaryIds;
                if (ids.Count > 0)
                {
                    DialogResult answer = view.ShowMessage(MainViewMessages.MOVE_TO_IMPORTED_CONFIRM_QUESTION, MainViewMessages.MOVE_TO_IMPORTED_CONFIRM_QUESTION_CAPITON, MessageType.Question);
                    if (answer == DialogResult.No)
                    {
                        return;
                    }

                    foreach (int id in ids)
                    {
                        controller.MoveToImported(id);
                    }
                    UpdateJpkDocumentSummaries(true, true);
                }
            }
            catch (Exception ex)
            {
                IErrorPresenter errorPresenter = applicationController.GetPresenter<IErrorPresenter>();
                errorPresenter.SetError(MainViewMessages.ERROR_MOVE_TO_IMPORTED, "Błąd", ex);
                errorPresenter.ShowView();
            }
        }

        public void Rename()
        {
            try
            {
                List<int> ids = view.SelectedJpkDocumentSummaryIds;
                if (ids.Count > 0)
                {
                    // Acts on the last selected id, the same row UpdateJpkDocumentSummaries
                    // centres on.
                    int id = ids[ids.Count - 1];
                    JpkDocument jpkDocument = controller.GetJpkDocumentById(id);
                    IRenamePresenter renamePres = applicationController.GetPresenter<IRenamePresenter>();
                    renamePres.JpkDocument = jpkDocument;
                    // The list is refreshed only when the rename dialog returns true; selection
                    // and scroll position are kept because the row stays in the same folder.
                    if (renamePres.ShowView())
                    {
                        UpdateJpkDocumentSummaries(false, true);
                    }
                }
            }
            catch (Exception ex)
            {
                IErrorPresenter errorPresenter = applicationController.GetPresenter<IErrorPresenter>();
                errorPresenter.SetError(MainViewMessages.ERROR_RENAME, "Błąd", ex);
                errorPresenter.ShowView();
            }
        }

        public void ShowErrorsForJpkDocument(int id)
        {
            try
            {
                JpkDocument jpkDocument = controller.GetJpkDocumentById(id);
                // Valid documents return silently, so this method shows a message only for
                // documents stored as invalid.
                if (jpkDocument.IsXmlValid)
                {
                    return;
                }

                // The stored file is parsed again and validated afresh; a null or empty error list
                // produces no message.
                IJpkForm jpkForm = JpkFormCreator.CreateJpkForm(jpkDocument.JpkFile, jpkDocument.CustomName);
                string[] validationErrors = jpkForm.Validate();
                if ((validationErrors != null) && (validationErrors.Length > 0))
                {
                    // At most 8 errors are listed; e.g. 11 errors show the first 8 and then a line
                    // giving the remaining 3.
                    int validationMessageLimit = 8;
                    string message = String.Join(Environment.NewLine, validationErrors.Take(validationMessageLimit).ToArray());
                    view.ShowMessage(
                        MainViewMessages.JPK_DOCUMENT_VALIDATION_ERRORS + Environment.NewLine +
                        message +
                        ((validationErrors.Length > validationMessageLimit) ? Environment.NewLine + "..." + Environment.NewLine + "Plik zawiera jeszcze " + (validationErrors.Length - validationMessageLimit).ToString() + " błędów." : ""),
                        "Informacja", MessageType.Warning
                    );
                }
            }
            catch (Exception ex)
            {
                IErrorPresenter errorPresenter = applicationController.GetPresenter<IErrorPresenter>();
                errorPresenter.SetError(MainViewMessages.ERROR_VALIDATE_JPK_DOCUMENT, "Błąd", ex);
                errorPresenter.ShowView();
            }
        }

        public void ShowJpkDocument()
        {
            try
            {
                List<int> ids = view.SelectedJpkDocumentSummaryIds;
                if (ids.Count > 0)
                {
                    // Previews the last selected id only; nothing happens when the selection is
                    // empty.
                    int id = ids[ids.Count - 1];
                    JpkDocument jpkDocument = controller.GetJpkDocumentById(id);
                    IXmlPreviewPresenter xmlPreviewPresenter = applicationController.GetPresenter<IXmlPreviewPresenter>();
                    Licensee licence = licenseManager.GetLicensee();
                    xmlPreviewPresenter.JpkDocument = jpkDocument;
                    xmlPreviewPresenter.ShowView();
                }
            }
            catch (Exception ex)
            {
                IErrorPresenter errorPresenter = applicationController.GetPresenter<IErrorPresenter>();
                errorPresenter.SetError(MainViewMessages.ERROR_VIEW_DOCUMENT, "Błąd", ex);
                errorPresenter.ShowView();
            }
        }

        public void EmptyBinFolder()
        {
            // Empties the Bin of the current taxpayer regardless of the folder being shown; this
            // method has no catch, so a failing delete reaches the caller.
            List<JpkDocumentSummary> summaries = controller.GetJpkDocumentSummariesFromFolder(Folder.Bin, applicationController.CurrentTaxPayer);
            foreach (JpkDocumentSummary jpkDocument in summaries)
            {
                controller.Delete(jpkDocument.Id);
            }
            // Selection is reset only while the Bin itself is shown; in other folders the rows are
            // unchanged and the refresh keeps the user's selection.
            bool resetSelection = (this.currentFolder == Folder.Bin);
            UpdateJpkDocumentSummaries(resetSelection, true);
        }

        public void ShowHelp()
        {
            try
            {
                IHelpPresenter helpPres = applicationController.GetPresenter<IHelpPresenter>();
                helpPres.ShowView();
            }
            catch (Exception ex)
            {
                IErrorPresenter errorPresenter = applicationController.GetPresenter<IErrorPresenter>();
                errorPresenter.SetError(MainViewMessages.ERROR_HELP, "Błąd", ex);
                errorPresenter.ShowView();
            }
        }

        #endregion Funkcje wywoływane przez View

        #region Funkcje wywoływane przez Setup

        public void InitializeModule()
        {
            // Later calls return at once, so the view's InitializeModule runs only on the first
            // call.
            if (this.moduleInitialized)
            {
                return;
            }
            this.moduleInitialized = true;
            this.view.InitializeModule();
        }

        public void IntsallInContainer(IModuleContainer container)
        {
            this.view.IntsallInContainer(container);
        }

        /// <summary>
        /// A new taxpayer means an unrelated list, so the selection is reset and the old scroll
        /// position is not restored.
        /// </summary>
        public void UpdateOnTaxPayerChanged()
        {
            this.UpdateJpkDocumentSummaries(true, false);
        }

        public int SelectedObjectId 
        {
            get
            {
                // Returns the first selected id (not the last, as the actions use), or -1 when
                // nothing is selected.
                if (this.view.SelectedJpkDocumentSummaryIds.Count > 0)
                {
                    return this.view.SelectedJpkDocumentSummaryIds[0];
                }
                else
                {
                    return -1;
                }
            }
            set
            {
                // An id with no summary is ignored and leaves the folder and the selection
                // unchanged.
                JpkDocumentSummary jpkSummary = this.controller.GetJpkDocumentSummaryById(value);
                if (jpkSummary != null)
                {
                    // Switching folders reloads the list and selects its first row; the next lines
                    // then override that selection with the requested id.
                    if (jpkSummary.Folder != this.currentFolder)
                    {
                        this.ChangeCurrentFolder(jpkSummary.Folder);
                    }
 
                    // Selecting the id in the view does not by itself update the detail panel, so
                    // SetJpkDocumentSummary is called next.
                    this.view.SelectedJpkDocumentSummaryIds = new List<int>() { value };
                    this.SetJpkDocumentSummary(value);
                }
            }
        }

        #endregion Funkcje wywoływane przez Setup

        #region Private

        private bool JpkDocumentIdListContainsInvalidXml(List<int> jpkDocumentIds)
        {
            // Builds a lookup of the selected ids; ToDictionary throws ArgumentException if the
            // list holds the same id twice, so ids must be distinct.
            Dictionary<int, bool> jpkDocumentIdsDictionary = (from id in jpkDocumentIds select id).ToDictionary(id => id, id => true);
            // Scans the data set rows, so a selected id that has no row in the current folder
            // counts as valid; it returns true on the first invalid match.
            foreach (JPKSummaryDataSet.JpkDocumentRow row in DataSet.JpkDocument)
            {
                if (jpkDocumentIdsDictionary.ContainsKey(row.Id) && !row.IsXmlValid)
                {
                    return true;
                }
            }
            return false;
        }

        #endregion Private
    }
}
