/*
 * View for that message: caption, text, checkbox state and whether the checkbox appears at all.
 * The checkbox state is called NotShowAgainChecked here but NotShowChecked on the presenter.
 */
using System.Windows.Forms;

namespace eDeklaracje.Presentation.MessageNotShowAgainPres
{
    public interface IMessageNotShowAgainView
    {
        string Caption { get; set; }
        string Information { get; set; }
        bool NotShowAgainChecked { get; set; }
        bool ShowNotShowAgainCheckbox { get; set; }

        DialogResult ShowDialog();
    }
}
