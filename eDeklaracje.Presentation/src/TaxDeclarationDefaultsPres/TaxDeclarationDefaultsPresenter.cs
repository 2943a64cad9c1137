/*
 * Lets the user edit one taxpayer's default field values for a single tax declaration form type.
 * Setting TaxDeclarationFormType rebuilds the bindable field list by merging the form's definition
 * with the values stored in the repository for the current taxpayer. Save writes the non-empty
 * values back. Failures are reported through the error presenter instead of being thrown. The
 * presenter attaches itself to the view on construction, and a form type must be set before Save
 * has anything to write.
 */
using System;
using System.Linq;
using eDeklaracje.Common;
using eDeklaracje.DataAccess.Contracts;
using eDeklaracje.Entities;
using eDeklaracje.Presentation.ErrorPres;
using eDeklaracje.Presentation.HelpPres;
using eDeklaracje.TaxDeclarationFormContracts;

namespace eDeklaracje.Presentation.TaxDeclarationDefaultsPres
{
    public class TaxDeclarationDefaultsPresenter : ITaxDeclarationDefaultsPresenter
    {
        private readonly ITaxDeclarationDefaultsView view;
        private readonly ITaxDeclarationFormDefaultsRepository repository;
        private readonly IHelpPresenter helpPresenter;
        private readonly IErrorPresenter errorPres;

        private ITaxDeclarationFormType taxDeclarationFormType;

        public TaxDeclarationDefaultsPresenter(ITaxDeclarationDefaultsView view,
                                               ITaxDeclarationFormDefaultsRepository repository,
                                               IErrorPresenter errorPres,
                                               IHelpPresenter helpPresenter)
        {
            // All arguments are checked before any field is assigned, so a failure leaves the view
            // without a half-built presenter attached.
            if (view == null) throw new ArgumentNullException("view");
            if (repository == null) throw new ArgumentNullException("repository");
            if (helpPresenter == null) throw new ArgumentNullException("helpPresenter");
            if (errorPres == null) throw new ArgumentNullException("errorPres");

            this.view = view;
            this.repository = repository;
            this.helpPresenter = helpPresenter;
            this.errorPres = errorPres;

            // The list exists and is empty before the view is attached, so the view never reads a
            // null list.
            TaxDeclarationDefaultFields = new BindingListEx<TaxDeclarationFormFieldEx>();
            view.AttachPresenter(this);
        }

        public ITaxDeclarationFormType TaxDeclarationFormType
        {
            get { return taxDeclarationFormType; }
            set
            {
                // The order matters: the type is stored first, then the list is rebuilt from it,
                // then the view re-reads its description. Assigning null just empties the list.
                taxDeclarationFormType = value;
                CreateTaxDeclarationDefaultFieldsList();
                view.UpdateTaxDeclarationDescription();
            }
        }
        public BindingListEx<TaxDeclarationFormFieldEx> TaxDeclarationDefaultFields { get; private set; }

        private void CreateTaxDeclarationDefaultFieldsList()
        {
            TaxDeclarationDefaultFields.Clear();
            if (TaxDeclarationFormType != null)
            {
                // ToDictionary throws if stored defaults repeat a field name, and that exception
                // leaves the setter uncaught.
                var values = repository.GetDefaultValues(ApplicationController.TaxPayer.Id, TaxDeclarationFormType.Type, TaxDeclarationFormType.Version)
                    .ToDictionary(f => f.FieldName, f => f.Value);
                // Only fields that allow a default are listed, sorted by display name.
                var fields = TaxDeclarationFormType.Fields
                    .Where(f => f.CanHaveDefaultValue)
                    .OrderBy(f => f.DisplayName);
                var sections =
                    TaxDeclarationFormType.Sections.ToDictionary(s => s.Name);

                foreach (var field in fields)
                {
                    var fieldEx = new TaxDeclarationFormFieldEx();
                    fieldEx.FieldName = field.Name;
                    fieldEx.DisplayName = field.DisplayName;
                    fieldEx.Description = field.Description;
                    fieldEx.DataType = field.DataType;
                    string fieldValue;
                    // A field with no stored default keeps its Value unset.
                    if (values.TryGetValue(fieldEx.FieldName, out fieldValue))
                    {
                        fieldEx.Value = fieldValue;
                    }
                    TaxDeclarationSection section;
                    // Given section "A" with description "Data", the label is "A. Data". With an
                    // empty description, Trim turns "A. " into "A.". A field whose section is not
                    // found gets no label.
                    if (sections.TryGetValue(field.Section, out section))
                    {
                        fieldEx.Section = String.Format("{0}. {1}", section.Name, section.Description).Trim();
                    }
                    TaxDeclarationDefaultFields.Add(fieldEx);
                }
            }
        }

        public void ShowHelp()
        {
            helpPresenter.ShowView();
        }

        public void ShowFieldValidationError(TaxDeclarationFormFieldEx field)
        {
            view.ShowMessage(String.Format(TaxDeclarationDefaultsViewMessages.ERROR_FIELD_VALUE_NOT_VALID, field.DisplayName), TaxDeclarationDefaultsViewMessages.ERROR_FIELD_VALUE_NOT_VALID_CAPTION, MessageType.Error);
        }

        public bool Save()
        {
            bool result = false;
            try
            {
                // Empty values are dropped, so clearing a field leaves it out of the saved set.
                // The lazy query runs inside SetDefaultValues, within this try.
                var fieldsToSave = TaxDeclarationDefaultFields.Where(f => !String.IsNullOrEmpty(f.Value)).Cast<TaxDeclarationFormField>();
                repository.SetDefaultValues(ApplicationController.TaxPayer.Id,
                                            TaxDeclarationFormType.Type,
                                            TaxDeclarationFormType.Version,
                                            fieldsToSave);
                result = true;
            }
            catch (Exception ex)
            {
                // Any exception is shown to the user, and Save then returns false.
                errorPres.SetError(TaxDeclarationDefaultsViewMessages.ERROR_CANNOT_SAVE_DATA, ViewMessages.ERROR, ex);
                errorPres.ShowView();
            }
            return result;
        }

        public void ShowView()
        {
            view.ShowDialog();
        }
    }
}
