using System.Drawing;
using System.Windows.Forms;

namespace Jpk.Presentation.Module.RenamePres
{
    /// <summary>
    /// Dialog with the document's name; OK is enabled once the name is not empty.
    /// </summary>
    public class RenameView : Form, IRenameView
    {
        private readonly TextBox nameBox = new TextBox { MaxLength = 255 };

        public RenameView()
        {
            Text = "Zmiana nazwy pliku kontrolnego";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(420, 110);

            var label = new Label { Text = "Nazwa pliku kontrolnego:", Location = new Point(12, 14), AutoSize = true };
            nameBox.SetBounds(12, 36, 396, 23);
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            ok.SetBounds(222, 72, 90, 27);
            var cancel = new Button { Text = "Anuluj", DialogResult = DialogResult.Cancel };
            cancel.SetBounds(318, 72, 90, 27);
            nameBox.TextChanged += (s, e) => ok.Enabled = JpkDocumentName.Length > 0;

            Controls.AddRange(new Control[] { label, nameBox, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public string JpkDocumentName
        {
            get { return nameBox.Text.Trim(); }
            set { nameBox.Text = value; }
        }
    }
}
