/*
 * Presenter contract whose single member, ShowView, displays the presenter's view.
 */
namespace Jpk.Presentation.Module.HelpPres
{
    public interface IHelpPresenter
    {
        void ShowView();
    }
}
