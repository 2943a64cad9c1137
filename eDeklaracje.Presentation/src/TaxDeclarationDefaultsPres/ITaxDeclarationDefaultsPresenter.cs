/*
 * Presenter for editing the default field values of one declaration form type. The fields are
 * exposed as a bindable list, an invalid field is reported through ShowFieldValidationError, and
 * Save returns a bool result.
 */
using eDeklaracje.Common;
using eDeklaracje.Entities;
using eDeklaracje.TaxDeclarationFormContracts;

namespace eDeklaracje.Presentation.TaxDeclarationDefaultsPres
{
    public interface ITaxDeclarationDefaultsPresenter
    {
        BindingListEx<TaxDeclarationFormFieldEx> TaxDeclarationDefaultFields { get; }

        ITaxDeclarationFormType TaxDeclarationFormType { get; set; }

        void ShowHelp();
        void ShowFieldValidationError(TaxDeclarationFormFieldEx field);

        bool Save();
        void ShowView();
    }
}
