/*
 * Presenter contract for a dialog that adds a new ePUAP mailbox or edits a given one. The dialog
 * opens over a parent window and ends through Save or Cancel.
 */
using eDeklaracje.Entities;
using System.Windows.Forms;

namespace ePuap.Presentation.Module.EPuapMailboxPres
{
    public interface IEPuapMailboxAddEditPresenter
    {
        void ShowAddView(IWin32Window parent);
        void ShowEditView(EPuapMailbox mailboxToEdit, IWin32Window parent);

        EPuapMailbox EPuapMailbox { get; }
        void Save();
        void Cancel();
    }
}
