/*
 * View contract for the form-copy dialog. It exposes the user's selected forms as a plain list,
 * asks yes/no questions, shows messages and can be closed by its presenter.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using eDeklaracje.Entities;

namespace ePuap.Presentation.Module.TaxDeclarationFormPres
{
    public interface IFormCopyView
    {
        List<TaxDeclarationForm> SelectedTaxDeclarationForms { get; set; }

        void AttatchPresenter(IFormCopyPresenter formCopyPresenter);
        DialogResult AskYesNoQuestion(string message, string title);
        void ShowMessage(string message, string title);
        void ShowDialog();
        void Close();
    }
}
