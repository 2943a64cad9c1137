/*
 * List dialog for authorized people. The selection is exposed both as an id that can be read or
 * set and as the selected entity, and Win32Handle lets child dialogs use this window as their
 * owner.
 */
using System.Windows.Forms;
using eDeklaracje.Common;
using eDeklaracje.Entities;

namespace eDeklaracje.Presentation.TaxPayerPres
{
    public interface ISigningAuthorizedPeopleView
    {
        void AttachPresenter(ISigningAuthorizedPeoplePresenter presenter);
        int SelectedPersonId { get; set; }
        SigningAuthorizedPerson SelectedPerson { get; }
        void ShowDialog(IWin32Window hWnd);

        DialogResult ShowMessage(string message, string title, MessageType type);
        IWin32Window Win32Handle { get; }
    }
}
