/*
 * Rename presenter working on one TaxDeclaration. ShowView reports the outcome as a bool.
 */
using eDeklaracje.Entities;

namespace eDeklaracje.Presentation.RenamePres
{
    public interface IRenamePresenter
	{
		TaxDeclaration TaxDeclaration { get; set; }
		bool ShowView();
        void ShowHelp();
	}
}
