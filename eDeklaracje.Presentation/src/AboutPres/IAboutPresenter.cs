/*
 * Contract for the about-box presenter, which holds the Licensee shown and opens the license
 * terms.
 */
using eDeklaracje.Entities;

namespace eDeklaracje.Presentation.AboutPres
{
    public interface IAboutPresenter
    {
        Licensee Licensee { get; set; }
        void ShowView();
        void ShowLicenseTerms();
    }
}
