using System;
using System.Drawing;
using System.Windows.Forms;
using eDeklaracje.Common;

namespace eDeklaracje.Presentation.BackupPres
{
    /// <summary>
    /// Dialog with the folder the built-in database is copied into; the presenter closes it after
    /// a successful copy.
    /// </summary>
    public class BackupView : Form, IBackupView
    {
        private readonly TextBox pathBox = new TextBox();
        private IBackupPresenter presenter;

        public BackupView()
        {
            Text = BackupViewMessages.BACKUP_MESSAGE_CAPTION;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(460, 140);

            var label = new Label { Text = "Katalog, do którego zostanie wykonana kopia bazy danych:", Location = new Point(12, 14), AutoSize = true };
            pathBox.SetBounds(12, 36, 400, 23);
            var browse = Add("...", 418, 35, 30, () => presenter.BrowseForBackupPath());
            browse.Height = 25;
            Add("Ustaw jako domyślny", 12, 66, 160, () => presenter.SetPathAsDefault());
            var backup = Add("Wykonaj kopię", 162, 104, 110, () => presenter.BackupDatabase());
            var close = Add("Zamknij", 278, 104, 80, Close);
            Add("Pomoc", 364, 104, 84, () => presenter.ShowHelp());

            Controls.AddRange(new Control[] { label, pathBox });
            AcceptButton = backup;
            CancelButton = close;
        }

        private Button Add(string text, int left, int top, int width, Action action)
        {
            var button = new Button { Text = text };
            button.SetBounds(left, top, width, 27);
            button.Click += (s, e) => action();
            Controls.Add(button);
            return button;
        }

        #region IBackupView Members

        public void AttachPresenter(IBackupPresenter presenter)
        {
            if (presenter == null)
                throw new ArgumentNullException("presenter");

            this.presenter = presenter;
        }

        public DialogResult ShowMessage(string message, string title, MessageType type)
        {
            return MessageDialog.Show(this, message, title, type);
        }

        public string BackupPath
        {
            get { return pathBox.Text.Trim(); }
            set { pathBox.Text = value; }
        }

        /// <summary>
        /// The chosen folder; null when the user cancels.
        /// </summary>
        public string ShowFolderBrowser()
        {
            using (var dialog = new FolderBrowserDialog { SelectedPath = BackupPath, ShowNewFolderButton = true })
                return dialog.ShowDialog(this) == DialogResult.OK ? dialog.SelectedPath : null;
        }

        #endregion
    }
}
