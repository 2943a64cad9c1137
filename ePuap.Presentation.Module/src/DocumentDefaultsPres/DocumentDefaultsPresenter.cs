/*
 * Loads, edits and saves one taxpayer's default field values for a single tax declaration form
 * type. Setting the form type rebuilds a bindable list of field rows. Each row joins the form's
 * field and section definitions with the values stored in the repository for the current taxpayer.
 * The view edits that list in a dialog. Save writes back the filled rows and sends any failure to
 * the error presenter instead of throwing.
 */
using System;
using System.ComponentModel;
using System.Linq;
using eDeklaracje.Common;
using eDeklaracje.DataAccess.Contracts;
using eDeklaracje.Entities;
using eDeklaracje.TaxDeclarationFormContracts;
using ePuap.Presentation.Module.ErrorPres;
using ePuap.Presentation.Module.HelpPres;

namespace ePuap.Presentation.Module.DocumentDefaultsPres
{
    public class DocumentDefaultsPresenter : IDocumentDefaultsPresenter
    {
        private readonly IApplicationController applicationController;
        private readonly IDocumentDefaultsView view;
        private readonly ITaxDeclarationFormDefaultsRepository repository;
        private readonly IHelpPresenter helpPresenter;
        private readonly IErrorPresenter errorPres;
        private ITaxDeclarationFormType taxDeclarationFormType;

        /// <summary>
        /// Every dependency is required: a null one throws ArgumentNullException before any field
        /// is set or the view is attached.
        /// </summary>
        public DocumentDefaultsPresenter(IApplicationController applicationController, IDocumentDefaultsView view, ITaxDeclarationFormDefaultsRepository repository, IErrorPresenter errorPres, IHelpPresenter helpPresenter)
        {
            if (applicationController == null) throw new ArgumentNullException("applicationController");
            if (view == null) throw new ArgumentNullException("view");
            if (repository == null) throw new ArgumentNullException("repository");
            if (helpPresenter == null) throw new ArgumentNullException("helpPresenter");
            if (errorPres == null) throw new ArgumentNullException("errorPres");

            this.applicationController = applicationController;
            this.view = view;
            this.repository = repository;
            this.helpPresenter = helpPresenter;
            this.errorPres = errorPres;

            // The list is created before the view is attached, so the view can bind to it even
            // while no form type is set.
            DocumentDefaultFields = new BindingListEx<TaxDeclarationFormFieldEx>();
            view.AttachPresenter(this);
        }

        public ITaxDeclarationFormType DocumentFormType
        {
            get { return taxDeclarationFormType; }
            // Any assignment, null included, rebuilds the list and refreshes the view's
            // description; null leaves the list empty.
            set
            {
                taxDeclarationFormType = value;
                CreateDocumentDefaultFieldsList();
                view.UpdateDocumentDescription();
            }
        }

        public BindingListEx<TaxDeclarationFormFieldEx> DocumentDefaultFields { get; private set; }
        
        private void CreateDocumentDefaultFieldsList()
        {
            // Clearing rather than replacing keeps the same list instance that the view is bound
            // to.
            DocumentDefaultFields.Clear();
            if (DocumentFormType != null)
            {
                // Two stored values with the same field name make ToDictionary throw
                // ArgumentException, and so do two sections with the same name further down.
                var fieldValues = repository
                    .GetDefaultValues(applicationController.CurrentTaxPayer.Id, DocumentFormType.Type, DocumentFormType.Version)
                    .ToDictionary(f => f.FieldName, f => f.Value);
                // Only fields that accept a default are listed, ordered by display name.
                var taxPayerFields = DocumentFormType.Fields
                    .Where(f => f.CanHaveDefaultValue)
                    .OrderBy(f => f.DisplayName);
                var sectionsDictionary = DocumentFormType.Sections.ToDictionary(s => s.Name);

                foreach (TaxDeclarationField field in taxPayerFields)
                {
                    var documentFieldEx = new TaxDeclarationFormFieldEx();
                    documentFieldEx.FieldName = field.Name;
                    documentFieldEx.DisplayName = field.DisplayName;
                    documentFieldEx.Description = field.Description;
                    documentFieldEx.DataType = field.DataType;

                    string value;
                    // A field with no stored value keeps its Value unset.
                    if (fieldValues.TryGetValue(documentFieldEx.FieldName, out value))
                    {
                        documentFieldEx.Value = value;
                    }

                    TaxDeclarationSection section;
                    // A field whose section name is not among the form's sections gets no Section
                    // text.
                    if (sectionsDictionary.TryGetValue(field.Section, out section))
                    {
                        // For example, section "A" with description "Dane" gives "A. Dane", and an
                        // empty description gives "A." after Trim.
                        documentFieldEx.Section = String.Format("{0}. {1}", section.Name, section.Description).Trim();
                    }

                    DocumentDefaultFields.Add(documentFieldEx);
                }
            }
        }

        public void ShowHelp()
        {
            helpPresenter.ShowView();
        }

        public void ShowFieldValidationError(TaxDeclarationFormFieldEx field)
        {
            view.ShowMessage(string.Format("Podana wartość dla pola {0} nie jest poprawna. Proszę podać poprawną wartość lub anulować klawiszem \"Escape\" (Esc).", field.DisplayName), "Walidacja danych", MessageType.Warning);
        }

        /// <summary>
        /// Returns true only when the repository call completes. Any exception, including one from
        /// a null form type, shows the error and returns false.
        /// </summary>
        public bool Save()
        {
            bool result = false;
            try
            {
                // Rows with a null or empty value are not sent. The query is lazy, so it is
                // enumerated inside SetDefaultValues and its errors are caught too.
                var fieldsToSave = DocumentDefaultFields.Where(f => !String.IsNullOrEmpty(f.Value)).Cast<TaxDeclarationFormField>();
                repository.SetDefaultValues(applicationController.CurrentTaxPayer.Id, DocumentFormType.Type, DocumentFormType.Version, fieldsToSave);
                result = true;
            }
            catch (Exception ex)
            {
                errorPres.SetError("Wystąpił błąd podzcas zapisu domyślnych wartości. Nie można zapisać zmian.", ViewMessages.ERROR, ex);
                errorPres.ShowView();
            }
            return result;
        }

        public void ShowView()
        {
            // The dialog edits DocumentDefaultFields directly, so Save must be called for the
            // edits to be stored.
            this.view.ShowDialog();
        }
    }
}
