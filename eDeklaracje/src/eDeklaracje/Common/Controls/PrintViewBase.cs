/*
 * Lays out a fixed-size print dialog: a printer drop-down filled from the installed printers with
 * the system default preselected, two print buttons whose Click actions subclasses attach, and a
 * Close button. PrinterName gives subclasses the chosen printer's name.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace eDeklaracje.Common.Controls
{
    /// <summary>
    /// Base of the print dialogs: the printer (the system's default chosen), a button for the
    /// documents, one for their receipts (UPO) and Close; the module handles the two printouts.
    /// </summary>
    public class PrintViewBase : Form
    {
        private readonly ComboBox printers = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        protected readonly Button printDocument = new Button();
        protected readonly Button printDeliveryNote = new Button { Text = "Drukuj UPO" };

        protected PrintViewBase(string caption, string printDocumentText)
        {
            Text = caption;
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
                // If the default name is not in the list, nothing is selected and the fallback
                // below picks the first printer.
                printers.SelectedItem = new PrinterSettings().PrinterName;
            }
            catch (Exception)
            {
                // no printing system: the list stays empty
            }
            // Runs outside the try, so it also covers a failure after the list was partly filled.
            if (printers.SelectedIndex < 0 && printers.Items.Count > 0)
                printers.SelectedIndex = 0;

            printDocument.Text = printDocumentText;
            printDocument.SetBounds(12, 52, 200, 27);
            printDeliveryNote.SetBounds(228, 52, 200, 27);
            // DialogResult Cancel closes the modal dialog without any handler, and CancelButton
            // maps Escape to this button.
            var close = new Button { Text = "Zamknij", DialogResult = DialogResult.Cancel };
            close.SetBounds(338, 92, 90, 27);

            Controls.AddRange(new Control[] { label, printers, printDocument, printDeliveryNote, close });
            CancelButton = close;
        }

        public string PrinterName
        {
            // The result is an empty string, never null, when no printer is listed or selected.
            get { return printers.SelectedItem as string ?? string.Empty; }
        }

        public DialogResult ShowMessage(string message, string title, MessageType type)
        {
            return MessageDialog.Show(this, message, title, type);
        }
    }
}
