/*
 * Operations the backup dialog forwards to its presenter: help, picking a folder, storing that
 * folder as the default, and running the database backup.
 */
namespace eDeklaracje.Presentation.BackupPres
{
    public interface IBackupPresenter
    {
        void ShowView();
        void ShowHelp();
        void BrowseForBackupPath();
        void SetPathAsDefault();
        void BackupDatabase();
    }
}
