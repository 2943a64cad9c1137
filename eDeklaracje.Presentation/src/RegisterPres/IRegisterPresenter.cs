/*
 * Registration commands. ShowView returns a bool outcome to its caller.
 */
namespace eDeklaracje.Presentation.RegisterPres
{
    public interface IRegisterPresenter
    {
        void Register();
        bool ShowView();
        void ShowHelp();
    }
}
