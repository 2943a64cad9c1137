/*
 * View contract for the send dialog that derives from IWin32Window, so it can be passed wherever
 * an owner window is needed. It holds settable certificate fields and read-only type and PIN
 * input.
 */
using eDeklaracje.Common;
using eDeklaracje.Entities;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;

namespace Jpk.Presentation.Module.SendPres
{
    public interface ISendView : IWin32Window
    {
        void AttachPresenter(ISendPresenter presenter);
        
        void ShowJpkDocumentData();

        void HighlihtJpkDocumentTypeControl();

        DialogResult ShowMessage(string message, string title, MessageType type);
        DialogResult ShowMessage(string message, string title);

        DialogResult ShowDialog();

        X509Certificate2 Certificate { get; set; }
        X509Certificate2 CertificateKeyEncryption { get; set; }

        /// <summary>
        /// Nullable, unlike the presenter's property, so the view can report that no document type
        /// is selected.
        /// </summary>
        JpkDocumentType? JpkDocumentType { get; }

        string PINCode { get; }

        string NoLicnseText { get; set; }
        bool ShowNoLicenseText { get; set; }
    }
}
