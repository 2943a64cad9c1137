/*
 * View contract for the mailbox add/edit form. It exposes the mailbox address, name and owner name
 * as editable text and takes its presenter.
 */
using System.Windows.Forms;
using eDeklaracje.Common;

namespace ePuap.Presentation.Module.EPuapMailboxPres
{
    public interface IEPuapMailboxAddEditView : IView
    {
        void AttatchPresenter(IEPuapMailboxAddEditPresenter ePuapMailboxAddEditPresenter);
        string MailboxAddress { get; set; }
        string MailboxName { get; set; }
        string MailboxOwnerName { get; set; }
    }
}
