/*
 * Form copy presenter. It holds the candidate forms as a bindable list and offers copy, cancel and
 * help.
 */
using eDeklaracje.Common;
using eDeklaracje.Entities;

namespace eDeklaracje.Presentation.TaxDeclarationFormPres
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
