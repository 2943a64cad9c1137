using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using eDeklaracje.Common;

namespace ePuap.Presentation.Module
{
    /// <summary>
    /// The send dialog; also the owner of the certificate and mailbox dialogs it opens.
    /// </summary>
    public interface ISendView : IWin32Window
    {
        void AttachPresenter(ISendPresenter presenter);
        X509Certificate2 Certificate { get; set; }
        string SenderID { get; set; }
        string ResponseAddress { get; set; }
        string DestinationAddress { get; set; }
        bool ShowNoLicenseText { set; }
        string NoLicnseText { set; }
        /// <summary>
        /// Lists the presenter's documents.
        /// </summary>
        void ShowEPuapDocumentData();
        /// <summary>
        /// Only Cancel counts as cancelled.
        /// </summary>
        DialogResult ShowDialog();
        void ShowMessage(string message, string title);
        DialogResult ShowMessage(string message, string title, MessageType type);
    }
}
