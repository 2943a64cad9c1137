using System.Drawing;
using System.Windows.Forms;
using eDeklaracje.Common;

namespace eDeklaracje.Presentation.RenamePres
{
    /// <summary>
    /// Dialog with the declaration's name; OK with an empty name is refused with a message.
    /// </summary>
    public class RenameView : Form, IRenameView
    {
        private readonly TextBox nameBox = new TextBox { MaxLength = 255 };

        public RenameView()
        {
            Text = TaxDeclarationRenameViewMessages.SAVE_TITLE;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(420, 110);

            var label = new Label { Text = "Nazwa deklaracji:", Location = new Point(12, 14), AutoSize = true };
            nameBox.SetBounds(12, 36, 396, 23);
            var ok = new Button { Text = "OK" };
            ok.SetBounds(222, 72, 90, 27);
            ok.Click += (s, e) =>
            {
                if (TaxDeclarationName.Length > 0)
                    DialogResult = DialogResult.OK;
                else
                    MessageDialog.Show(this, TaxDeclarationRenameViewMessages.SAVE_MISSING_DECLARATION_NAME, TaxDeclarationRenameViewMessages.SAVE_TITLE, MessageType.Warning);
            };
            var cancel = new Button { Text = "Anuluj", DialogResult = DialogResult.Cancel };
            cancel.SetBounds(318, 72, 90, 27);

            Controls.AddRange(new Control[] { label, nameBox, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public string TaxDeclarationName
        {
            get { return nameBox.Text.Trim(); }
            set { nameBox.Text = value; }
        }
    }
}
