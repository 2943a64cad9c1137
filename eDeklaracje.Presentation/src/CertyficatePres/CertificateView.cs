using System;
using System.Drawing;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using eDeklaracje.Common;

namespace eDeklaracje.Presentation.CertyficatePres
{
    /// <summary>
    /// Dialog for the signing certificate and its PIN; OK closes it only when the presenter accepts
    /// the certificate.
    /// </summary>
    public class CertificateView : Form, ICertificateView
    {
        private readonly TextBox certificateBox = new TextBox { Multiline = true, ReadOnly = true };
        private readonly TextBox pinBox = new TextBox { UseSystemPasswordChar = true };
        private X509Certificate2 certificate;
        private ICertyficatePrsenter presenter;

        public CertificateView()
        {
            Text = CertificateViewMessages.TITLE;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(460, 230);

            certificateBox.SetBounds(12, 36, 436, 66);
            pinBox.SetBounds(60, 146, 150, 23);
            var choose = Add("Wybierz...", 12, 108, 100, () => presenter.SearchForCertificate());
            Add("Ustaw jako domyślny", 118, 108, 150, () => presenter.SetCertificateAsDefault());
            var ok = Add("OK", 164, 192, 90, () =>
            {
                if (presenter.ValidateCertificate())
                    DialogResult = DialogResult.OK;
            });
            var cancel = new Button { Text = "Anuluj", DialogResult = DialogResult.Cancel };
            cancel.SetBounds(260, 192, 90, 27);
            Add("Pomoc", 356, 192, 92, () => presenter.ShowHelp());

            Controls.AddRange(new Control[]
            {
                new Label { Text = CertificateViewMessages.MESSAGE, Location = new Point(12, 12), AutoSize = true },
                certificateBox, new Label { Text = "PIN:", Location = new Point(12, 149), AutoSize = true }, pinBox, cancel
            });
            AcceptButton = ok;
            CancelButton = cancel;
            ActiveControl = choose;
        }

        private Button Add(string text, int left, int top, int width, Action action)
        {
            var button = new Button { Text = text };
            button.SetBounds(left, top, width, 27);
            button.Click += (s, e) => action();
            Controls.Add(button);
            return button;
        }

        /// <summary>
        /// The certificate's subject, issuer and validity, one per line.
        /// </summary>
        public static string Describe(X509Certificate2 certificate)
        {
            return certificate == null ? string.Empty
                : "Wystawiony dla: " + certificate.GetNameInfo(X509NameType.SimpleName, false) + Environment.NewLine
                + "Wystawiony przez: " + certificate.GetNameInfo(X509NameType.SimpleName, true) + Environment.NewLine
                + "Ważny od " + certificate.NotBefore.ToShortDateString() + " do " + certificate.NotAfter.ToShortDateString();
        }

        #region ICertificateView Members

        public X509Certificate2 Certificate
        {
            get { return certificate; }
            set
            {
                certificate = value;
                certificateBox.Text = Describe(value);
            }
        }

        public string PINCode
        {
            get { return pinBox.Text; }
        }

        public void AttachPresenter(ICertyficatePrsenter certificatePresenter)
        {
            if (certificatePresenter == null)
                throw new ArgumentNullException("certificatePresenter");

            presenter = certificatePresenter;
        }

        public DialogResult ShowMessage(string message, string title, MessageType type)
        {
            return MessageDialog.Show(this, message, title, type);
        }

        #endregion
    }
}
