/*
 * View contract exposing an editable document name and a WinForms dialog result.
 */
using System.Windows.Forms;

namespace Jpk.Presentation.Module.RenamePres
{
    public interface IRenameView
    {
        string JpkDocumentName { get; set; }

        DialogResult ShowDialog();
    }
}
