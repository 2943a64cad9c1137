/*
 * Presenter contract: holds XML text, shows its view or help, and copies to the clipboard.
 */
namespace eDeklaracje.Presentation.XmlPreviewPres
{
    public interface IXmlPreviewPresenter
    {
        string XmlText { get; set; }

        bool ShowView();
        void ShowHelp();
        void CopyToClipboard();
    }
}
