/*
 * Registration dialog. The presenter reads the entered ProductKey, reports through ShowMessage and
 * closes the dialog itself with Close.
 */
using System.Windows.Forms;
using eDeklaracje.Common;

namespace eDeklaracje.Presentation.RegisterPres
{
    public interface IRegisterView
    {
        void AttachPresenter(IRegisterPresenter presenter);
        DialogResult ShowMessage(string message, string title, MessageType type);
        string ProductKey { get; }
        void Close();
        DialogResult ShowDialog();
    }
}
