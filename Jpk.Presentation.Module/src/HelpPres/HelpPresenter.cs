/*
 * Opens the help file by passing its relative name to Process.Start.
 */
using System.Diagnostics;

namespace Jpk.Presentation.Module.HelpPres
{
    public class HelpPresenter : IHelpPresenter
    {
        public void ShowView()
        {
            Process.Start("ePodatnik.chm");
        }
    }
}
