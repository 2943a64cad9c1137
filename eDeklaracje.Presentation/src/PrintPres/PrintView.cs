using System;
using eDeklaracje.Common;
using eDeklaracje.Common.Controls;

namespace eDeklaracje.Presentation.PrintPres
{
    /// <summary>
    /// Print dialog: the printer (the system's default chosen), then the declarations or their
    /// receipts (UPO) are printed; an error in printing is shown and the dialog stays open.
    /// </summary>
    public class PrintView : PrintViewBase, IPrintView
    {
        private IPrintPresenter presenter;

        public PrintView()
            : base("Wydruk deklaracji", "Drukuj deklaracje")
        {
            printDocument.Click += (s, e) => Print(presenter.PrintTaxDeclaration);
            printDeliveryNote.Click += (s, e) => Print(presenter.PrintDeliveryNote);
        }

        private void Print(Action print)
        {
            try
            {
                print();
            }
            catch (Exception ex)
            {
                ShowMessage(MainViewMessages.ERROR_PRINT_DECLARATION_OR_UPO + Environment.NewLine + ex.Message, ViewMessages.ERROR, MessageType.Error);
            }
        }

        public void AttatchPresenter(IPrintPresenter printPresenter)
        {
            if (printPresenter == null)
                throw new ArgumentNullException("printPresenter");
            presenter = printPresenter;
        }

        public bool PrintDeliveryNoteEnabled
        {
            get { return printDeliveryNote.Enabled; }
            set { printDeliveryNote.Enabled = value; }
        }

        void IPrintView.ShowDialog()
        {
            ShowDialog();
        }
    }
}
