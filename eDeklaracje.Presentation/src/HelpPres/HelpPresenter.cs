namespace eDeklaracje.Presentation.HelpPres
{
    /// <summary>
    /// The one help presenter of the program and its modules.
    /// </summary>
    public class HelpPresenter : Jpk.Presentation.Module.HelpPres.HelpPresenter, IHelpPresenter,
        ePuap.Presentation.Module.HelpPres.IHelpPresenter, Jpk.Presentation.Module.HelpPres.IHelpPresenter
    {
        /// <summary>
        /// Opens the help file from the working folder through the desktop, as the base class
        /// does where the platform's shell opens documents.
        /// </summary>
        public new void ShowView()
        {
            Shell.Open("ePodatnik.chm");
        }
    }
}
