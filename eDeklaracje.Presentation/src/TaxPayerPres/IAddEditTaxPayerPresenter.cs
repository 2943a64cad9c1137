/*
 * Add/edit presenter for a taxpayer. ShowEditView receives the taxpayer to edit, and the result is
 * read from the TaxPayer property.
 */
using eDeklaracje.Entities;

namespace eDeklaracje.Presentation.TaxPayerPres
{
    public interface IAddEditTaxPayerPresenter
    {
        TaxPayer TaxPayer { get; }
        void AddTaxPayer();
        void Cancel();
        void ShowAddView();
        void ShowEditView(TaxPayer taxPayerToEdit);
    }
}
