/*
 * View contract for the rename dialog: an editable document name and modal display.
 */
using System.Windows.Forms;

namespace ePuap.Presentation.Module.RenamePres
{
    public interface IRenameView
    {
        string EPuapDocumentName { get; set; }
        DialogResult ShowDialog();
    }
}
