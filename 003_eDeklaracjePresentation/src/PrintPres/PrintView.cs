using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using eDeklaracje.Common;

namespace eDeklaracje.Presentation.PrintPres
{
    /// <summary>
    /// Print dialog: the printer (the system's default chosen), then the declarations or their
    /// receipts (UPO) are printed; an error in printing is shown and the dialog stays open.
    /// </summary>
    public class PrintView : Form, IPrintView
    {
        private readonly ComboBox printers = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly Button printDeliveryNote = new Button { Text = "Drukuj UPO" };
        private IPrintPresenter presenter;

        public PrintView()
        {
            Text = "Wydruk deklaracji";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(440, 130);

            var label = new Label { Text = "Drukarka:", Location = new Point(12, 16), AutoSize = true };
            printers.SetBounds(90, 12, 338, 23);
            try
            {
                foreach (string printer in PrinterSettings.InstalledPrinters)
                    printers.Items.Add(printer);
                printers.SelectedItem = new PrinterSettings().PrinterName;
            }
            catch (Exception)
            {
                // no printing system: the list stays empty
            }
            if (printers.SelectedIndex < 0 && printers.Items.Count > 0)
                printers.SelectedIndex = 0;

            var printDeclaration = new Button { Text = "Drukuj deklaracje" };
            printDeclaration.SetBounds(12, 52, 200, 27);
            printDeclaration.Click += (s, e) => Print(presenter.PrintTaxDeclaration);
            printDeliveryNote.SetBounds(228, 52, 200, 27);
            printDeliveryNote.Click += (s, e) => Print(presenter.PrintDeliveryNote);
            var close = new Button { Text = "Zamknij", DialogResult = DialogResult.Cancel };
            close.SetBounds(338, 92, 90, 27);

            Controls.AddRange(new Control[] { label, printers, printDeclaration, printDeliveryNote, close });
            CancelButton = close;
        }

        private void Print(Action print)
        {
            try
            {
                print();
            }
            catch (Exception ex)
            {
                ShowMessage(MainViewMessages.ERROR_PRINT_DECLARATION_OR_UPO + Environment.NewLine + ex.Message, "Błąd", MessageType.Error);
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

        public string PrinterName
        {
            get { return printers.SelectedItem as string ?? string.Empty; }
        }

        void IPrintView.ShowDialog()
        {
            ShowDialog();
        }

        public DialogResult ShowMessage(string message, string title, MessageType type)
        {
            return MessageDialog.Show(this, message, title, type);
        }
    }
}
