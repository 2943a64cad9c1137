namespace eDeklaracje.Presentation.HelpPres
{
    /// <summary>
    /// The one help presenter of the program and its modules.
    /// </summary>
    public class HelpPresenter : Jpk.Presentation.Module.HelpPres.HelpPresenter, IHelpPresenter,
        ePuap.Presentation.Module.HelpPres.IHelpPresenter
    {
    }
}
