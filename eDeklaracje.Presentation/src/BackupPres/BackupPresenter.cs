/*
 * Runs the database backup dialog by filling in the view, reacting to its actions and reporting
 * results through message boxes or the error presenter. When the view opens, the backup path comes
 * from the saved configuration. The user can then browse for a folder, save the typed path as the
 * new default, or start a backup. A backup first checks the path syntax, creates the directory if
 * the user agrees, then asks the database manager to write the backup there.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using eDeklaracje.Common;
using eDeklaracje.Configurator;
using eDeklaracje.Model;

namespace eDeklaracje.Presentation.BackupPres {
    public class BackupPresenter : IBackupPresenter {

        private DatabaseManager databaseManager;
        private IBackupView view;
        private ErrorPres.IErrorPresenter errorPres;
        private HelpPres.IHelpPresenter helpPres;

        /// <summary>
        /// Every dependency must be non-null. The view is attached only after all fields are
        /// assigned, so any callback from the view during attachment finds a fully built presenter.
        /// </summary>
        public BackupPresenter(DatabaseManager databaseManager, IBackupView view, eDeklaracje.Presentation.ErrorPres.IErrorPresenter errorPres,
            eDeklaracje.Presentation.HelpPres.IHelpPresenter helpPres) {
            if(databaseManager == null) throw new ArgumentNullException("databaseManager");
            if (view == null) throw new ArgumentNullException("view");
            if (errorPres == null) throw new ArgumentNullException("errorPres");
            if (helpPres == null) throw new ArgumentNullException("helpPres");

            this.view = view;
            this.errorPres = errorPres;
            this.helpPres = helpPres;
            this.databaseManager = databaseManager;
            view.AttachPresenter(this);
        }
        #region IBackupPresenter Members

        public void ShowView() {
            // The path is read again on every opening. A default saved by SetPathAsDefault
            // therefore appears the next time the dialog is shown.
            Configuration configuration = Configurator.Configurator.GetCurrentConfiguration();
            view.BackupPath = configuration.BackupBuiltInDefaultPath;
            view.ShowDialog();
        }

        public void ShowHelp() {
            try {
                // Help is optional for this dialog, so any exception from the help presenter is
                // swallowed and the dialog keeps running.
                helpPres.ShowView();
            }
            catch {
            }
        }

        public void BrowseForBackupPath() {
            // A null result is treated as a cancelled browse, and the current path is kept.
            string selectedPath = view.ShowFolderBrowser();
            if (selectedPath != null) {
                view.BackupPath = selectedPath;                
            }
        }

        public void SetPathAsDefault() {
            string backupPath = view.BackupPath;
            // For an empty path, IsNullOrEmpty short-circuits before TestBackupPath runs, so the
            // method returns with no message. Only a non-empty, malformed path produces the
            // bad-path warning.
            if(string.IsNullOrEmpty(backupPath) || !TestBackupPath(backupPath)) {
                return;
            }
            Configuration configuration = Configurator.Configurator.GetCurrentConfiguration();
            configuration.BackupBuiltInDefaultPath = backupPath;
            Configurator.Configurator.SaveConfiguration(configuration);
        }

        public void BackupDatabase() {
            //Testujemy, czy katalog istnieje. Jeżeli nie, to pytamy użytkwnika czy go utworzyć.
            string backupPath = view.BackupPath;            
            // TestBackupPath checks only the form of the path. Whether the directory exists is
            // checked below.
            if (!TestBackupPath(backupPath)) {
                return;
            }
            System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(backupPath);
            if (!di.Exists) {
                // A missing directory is created only if the user answers Yes. Any other answer
                // ends the backup quietly, with the dialog still open.
                DialogResult resp = view.ShowMessage(BackupViewMessages.BACKUP_CREATE_DIRECTORY_QUESTION,
                    BackupViewMessages.BACKUP_MESSAGE_CAPTION, MessageType.Question);
                if (resp == DialogResult.Yes) {
                    try {
                        di.Create();
                    }
                    catch(Exception ex) {
                        this.errorPres.SetError(BackupViewMessages.ERROR_CANNOT_CREATE_DIRECTORY,
                            BackupViewMessages.BACKUP_MESSAGE_CAPTION, ex);
                        this.errorPres.ShowView();
                        return;
                    }
                }
                else {
                    return;
                }

            }

            //Backup...
            try {
                // FullName passes the absolute form of the path, even when the user typed a
                // relative one.
                this.databaseManager.BackupDataBase(di.FullName);
            }
            catch(Exception ex) {
                this.errorPres.SetError(BackupViewMessages.ERROR_CANNOT_CREATE_BACKUP,
                            BackupViewMessages.BACKUP_MESSAGE_CAPTION, ex);
                this.errorPres.ShowView();
                return;

            }
            // The view closes only after a successful backup. On any failure above it stays open
            // so the user can change the path and try again.
            view.ShowMessage(BackupViewMessages.BACKUP_SUCCESSFUL, BackupViewMessages.BACKUP_MESSAGE_CAPTION, MessageType.Information);
            view.Close();
        }

        #endregion


        /// <summary>
        /// Returns true when the path is non-empty and DirectoryInfo accepts it. It does not touch
        /// the disk. Each false result first shows a message to the user.
        /// </summary>
        private bool TestBackupPath(string path) {            
            if (!string.IsNullOrEmpty(path)) {
                System.IO.DirectoryInfo di = null;
                try {
                    di = new System.IO.DirectoryInfo(path);                    
                } catch (Exception ex) when (ex is ArgumentException || ex is NotSupportedException || ex is System.IO.PathTooLongException) {
                    view.ShowMessage(BackupViewMessages.ERROR_BAD_PATH,
                        BackupViewMessages.BACKUP_MESSAGE_CAPTION, MessageType.Warning);
                    return false;
                }
            }
            else {
                view.ShowMessage(BackupViewMessages.ERROR_EMPTY_PATH,
                        BackupViewMessages.BACKUP_MESSAGE_CAPTION, MessageType.Information);
                return false;
            }
            return true;
        }

    }
}
