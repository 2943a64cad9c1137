/*
 * Presenter contract for renaming an ePUAP document. ShowView reports the outcome as a bool.
 */
using eDeklaracje.Entities;

namespace ePuap.Presentation.Module.RenamePres
{
    public interface IRenamePresenter
    {
        EPuapDocument EPuapDocument { get; set; }
        bool ShowView();
        void ShowHelp();
    }
}
