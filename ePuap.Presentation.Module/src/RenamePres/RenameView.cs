/*
 * A rename dialog whose OK button closes it with DialogResult.OK; each name change enables that
 * button only when the trimmed name is non-empty.
 */
using System.Windows.Forms;
using eDeklaracje.Common.Controls;

namespace ePuap.Presentation.Module.RenamePres
{
    /// <summary>
    /// The document's name; OK once the name is not empty.
    /// </summary>
    public class RenameView : RenameViewBase, IRenameView
    {
        public RenameView()
            : base("Zmiana nazwy dokumentu", "Nazwa dokumentu:")
        {
            ok.DialogResult = DialogResult.OK;
            nameBox.TextChanged += (s, e) => ok.Enabled = EPuapDocumentName.Length > 0;
        }

        public string EPuapDocumentName
        {
            // The getter trims, so a name of only spaces counts as empty and turns OK off.
            get { return nameBox.Text.Trim(); }
            set { nameBox.Text = value; }
        }
    }
}
