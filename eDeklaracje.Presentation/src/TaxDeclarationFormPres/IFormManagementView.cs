/*
 * Form management view, which is also an IView. It can be limited to current forms, exposes the
 * selected forms, and lets the user pick one version out of a set, returning the chosen
 * TaxDeclarationForm.
 */
using System.Collections.Generic;

using eDeklaracje.Common;
using eDeklaracje.Entities;

namespace eDeklaracje.Presentation.TaxDeclarationFormPres
{
    public interface IFormManagementView : IView
	{
        bool ShowOnlyCurrentForms { get; set; }
    	BindingListEx<TaxDeclarationForm> SelectedTaxDeclarationForms { get; }
        TaxDeclarationForm ShowFormTypeVersionSelect(IEnumerable<TaxDeclarationForm> versions);
		void AttatchPresenter(IFormManagementPresenter formManagementPresenter);
	}
}
