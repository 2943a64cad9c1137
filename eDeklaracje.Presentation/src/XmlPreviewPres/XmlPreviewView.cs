using System;
using System.Drawing;
using eDeklaracje.Common.Controls;

namespace eDeklaracje.Presentation.XmlPreviewPres
{
    /// <summary>
    /// The presenter's XmlText in a read-only text box, with copying to the clipboard; shown
    /// modeless and disposed when closed.
    /// </summary>
    public class XmlPreviewView : XmlPreviewViewBase, IXmlPreviewView
    {
        private IXmlPreviewPresenter presenter;

        public XmlPreviewView()
            : base("Podgląd XML deklaracji", new Size(900, 600))
        {
            AddButton("Pomoc", () => presenter.ShowHelp());
            AddButton("Kopiuj", () => presenter.CopyToClipboard());
            Shown += (s, e) => ShowXml(presenter.XmlText);
        }

        public void AttachPresenter(IXmlPreviewPresenter presenter)
        {
            if (presenter == null)
                throw new ArgumentNullException("presenter");
            this.presenter = presenter;
        }
    }
}
