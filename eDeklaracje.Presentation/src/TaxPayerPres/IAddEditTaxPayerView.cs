/*
 * Add/edit taxpayer dialog, exposing only the editable name plus attach, show and close.
 */
namespace eDeklaracje.Presentation.TaxPayerPres
{
    public interface IAddEditTaxPayerView
    {
        string TaxPayerName { get; set; }
        void AttatchPresenter(IAddEditTaxPayerPresenter presenter);
        void ShowDialog();
        void Close();
    }
}
