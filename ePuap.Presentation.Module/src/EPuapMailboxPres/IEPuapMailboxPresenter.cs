/*
 * Presenter contract for the ePUAP mailbox address book. The book can be shown for management or
 * for searching, over a parent window. It exposes the bindable mailbox list and the current
 * selection, plus add, edit, delete and select commands.
 */
using System.Windows.Forms;
using eDeklaracje.Common;
using eDeklaracje.Entities;

namespace ePuap.Presentation.Module.EPuapMailboxPres
{
    public interface IEPuapMailboxPresenter
    {
        void ShowView(bool showInTaskbar, IWin32Window parent);
        void ShowSearchView(bool showInTaskbar, IWin32Window parent);
        EPuapMailbox SelectedMailbox { get; }
        BindingListEx<EPuapMailbox> EPuapMailboxes { get; }

        void Add();
        void Edit();
        void Delete();
        void Select();
    }
}
