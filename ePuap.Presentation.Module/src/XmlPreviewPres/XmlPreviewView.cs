using System;
using System.Drawing;
using eDeklaracje.Common.Controls;

namespace ePuap.Presentation.Module.XmlPreviewPres
{
    /// <summary>
    /// The presenter's text (document header and XML) read-only, with copy and help.
    /// </summary>
    public class XmlPreviewView : XmlPreviewViewBase, IXmlPreviewView
    {
        private IXmlPreviewPresenter presenter;

        public XmlPreviewView()
            : base("Podgląd XML dokumentu", new Size(800, 600))
        {
            text.BackColor = SystemColors.Window;
            AddButton("Pomoc", () => presenter.ShowHelp());
            AddButton("Kopiuj", () => presenter.CopyToClipboard());
            Load += (s, e) => ShowXml(presenter.XmlText);
        }

        public void AttachPresenter(IXmlPreviewPresenter presenter)
        {
            if (presenter == null)
                throw new ArgumentNullException("presenter");
            this.presenter = presenter;
        }
    }
}
