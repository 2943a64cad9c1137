/*
 * Taxpayer manager window. The selected taxpayer id, taskbar visibility and delete-button state
 * are properties the presenter controls, and Win32Handle supplies the owner for child dialogs.
 */
using System.Windows.Forms;

using eDeklaracje.Common;
using eDeklaracje.Presentation.SplashPres;

namespace eDeklaracje.Presentation.TaxPayerPres
{
    public interface ITaxPayerManagementView : IView, ISplashSupportView
    {
    	int SelectedTaxPayerId { get; set; }
        bool ShowInTaskbar { get; set; }
        bool DeleteEnabled { get; set; }

        IWin32Window Win32Handle { get; }

        DialogResult ShowMessage(string message, string title, MessageType type);

        void AttachPresenter(ITaxPayerManagementPresenter taxPayerManagementPresenter);
    }
}
