using System;
using System.Windows.Forms;
using eDeklaracje.Common;
using eDeklaracje.Entities;

namespace ePuap.Presentation.Module.EPuapMailboxPres
{
    /// <summary>
    /// One mailbox of the address book in its dialog. EPuapMailbox holds the result after the
    /// dialog closes: the added or edited mailbox, or null when the dialog was not confirmed.
    /// </summary>
    public class EPuapMailboxAddEditPresenter : IEPuapMailboxAddEditPresenter
    {
        private readonly IEPuapMailboxAddEditView view;
        private EPuapMailbox edited;

        public EPuapMailboxAddEditPresenter(IEPuapMailboxAddEditView view)
        {
            if (view == null)
                throw new ArgumentNullException("view");
            this.view = view;
            view.AttatchPresenter(this);
        }

        public EPuapMailbox EPuapMailbox { get; private set; }

        public void ShowAddView(IWin32Window parent)
        {
            ShowEditView(new EPuapMailbox(), parent);
        }

        /// <summary>
        /// The mailbox given is changed only when the dialog is confirmed.
        /// </summary>
        public void ShowEditView(EPuapMailbox mailboxToEdit, IWin32Window parent)
        {
            edited = mailboxToEdit;
            EPuapMailbox = null;
            view.MailboxAddress = mailboxToEdit.MailboxAddress;
            view.MailboxName = mailboxToEdit.MailboxName;
            view.MailboxOwnerName = mailboxToEdit.MailboxOwner;
            if (parent != null)
                view.ShowDialog(parent);
            else
                view.ShowDialog();
        }

        public void Save()
        {
            edited.MailboxAddress = view.MailboxAddress;
            edited.MailboxName = view.MailboxName;
            edited.MailboxOwner = view.MailboxOwnerName;
            EPuapMailbox = edited;
            view.Close();
        }

        public void Cancel()
        {
            EPuapMailbox = null;
            view.Close();
        }
    }
}
