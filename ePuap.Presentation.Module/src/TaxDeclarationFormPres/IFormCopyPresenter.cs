/*
 * Presenter contract for copying tax declaration forms. It holds a bindable form list and offers
 * Copy, Cancel and help commands.
 */
using eDeklaracje.Common;
using eDeklaracje.Entities;

namespace ePuap.Presentation.Module.TaxDeclarationFormPres
{
    public interface IFormCopyPresenter
    {
        BindingListEx<TaxDeclarationFormEx> TaxDeclarationForms { get; set; }
        void ShowView();
        void Copy();
        void Cancel();
        void ShowHelp();
    }
}
