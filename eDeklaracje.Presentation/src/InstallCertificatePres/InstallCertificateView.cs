/*
 * Shows a small fixed-size dialog in which the user picks a certificate file, sees its description
 * and asks for it to be installed. FindCertificate runs the file dialog and loads the chosen file.
 * The Certificate property stores a certificate and shows its description. The choose and install
 * buttons only forward to the attached presenter, so AttachPresenter must be called before the
 * form is shown.
 */
using System;
using System.Drawing;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using eDeklaracje.Common;
using eDeklaracje.Presentation.CertyficatePres;

namespace eDeklaracje.Presentation.InstallCertificatePres
{
    /// <summary>
    /// Dialog that reads a certificate file and installs it in the user's personal store; the
    /// presenter closes it after a successful install.
    /// </summary>
    public class InstallCertificateView : Form, IInstallCertificateView
    {
        /// <summary>
        /// Multiline and read-only, so it only displays the description of the current certificate
        /// and cannot be edited.
        /// </summary>
        private readonly TextBox certificateBox = new TextBox { Multiline = true, ReadOnly = true };
        private X509Certificate2 certificate;
        private IInstallCertificatePresenter presenter;

        public InstallCertificateView()
        {
            Text = "Instalacja certyfikatu";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(460, 150);

            certificateBox.SetBounds(12, 36, 436, 66);
            // The lambdas read the presenter field when clicked, not here, so the presenter may be
            // attached after construction as long as that happens before any click.
            var choose = Add("Wybierz plik...", 12, 112, 120, () => presenter.FindCertificate());
            var install = Add("Zainstaluj", 262, 112, 90, () => presenter.InstallCertificate());
            var close = Add("Zamknij", 358, 112, 90, Close);

            Controls.AddRange(new Control[]
            {
                new Label { Text = "Certyfikat do zainstalowania w magazynie certyfikatów użytkownika:", Location = new Point(12, 12), AutoSize = true },
                certificateBox
            });
            // Enter runs the install, Escape closes the dialog, and focus starts on the
            // file-choice button.
            AcceptButton = install;
            CancelButton = close;
            ActiveControl = choose;
        }

        /// <summary>
        /// Creates a 27-pixel-high button at the given place, wires its click to the action and
        /// adds it to the form. The button is returned so the constructor can make it the accept or
        /// cancel button.
        /// </summary>
        private Button Add(string text, int left, int top, int width, Action action)
        {
            var button = new Button { Text = text };
            button.SetBounds(left, top, width, 27);
            button.Click += (s, e) => action();
            Controls.Add(button);
            return button;
        }

        #region IInstallCertificateView Members

        public X509Certificate2 Certificate
        {
            get { return certificate; }
            set
            {
                certificate = value;
                // Describe receives the value exactly as set, including null, so the text box
                // always matches the stored certificate.
                certificateBox.Text = CertificateView.Describe(value);
            }
        }

        public void AttachPresenter(IInstallCertificatePresenter presenter)
        {
            // Only a non-null presenter is accepted, because the button handlers call through it.
            if (presenter == null)
                throw new ArgumentNullException("presenter");

            this.presenter = presenter;
        }

        public DialogResult ShowMessage(string message, string title, MessageType type)
        {
            return MessageDialog.Show(this, message, title, type);
        }

        /// <summary>
        /// The certificate in the chosen file; null when the user cancels or the file holds none.
        /// </summary>
        public X509Certificate2 FindCertificate()
        {
            using (var dialog = new OpenFileDialog { Filter = "Certyfikaty (*.cer;*.crt;*.der;*.pem)|*.cer;*.crt;*.der;*.pem|Wszystkie pliki (*.*)|*.*" })
            {
                // Any result other than OK, such as closing the dialog, counts as a cancel.
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return null;
                try
                {
                    // Only a CryptographicException from loading the file becomes a warning; any
                    // other exception reaches the caller.
                    return new X509Certificate2(dialog.FileName);
                }
                catch (CryptographicException ex)
                {
                    // The exception's own text is shown as a warning under the shared error
                    // caption.
                    ShowMessage(ex.Message, ViewMessages.ERROR, MessageType.Warning);
                    return null;
                }
            }
        }

        #endregion
    }
}
