/*
 * Add/edit presenter for one authorized person of a taxpayer. ShowView takes the owner window and
 * returns a bool outcome.
 */
using System.Windows.Forms;
using eDeklaracje.Entities;

namespace eDeklaracje.Presentation.TaxPayerPres
{
    public interface ISigningAuthorizedPersonAddEditPresenter
    {
        int TaxPayerId { get; set; }
        SigningAuthorizedPerson Person { get; set; }
        bool ShowView(IWin32Window hWnd);
    }
}
