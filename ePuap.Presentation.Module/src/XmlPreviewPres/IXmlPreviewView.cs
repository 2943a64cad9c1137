/*
 * View contract for the XML preview, shown modeless or as a modal dialog that returns a
 * DialogResult.
 */
using System.Windows.Forms;

namespace ePuap.Presentation.Module.XmlPreviewPres
{
    public interface IXmlPreviewView
    {
        void AttachPresenter(IXmlPreviewPresenter presenter);
        void Show();
        DialogResult ShowDialog();
    }
}
