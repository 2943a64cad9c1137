/*
 * Modal name dialog for a taxpayer that leaves both outcomes to the presenter: OK calls
 * AddTaxPayer, and Cancel or Escape calls Cancel. The closed flag separates a close requested
 * through the interface from any other close, which is reported to the presenter as Cancel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace eDeklaracje.Presentation.TaxPayerPres
{
    /// <summary>
    /// Dialog with the taxpayer's name. OK is enabled once a name is typed; closing the window
    /// any other way counts as Cancel.
    /// </summary>
    public class AddEditTaxPayerView : Form, IAddEditTaxPayerView
    {
        private readonly TextBox nameBox = new TextBox();
        private IAddEditTaxPayerPresenter presenter;
        private bool closed;

        public AddEditTaxPayerView()
        {
            Text = "Dane podmiotu";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(420, 110);

            var label = new Label { Text = "Nazwa podmiotu:", Location = new Point(12, 14), AutoSize = true };
            nameBox.SetBounds(12, 36, 396, 23);
            nameBox.MaxLength = 255;

            // Neither button has a DialogResult, so clicking does not close the dialog; closing is
            // left to the presenter through the interface's Close.
            var ok = new Button { Text = "OK", Enabled = false };
            ok.SetBounds(222, 72, 90, 27);
            ok.Click += (s, e) => presenter.AddTaxPayer();

            var cancel = new Button { Text = "Anuluj" };
            cancel.SetBounds(318, 72, 90, 27);
            cancel.Click += (s, e) => presenter.Cancel();

            // Checks the trimmed name, so spaces alone keep OK disabled.
            nameBox.TextChanged += (s, e) => ok.Enabled = TaxPayerName.Length > 0;

            Controls.AddRange(new Control[] { label, nameBox, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);

            // A close started by IAddEditTaxPayerView.Close has already set closed and skips this
            // block; any other close, such as the title-bar button, sets the flag and calls the
            // presenter's Cancel.
            if (!closed)
            {
                closed = true;
                presenter.Cancel();
            }
        }

        #region IAddEditTaxPayerView Members

        public string TaxPayerName
        {
            get { return nameBox.Text.Trim(); }
            set { nameBox.Text = value; }
        }

        public void AttatchPresenter(IAddEditTaxPayerPresenter presenter)
        {
            if (presenter == null)
                throw new ArgumentNullException("presenter");

            this.presenter = presenter;
        }

        void IAddEditTaxPayerView.ShowDialog()
        {
            // Reset so the same form can be shown again and its next user-initiated close is
            // reported again.
            closed = false;
            ShowDialog();
        }

        void IAddEditTaxPayerView.Close()
        {
            // The flag stops a second call from closing again and keeps OnFormClosing from also
            // calling Cancel.
            if (!closed)
            {
                closed = true;
                Close();
            }
        }

        #endregion
    }
}
