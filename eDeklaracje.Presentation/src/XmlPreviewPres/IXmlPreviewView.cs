/*
 * Windows Forms view contract: it is given a presenter and shows either modelessly or as a modal
 * dialog.
 */
using System.Windows.Forms;

namespace eDeklaracje.Presentation.XmlPreviewPres
{
    public interface IXmlPreviewView
    {
        void AttachPresenter(IXmlPreviewPresenter presenter);

        void Show();
        DialogResult ShowDialog();
    }
}
