/*
 * Presenter for a non-modal XML preview window that holds the text in XmlText, copies it to the
 * clipboard on request and opens help through a separate help presenter, ignoring help failures.
 */
using System;
using System.Windows.Forms;

namespace ePuap.Presentation.Module.XmlPreviewPres
{
    public class XmlPreviewPresenter : IXmlPreviewPresenter
    {
        private readonly IXmlPreviewView view;
        private HelpPres.IHelpPresenter helpPres;

        public XmlPreviewPresenter(IXmlPreviewView view, HelpPres.IHelpPresenter helpPres)
        {
            if (view == null)
                throw new ArgumentNullException("view");
            if (helpPres == null)
                throw new ArgumentNullException("helpPres");

            this.view = view;
            this.helpPres = helpPres;
            this.view.AttachPresenter(this);
        }

        #region IXmlPreviewPresenter Members

        /// <summary>
        /// Has to be set before CopyToClipboard is called, since that method copies whatever this
        /// holds.
        /// </summary>
        public string XmlText { get; set; }

        /// <summary>
        /// Opens the view with Show and always reports true.
        /// </summary>
        public bool ShowView()
        {
            view.Show();
            return true;
        }

        public void ShowHelp()
        {
            try
            {
                helpPres.ShowView();
            }
            catch
            {
            }
        }

        public void CopyToClipboard()
        {
            // WinForms Clipboard.SetText throws on null or empty text and needs a single-threaded
            // apartment thread, so an unset XmlText fails here.
            Clipboard.SetText(XmlText);
        }

        #endregion
    }
}
