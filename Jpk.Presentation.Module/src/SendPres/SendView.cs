/*
 * Builds a fixed-size modal dialog entirely in code, placing each label, box and button at
 * absolute coordinates, and forwards every button to the attached presenter. AttachPresenter must
 * be called before the dialog is shown, because the button handlers and ShowJpkDocumentData read
 * the presenter field only when they run. The presenter fills the dialog through the certificate,
 * text and visibility setters and reads back the chosen certificates, document kind and PIN. Send
 * sets DialogResult to OK, which closes the modal dialog, only when ValidateData returns true;
 * otherwise the dialog stays open so the user can make corrections.
 */
using System;
using System.Drawing;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using eDeklaracje.Common;
using eDeklaracje.Entities;

namespace Jpk.Presentation.Module.SendPres
{
    /// <summary>
    /// Send dialog: the documents, the signing certificate, the ministry's key encryption
    /// certificate, the kind of the files and the PIN. Send closes it only after the presenter's
    /// checks pass.
    /// </summary>
    public class SendView : Form, ISendView
    {
        private readonly ListBox documents = new ListBox();
        private readonly TextBox certificate = new TextBox { ReadOnly = true }, keyEncryption = new TextBox { ReadOnly = true };
        private readonly ComboBox documentType = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly TextBox pin = new TextBox { UseSystemPasswordChar = true };
        private readonly Label noLicense = new Label { ForeColor = Color.DarkRed, Visible = false };
        private ISendPresenter presenter;
        /// <summary>
        /// These hold the selected certificate objects themselves; the read-only text boxes show
        /// only each certificate's Subject.
        /// </summary>
        private X509Certificate2 signingCertificate, keyEncryptionCertificate;

        public SendView()
        {
            Text = "Wysyłanie plików kontrolnych";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(560, 420);

            // Each section is a 20 px label followed by its control. The list therefore runs from
            // 28 to 128 and the certificate box from 156 to 179, which leaves room for the button
            // row at 186.
            Add("Pliki kontrolne do wysłania:", 8, documents, 100);
            Add("Certyfikat (podpis kwalifikowany):", 136, certificate, 23);
            AddButton("Wybierz...", 12, 186, () => presenter.SearchForCertificate());
            // AddButton returns the button, so a caller can widen it after it is placed: this one
            // ends at 140 + 160 = 300, just before the 30 px help button at 308.
            AddButton("Ustaw jako domyślny", 140, 186, () => presenter.SetCertificateAsDefault()).Width = 160;
            AddButton("?", 308, 186, () => presenter.ShowQualifiedSignarureInfo()).Width = 30;
            Add("Certyfikat do szyfrowania klucza (Ministerstwo Finansów):", 220, keyEncryption, 23);
            AddButton("Wybierz...", 12, 270, () => presenter.SearchForCertificateKeyEncryption());
            AddButton("Ustaw jako domyślny", 140, 270, () => presenter.SetCertificateKeyEncryptionAsDefault()).Width = 160;
            AddButton("?", 308, 270, () => presenter.ShowEncryptionKeyInfo()).Width = 30;
            documentType.Items.AddRange(new object[] { "Normalny / cykliczny", "Kontrola" });
            Controls.Add(new Label { Text = "Rodzaj plików:", Location = new Point(12, 304), AutoSize = true });
            documentType.SetBounds(12, 324, 260, 23);
            Controls.Add(new Label { Text = "PIN:", Location = new Point(290, 304), AutoSize = true });
            pin.SetBounds(290, 324, 258, 23);
            Controls.AddRange(new Control[] { documentType, pin });
            noLicense.SetBounds(12, 352, 536, 30);
            Controls.Add(noLicense);

            // Send has no DialogResult of its own, so clicking it or pressing Enter closes the
            // dialog only through the validation branch below.
            var sendButton = AddButton("Wyślij", 268, 386, () =>
            {
                if (presenter.ValidateData())
                    DialogResult = DialogResult.OK;
            });
            AddButton("Pomoc", 376, 386, () => presenter.ShowHelp()).Width = 80;
            // Setting DialogResult on a modal form closes it, so Cancel needs no call to the
            // presenter.
            Button cancel = AddButton("Anuluj", 462, 386, () => DialogResult = DialogResult.Cancel);
            cancel.Width = 86;
            // Enter clicks Send and Escape clicks Cancel.
            AcceptButton = sendButton;
            CancelButton = cancel;
        }

        private void Add(string label, int top, Control control, int height)
        {
            Controls.Add(new Label { Text = label, Location = new Point(12, top), AutoSize = true });
            // A left edge of 12 and a width of 536 leave a 12 px margin on both sides of the 560
            // px client area.
            control.SetBounds(12, top + 20, 536, height);
            Controls.Add(control);
        }

        private Button AddButton(string text, int left, int top, Action click)
        {
            var button = new Button { Text = text };
            button.SetBounds(left, top, 120, 27);
            // The Action runs at click time, not when the button is built, so the lambdas created
            // in the constructor need presenter only once a button is clicked.
            button.Click += (s, e) => click();
            Controls.Add(button);
            return button;
        }

        public void AttachPresenter(ISendPresenter presenter)
        {
            if (presenter == null)
                throw new ArgumentNullException("presenter");
            this.presenter = presenter;
        }

        public void ShowJpkDocumentData()
        {
            // Clearing first lets the list be refilled without duplicates. Each entry joins
            // CustomName and JpkFormCode, e.g. "March (JPK_VAT)".
            documents.Items.Clear();
            foreach (JpkDocument document in presenter.JpkDocuments)
                documents.Items.Add(document.CustomName + " (" + document.JpkFormCode + ")");
        }

        public void HighlihtJpkDocumentTypeControl()
        {
            // Colours and focuses the kind box so the user sees which field to fix.
            documentType.BackColor = Color.MistyRose;
            documentType.Focus();
        }

        public DialogResult ShowMessage(string message, string title, MessageType type)
        {
            return MessageDialog.Show(this, message, title, type);
        }

        public DialogResult ShowMessage(string message, string title)
        {
            return MessageDialog.Show(this, message, title, MessageType.Information);
        }

        public X509Certificate2 Certificate
        {
            get { return signingCertificate; }
            // A null certificate clears the box instead of reading Subject.
            set { signingCertificate = value; certificate.Text = value == null ? string.Empty : value.Subject; }
        }

        public X509Certificate2 CertificateKeyEncryption
        {
            get { return keyEncryptionCertificate; }
            set { keyEncryptionCertificate = value; keyEncryption.Text = value == null ? string.Empty : value.Subject; }
        }

        public JpkDocumentType? JpkDocumentType
        {
            get
            {
                // The combo box starts with no selection (index -1), so this returns null until
                // the user picks a kind. The enum is fully qualified because this property's name
                // hides the type inside the class.
                switch (documentType.SelectedIndex)
                {
                    case 0: return eDeklaracje.Entities.JpkDocumentType.Normal;
                    // The second item, "Kontrola", maps to InResponse.
                    case 1: return eDeklaracje.Entities.JpkDocumentType.InResponse;
                    default: return null;
                }
            }
        }

        /// <summary>
        /// Returned exactly as typed, without trimming.
        /// </summary>
        public string PINCode { get { return pin.Text; } }
        public string NoLicnseText { get { return noLicense.Text; } set { noLicense.Text = value; } }
        public bool ShowNoLicenseText { get { return noLicense.Visible; } set { noLicense.Visible = value; } }
    }
}
