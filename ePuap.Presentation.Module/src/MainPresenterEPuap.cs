/*
 * Presenter for the ePUAP module's main window. It keeps a typed DataSet table of document
 * summaries for the current folder and the current taxpayer, and UpdateDocumentSummaries refills
 * that table after most actions. Each action reads the selected ids from the view, calls the
 * document controller to import, sign and send, move, copy, rename or delete, and opens child
 * presenters taken from the application controller. Most actions catch their exceptions and show
 * them through the error presenter. The current folder is shared state: it decides which documents
 * are loaded and which button set the view receives.
 */
namespace ePuap.Presentation.Module
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Text;
	using System.Windows.Forms;
	using eDeklaracje.Common;
	using eDeklaracje.Configurator;
	using eDeklaracje.Entities;
	using eDeklaracje.Model;
	using eDeklaracje.TaxDeclarationFormContracts;
	using ePuap.Model;
	using ePuap.Presentation.Module.EPuapMailboxPres;
	using ePuap.Presentation.Module.ErrorPres;
	using ePuap.Presentation.Module.HelpPres;
	using ePuap.Presentation.Module.ImportPres;
	using ePuap.Presentation.Module.RenamePres;
	using ePuap.Presentation.Module.TaxDeclarationFormPres;
	using ePuap.Presentation.Module.TaxDeclarationPreviewPres;
	using ePuap.Presentation.Module.XmlPreviewPres;

	/// <summary>
	/// Prezenter odpowiedzialny za działanie podoknan głównego okna ePUAP.
	/// </summary>
	public class MainPresenterEPuap : IModulePresenter, IMainPresenterEPuap
	{
		private readonly IApplicationController applicationController;
		private readonly IMainViewEPuap view;
		private readonly IEpuapDocumentController controller;
		private readonly ITaxDeclarationFormTypeCatalog formCatalog;
		private readonly IProgramUsageLog usageLog;
		private readonly ILicenseManager licenseManager;
		
		/// <summary>
		/// Passed to MainViewButtonsControllerFactory together with the current folder each time
		/// SetDocumentSummary sets the focused document.
		/// </summary>
		private eDeklaracje.Common.MainViewActionsEnum[] actionsToBlock = null;
		/// <summary>
		/// Decides which folder UpdateDocumentSummaries loads and which buttons the view gets.
		/// ChangeCurrentFolder and the SelectedObjectId setter change it.
		/// </summary>
		private Folder currentFolder;
        /// <summary>
        /// Guards InitializeModule so the view is initialised only on the first call.
        /// </summary>
        private bool moduleInitialized = false;
		
		/// <summary>
		/// Creates new instance.
		/// </summary>
		/// <param name="applicationController"></param>
		/// <param name="controller"></param>
		/// <param name="view"></param>
		/// <param name="usageLog"></param>
		/// <param name="licenseManager"></param>
		/// <param name="formCatalog"></param>
		public MainPresenterEPuap(IApplicationController applicationController, IEpuapDocumentController controller, IMainViewEPuap view, IProgramUsageLog usageLog, 
			ILicenseManager licenseManager, ITaxDeclarationFormTypeCatalog formCatalog)
		{
			// Each dependency is checked before any field is set, so a null argument throws before
			// the presenter exists.
			if (applicationController == null)
				throw new ArgumentNullException("applicationController");
			if (controller == null)
				throw new ArgumentNullException("controller");
			if (view == null)
				throw new ArgumentNullException("view");
			if (usageLog == null)
				throw new ArgumentNullException("usageLog");
            if (licenseManager == null)
                throw new ArgumentNullException("licenseManager");
			if (formCatalog == null)
				throw new ArgumentNullException("formCatalog");

			this.applicationController = applicationController;
			this.controller = controller;
			this.view = view;
			this.usageLog = usageLog;
			this.licenseManager = licenseManager;
			this.formCatalog = formCatalog;

            // The DataSet is created before AttachPresenter, so the view already finds it set if
            // it reads it while attaching.
            this.DataSet = new EPuapDocumentDataSet();
			// The list starts in Folder.Current until a folder is chosen.
			this.currentFolder = Folder.Current;

			view.AttachPresenter(this);
		}

		/// <summary>
		/// Ustawia folder, który ma aktywny dla tabeli.
		/// </summary>
		/// <param name="folder">Folder.</param>
		public void ChangeCurrentFolder(Folder folder)
		{
			// The field must be set before the refresh, because UpdateDocumentSummaries and
			// SetDocumentSummary both read currentFolder.
			currentFolder = folder;

			view.CurrentFolderName = CurrentFolderName.dictionary[folder];
			
			// A new folder shows a different list, so the selection is reset to its first row and
			// the old scroll position is not restored.
			UpdateDocumentSummaries(true, false);
		}

		/// <summary>
		/// Wyświetla podoknno edytora formularzy.
		/// </summary>
		public void ShowDocumentFormManager()
		{
			try
			{
                // A failure to open the manager is shown as an error. The module is still marked
                // as last used and the list is still refreshed below.
                IFormManagementPresenter formManPres = applicationController.GetPresenter<IFormManagementPresenter>();
				formManPres.ShowView();
			}
			catch (Exception ex)
			{
				IErrorPresenter errPres = applicationController.GetPresenter<IErrorPresenter>();
				errPres.SetError(MainViewMessages.ERROR_VIEW_TAX_FORM_MANAGER, ViewMessages.ERROR, ex);
				errPres.ShowView();
			}
            
            applicationController.SetLastUsedModule(Constants.ModuleEPuap);
			// Forms may have changed while the manager was open, so the list is reloaded with the
			// selection and scroll position kept.
			UpdateDocumentSummaries(false, true);
		}
        
		/// <summary>
		/// Wyświetla podoknno książki adresowej ePUAP.
		/// </summary>
		public void ShowAddressBookEPuap()
		{
			try
			{
                // The address book opens without a list refresh afterwards.
                IEPuapMailboxPresenter mailboxPres = applicationController.GetPresenter<IEPuapMailboxPresenter>();
				mailboxPres.ShowView(false, this.view);
			}
			catch (Exception ex)
			{
				IErrorPresenter errPres = applicationController.GetPresenter<IErrorPresenter>();
				errPres.SetError(MainViewMessages.ERROR_EPUAP_ADDRESS_BOOK, ViewMessages.ERROR, ex);
				errPres.ShowView();
			}
		}

		/// <summary>
		/// Aktualizuje widok tabeli.
		/// </summary>
		/// <param name="resetSelection">Czy ma nastąpić zerowanie zaznaczenia.</param>
		/// <param name="holdRowPosition">Czy ma następowac zachowanie pozycji wierszy w tabeli.</param>
		private void UpdateDocumentSummaries(bool resetSelection, bool holdRowPosition)
		{
			// The scroll position and selection must be read before Clear, because clearing the
			// table empties the grid the view reads them from.
			int topRow = view.TopVisibleRow;
			List<int> selectedIds = view.SelectedDocumentSummaryIds;

			DataSet.EPuapDocument.Clear();
			
			// Only documents in currentFolder that belong to the current taxpayer are loaded.
			List<EPuapDocumentSummary> docSummaries = controller.GetEPuapDocumentSummaryFromFolder(currentFolder, applicationController.CurrentTaxPayer);
			
			// BeginLoadData and EndLoadData suspend the table's notifications, index upkeep and
			// constraint checks while the rows are added, then apply them once.
			DataSet.EPuapDocument.BeginLoadData();

			foreach (EPuapDocumentSummary docSummary in docSummaries)
				AddDocumentSummaryToDataSet(docSummary);

			DataSet.EPuapDocument.EndLoadData();

			// Aktualizacja liczby dokumentów w folderach
			Dictionary<Folder, int> documentCountInFolders = controller.GetEPuapDocumentCountInFolders(applicationController.CurrentTaxPayer);
			view.UpdateDocumentCountInFolders(documentCountInFolders);

			// ustalenie nowych zaznaczen
			int? selectedId = null;
			// When a reset is asked for or nothing was selected, the first loaded summary becomes
			// the only selection, or the selection is empty if the folder is empty. Otherwise the
			// previous ids are passed back unchanged.
			if (resetSelection || selectedIds.Count == 0)
			{
				EPuapDocumentSummary docsum = docSummaries.FirstOrDefault();
				if (docsum != null)
				{
					selectedIds = new List<int>();
					selectedIds.Add(docsum.Id);
				}else
				{
					selectedIds = new List<int>();
				}
			}
			// The last id in the list becomes the focused document. For example, a selection of
			// [4, 9, 2] shows the summary of 2, and an empty list gives null.
			if ( selectedIds.Count > 0 )
			{
				selectedId = selectedIds[selectedIds.Count - 1];
			}

			// The saved top row is restored only when asked for. Otherwise the grid keeps whatever
			// position the reload left it in.
			if(holdRowPosition)
				view.TopVisibleRow = topRow;
			view.SelectedDocumentSummaryIds = selectedIds;

			// The view's selection is set before SetDocumentSummary runs, so the details panel and
			// the buttons match the selected rows.
			this.SetDocumentSummary(selectedId);

			view.UpdateAfterDataRefresh();
		}

		/// <summary>
		/// Ustawia podsumowanie wskazanego dokumentu.
		/// </summary>
		/// <param name="id"></param>
		public void SetDocumentSummary(int? id)
		{
			// A null id clears the details panel, and the factory is told there is no selection,
			// so the button set for an empty selection is used.
			EPuapDocumentSummary ePuapDocumentSummary = null;
			if (id.HasValue)
			{
				ePuapDocumentSummary = controller.GetEPuapDocumentSummaryById(id.Value);
			}
			view.EPuapDocumentSummary = ePuapDocumentSummary;
            view.ButtonsController = MainViewButtonsControllerFactory.GetMainViewButtonsController(currentFolder, id.HasValue, actionsToBlock);
		}

		/// <summary>
		/// Wstawia podsumowanie wskazanego dokumentu do tabeli <seealso cref="EPuapDocumentDataSet"/>.
		/// </summary>
		/// <param name="ePuapDocumentSummary"></param>
		private void AddDocumentSummaryToDataSet(EPuapDocumentSummary ePuapDocumentSummary)
		{
			EPuapDocumentDataSet.EPuapDocumentRow row = DataSet.EPuapDocument.NewEPuapDocumentRow();
			
			row.Id = ePuapDocumentSummary.Id;
			row.TaxPayerId = ePuapDocumentSummary.TaxPayerID;
			row.CustomName = ePuapDocumentSummary.CustomName;
			row.ReferenceNumber = ePuapDocumentSummary.ReferenceNumber;
			row.ImportDate = ePuapDocumentSummary.ImportDate;
			// The NoTime columns hold only the date part, with the time at midnight, which allows
			// grouping or filtering by day.
			row.ImportDateNoTime = ePuapDocumentSummary.ImportDate.Date;
			
			// Optional values are copied only when present. Otherwise the column keeps its default
			// instead of being set to null.
			if (ePuapDocumentSummary.SendDate.HasValue)
			{
				row.SendDate = ePuapDocumentSummary.SendDate.Value;
				row.SendDateNoTime = row.SendDate.Date;
			}
			
			if (ePuapDocumentSummary.ConfirmDate.HasValue)
			{
				row.ConfirmDate = ePuapDocumentSummary.ConfirmDate.Value;
				row.ConfirmDateNoTime = row.ConfirmDate.Date;
			}
			
			// The folder is stored as its enum name text, not as the enum value.
			row.Folder = ePuapDocumentSummary.Folder.ToString();
			row.DocumentType = ePuapDocumentSummary.DocumentType;
			row.DocumentFileContentType = ePuapDocumentSummary.DocumentFileContentType;
			
			if (ePuapDocumentSummary.CertyficateSerialNumber != null)
				row.CertyficateSerialNumber = ePuapDocumentSummary.CertyficateSerialNumber;
			
			if (ePuapDocumentSummary.SignerFullName != null)
				row.SignerFullName = ePuapDocumentSummary.SignerFullName;
			
			if (ePuapDocumentSummary.SenderId != null)
				row.SenderId = ePuapDocumentSummary.SenderId;
			
			if (ePuapDocumentSummary.DestinationAddress != null)
				row.DestinationAddress = ePuapDocumentSummary.DestinationAddress;
			
			if (ePuapDocumentSummary.DestinationName != null)
				row.DestinationName = ePuapDocumentSummary.DestinationName;
			
			if (ePuapDocumentSummary.ResponseAddress != null)
				row.ResponseAddress = ePuapDocumentSummary.ResponseAddress;
			
			if (ePuapDocumentSummary.StatusNumber.HasValue)
				row.StatusNumber = ePuapDocumentSummary.StatusNumber.Value;
			
			if (ePuapDocumentSummary.StatusDescription != null)
				row.StatusDescription = ePuapDocumentSummary.StatusDescription;
			
			if (ePuapDocumentSummary.UppReferenceNumber != null)
				row.UppReferenceNumber = ePuapDocumentSummary.UppReferenceNumber;
			
			
			// The row only becomes part of the table once AddEPuapDocumentRow is called.
			// NewEPuapDocumentRow alone just builds a detached row.
			DataSet.EPuapDocument.AddEPuapDocumentRow(row);
		}

		/// <summary>
		/// Wyświetla podoknno importu danych z plików do programu. 
		/// </summary>
		public void ImportData()
		{
			// Set as soon as files were read, so the list is refreshed at the end even if the
			// import later fails and the catch handles it.
			bool dataChanged = false;
			try
			{
				IOpenFilePresenter openPres = applicationController.GetPresenter<IOpenFilePresenter>();
				openPres.ShowView();

				// If the open dialog returns no data, the method does nothing and does not
				// refresh.
				if (openPres.DocumentDatas.Count > 0)
				{
					dataChanged = true;
					List<TaxDeclarationData> documentDatas = openPres.DocumentDatas;

					var allEPuapForms = this.formCatalog.GetModuleEPuapFormTypes().ToArray();

					// Picks the files whose type is a known form that is not an ePUAP form,
					// meaning tax declarations. Files of unknown type are not counted here.
					var declarations = documentDatas
						.Select(data => new { data, formType = formCatalog.GetFormType(data.TaxDeclarationType) })
						.Where(c => c.formType != null && !allEPuapForms.Any(f => f.Type == c.formType.Type))
						.Select(c => c.data);

					// If any tax declarations were found, the user must confirm. Any answer other
					// than OK or Yes returns at once, which also skips the refresh at the end.
					if (declarations.Any())
					{
						DialogResult result = view.ShowMessage(MainViewMessages.IMPORT_DOCUMENT_IS_TAX_DECLARATION, 
							MainViewMessages.IMPORT_IMPORTING_TITLE, MessageType.YesNo);

						if (result != DialogResult.OK && result != DialogResult.Yes)
						{
							return;
						}
					}

					IProgressReportPresenter progressReportPres = applicationController.GetPresenter<IProgressReportPresenter>();
					progressReportPres.AllowCancel = true;
					progressReportPres.InformationOnStart = MainViewMessages.IMPORT_IMPORTING_START;
					progressReportPres.InformationFormat = MainViewMessages.IMPORT_IMPORTING_PROGRESS;
					progressReportPres.Text = MainViewMessages.IMPORT_IMPORTING_TITLE;

					// Runs under the progress presenter and returns the ImportResult that the
					// presenter later exposes through Result.
					progressReportPres.Logic = delegate(IProgressReporter reporter)
					{
						ImportResult result = new ImportResult();

						reporter.ReportStartWork(documentDatas.Count);
						// For example, five files where one has an unknown type give SuccessCount
						// 4 and InvalidDeclarationTypeCount 1, as long as nothing throws.
						foreach (TaxDeclarationData data in documentDatas)
						{
							ITaxDeclarationFormType formType = formCatalog.GetFormType(data.TaxDeclarationType);

							// Cancellation is checked before progress is reported, so a cancelled
							// item is neither counted nor imported.
							if (reporter.IsCancellationPending())
							{
								break;
							}
							reporter.ReportProgress(1);

							if (formType != null)
							{
								// For a form type with more than one version, the field values
								// decide which version is used, and that exact version is then
								// looked up.
								if (formCatalog.GetFormTypeVersionCount(formType.Type) > 1)
								{
									int formVersion = formType.SelectVersion(data.TaxDeclarationFields);
									formType = formCatalog.GetFormType(formType.Type, formVersion);
								}

								ITaxDeclarationForm form;
								// Data from a dictionary of fields and data from an XML document
								// are turned into a form in different ways.
								if(!data.IsXml)
								{
									form = formType.CreateFromDictionary(data.TaxDeclarationFields);
								}
								else
								{
									form = formType.CreateFromXML(data.XmlDocument);
								}

								// Each document is created under the taxpayer that is current
								// while the logic runs.
								controller.CreateDocument(form, data.CustomName, applicationController.CurrentTaxPayer);
								result.SuccessCount++;
							}
							else
							{
								result.InvalidDeclarationTypeCount++;
							}
						}
						
						reporter.ReportEndWork();

						return result;
					};

					DialogResult reportResult = progressReportPres.ShowView();
					// Abort is answered by throwing the progress presenter's Error, so the catch
					// below reports it as an import error.
					if (reportResult == DialogResult.Abort)
					{
						throw progressReportPres.Error;
					}
					else if (reportResult == DialogResult.Cancel)
					{
						view.ShowMessage(MainViewMessages.IMPORT_CANCELLED, ViewMessages.INFO, MessageType.Information);
					}
					else
					{
						ImportResult importResult = (ImportResult)progressReportPres.Result;
						string defResult = string.Empty;
						Configuration configuration = Configurator.GetCurrentConfiguration();
						// A note about default values is added only when defaults were used on
						// some files. The wording depends on the configured import option, and
						// None or any other value adds nothing.
						if(openPres.DefaultValuesUsedCount > 0 )
						{
							switch (configuration.DefaultValuesImportOptions)
							{
								case DefaultValuesImportOptions.MissingOnly:
								defResult = "Wartości domyślne zostały zastosowane dla pustych pól w " + openPres.DefaultValuesUsedCount.ToString() + " dokumentach.";
								break;

								case DefaultValuesImportOptions.All:
								defResult = "Wartości dymyślne nadpisały niektóre pola w " + openPres.DefaultValuesUsedCount.ToString() + " dokumentach.";
								break;

								case DefaultValuesImportOptions.None:
								default:
								defResult = string.Empty;
								break;
							}
						}

						// Trim removes whitespace at either end of the formatted text, such as any
						// left when defResult is empty.
						view.ShowMessage(string.Format(MainViewMessages.IMPORT_SUCCESS_SUMMARY, 
							importResult.SuccessCount, importResult.ErrorCount, importResult.InvalidDeclarationTypeCount, defResult).Trim(),
							ViewMessages.INFO, MessageType.Information);
					}
				}
			}
			catch (Exception ex)
			{
				IErrorPresenter errPres = applicationController.GetPresenter<IErrorPresenter>();
				errPres.SetError(MainViewMessages.ERROR_IMPORT, ViewMessages.ERROR, ex);
				errPres.ShowView();
			}

			// The list is reloaded with the selection reset to the first row and the scroll
			// position kept.
			if (dataChanged)
			{
                applicationController.SetLastUsedModule(Constants.ModuleEPuap);
				UpdateDocumentSummaries(true, true);
			}
		}

		/// <summary>
		/// Wyświetla podoknno wysyłania dokumentu.
		/// </summary>
		public void Send()
		{
			bool selectionChanged = false;
			try
			{
				// The id list is captured once, and the sending loop below uses it even after the
				// dialogs have been shown.
				List<int> selectedIds = view.SelectedDocumentSummaryIds;

				if (selectedIds.Count > 0)
				{
					ISendPresenter sendPres = applicationController.GetPresenter<ISendPresenter>();
					EPuapDocument[] ePuapDocuments = selectedIds
						.Select(id => controller.GetEPuapDocumentById(id))
						.ToArray();
					
					sendPres.EPuapDocuments = ePuapDocuments;

                    // If the send dialog returns false, the method returns at once, which also
                    // skips marking the module as last used and refreshing the list.
                    if (!sendPres.ShowView())
					{
						return;
					}

                    // The sender, the addresses and the certificate are read once, and every
                    // selected document is sent with the same values.
                    string senderID = sendPres.SenderID;
                    string responseAddress = sendPres.ResponseAddress;
                    string destinationAddress = sendPres.DestinationAddress;
                    System.Security.Cryptography.X509Certificates.X509Certificate2 cert = sendPres.Certificate;

					IProgressReportPresenter progressReportPres = applicationController.GetPresenter<IProgressReportPresenter>();
					progressReportPres.AllowCancel = true;
					progressReportPres.InformationOnStart = MainViewMessages.DOCUMENTS_SEND_SENDING_TITLE;
                    progressReportPres.InformationFormat = MainViewMessages.DOCUMENTS_SEND_SENDING_PROGRESS;
					progressReportPres.Text = MainViewMessages.DOCUMENTS_SEND_SENDING_TITLE;

					progressReportPres.Logic = delegate(IProgressReporter reporter)
					{
						SendResult result = new SendResult();

						for (int i = 0; i < selectedIds.Count; i++)
						{
							// The progress format is rebuilt for each item while the "{0}"
							// placeholder is kept for the reporter's own text. For example, the
							// third of five items gives "(3/5) {0}".
							progressReportPres.InformationFormat = string.Format("({0}/{1}) {2}", i + 1, selectedIds.Count, "{0}");
							
							// Cancellation is checked before each send, so documents already sent
							// stay sent and the rest are skipped.
							if (reporter.IsCancellationPending())
							{
								break;
							}

							int docId = selectedIds[i];
							controller.SignAndSend(docId, cert, senderID, responseAddress, destinationAddress, reporter);

							// SendCount grows only after SignAndSend has returned for that
							// document.
							result.SendCount++;
						}

						return result;
					};

					DialogResult reportResult = progressReportPres.ShowView();
					if (reportResult == DialogResult.Abort)
					{
						// Abort rethrows the progress presenter's Error into the catch below,
						// which leaves selectionChanged false.
						throw progressReportPres.Error;
					}
					else if (reportResult == DialogResult.Cancel)
					{
						view.ShowMessage(MainViewMessages.DOCUMENTS_SEND_CANCELLED, ViewMessages.INFO, MessageType.Information);
					}
					else
					{
						SendResult sendResult = (SendResult)progressReportPres.Result;
						view.ShowMessage(string.Format(MainViewMessages.DOCUMENTS_SEND_SUMMARY,
							sendResult.SendCount, sendResult.NoLicenseCount), ViewMessages.INFO, MessageType.Information);
					}

					// Reached after any result of the progress dialog other than Abort, so the
					// refresh below resets the selection to the first row.
					selectionChanged = true;
				}
			}
			catch (Exception ex)
			{
				IErrorPresenter errPres = applicationController.GetPresenter<IErrorPresenter>();
				errPres.SetError(MainViewMessages.ERROR_SEND, ViewMessages.ERROR, ex);
				errPres.ShowView();
			}
            // Runs after success, cancel or a caught error, but not after an early return from the
            // send dialog.
            applicationController.SetLastUsedModule(Constants.ModuleEPuap);
			UpdateDocumentSummaries(selectionChanged, true);
		}

		public void Print()
		{
		}

		public void GetDeliveryNote()
		{
		}

		/// <summary>
		/// Przenosi <seealso cref="EPuapDocument"/> do <seealso cref="Folder.Bin"/>.
		/// </summary>
		public void MoveToBin()
		{
			try
			{
				List<int> selectedIds = view.SelectedDocumentSummaryIds;
				if (selectedIds.Count > 0)
				{
					// Only an explicit No stops the action. Any other answer moves every selected
					// document.
					DialogResult result = view.ShowMessage(MainViewMessages.MOVE_TO_BIN_CONFIRM_QUESTION,
						MainViewMessages.MOVE_TO_BIN_CONFIRM_QUESTION_CAPITON, MessageType.YesNo);
					if (result == DialogResult.No)
					{
						return;
					}

					foreach (int id in selectedIds)
					{
						controller.MoveToBin(id);
					}
					// The moved rows leave the current folder, so the selection is reset while the
					// scroll position is kept.
					UpdateDocumentSummaries(true, true);
				}
			}
			catch (Exception ex)
			{
				IErrorPresenter errPres = applicationController.GetPresenter<IErrorPresenter>();
				errPres.SetError(MainViewMessages.ERROR_MOVE_TO_BIN, ViewMessages.ERROR, ex);
				errPres.ShowView();
			}
		}

		/// <summary>
		/// Przenosi <seealso cref="EPuapDocument"/> z <seealso cref="Folder.Bin"/>
		/// do jego poprzedniego <seealso cref="Folder"/>.
		/// </summary>
		public void RestoreFromBin()
		{
			try
			{
				List<int> selectedIds = view.SelectedDocumentSummaryIds;
				if (selectedIds.Count > 0)
				{
					// Only No stops the action. Each selected document goes back through the
					// controller, and the list is then reloaded with a fresh selection.
					DialogResult result = view.ShowMessage(MainViewMessages.RESTORE_FROM_BIN_CONFIRM_QUESTION,
						MainViewMessages.RESTORE_FROM_BIN_CONFIRM_QUESTION_CAPITON, MessageType.YesNo);
					if (result == DialogResult.No)
					{
						return;
					}

					foreach (int id in selectedIds)
					{
						controller.RestoreFromBin(id);
					}
					UpdateDocumentSummaries(true, true);
				}
			}
			catch (Exception ex)
			{
				IErrorPresenter errPres = applicationController.GetPresenter<IErrorPresenter>();
				errPres.SetError(MainViewMessages.ERROR_RESTORE_FROM_BIN, ViewMessages.ERROR, ex);
				errPres.ShowView();
			}
		}

		/// <summary>
		/// Usuwa wskazany <seealso cref="EPuapDocument"/>.
		/// </summary>
		public void Delete()
		{
			try
			{
				List<int> selectedIds = view.SelectedDocumentSummaryIds;
				if (selectedIds.Count > 0)
				{
					// Only No stops the action. The documents are deleted one by one, so if one
					// deletion throws, the ones before it are already gone and the catch reports
					// the error.
					DialogResult result = view.ShowMessage(MainViewMessages.DELETE_CONFIRM_QUESTION,
						MainViewMessages.DELETE_CONFIRM_QUESTION_CAPITON, MessageType.YesNo);
					if (result == DialogResult.No)
					{
						return;
					}

					foreach (int id in selectedIds)
					{
						controller.Delete(id);
					}
					UpdateDocumentSummaries(true, true);
				}
			}
			catch (Exception ex)
			{
				IErrorPresenter errPres = applicationController.GetPresenter<IErrorPresenter>();
				errPres.SetError(MainViewMessages.ERROR_DELETE, ViewMessages.ERROR, ex);
				errPres.ShowView();
			}
		}

		/// <summary>
		/// Przenosi <seealso cref="EPuapDocument"/> do <seealso cref="Folder.Archive"/>.
		/// </summary>
		public void MoveToArchive()
		{
			try
			{
				// The selection is read from the view again for the check and for the loop,
				// instead of being kept in a local list.
				if (view.SelectedDocumentSummaryIds.Count > 0)
				{
					DialogResult result = view.ShowMessage(MainViewMessages.MOVE_TO_ARCHIVE_CONFIRM_QUESTION,
						MainViewMessages.MOVE_TO_ARCHIVE_CONFIRM_QUESTION_CAPITON, MessageType.YesNo);
					if (result == DialogResult.No)
					{
						return;
					}

					foreach (int id in view.SelectedDocumentSummaryIds)
					{
						controller.MoveToArchive(id);
					}
					UpdateDocumentSummaries(true, true);
				}
			}
			catch (Exception ex)
			{
				IErrorPresenter errPres = applicationController.GetPresenter<IErrorPresenter>();
				errPres.SetError(MainViewMessages.ERROR_MOVE_TO_ARCHIVE, ViewMessages.ERROR, ex);
				errPres.ShowView();
			}
		}

		/// <summary>
		/// Przenosi wybrane <seealso cref="EPuapDocument"/> z <seealso cref="Folder.Error"/>
		/// do <seealso cref="Folder.Imported"/>, aby można je było wysłać ponownie.
		/// </summary>
		public void MoveToImported()
		{
			try
			{
				List<int> selectedIds = view.SelectedDocumentSummaryIds;
				if (selectedIds.Count > 0)
				{
					// Only No stops the action. The controller moves each selected document, and
					// the list is then reloaded with the selection reset.
					DialogResult result = view.ShowMessage(MainViewMessages.MOVE_TO_IMPORTED_CONFIRM_QUESTION,
						MainViewMessages.MOVE_TO_IMPORTED_CONFIRM_QUESTION_CAPITON, MessageType.YesNo);
					if (result == DialogResult.No)
					{
						return;
					}

					foreach (int id in selectedIds)
					{
						controller.MoveToImported(id);
					}
					UpdateDocumentSummaries(true, true);
				}
			}
			catch (Exception ex)
			{
				IErrorPresenter errPres = applicationController.GetPresenter<IErrorPresenter>();
				errPres.SetError(MainViewMessages.ERROR_MOVE_TO_IMPORTED, ViewMessages.ERROR, ex);
				errPres.ShowView();
			}
		}

		/// <summary>
		/// Kopiuje wybrane <seealso cref="EPuapDocument"/> do <seealso cref="Folder.Imported"/>.
		/// </summary>
		public void CopyToImported()
		{
			try
			{
				if (view.SelectedDocumentSummaryIds.Count > 0)
				{
					// Only No stops the action. Each selected document is copied by the
					// controller, and the list is reloaded with the selection reset.
					DialogResult result = view.ShowMessage(MainViewMessages.COPY_TO_IMPORTED_CONFIRM_QUESTION,
						MainViewMessages.COPY_TO_IMPORTED_CONFIRM_QUESTION_CAPITON, MessageType.YesNo);
					if (result == DialogResult.No)
					{
						return;
					}

					foreach (int id in view.SelectedDocumentSummaryIds)
					{
						controller.CopyToImported(id);
					}
					UpdateDocumentSummaries(true, true);
				}
			}
			catch (Exception ex)
			{
				IErrorPresenter errPres = applicationController.GetPresenter<IErrorPresenter>();
				errPres.SetError(MainViewMessages.ERROR_COPY_TO_IMPORTED, ViewMessages.ERROR, ex);
				errPres.ShowView();
			}
		}

		/// <summary>
		/// Wyświetla nazwe podoknno zmiany nazwy <seealso cref="EPuapDocument"/>.
		/// </summary>
		public void Rename()
		{
			try
			{
				if (view.SelectedDocumentSummaryIds.Count > 0)
				{
					// Like the other single-document actions, renaming uses the last selected id.
					int id = view.SelectedDocumentSummaryIds[view.SelectedDocumentSummaryIds.Count - 1];
					EPuapDocument ePuapDocument = controller.GetEPuapDocumentById(id);

					IRenamePresenter renPres = applicationController.GetPresenter<IRenamePresenter>();
					renPres.EPuapDocument = ePuapDocument;
					// The list is refreshed only when the rename dialog returns true. The
					// selection and scroll position are kept.
					if (renPres.ShowView())
					{
						UpdateDocumentSummaries(false, true);
					}
					
				}
			}
			catch (Exception ex)
			{
				IErrorPresenter errPres = applicationController.GetPresenter<IErrorPresenter>();
				errPres.SetError(MainViewMessages.ERROR_RENAME, ViewMessages.ERROR, ex);
				errPres.ShowView();
			}
		}

		public void ShowErrorsForDocument(int id)
		{

		}

		/// <summary>
		/// Wyświetla podoknno podglądu dokumentu.
		/// </summary>
		public void ShowDocument()
		{
			try
			{
				if (view.SelectedDocumentSummaryIds.Count > 0)
				{
					int id = view.SelectedDocumentSummaryIds[view.SelectedDocumentSummaryIds.Count - 1];
					EPuapDocument ePuapDocument = controller.GetEPuapDocumentById(id);

					// The form type is looked up by the name of the document's type. Having no
					// matching form is turned into NotSupportedException, so the error that names
					// the missing form is shown.
					ITaxDeclarationFormType formType =
						formCatalog.GetFormType(ePuapDocument.DocumentType.ToString());

					if (formType == null)
						throw new NotSupportedException();

					// For a form type with more than one version, the stored XML decides which
					// version the preview uses.
					if (formCatalog.GetFormTypeVersionCount(formType.Type) > 1)
					{
						int formVersion = formType.SelectVersion(ePuapDocument.DocumentFile_AsXML);
						formType = formCatalog.GetFormType(formType.Type, formVersion);
					}

					ITaxDeclarationPreviewPresenter prevPres = applicationController.GetPresenter<ITaxDeclarationPreviewPresenter>();
					prevPres.EPuapDocument = ePuapDocument;
					prevPres.TaxDeclarationFormType = formType;
					prevPres.ShowView();

					// After the preview closes, the list is reloaded with the selection and scroll
					// position kept.
					applicationController.SetLastUsedModule(Constants.ModuleEPuap);
					UpdateDocumentSummaries(false, true);
				}
			}
			catch (System.Runtime.InteropServices.COMException ex)
			{
				IErrorPresenter errPres = applicationController.GetPresenter<IErrorPresenter>();
				errPres.SetError(MainViewMessages.ERROR_VIEW_DOCUMENT_COMERROR,
					ViewMessages.ERROR, ex);
				errPres.ShowView();
			}
			catch (NotSupportedException nsex)
			{
				IErrorPresenter errPres = applicationController.GetPresenter<IErrorPresenter>();
				errPres.SetError(MainViewMessages.ERROR_VIEW_DOCUMENT_FORM_MISSING,
					ViewMessages.ERROR, nsex);
				errPres.ShowView();
			}
			catch (Exception ex)
			{
				IErrorPresenter errPres = applicationController.GetPresenter<IErrorPresenter>();
				errPres.SetError(MainViewMessages.ERROR_VIEW_DOCUMENT, ViewMessages.ERROR, ex);
				errPres.ShowView();
			}
		}

		/// <summary>
		/// Wyświetla plik xml powiązany z  <seealso cref="EPuapDocument"/> w postaci tekstowej.
		/// </summary>
		public void ShowXML()
		{
			try
			{
				if (view.SelectedDocumentSummaryIds.Count > 0)
				{
					int id = view.SelectedDocumentSummaryIds[view.SelectedDocumentSummaryIds.Count - 1];
					EPuapDocument ePuapDocument = controller.GetEPuapDocumentById(id);

					IXmlPreviewPresenter prevPres = applicationController.GetPresenter<IXmlPreviewPresenter>();

					StringBuilder messageBuilder = new StringBuilder();
					
					messageBuilder.Append("Dokument: ").Append(ePuapDocument.CustomName).AppendLine();
					messageBuilder.Append("Typ dokumentu: ").Append(ePuapDocument.DocumentType).AppendLine();
					messageBuilder.Append("Format dokumentu: ").Append(ePuapDocument.DocumentFileContentType).AppendLine();

					// Sending details are added only for documents that have a send date.
					if (ePuapDocument.SendDate.HasValue)
					{
						messageBuilder.Append(" wysłany w dniu: ").Append(ePuapDocument.SendDate.Value.ToString()).AppendLine();
						messageBuilder.Append(" wysłany przez: ").Append(ePuapDocument.SenderId).AppendLine();
						messageBuilder.Append(" wysłany do: ").Append(ePuapDocument.DestinationAddress).Append(" (").Append(ePuapDocument.DestinationName).Append(")").AppendLine();
						messageBuilder.Append(" status po wysłaniu: ").Append(ePuapDocument.StatusNumber).Append(" - ").Append(ePuapDocument.StatusDescription).AppendLine();
					}

					// A blank line separates the header from the XML text.
					messageBuilder.AppendLine();

					// The XML is written back out with four-space indentation into a string, so
					// the preview shows it as formatted text and not as one line.
					using (System.IO.StringWriter sw = new System.IO.StringWriter())
					{
						using (System.Xml.XmlTextWriter wd = new System.Xml.XmlTextWriter(sw))
						{
							wd.Indentation = 4;
							wd.Formatting = System.Xml.Formatting.Indented;

							ePuapDocument.DocumentFile_AsXML.WriteTo(wd);
							messageBuilder.Append(sw.ToString());
						}
					}

					prevPres.XmlText = messageBuilder.ToString();
					prevPres.ShowView();
				}
			}
			catch (Exception ex)
			{
				IErrorPresenter errPres = applicationController.GetPresenter<IErrorPresenter>();
				errPres.SetError(MainViewMessages.ERROR_VIEW_DOCUMENT, ViewMessages.ERROR, ex);
				errPres.ShowView();
			}
		}

		/// <summary>
		/// Zapisuje plik powiązany z źródłem danych <seealso cref="EPuapDocument"/>.
		/// </summary>
		public void SaveToFile()
		{
			try
			{
				if (view.SelectedDocumentSummaryIds.Count > 0)
				{
					int id = view.SelectedDocumentSummaryIds[view.SelectedDocumentSummaryIds.Count - 1];
					EPuapDocument ePuapDocument = controller.GetEPuapDocumentById(id);

					// The view offers a save location for this document. The document's XML is
					// then written to that path.
					string path = view.ShowSaveDocumentAs(ePuapDocument);
					// Jeżeli użytkownik wskazał ścieżkę, zapisuję do niej dokument XML
					if (!string.IsNullOrEmpty(path))
					{
						ePuapDocument.DocumentFile_AsXML.Save(path);
					}
				}
			}
			catch (Exception ex)
			{
				IErrorPresenter errPres = applicationController.GetPresenter<IErrorPresenter>();
				errPres.SetError(MainViewMessages.ERROR_VIEW_DOCUMENT, ViewMessages.ERROR, ex);
				errPres.ShowView();
			}
		}

		/// <summary>
		/// Usuwa wszystkie element z <seealso cref="Folder.Bin"/>.
		/// </summary>
		public void EmptyBinFolder()
		{
			// Runs without a try block, so a failed deletion goes to the caller and documents
			// deleted before it stay deleted.
			List<EPuapDocumentSummary> docSummaries =
				controller.GetEPuapDocumentSummaryFromFolder(Folder.Bin, applicationController.CurrentTaxPayer);

			foreach (EPuapDocumentSummary docSummary in docSummaries)
				controller.Delete(docSummary.Id);

			// The selection is reset only when the bin is on screen, since its rows have just
			// gone. In other folders the selection is kept while the counts are updated.
			bool selectionChanged = this.currentFolder == Folder.Bin;

			UpdateDocumentSummaries(selectionChanged, true);
		}

		/// <summary>
		/// Wyświetla podoknno pomocy do programu.
		/// </summary>
		public void ShowHelp()
		{
			try
			{
                // Help opens without a refresh. A failure shows the help error.
                IHelpPresenter helpPres = applicationController.GetPresenter<IHelpPresenter>();
				helpPres.ShowView();
			}
			catch (Exception ex)
			{
				IErrorPresenter errPres = applicationController.GetPresenter<IErrorPresenter>();
				errPres.SetError(MainViewMessages.ERROR_HELP, ViewMessages.ERROR, ex);
				errPres.ShowView();
			}
		}

		/// <summary>
		/// Inicjuje moduł.
		/// </summary>
		public void InitializeModule()
		{
            if (!moduleInitialized)
            {
                moduleInitialized = true;
				view.InitializeModule();
            }
		}

        /// <summary>
        /// Umieszcza widok w panelu rozszerzalnym na oknie głównym klienta.
        /// </summary>
        /// <param name="container"></param>
		public void IntsallInContainer(IModuleContainer container)
		{
			// Mounts the view in the main window's container. The view does the work.
			view.IntsallInContainer(container);
		}
		#region IMainPresenterEPuap Members


        /// <summary>
        /// Źródło danych powiązane z widokiem.
        /// </summary>
		public EPuapDocumentDataSet DataSet { get; private set; }

		#endregion

		#region IMainPresenter Members

        /// <summary>
        /// Aktualizuje listę dostępnych dokumentów.
        /// </summary>
		public void UpdateOnTaxPayerChanged()
		{
			// The list now belongs to a different taxpayer, so the selection is reset and the old
			// scroll position is not kept.
			this.UpdateDocumentSummaries(true, false);
		}
            
		#endregion

        #region Miara
        /// <summary>
        /// Zaznaczenie performera.
        /// </summary>
        public int SelectedObjectId 
		{ 
			// Returns the first selected id, or -1 when nothing is selected. This differs from the
			// single-document actions above, which use the last selected id.
			get
            { 
                if (view.SelectedDocumentSummaryIds.Count > 0)
                    return view.SelectedDocumentSummaryIds[0];
                else
                    return -1;
            }
			set
            {
                // If no document is found for the id, nothing changes. Otherwise the presenter
                // switches to the document's folder if needed, then makes it the only selection
                // and shows its summary.
                EPuapDocument doc = controller.GetEPuapDocumentById(value);
                if (doc != null)
                {
                    // Switching folders reloads the list and resets the selection, so the
                    // requested id is selected only after that.
                    if (doc.Folder != currentFolder)
                        ChangeCurrentFolder(doc.Folder);
                    this.view.SelectedDocumentSummaryIds = new List<int>() { value };
                    this.SetDocumentSummary(value);
                }

            }
        }
        #endregion
	}
}
