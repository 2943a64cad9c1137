/*
 * Configuration dialog state, exposed as settable properties: the database connection string and
 * type, the code pages for TXT and DBF data, the import defaults, the built-in backup path, four
 * default certificates, and the ePUAP sender id and response address. As an IWin32Window, the
 * dialog can own the message boxes and folder pickers it opens.
 */
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using eDeklaracje.Entities;

namespace eDeklaracje.Presentation.Controls
{
    public interface IConfiguratorView : IWin32Window
    {
		void AttatchPresenter(IConfiguratorPresenter configuratorPresenter);
        string ConnetionString { get; set; }
        DatabaseConnectionType DatabaseType { get; set; }
        CodePage CodePageTXT { get; set; }
        CodePage CodePageDBF { get; set; }
        DefaultValuesImportOptions DefaultValuesImportOptions { get; set; }
        string BackupBuiltInDefaultPath { get; set; }
        /// <summary>
        /// Each of the four certificate properties holds a separate default, one for each search
        /// method on IConfiguratorPresenter.
        /// </summary>
        X509Certificate2 DefaultCertificate { get; set; }
        X509Certificate2 DefaultCertificateJPK { get; set; }
        X509Certificate2 DefaultCertificateKeyEncryptionJPK { get; set; }
        X509Certificate2 DefaultCertificateEPuap { get; set; }
        string EPuapDefaultSenderID { get; set; }
        string EPuapDefaultResponseAddress { get; set; }

        string ShowFolderBrowser();

        /// <summary>
        /// Returns nothing, so it only informs. ShowYesNoQuestion is the method for anything that
        /// needs a decision.
        /// </summary>
        void ShowMessage(string message, string title);
        /// <summary>
        /// Returns the button chosen as a DialogResult, so the presenter can branch on Yes or No.
        /// </summary>
        DialogResult ShowYesNoQuestion(string message, string title);

		DialogResult ShowDialog();

        void Close();
    }
}
