/*
 * Lists a taxpayer's signing-authorised people and hands every action to the presenter: add, edit
 * (also by double-click), delete and choosing the person for signing. Rows are rebuilt from the
 * presenter's collection whenever it raises ListChanged. Selection is read and set by person Id
 * through the EntityListView.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using eDeklaracje.Common;
using eDeklaracje.Entities;

namespace eDeklaracje.Presentation.TaxPayerPres
{
    /// <summary>
    /// List of a taxpayer's people authorised to sign; the selected one (proposed for signing) is
    /// marked. The list follows the presenter's SigningAuthorisedPeople.
    /// </summary>
    public class SigningAuthorizedPeopleView : Form, ISigningAuthorizedPeopleView
    {
        /// <summary>
        /// Given a function that maps a row's SigningAuthorizedPerson to its Id, which is the key
        /// SelectedPersonId works with.
        /// </summary>
        private readonly EntityListView list = new EntityListView(p => ((SigningAuthorizedPerson)p).Id);
        private ISigningAuthorizedPeoplePresenter presenter;

        public SigningAuthorizedPeopleView()
        {
            Text = "Osoby upoważnione do podpisu";
            ClientSize = new Size(720, 300);
            MinimumSize = new Size(500, 280);
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;

            list.Columns.Add("Nazwisko", 150);
            list.Columns.Add("Imię", 110);
            list.Columns.Add("PESEL", 100);
            list.Columns.Add("Telefon", 100);
            list.Columns.Add("Wybrana", 60);
            list.DoubleClick += (s, e) => presenter.Edit();

            FlowLayoutPanel buttons = TaxPayerManagementView.NewButtonColumn();
            TaxPayerManagementView.AddButton(buttons, "Dodaj...", () => presenter.Add());
            TaxPayerManagementView.AddButton(buttons, "Zmień...", () => presenter.Edit());
            TaxPayerManagementView.AddButton(buttons, "Usuń", () => presenter.Delete());
            TaxPayerManagementView.AddButton(buttons, "Wybierz do podpisu", () => presenter.SelectPerson());
            // The close button closes the form directly rather than through the presenter, and it
            // is also the Escape action.
            CancelButton = TaxPayerManagementView.AddButton(buttons, "Zamknij", Close);

            Controls.Add(list);
            Controls.Add(buttons);
        }

        #region ISigningAuthorizedPeopleView Members

        public void AttachPresenter(ISigningAuthorizedPeoplePresenter presenter)
        {
            if (presenter == null)
                throw new ArgumentNullException("presenter");

            this.presenter = presenter;
            // Nothing is filled here: rows appear only once the collection raises ListChanged, and
            // each event rebuilds all of them from the current collection. The selected person is
            // marked in the last column, and each row's Tag holds its person.
            presenter.SigningAuthorisedPeople.ListChanged += (s, e) => list.Fill(presenter.SigningAuthorisedPeople.Select(p =>
                new ListViewItem(new[] { p.Surname, p.Name, p.PESEL, p.Telephone, p.IsSelected ? "tak" : "" }) { Tag = p }));
        }

        public int SelectedPersonId
        {
            // Reads the selected row's person Id, and selects a row by person Id, through
            // EntityListView.
            get { return list.SelectedId; }
            set { list.SelectedId = value; }
        }

        public SigningAuthorizedPerson SelectedPerson
        {
            get { return (SigningAuthorizedPerson)list.SelectedEntity; }
        }

        void ISigningAuthorizedPeopleView.ShowDialog(IWin32Window hWnd)
        {
            ShowDialog(hWnd);
        }

        public DialogResult ShowMessage(string message, string title, MessageType type)
        {
            return MessageDialog.Show(this, message, title, type);
        }

        /// <summary>
        /// The form itself serves as the owner window that the presenter can give to dialogs and
        /// messages.
        /// </summary>
        public IWin32Window Win32Handle
        {
            get { return this; }
        }

        #endregion
    }
}
