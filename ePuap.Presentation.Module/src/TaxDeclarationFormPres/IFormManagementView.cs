/*
 * View contract for the form management window. It offers a current-forms-only toggle, the
 * selected forms, and a picker that returns one form chosen from a list of versions.
 */
using eDeklaracje.Common;
using eDeklaracje.Entities;
using System.Collections.Generic;

namespace ePuap.Presentation.Module.TaxDeclarationFormPres
{
    public interface IFormManagementView : IView
    {
        bool ShowOnlyCurrentForms { get; set; }
        BindingListEx<TaxDeclarationForm> SelectedTaxDeclarationForms { get; }
        TaxDeclarationForm ShowFormTypeVersionSelect(IEnumerable<TaxDeclarationForm> versions);
        void AttatchPresenter(IFormManagementPresenter formManagementPresenter);
    }
}
