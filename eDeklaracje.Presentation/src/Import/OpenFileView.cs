/*
 * Wraps a WinForms OpenFileDialog as the import view. The user picks a single existing file, and
 * on OK the attached presenter is asked to import it, reading the chosen file back through Path.
 */
using System;
using System.Windows.Forms;

using eDeklaracje.Presentation.ImportPres;

namespace eDeklaracje.Presentation.Import
{
    public class OpenFileView : IOpenFileView
    {
        private readonly OpenFileDialog openFileDialog;
        private IOpenFilePresenter presenter;

        public OpenFileView()
        {
            openFileDialog = new OpenFileDialog();
            openFileDialog.CheckFileExists = true;
            openFileDialog.CheckPathExists = true;
            openFileDialog.Multiselect = false;
            openFileDialog.ValidateNames = true;

            // Two filter entries: the .xml, .dbf and .txt group first, then all files; non-XML
            // choices are handled by the presenter's reader factory.
            openFileDialog.Filter = "Obsługiwane formaty (*.xml,*.dbf,*.txt)|*.xml;*.dbf;*.txt" +
                                    "|Wszystkie pliki (*.*)|*.*";
            openFileDialog.FileName = null;
        }

        #region IOpenFileView Members

        public void AttachPresenter(IOpenFilePresenter presenter)
        {
            if (presenter == null)
                throw new ArgumentNullException("presenter");

            this.presenter = presenter;
        }

        public void ShowDialog()
        {
            // AttachPresenter must run before this; cancelling the dialog imports nothing.
            if (openFileDialog.ShowDialog() == DialogResult.OK)
                presenter.ImportTaxDeclarationData();
        }

        public void ShowMessage(string message, string title)
        {
            MessageBox.Show(text: message, caption: title);
        }

        public string Path
        {
            // After OK this holds the full path of the selected file.
            get { return openFileDialog.FileName; }
        }

        #endregion
    }
}
