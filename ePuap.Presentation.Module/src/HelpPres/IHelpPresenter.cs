/*
 * Presenter contract for the help window, which only offers a way to show it.
 */
namespace ePuap.Presentation.Module.HelpPres
{
    public interface IHelpPresenter
    {
        void ShowView();        
    }
}
