/*
 * Presenter contract for editing the default field values of one tax declaration form type. It
 * exposes the bindable field list and can report a validation error for a single field. Save
 * returns a success flag.
 */
using eDeklaracje.Common;
using eDeklaracje.Entities;
using eDeklaracje.TaxDeclarationFormContracts;

namespace ePuap.Presentation.Module.DocumentDefaultsPres
{
    public interface IDocumentDefaultsPresenter
    {
        BindingListEx<TaxDeclarationFormFieldEx> DocumentDefaultFields { get; }
        ITaxDeclarationFormType DocumentFormType { get; set; }
        void ShowHelp();
        void ShowFieldValidationError(TaxDeclarationFormFieldEx field);
        bool Save();
        void ShowView();
    }
}
