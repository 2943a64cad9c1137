using eDeklaracje.Common;
using eDeklaracje.Entities;

namespace eDeklaracje.Presentation.TaxDeclarationFormPres
{
    /// <summary>
    /// Presenter of form management: list, defaults, purchase information.
    /// </summary>
    public interface IFormManagementPresenter
	{
		BindingListEx<TaxDeclarationForm> TaxDeclarationForms { get; set; }
        /// <summary>
        /// Loads the list of forms into TaxDeclarationForms.
        /// </summary>
        void Fill();
        void ShowPurchaseInformation(TaxDeclarationForm declarationForm);
        void EditDefaults();
		void ShowView();
        void CloseView();
        void ShowHelp();
	}
}
