/*
 * Wraps an open-file dialog for the import, allowing one existing file, either XML or of any type.
 * After OK the presenter is told to import and reads the chosen file through Path; on cancel
 * nothing happens.
 */
using System;
using System.Windows.Forms;

namespace ePuap.Presentation.Module.ImportPres
{
    /// <summary>
    /// The file dialog of the import; the chosen file is read only after OK.
    /// </summary>
    public class OpenFileView : IOpenFileView
    {
        private readonly OpenFileDialog dialog = new OpenFileDialog
        {
            CheckFileExists = true, Multiselect = false, Title = "Importuj dokument",
            Filter = "Dokumenty XML (*.xml)|*.xml|Wszystkie pliki (*.*)|*.*"
        };
        private IOpenFilePresenter presenter;

        public void AttachPresenter(IOpenFilePresenter presenter)
        {
            if (presenter == null)
                throw new ArgumentNullException("presenter");
            this.presenter = presenter;
        }

        public string Path
        {
            get { return dialog.FileName; }
        }

        public void ShowDialog()
        {
            // AttachPresenter must come first, since OK calls the presenter.
            if (dialog.ShowDialog() == DialogResult.OK)
                presenter.ImportTaxDeclarationData();
        }

        public void ShowMessage(string message, string title)
        {
            // Always shown as an error, with no owner window.
            MessageBox.Show(message, title, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
