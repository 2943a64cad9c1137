/*
 * Form copy dialog. The presenter reads and writes the selected forms, asks yes/no questions whose
 * DialogResult it can branch on, and ends the dialog through Close.
 */
using System.Collections.Generic;
using System.Windows.Forms;

using eDeklaracje.Entities;

namespace eDeklaracje.Presentation.TaxDeclarationFormPres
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
