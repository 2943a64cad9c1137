/*
 * Drives an XML preview view: it shows the view, opens help, and copies XmlText to the Windows
 * clipboard. The constructor rejects null dependencies, then attaches itself to the view.
 */
using System;
namespace eDeklaracje.Presentation.XmlPreviewPres
{
	public class XmlPreviewPresenter : IXmlPreviewPresenter
	{
		readonly IXmlPreviewView view;
		HelpPres.IHelpPresenter helpPres;

		public string XmlText { get; set; }
		public XmlPreviewPresenter(IXmlPreviewView view, HelpPres.IHelpPresenter helpPres)
		{
			if (view == null) throw new ArgumentNullException("view");
			if (helpPres == null) throw new ArgumentNullException("helpPres");
			this.view = view;
			this.helpPres = helpPres;
			view.AttachPresenter(this);
		}
		#region IXmlPreviewPresenter Members
		public bool ShowView()
		{
			view.Show();
			return true;
		}

		public void ShowHelp()
		{
			// Any exception from the help presenter is caught and discarded, so a help failure
			// never reaches the preview.
			try
			{
				helpPres.ShowView();
			}
			catch { }
		}

		public void CopyToClipboard()
		{
			System.Windows.Forms.Clipboard.SetText(XmlText);
		}
		#endregion
	}
}
