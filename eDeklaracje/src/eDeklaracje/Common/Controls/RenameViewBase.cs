using System.Drawing;
using System.Windows.Forms;

namespace eDeklaracje.Common.Controls
{
    /// <summary>
    /// Layout of the rename dialogs: the name box under its label, OK and Cancel. OK has no
    /// DialogResult of its own; the module decides when it closes the dialog.
    /// </summary>
    public class RenameViewBase : Form
    {
        protected readonly TextBox nameBox = new TextBox { MaxLength = 255 };
        protected readonly Button ok = new Button { Text = "OK" };

        protected RenameViewBase(string caption, string label)
        {
            Text = caption;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(420, 110);

            nameBox.SetBounds(12, 36, 396, 23);
            ok.SetBounds(222, 72, 90, 27);
            var cancel = new Button { Text = "Anuluj", DialogResult = DialogResult.Cancel };
            cancel.SetBounds(318, 72, 90, 27);

            Controls.AddRange(new Control[] { new Label { Text = label, Location = new Point(12, 14), AutoSize = true }, nameBox, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }
    }
}
