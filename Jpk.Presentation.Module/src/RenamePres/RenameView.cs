using System.Windows.Forms;
using eDeklaracje.Common.Controls;

namespace Jpk.Presentation.Module.RenamePres
{
    /// <summary>
    /// Dialog with the document's name; OK is enabled once the name is not empty.
    /// </summary>
    public class RenameView : RenameViewBase, IRenameView
    {
        public RenameView()
            : base("Zmiana nazwy pliku kontrolnego", "Nazwa pliku kontrolnego:")
        {
            ok.DialogResult = DialogResult.OK;
            nameBox.TextChanged += (s, e) => ok.Enabled = JpkDocumentName.Length > 0;
        }

        public string JpkDocumentName
        {
            get { return nameBox.Text.Trim(); }
            set { nameBox.Text = value; }
        }
    }
}
