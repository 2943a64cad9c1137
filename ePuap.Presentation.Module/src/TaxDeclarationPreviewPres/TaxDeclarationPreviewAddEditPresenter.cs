/*
 * Shows a stored ePUAP tax declaration document in a PDF preview window, saves the data filled in
 * the viewer back to the repository, and regenerates the preview PDF. EPuapDocument and
 * TaxDeclarationFormType are set by the caller before ShowView, Save or RefreshPDF, which read
 * them without null checks. Save turns the viewer's XML into a form object through
 * TaxDeclarationFormType, validates it, builds a new EPuapDocument carrying over the old id,
 * taxpayer and folder, and adds or updates it. Through ISplashSupportView the presenter passes
 * visibility, activation and its VisibleChanged event straight to the view.
 */
using System;
using System.Xml;
using eDeklaracje.DataAccess.Contracts;
using eDeklaracje.Entities;
using eDeklaracje.Common;
using eDeklaracje.TaxDeclarationFormContracts;
using eDeklaracje.Model;
using eDeklaracje.Common.SplashPres;
using ePuap.Presentation.Module.ErrorPres;
using ePuap.Model;
using System.Windows.Forms;

namespace ePuap.Presentation.Module.TaxDeclarationPreviewPres
{
    public class TaxDeclarationPreviewAddEditPresenter : ITaxDeclarationPreviewPresenter, ISplashSupportView
    {
        private readonly IApplicationController applicationController;
        private readonly ITaxDeclarationPreviewView view;
        private readonly IEPuapDocumentRepository declarationRepository;
        private readonly IErrorPresenter errorPresenter;
        /// <summary>
        /// Used only by Save, to read the filled-in form data from a running viewer process.
        /// </summary>
        private readonly XmlXFADataExtractor xmlDataExtractor;
        private readonly IEPuapDocumentConstructor declarationConstructor;
        private readonly ILicenseManager licenseManager;
        private readonly IAdobeReaderHelper adobeReaderHelper;

        public EPuapDocument EPuapDocument { get; set; }
        public ITaxDeclarationFormType TaxDeclarationFormType { get; set; }

        private SigningAuthorizedPerson authorisedPerson = null;

        public TaxDeclarationPreviewAddEditPresenter(IApplicationController controller, IEPuapDocumentRepository repository,
            ITaxDeclarationPreviewView view, IErrorPresenter errorPresenter, 
            XmlXFADataExtractor xmlDataExtractor, IEPuapDocumentConstructor declarationConstructor, 
            ILicenseManager licenseManager, IAdobeReaderHelper adobeReaderHelper)
        {
            if (controller == null)
                throw new ArgumentNullException("controller");
            if (view == null)
                throw new ArgumentNullException("view");
            if (repository == null)
                throw new ArgumentNullException("repository");
            if (errorPresenter == null)
                throw new ArgumentNullException("errorPresenter");
            if (xmlDataExtractor == null)
                throw new ArgumentNullException("xmlDataExtractor");
            if (declarationConstructor == null)
                throw new ArgumentNullException("declarationConstructor");
            if (licenseManager == null)
                throw new ArgumentNullException("licenseManager");
            if (adobeReaderHelper == null)
                throw new ArgumentNullException("adobeReaderHelper");

            this.applicationController = controller;
            this.view = view;
            this.declarationRepository = repository;
            this.errorPresenter = errorPresenter;
            this.xmlDataExtractor = xmlDataExtractor;
            this.declarationConstructor = declarationConstructor;
            this.licenseManager = licenseManager;
            this.adobeReaderHelper = adobeReaderHelper;

            this.view.AttatchPresenter(this);
        }

        #region ITaxDeclarationPreviewPresenter Members

        public void ShowView()
        {
            // Defaults to a modal dialog with no owner window.
            ShowView(true, null);
        }

        public void ShowView(Boolean modal, System.Windows.Forms.IWin32Window parent)
        {
            // Only documents in the Temporary, Imported or OfflineImport folders can be edited;
            // any other folder shows the preview read-only with an explanatory comment.
            if ((EPuapDocument.Folder == Folder.Temporary) ||
                (EPuapDocument.Folder == Folder.Imported) ||
                (EPuapDocument.Folder == Folder.OfflineImport))
            {
                view.EditEnabled = true;
                view.Comment = TaxDeclarationPreviewViewMessages.COMMENT_EDIT_TAX_DECLARATION;
            }
            else
            {
                view.EditEnabled = false;
                view.Comment = TaxDeclarationPreviewViewMessages.COMMENT_CANNOT_EDIT_TAX_DECLARATION;
            }

            // The name shown here is read back in Save and passed to the document constructor, so
            // edits to it are stored with the data.
            view.TaxDeclarationName = EPuapDocument.CustomName;
            
            // Show the view
            if (modal)
                view.ShowDialog(parent);
            else
                view.Show(parent);
        }

        public void Close()
        {
            view.Close();
        }

