/*
 * Wraps a multi-select open-file dialog filtered to XML files. When the user confirms, it calls
 * back the attached presenter, which then reads the chosen paths through FilePaths.
 * AttachPresenter must run before ShowDialog, because a confirmed dialog calls the presenter
 * directly.
 */
using System;
using System.Windows.Forms;
namespace Jpk.Presentation.Module.ImportPres
{
    public class OpenFileView : IOpenFileView
    {
        private readonly OpenFileDialog openFileDialog;
        private IOpenFilePresenter presenter;
        public OpenFileView()
        {
            openFileDialog = new OpenFileDialog
            {
                CheckFileExists = true,
                CheckPathExists = true,
                Multiselect = true,
                ValidateNames = true,
                Filter = "Obsługiwane formaty (*.xml)|*.xml|Wszystkie pliki (*.*)|*.*",
                FileName = null
            };

        }

        public void AttachPresenter(IOpenFilePresenter presenter)
        {
            if (presenter == null) throw new ArgumentNullException("presenter");
            this.presenter = presenter;
        }

        public void ShowDialog()
        {
            // Cancelling the dialog does nothing, so no import starts.
            if (openFileDialog.ShowDialog() == DialogResult.OK)
                presenter.ImportJpkDocumentData();
        }

        public void ShowMessage(string message, string title)
        {
            MessageBox.Show(message, title);
        }

        public string[] FilePaths
        {
            // Holds every selected path; with Multiselect on, one confirmation can yield several
            // files.
            get { return openFileDialog.FileNames; }
        }
    }
}
