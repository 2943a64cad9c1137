/*
 * Rename dialog exposing only the editable declaration name and modal display.
 */
using System.Windows.Forms;

namespace eDeklaracje.Presentation.RenamePres
{
    public interface IRenameView
	{
		string TaxDeclarationName { get; set; }
        DialogResult ShowDialog();
	}
}
