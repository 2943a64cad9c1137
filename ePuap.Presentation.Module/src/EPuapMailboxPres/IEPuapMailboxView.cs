/*
 * View contract for the mailbox list window. Because it is also an IWin32Window, it can be passed
 * as the parent of other dialogs. It exposes the selection as an integer mailbox id and toggles
 * for the OK and Cancel buttons.
 */
using System.Windows.Forms;
using eDeklaracje.Common;

namespace ePuap.Presentation.Module.EPuapMailboxPres
{
    public interface IEPuapMailboxView : IView, IWin32Window
    {
        void AttachPresenter(IEPuapMailboxPresenter ePuapMailboxPresenter);
        bool ShowOKButton { get; set; }
        bool ShowCancelButton { get; set; }
        DialogResult ShowMessage(string message, string title, MessageType type);
        int SelectedEPuapMailboxId { get; set; }
    }
}
