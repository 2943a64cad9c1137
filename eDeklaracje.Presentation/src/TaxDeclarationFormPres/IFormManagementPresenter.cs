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
        /// Opens the selected form to fill in a new declaration.
        /// </summary>
        void Fill();
        void ShowPurchaseInformation(TaxDeclarationForm declarationForm);
        void EditDefaults();
		void ShowView();
        void CloseView();
        void ShowHelp();
	}
}
