using eDeklaracje.Entities;

namespace Jpk.Presentation.Module.PrintPres
{
    /// <summary>
    /// Prints the chosen documents or their receipts (UPO).
    /// </summary>
    public interface IPrintPresenter
    {
        JpkDocument[] JpkDocuments { get; set; }

        void ShowView();
        void PrintJpkDocument();
        void PrintDeliveryNote();
    }
}
