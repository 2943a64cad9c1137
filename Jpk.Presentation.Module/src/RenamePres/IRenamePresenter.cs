/*
 * Presenter contract that holds one JpkDocument and shows a rename view.
 */
using eDeklaracje.Entities;

namespace Jpk.Presentation.Module.RenamePres
{
    public interface IRenamePresenter
    {
        JpkDocument JpkDocument { get; set; }

        bool ShowView();
        void ShowHelp();
    }
}
