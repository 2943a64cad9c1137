/*
 * Presenter contract for viewing XML text, with help and a copy-to-clipboard command.
 */
namespace ePuap.Presentation.Module.XmlPreviewPres
{
    public interface IXmlPreviewPresenter
    {        
        string XmlText { get; set; }
        bool ShowView();
        void ShowHelp();
        void CopyToClipboard();
    }
}
