/*
 * Drives the preview window. ShowView sets whether the declaration can be edited, the hint, the
 * licence note and the name, then opens the view; the view's Load and Save button call back into
 * RefreshPDF and Save. Save turns XML into a form, read either from the viewer's process or taken
 * from the declaration. It validates the form, lets the user go on past errors, builds a new
 * declaration entity, adds or updates it, and then replaces TaxDeclaration. The RefreshPDF that
 * follows therefore renders what was just stored.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using eDeklaracje.Common;
using eDeklaracje.DataAccess.Contracts;
using eDeklaracje.Entities;
using eDeklaracje.Model;
using eDeklaracje.Presentation.ErrorPres;
using eDeklaracje.TaxDeclarationFormContracts;

namespace eDeklaracje.Presentation.TaxDeclarationPreviewPres
{
    /// <summary>
    /// The PDF preview of a declaration, where an unsigned one is filled and saved: the filled
    /// data are read back from the PDF viewer's process, checked and stored. TaxDeclaration and
    /// TaxDeclarationFormType are set before ShowView; a declaration not stored yet (Id 0, a new
    /// one from a form) is added by its first save.
    /// </summary>
    public class TaxDeclarationPreviewPresenter : ITaxDeclarationPreviewPresenter
    {
        private readonly IApplicationController applicationController;
        private readonly ITaxDeclarationRepository repository;
        private readonly ITaxDeclarationPreviewView view;
        private readonly IErrorPresenter errorPresenter;
        private readonly XmlXFADataExtractor xmlDataExtractor;
        private readonly ITaxDeclarationConstructor declarationConstructor;
        private readonly ILicenseManager licenseManager;

        public TaxDeclarationPreviewPresenter(IApplicationController applicationController, ITaxDeclarationRepository repository, ITaxDeclarationPreviewView view,
            IErrorPresenter errorPresenter, XmlXFADataExtractor xmlDataExtractor, ITaxDeclarationConstructor declarationConstructor, ILicenseManager licenseManager)
        {
            // Every dependency is required; a null one stops construction at once.
            if (applicationController == null) throw new ArgumentNullException("applicationController");
            if (repository == null) throw new ArgumentNullException("repository");
            if (view == null) throw new ArgumentNullException("view");
            if (errorPresenter == null) throw new ArgumentNullException("errorPresenter");
            if (xmlDataExtractor == null) throw new ArgumentNullException("xmlDataExtractor");
            if (declarationConstructor == null) throw new ArgumentNullException("declarationConstructor");
            if (licenseManager == null) throw new ArgumentNullException("licenseManager");

            this.applicationController = applicationController;
            this.repository = repository;
            this.view = view;
            this.errorPresenter = errorPresenter;
            this.xmlDataExtractor = xmlDataExtractor;
            this.declarationConstructor = declarationConstructor;
            this.licenseManager = licenseManager;
            // Attached last, after every field is assigned, so any callback from the view finds
            // them set.
            view.AttatchPresenter(this);
        }

        public TaxDeclaration TaxDeclaration { get; set; }
        public ITaxDeclarationFormType TaxDeclarationFormType { get; set; }

        public void ShowView()
        {
            // The parameterless form opens the view modally with no owner window.
            ShowView(true, null);
        }

        /// <summary>
        /// Imported declarations and drafts can be changed; any other is signed already and opens
        /// read-only.
        /// </summary>
        public void ShowView(bool modal, IWin32Window parent)
        {
            // Example: a declaration in Folder.Temporary gets Save and the name box enabled with
            // the edit hint; one in a folder other than Imported or Temporary gets both disabled
            // with the read-only hint.
            bool editable = TaxDeclaration.Folder == Folder.Imported || TaxDeclaration.Folder == Folder.Temporary;
            view.EditEnabled = editable;
            view.Comment = editable ? TaxDeclarationPreviewViewMessages.COMMENT_EDIT_TAX_DECLARATION : TaxDeclarationPreviewViewMessages.COMMENT_CANNOT_EDIT_TAX_DECLARATION;
            // The note is shown when the licence manager reports the form type unlicensed; its
            // text is set either way.
            view.ShowNoLicenseText = !licenseManager.IsFormTypeLicensed(TaxDeclarationFormType.Type);
            view.NoLicnseText = "Uwaga: brak licencji na formularz " + TaxDeclarationFormType.Type + ": deklaracja jest pokazywana i drukowana z oznaczeniem wydruku bez licencji.";
            view.TaxDeclarationName = TaxDeclaration.CustomName;
            // A modal show blocks until the window closes; a non-modal one returns at once.
            if (modal)
                view.ShowDialog(parent);
            else
                view.Show(parent);
        }

        public void Close()
        {
            view.Close();
        }

        /// <summary>
        /// Stores the data filled in the viewer of the given process; 0 stands for the viewer inside
        /// the program, which cannot be filled in, so the data shown (the declaration's own) are
        /// stored. True when the declaration was stored.
        /// </summary>
        public bool Save(int acrobatProcessId)
        {
            // The view trims TaxDeclarationName, so a name of only spaces is refused here as
            // empty.
            if (string.IsNullOrEmpty(view.TaxDeclarationName))
            {
                view.ShowMessage(TaxDeclarationPreviewViewMessages.SAVE_MISSING_DECLARATION_NAME, TaxDeclarationPreviewViewMessages.SAVE_TITLE, MessageType.Warning);
                return false;
            }
            // A positive id reads the XML from that viewer process; otherwise the declaration's
            // stored XML is used as it is. Null means nothing could be read, and nothing is
            // stored.
            XmlDocument xmlDocument = acrobatProcessId > 0 ? xmlDataExtractor.FindXmlData(acrobatProcessId) : TaxDeclaration.XmlTaxDeclaration;
            if (xmlDocument == null)
            {
                view.ShowMessage(TaxDeclarationPreviewViewMessages.SAVE_CANNOT_SAVE_NO_XML, TaxDeclarationPreviewViewMessages.SAVE_TITLE, MessageType.Warning);
                return false;
            }

            ITaxDeclarationForm form = TaxDeclarationFormType.CreateFromXML(xmlDocument);
            string[] errors;
            try
            {
                // A validator that throws is reported as a single failed check with its message; a
                // null result counts as no errors.
                errors = form.Validate();
            }
            catch (Exception ex)
            {
                errors = new[] { ex.Message };
            }
            // The errors are listed one per line and the user decides: No returns without storing,
            // and Yes stores the declaration despite them.
            if (errors != null && errors.Length > 0 && view.ShowMessage(string.Format(TaxDeclarationPreviewViewMessages.SAVE_QUESTION_VALIDATION_FAILURE,
                string.Join(Environment.NewLine, errors)), TaxDeclarationPreviewViewMessages.SAVE_TITLE, MessageType.YesNo) == DialogResult.No)
                return false;

            try
            {
                // A fresh entity is built from the parsed form and the entered name, then given
                // the old one's identity: its Id, its Folder and, if already stored, its
                // ImportDate. The taxpayer is always the current one.
                TaxDeclaration declaration = declarationConstructor.ConstructTaxDeclaration(form, view.TaxDeclarationName);
                declaration.Id = TaxDeclaration.Id;
                declaration.TaxPayerID = applicationController.CurrentTaxPayer.Id;
                declaration.Folder = TaxDeclaration.Folder;
                // Example: a declaration with Id 12 keeps its first import date, while one with Id
                // 0 keeps the date the constructor set.
                declaration.ImportDate = TaxDeclaration.Id > 0 ? TaxDeclaration.ImportDate : declaration.ImportDate;
                // An Id of 0 or below means the declaration is not stored yet, so it is added; any
                // other Id updates that row.
                if (declaration.Id <= 0)
                    repository.AddTaxDeclaration(declaration);
                else
                    repository.UpdateTaxDeclaration(declaration);
                // Replaced only after the repository call succeeds, so a failed save leaves the
                // previous declaration in place.
                TaxDeclaration = declaration;
                view.ShowMessage(TaxDeclarationPreviewViewMessages.SAVE_SUCCESSFULL, TaxDeclarationPreviewViewMessages.SAVE_TITLE, MessageType.Information);
                return true;
            }
            catch (Exception ex)
            {
                // Construction and repository failures go to the error window, and Save returns
                // false, so the view's Save handler skips its refresh.
                errorPresenter.SetError(TaxDeclarationPreviewViewMessages.SAVE_CANNOT_SAVE_DATA, TaxDeclarationPreviewViewMessages.SAVE_TITLE, ex);
                errorPresenter.ShowView();
                return false;
            }
        }

        /// <summary>
        /// Shows the stored declaration (not unsaved changes) with its signature, or before signing
        /// with the person authorised to sign.
        /// </summary>
        public void RefreshPDF()
        {
            // Rendered from the stored XML, so after a successful Save this is the data just
            // saved.
            ITaxDeclarationForm form = TaxDeclarationFormType.CreateFromXML(TaxDeclaration.XmlTaxDeclaration);
            var signature = new SignatureInformation(TaxDeclaration.SignerFullName)
            {
                SignatureDate = TaxDeclaration.SignDate,
                ReferenceNumber = TaxDeclaration.ReferenceNumber,
            };
            SigningAuthorizedPerson person = ApplicationController.SigningAuthorizedPerson;
            // Only for an unsigned declaration does the globally chosen signing person replace the
            // name, surname and telephone; a signed one keeps its signer's data and sign date.
            if (!TaxDeclaration.SignDate.HasValue && person != null)
            {
                signature.Name = person.Name;
                signature.Surname = person.Surname;
                signature.Telephone = person.Telephone;
            }
            // The licence flag comes from the form's own type, and the signed flag is whether
            // SignDate has a value.
            view.PdfFilePath = form.GetPdfFile(signature, licenseManager.IsFormTypeLicensed(form.Type.Type), TaxDeclaration.SignDate.HasValue);
            view.RefreshPdfPreview();
        }

        #region ISplashSupportView Members

        /// <summary>
        /// Visible, VisibleChanged and Activate forward to the view window; handlers added here are
        /// subscribed directly on the view's event.
        /// </summary>
        public bool Visible
        {
            get { return view.Visible; }
        }

        public event EventHandler VisibleChanged
        {
            add { view.VisibleChanged += value; }
            remove { view.VisibleChanged -= value; }
        }

        public void Activate()
        {
            view.Activate();
        }

        #endregion
    }
}
