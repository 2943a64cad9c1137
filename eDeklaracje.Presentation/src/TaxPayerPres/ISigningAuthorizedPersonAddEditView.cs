/*
 * Person add/edit dialog. The presenter sets Person and reads it back, and ShowDialog shows the
 * dialog modally over the given owner.
 */
using System.Windows.Forms;
using eDeklaracje.Entities;

namespace eDeklaracje.Presentation.TaxPayerPres
{
    public interface ISigningAuthorizedPersonAddEditView
    {
        void AttatchPresenter(ISigningAuthorizedPersonAddEditPresenter presenter);
        SigningAuthorizedPerson Person { get; set; }
        DialogResult ShowDialog(IWin32Window parent);
    }
}
