/*
 * Builds the taxpayer dialog in code and turns every user action into a call on the attached
 * presenter, which in turn drives the form through ITaxPayerManagementView. Rows are rebuilt from
 * the presenter's TaxPayers on every list change. EntityListView holds the selection as a taxpayer
 * id and keeps that id across rebuilds and until the window handle exists. NewButtonColumn and
 * AddButton build the column of buttons.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using eDeklaracje.Common;
using eDeklaracje.Entities;

namespace eDeklaracje.Presentation.TaxPayerPres
{
    /// <summary>
    /// Taxpayer list with the buttons of the presenter's actions. The list follows the presenter's
    /// TaxPayers; double-click or Enter chooses a taxpayer.
    /// </summary>
    public class TaxPayerManagementView : Form, ITaxPayerManagementView
    {
        /// <summary>
        /// Reads the id from a row's Tag, which AttachPresenter fills with the TaxPayer; a Tag of
        /// any other type would fail the cast.
        /// </summary>
        private readonly EntityListView list = new EntityListView(t => ((TaxPayer)t).Id);
        private readonly Button deleteButton;
        private ITaxPayerManagementPresenter presenter;

        public TaxPayerManagementView()
        {
            Text = "Podmioty";
            ClientSize = new Size(560, 320);
            MinimumSize = new Size(420, 300);
            MinimizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;

            list.Columns.Add("Nazwa podmiotu", 360);
            // These handlers use the presenter field, so AttachPresenter must run before the user
            // can act; otherwise they throw a null reference.
            list.SelectedIndexChanged += (s, e) => presenter.ViewChangedTaxPayer();
            list.DoubleClick += (s, e) => presenter.ChooseTaxPayer();

            FlowLayoutPanel buttons = NewButtonColumn();
            // AcceptButton makes Enter choose a taxpayer and CancelButton makes Escape call
            // Cancel; deleteButton is kept so that DeleteEnabled can reach it.
            AcceptButton = AddButton(buttons, "Wybierz", () => presenter.ChooseTaxPayer());
            AddButton(buttons, "Dodaj...", () => presenter.Add());
            AddButton(buttons, "Zmień...", () => presenter.Edit());
            deleteButton = AddButton(buttons, "Usuń", () => presenter.Delete());
            AddButton(buttons, "Osoby upoważnione...", () => presenter.ShowSigningAuthorisedPeopleView());
            AddButton(buttons, "Pomoc", () => presenter.ShowHelp());
            CancelButton = AddButton(buttons, "Zamknij", () => presenter.Cancel());

            // The list is added first so it is docked last and fills whatever space the right-hand
            // button column leaves.
            Controls.Add(list);
            Controls.Add(buttons);
        }

        /// <summary>
        /// The right-hand column of buttons; shared with the signers list.
        /// </summary>
        internal static FlowLayoutPanel NewButtonColumn()
        {
            return new FlowLayoutPanel { Dock = DockStyle.Right, FlowDirection = FlowDirection.TopDown, Width = 180, Padding = new Padding(8) };
        }

        internal static Button AddButton(Control parent, string text, Action click)
        {
            var button = new Button { Text = text, Size = new Size(160, 27) };
            // The Action is wrapped in the Click handler; the button is returned so the caller can
            // keep it or assign it as AcceptButton or CancelButton.
            button.Click += (s, e) => click();
            parent.Controls.Add(button);
            return button;
        }

        #region ITaxPayerManagementView Members

        public void AttachPresenter(ITaxPayerManagementPresenter taxPayerManagementPresenter)
        {
            if (taxPayerManagementPresenter == null)
                throw new ArgumentNullException("taxPayerManagementPresenter");

            presenter = taxPayerManagementPresenter;
            // Every change rebuilds all rows from the whole collection; each item carries its
            // TaxPayer in Tag so EntityListView can read ids back.
            presenter.TaxPayers.ListChanged += (s, e) => list.Fill(presenter.TaxPayers.Select(t => new ListViewItem(t.Name) { Tag = t }));
        }

        public int SelectedTaxPayerId
        {
            get { return list.SelectedId; }
            set { list.SelectedId = value; }
        }

        public bool DeleteEnabled
        {
            get { return deleteButton.Enabled; }
            set { deleteButton.Enabled = value; }
        }

        /// <summary>
        /// The form itself serves as the owner window for child dialogs opened by the presenter.
        /// </summary>
        public IWin32Window Win32Handle
        {
            get { return this; }
        }

        public DialogResult ShowMessage(string message, string title, MessageType type)
        {
            return MessageDialog.Show(this, message, title, type);
        }

        /// <summary>
        /// These explicit members route IView's void ShowDialog calls to the Form's modal
        /// ShowDialog and discard its DialogResult.
        /// </summary>
        void IView.ShowDialog()
        {
            ShowDialog();
        }

        void IView.ShowDialog(IWin32Window parent)
        {
            ShowDialog(parent);
        }

        #endregion
    }

    /// <summary>
    /// One-row-at-a-time details list of entities (kept in the items' Tag), selected by id; -1 is
    /// no selection. Mono keeps no selection while the list has no handle, so until then the id is
    /// held here and applied when the handle is created.
    /// </summary>
    internal class EntityListView : ListView
    {
        private readonly Func<object, int> idOf;
        /// <summary>
        /// Cached selection, where -1 means none; it is the only source of the selection while the
        /// list has no handle.
        /// </summary>
        private int selectedId = -1;

        public EntityListView(Func<object, int> idOf)
        {
            this.idOf = idOf;
            Dock = DockStyle.Fill;
            View = View.Details;
            FullRowSelect = true;
            HideSelection = false;
            MultiSelect = false;
            HeaderStyle = ColumnHeaderStyle.Nonclickable;
        }

        public int SelectedId
        {
            get
            {
                // With a handle, the real selection wins and refreshes the cache; before that, the
                // cached id is returned, even one that matches no row.
                if (IsHandleCreated)
                    selectedId = SelectedItems.Count > 0 ? idOf(SelectedItems[0].Tag) : -1;
                return selectedId;
            }
            set
            {
                selectedId = value;

                foreach (ListViewItem item in Items)
                {
                    // Every row is visited, so all other rows are deselected; a value matching no
                    // row clears the selection.
                    item.Selected = idOf(item.Tag) == value;

                    // Focus and scrolling need the native window, so they happen only with a
                    // handle; OnHandleCreated runs this setter again at that point.
                    if (item.Selected && IsHandleCreated)
                    {
                        item.Focused = true;
                        item.EnsureVisible();
                    }
                }
            }
        }

        public object SelectedEntity
        {
            get
            {
                int id = SelectedId;
                // A linear search over the rows' Tags; the result is null when the id is -1 or no
                // row matches.
                return Items.Cast<ListViewItem>().Select(i => i.Tag).FirstOrDefault(t => idOf(t) == id);
            }
        }

        /// <summary>
        /// Replaces the rows and keeps the selected id.
        /// </summary>
        public void Fill(IEnumerable<ListViewItem> items)
        {
            // The id must be read before Items.Clear drops the selection. Example: with 5 selected
            // and 5 still present after the reload, 5 is selected again; if 5 is gone, nothing is
            // selected. BeginUpdate and EndUpdate stop the control from redrawing row by row.
            int id = SelectedId;
            BeginUpdate();
            Items.Clear();
            Items.AddRange(items.ToArray());
            EndUpdate();
            SelectedId = id;
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // Applies the id cached while there was no handle, after the base class has created
            // the native list.
            SelectedId = selectedId;
        }
    }
}
