using System.Drawing;
using System.Windows.Forms;

namespace ePuap.Presentation.Module.RenamePres
{
    /// <summary>
    /// The document's name; OK once the name is not empty.
    /// </summary>
    public class RenameView : Form, IRenameView
    {
        private readonly TextBox nameBox = new TextBox { MaxLength = 255 };

        public RenameView()
        {
            Text = "Zmiana nazwy dokumentu";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(420, 110);

            nameBox.SetBounds(12, 36, 396, 23);
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            ok.SetBounds(222, 72, 90, 27);
            var cancel = new Button { Text = "Anuluj", DialogResult = DialogResult.Cancel };
            cancel.SetBounds(318, 72, 90, 27);
            nameBox.TextChanged += (s, e) => ok.Enabled = EPuapDocumentName.Length > 0;
            Controls.AddRange(new Control[] { new Label { Text = "Nazwa dokumentu:", Location = new Point(12, 14), AutoSize = true }, nameBox, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public string EPuapDocumentName
        {
            get { return nameBox.Text.Trim(); }
            set { nameBox.Text = value; }
        }
    }
}
