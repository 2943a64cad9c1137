/*
 * Modal dialog for one mailbox's address, name and owner, which the presenter fills and reads
 * through the three properties. OK and Cancel only call the presenter, which decides when the
 * dialog closes. OK stays disabled until the trimmed address has text.
 */
using System.Drawing;
using System.Windows.Forms;
using eDeklaracje.Common;

namespace ePuap.Presentation.Module.EPuapMailboxPres
{
    /// <summary>
    /// Address, name and owner of one mailbox; OK needs an address.
    /// </summary>
    public class EPuapMailboxAddEditView : Form, IEPuapMailboxAddEditView
    {
        private readonly TextBox address = new TextBox(), name = new TextBox(), owner = new TextBox();
        private IEPuapMailboxAddEditPresenter presenter;

        public EPuapMailboxAddEditView()
        {
            Text = "Skrzynka ePUAP";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(440, 200);

            // Each label sits at top and its box 18 pixels lower, with rows 50 apart: address at
            // 12/30, name at 62/80, owner at 112/130, which leaves the buttons at 164.
            int top = 12;
            foreach (var field in new[] { new { Label = "Adres skrytki (np. /podmiot/skrytka):", Box = address }, new { Label = "Nazwa:", Box = name }, new { Label = "Właściciel:", Box = owner } })
            {
                Controls.Add(new Label { Text = field.Label, Location = new Point(12, top), AutoSize = true });
                field.Box.SetBounds(12, top + 18, 416, 23);
                Controls.Add(field.Box);
                top += 50;
            }
            // Starts disabled; setting MailboxAddress to a non-empty value before the dialog is
            // shown raises TextChanged and enables it.
            var ok = new Button { Text = "OK", Enabled = false };
            ok.SetBounds(242, 164, 90, 27);
            // Neither button sets DialogResult, so the form closes only when the presenter closes
            // it; Enter and Escape go to these same handlers.
            ok.Click += (s, e) => presenter.Save();
            var cancel = new Button { Text = "Anuluj" };
            cancel.SetBounds(338, 164, 90, 27);
            cancel.Click += (s, e) => presenter.Cancel();
            // An address of only spaces counts as empty, because MailboxAddress trims.
            address.TextChanged += (s, e) => ok.Enabled = MailboxAddress.Length > 0;
            Controls.AddRange(new Control[] { ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public void AttatchPresenter(IEPuapMailboxAddEditPresenter ePuapMailboxAddEditPresenter)
        {
            presenter = ePuapMailboxAddEditPresenter;
        }

        public string MailboxAddress { get { return address.Text.Trim(); } set { address.Text = value; } }
        public string MailboxName { get { return name.Text.Trim(); } set { name.Text = value; } }
        public string MailboxOwnerName { get { return owner.Text.Trim(); } set { owner.Text = value; } }

        /// <summary>
        /// Implemented explicitly because Form.ShowDialog returns a DialogResult, while IView's
        /// version returns nothing.
        /// </summary>
        void IView.ShowDialog()
        {
            ShowDialog();
        }

        void IView.ShowDialog(IWin32Window parent)
        {
            ShowDialog(parent);
        }
    }
}
