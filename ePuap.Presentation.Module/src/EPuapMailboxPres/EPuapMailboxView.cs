/*
 * Mailbox list that serves both as the address book and as a picker. The presenter switches modes
 * through ShowOKButton and ShowCancelButton and holds the data in EPuapMailboxes. Every change to
 * that list rebuilds the ListView, whose items carry the mailbox Id in Tag. The presenter reads
 * and sets the selection by that Id.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using eDeklaracje.Common;
using eDeklaracje.Entities;

namespace ePuap.Presentation.Module.EPuapMailboxPres
{
    /// <summary>
    /// The ePUAP address book: the mailboxes with add, edit and delete; as a picker also OK
    /// (choose the selected mailbox) and Cancel.
    /// </summary>
    public class EPuapMailboxView : Form, IEPuapMailboxView
    {
        private readonly ListView list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, HideSelection = false, MultiSelect = false };
        private readonly Button ok, cancel, close;
        private IEPuapMailboxPresenter presenter;

        public EPuapMailboxView()
        {
            Text = "Książka adresowa ePUAP";
            ClientSize = new Size(640, 340);
            MinimizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;

            list.Columns.Add("Adres skrytki", 190);
            list.Columns.Add("Nazwa", 150);
            list.Columns.Add("Właściciel", 150);
            // In picker mode a double click chooses the mailbox; otherwise it opens it for
            // editing.
            list.DoubleClick += (s, e) =>
            {
                if (ok.Visible)
                    presenter.Select();
                else
                    presenter.Edit();
            };

            var buttons = new FlowLayoutPanel { Dock = DockStyle.Right, FlowDirection = FlowDirection.TopDown, Width = 140, Padding = new Padding(6) };
            ok = AddButton(buttons, "Wybierz", () => presenter.Select());
            AddButton(buttons, "Dodaj...", () => presenter.Add());
            AddButton(buttons, "Zmień...", () => presenter.Edit());
            AddButton(buttons, "Usuń", () => presenter.Delete());
            // Anuluj and Zamknij both just close the form; ShowCancelButton keeps exactly one of
            // them visible.
            cancel = AddButton(buttons, "Anuluj", Close);
            CancelButton = close = AddButton(buttons, "Zamknij", Close);
            Controls.Add(list);
            Controls.Add(buttons);
        }

        private static Button AddButton(Control parent, string text, Action click)
        {
            var button = new Button { Text = text, Size = new Size(125, 27) };
            button.Click += (s, e) => click();
            parent.Controls.Add(button);
            return button;
        }

        public void AttachPresenter(IEPuapMailboxPresenter ePuapMailboxPresenter)
        {
            presenter = ePuapMailboxPresenter;
            // Only this handler fills the ListView, so it stays empty until the first ListChanged
            // after attaching.
            presenter.EPuapMailboxes.ListChanged += (s, e) =>
            {
                list.BeginUpdate();
                // Clearing drops any selection, so after every rebuild the first item ends up
                // selected whenever the list has items.
                list.Items.Clear();
                foreach (EPuapMailbox mailbox in presenter.EPuapMailboxes)
                    list.Items.Add(new ListViewItem(new[] { mailbox.MailboxAddress, mailbox.MailboxName, mailbox.MailboxOwner }) { Tag = mailbox.Id });
                list.EndUpdate();
                if (list.Items.Count > 0 && list.SelectedItems.Count == 0)
                    list.Items[0].Selected = true;
            };
        }

        /// <summary>
        /// In picker mode Enter chooses the selected mailbox; otherwise Enter has no default
        /// button.
        /// </summary>
        public bool ShowOKButton { get { return ok.Visible; } set { ok.Visible = value; AcceptButton = value ? ok : null; } }
        /// <summary>
        /// Cancel (the picker) stands in for Close (the address book).
        /// </summary>
        public bool ShowCancelButton { get { return cancel.Visible; } set { cancel.Visible = value; close.Visible = !value; } }

        public DialogResult ShowMessage(string message, string title, MessageType type)
        {
            return MessageDialog.Show(this, message, title, type);
        }

        public int SelectedEPuapMailboxId
        {
            // -1 means nothing is selected; Tag holds the Id stored when the list was filled.
            get { return list.SelectedItems.Count > 0 ? (int)list.SelectedItems[0].Tag : -1; }
            set
            {
                // Every item is set, so any previous selection is cleared; an Id that is not in
                // the list leaves nothing selected.
                foreach (ListViewItem item in list.Items)
                    item.Selected = (int)item.Tag == value;
                ListViewItem selected = list.Items.Cast<ListViewItem>().FirstOrDefault(i => i.Selected);
                // EnsureVisible needs the window handle, so before the form is shown the item is
                // selected without scrolling.
                if (selected != null && list.IsHandleCreated)
                    selected.EnsureVisible();
            }
        }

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
