/*
 * View contract for the document-defaults dialog. The presenter drives it through modal display,
 * typed message boxes and a refresh of the document description.
 */
using System.Windows.Forms;
using eDeklaracje.Common;
using eDeklaracje.Entities;

namespace ePuap.Presentation.Module.DocumentDefaultsPres
{
    public interface IDocumentDefaultsView
    {
        DialogResult ShowDialog();
        DialogResult ShowMessage(string message, string title, MessageType type);
        void AttachPresenter(IDocumentDefaultsPresenter presenter);
        void UpdateDocumentDescription();
    }
}
