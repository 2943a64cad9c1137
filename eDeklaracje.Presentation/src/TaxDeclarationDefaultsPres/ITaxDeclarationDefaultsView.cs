/*
 * Default-values dialog: modal display, typed messages, and UpdateTaxDeclarationDescription, which
 * the presenter calls to update the declaration description shown.
 */
using System.Windows.Forms;
using eDeklaracje.Common;

namespace eDeklaracje.Presentation.TaxDeclarationDefaultsPres
{
    public interface ITaxDeclarationDefaultsView
    {
        DialogResult ShowDialog();

        DialogResult ShowMessage(string message, string title, MessageType type);

        void AttachPresenter(ITaxDeclarationDefaultsPresenter presenter);
        void UpdateTaxDeclarationDescription();
    }
}
