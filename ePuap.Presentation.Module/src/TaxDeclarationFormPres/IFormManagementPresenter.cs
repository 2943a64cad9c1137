/*
 * Presenter contract for the form management window. It holds a bindable form list with a Fill
 * method, and commands to show purchase details, edit defaults, open help or close the view.
 */
using eDeklaracje.Common;
using eDeklaracje.Entities;

namespace ePuap.Presentation.Module.TaxDeclarationFormPres
{
    public interface IFormManagementPresenter
    {
        BindingListEx<TaxDeclarationForm> TaxDeclarationForms{ get; set; }

        void Fill();

        void ShowPurchaseInformation(TaxDeclarationForm declarationForm);
        void EditDefaults();
        void ShowView();
        void CloseView();
        void ShowHelp();
    }
}