        public Boolean Save(Int32 acrobatProcessId)
        {
            Boolean retVal = false;
            // Finds the filled-in form data by the viewer's process id. Null means the data could
            // not be found, which leads to the warning about the required viewer version. Process id
            // 0 stands for a viewer inside the program (the Acrobat stand-in), where nothing can be
            // filled in: the data shown are the document's own, and those are stored.
            XmlDocument xmlDocument = acrobatProcessId > 0 ? xmlDataExtractor.FindXmlData(acrobatProcessId) : EPuapDocument.DocumentFile_AsXML;
            if (xmlDocument != null)
            {
                // Parsing happens outside any try, so a failure here reaches the caller of Save.
                ITaxDeclarationForm taxDeclaration = TaxDeclarationFormType.CreateFromXML(xmlDocument);

                string[] validationAnswer;
                try
                {
                    validationAnswer = taxDeclaration.Validate();
                }
                catch (Exception ex)
                {
                    // An exception during validation becomes a single validation message, so the
                    // user still gets the choice to save.
                    validationAnswer = new string[] { ex.Message };
                }

                // Validation messages are joined one per line into the question; answering No
                // returns false without saving, while Yes stores the data despite the failures.
                if (validationAnswer != null && validationAnswer.Length > 0)
                {
                    String answer = String.Join(Environment.NewLine, validationAnswer);
                    DialogResult setUpSaveResult = view.ShowMessage(string.Format(TaxDeclarationPreviewViewMessages.SAVE_QUESTION_VALIDATION_FAILURE, answer),
                                                              TaxDeclarationPreviewViewMessages.SAVE_TITLE, MessageType.YesNo);
                    if (setUpSaveResult == System.Windows.Forms.DialogResult.No)
                        return retVal;
                }

                try
                {
                    EPuapDocument epuapDocument = declarationConstructor.ConstructEPuapDocument(taxDeclaration, view.TaxDeclarationName);
                    // The constructor builds a fresh document, so the id, current taxpayer and
                    // folder are copied over; e.g. a document with Id 12 in Temporary is updated
                    // as record 12 in Temporary, while Id 0 or less leads to an insert.
                    epuapDocument.Id = EPuapDocument.Id;
                    epuapDocument.TaxPayerID = applicationController.CurrentTaxPayer.Id;
                    epuapDocument.Folder = EPuapDocument.Folder;

                    if (epuapDocument.Id <= 0)
                        declarationRepository.AddEPuapDocument(epuapDocument);
                    else
                        declarationRepository.UpdateEPuapDocument(epuapDocument);
                    // The saved document replaces the presenter's copy, so later calls to
                    // RefreshPDF or ShowView work on the stored data.
                    EPuapDocument = epuapDocument;
                    view.ShowMessage(TaxDeclarationPreviewViewMessages.SAVE_SUCCESSFULL, TaxDeclarationPreviewViewMessages.SAVE_TITLE, MessageType.Information);
                    retVal = true;
                }
                catch (Exception ex)
                {
                    // Errors from building or storing the document are shown through the shared
                    // error presenter, and Save returns false.
                    errorPresenter.SetError(TaxDeclarationPreviewViewMessages.SAVE_CANNOT_SAVE_DATA,
                                            "Zmiany zostały zapisane.", ex);
                    errorPresenter.ShowView();
                }
            }
            else
            {
                // Reached when the viewer's data could not be found; nothing is saved and false is
                // returned.
                view.ShowMessage(
                    TaxDeclarationPreviewViewMessages.SAVE_CANNOT_SAVE_NO_XML,
                    TaxDeclarationPreviewViewMessages.SAVE_TITLE, MessageType.Warning);
            }
            return retVal;
        }

        /// <summary>
        /// Regenerates the preview from the document's stored XML rather than from the viewer, so
        /// changes not yet saved are not shown; the PDF path is set on the view before it is told
        /// to reload.
        /// </summary>
        public void RefreshPDF()
        {
            // Refresh preview pdf
            ITaxDeclarationForm taxDeclaration = TaxDeclarationFormType.CreateFromXML(EPuapDocument.DocumentFile_AsXML);
            SignatureInformation signatureInformation = new SignatureInformation();
            // A null or empty reference number is left unset on the signature information.
            if (!string.IsNullOrEmpty(EPuapDocument.ReferenceNumber))
                signatureInformation.ReferenceNumber = EPuapDocument.ReferenceNumber;
            // The licence check uses the parsed form's type, and the last argument tells whether
            // the signature information carries a signature date.
            string pdfFile = taxDeclaration.GetPdfFile(signatureInformation,
                                        licenseManager.IsFormTypeLicensed(taxDeclaration.Type.Type),
                                        signatureInformation.SignatureDate.HasValue);
            view.PdfFilePath = pdfFile;
            view.RefreshPdfPreview();
        }

        #endregion

        #region ISplashSupportView Members

        /// <summary>
        /// These ISplashSupportView members only forward to the view, letting splash handling treat
        /// the presenter as its window.
        /// </summary>
        public bool Visible
        {
            get { return view.Visible; }
        }

        /// <summary>
        /// Subscribers are attached directly to the view's event; no handler list is kept here.
        /// </summary>
        public event EventHandler VisibleChanged
        {
            add
            {
                view.VisibleChanged += value;
            }
            remove
            {
                view.VisibleChanged -= value;
            }
        }

        public void Activate()
        {
            view.Activate();
        }

        #endregion
    }
}
