/*
 * Minimal presenter for the help view, exposing only a single ShowView call.
 */
namespace eDeklaracje.Presentation.HelpPres
{
    public interface IHelpPresenter
    {
        void ShowView();
    }
}
