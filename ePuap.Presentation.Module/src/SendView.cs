using System;
using System.Drawing;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using eDeklaracje.Common;
using eDeklaracje.Entities;

namespace ePuap.Presentation.Module
{
    /// <summary>
    /// Send dialog: the documents, the sender's certificate, sender id, recipient mailbox (from the
    /// address book or typed) and reply address. Send closes it only after the presenter's checks
    /// pass and a new mailbox address was offered to the address book.
    /// </summary>
    public class SendView : Form, ISendView
    {
        private readonly ListBox documents = new ListBox();
        private readonly TextBox certificate = new TextBox { ReadOnly = true }, sender = new TextBox(), destination = new TextBox(), response = new TextBox();
        private readonly Label noLicense = new Label { ForeColor = Color.DarkRed, Visible = false };
        private ISendPresenter presenter;
        private X509Certificate2 senderCertificate;

        public SendView()
        {
            Text = "Wysyłanie dokumentów przez ePUAP";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(560, 400);

            Add("Dokumenty do wysłania:", 8, documents, 80);
            Add("Certyfikat podmiotu:", 116, certificate, 23);
            AddButton("Wybierz...", 12, 166, () => presenter.SearchForCertificate());
            AddButton("Ustaw jako domyślny", 140, 166, () => presenter.SetCertificateAsDefault(), 160);
            AddButton("?", 308, 166, () => presenter.ShowCertificateInfo(), 30);
            Add("Identyfikator podmiotu nadawcy:", 202, sender, 23);
            Add("Adres skrytki odbiorcy:", 252, destination, 23);
            destination.Width = 390;
            AddButton("Książka adresowa...", 408, 271, () => presenter.ShowEPuapAddressBook(), 140);
            Add("Adres odpowiedzi (np. /nadawca/skrytka):", 302, response, 23);
            noLicense.SetBounds(12, 350, 536, 16);
            Controls.Add(noLicense);

            AcceptButton = AddButton("Wyślij", 270, 366, () =>
            {
                if (presenter.ValidateData() && presenter.CheckIfNewEPuapMailboxAddressAndAdd())
                    DialogResult = DialogResult.OK;
            }, 90);
            AddButton("Pomoc", 364, 366, () => presenter.ShowHelp(), 90);
            CancelButton = AddButton("Anuluj", 458, 366, () => DialogResult = DialogResult.Cancel, 90);
        }

        private void Add(string label, int top, Control control, int height)
        {
            Controls.Add(new Label { Text = label, Location = new Point(12, top), AutoSize = true });
            control.SetBounds(12, top + 20, 536, height);
            Controls.Add(control);
        }

        private Button AddButton(string text, int left, int top, Action click, int width = 120)
        {
            var button = new Button { Text = text };
            button.SetBounds(left, top, width, 27);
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

        public X509Certificate2 Certificate
        {
            get { return senderCertificate; }
            set { senderCertificate = value; certificate.Text = value == null ? string.Empty : value.Subject; }
        }

        public string SenderID { get { return sender.Text.Trim(); } set { sender.Text = value; } }
        public string ResponseAddress { get { return response.Text.Trim(); } set { response.Text = value; } }
        public string DestinationAddress { get { return destination.Text.Trim(); } set { destination.Text = value; } }
        public bool ShowNoLicenseText { set { noLicense.Visible = value; } }
        public string NoLicnseText { set { noLicense.Text = value; } }

        public void ShowEPuapDocumentData()
        {
            documents.Items.Clear();
            foreach (EPuapDocument document in presenter.EPuapDocuments)
                documents.Items.Add(document.CustomName + " (" + document.DocumentType + ")");
        }

        public void ShowMessage(string message, string title)
        {
            MessageDialog.Show(this, message, title, MessageType.Warning);
        }

        public DialogResult ShowMessage(string message, string title, MessageType type)
        {
            return MessageDialog.Show(this, message, title, type);
        }
    }
}
