/*
 * Backup dialog driven by its presenter, which attaches itself, reads and writes BackupPath, and
 * gets a folder path from ShowFolderBrowser. Results are reported through ShowMessage, and the
 * MessageType argument selects the kind of message box.
 */
using System.Windows.Forms;
using eDeklaracje.Common;

namespace eDeklaracje.Presentation.BackupPres
{
    public interface IBackupView
    {
        DialogResult ShowDialog();
        void Close();
        
        void AttachPresenter(IBackupPresenter presenter);
        
        DialogResult ShowMessage(string message, string title, MessageType type);

        string BackupPath { get; set;}
        /// <summary>
        /// Returns the chosen folder as a string, which the presenter can store in BackupPath.
        /// </summary>
        string ShowFolderBrowser();
    }
}
