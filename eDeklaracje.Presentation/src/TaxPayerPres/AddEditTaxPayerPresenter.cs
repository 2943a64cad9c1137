/*
 * Drives the add/edit tax payer dialog and leaves its outcome in TaxPayer: the new or edited
 * object after AddTaxPayer, and null after Cancel.
 */
using System;
using eDeklaracje.Entities;

namespace eDeklaracje.Presentation.TaxPayerPres
{
    public class AddEditTaxPayerPresenter : IAddEditTaxPayerPresenter
    {
        private readonly IAddEditTaxPayerView view;

        public AddEditTaxPayerPresenter(IAddEditTaxPayerView view)
        {
            if (view == null)
                throw new ArgumentNullException("view");

            this.view = view;
            view.AttatchPresenter(presenter: this);
        }

        public void AddTaxPayer()
        {
            TaxPayer = GetTaxPayerFromTheView();
            // TaxPayer is assigned before closing so callers that read it after ShowDialog returns
            // see the result.
            view.Close();
        }

        public void Cancel()
        {
            TaxPayer = null;
            view.Close();
        }

        public TaxPayer TaxPayer { get; private set; }

        public void ShowAddView()
        {
            view.ShowDialog();
        }

        public void ShowEditView(TaxPayer taxPayerToEdit)
        {
            // Storing the object first makes AddTaxPayer update this same instance instead of
            // creating a new one.
            TaxPayer = taxPayerToEdit;
            view.TaxPayerName = taxPayerToEdit.Name;
            view.ShowDialog();
        }

        #region Helper Methods

        private TaxPayer GetTaxPayerFromTheView()
        {
            // Reuses the edited payer when one is set; only Name is copied from the view, and
            // other properties keep their values.
            TaxPayer taxPayer = TaxPayer ?? new TaxPayer();
            taxPayer.Name = view.TaxPayerName;
            return taxPayer;
        }

        #endregion
    }
}
