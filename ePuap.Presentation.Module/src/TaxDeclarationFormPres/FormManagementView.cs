using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using eDeklaracje.Common;
using eDeklaracje.Entities;

namespace ePuap.Presentation.Module.TaxDeclarationFormPres
{
    /// <summary>
    /// The ePUAP form types: a new document from the selected form (with the taxpayer's default
    /// values) and the form's default values; an unlicensed form offers the purchase information.
    /// </summary>
    public class FormManagementView : Form, IFormManagementView
    {
        private readonly ListView list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, HideSelection = false, MultiSelect = false };
        private readonly CheckBox onlyCurrent = new CheckBox { Text = "Tylko obowiązujące formularze", Dock = DockStyle.Top, Height = 26 };
        private readonly LinkLabel purchase = new LinkLabel { Text = "Formularz bez licencji - informacje o zakupie", Dock = DockStyle.Bottom, Height = 24, Visible = false };
        private IFormManagementPresenter presenter;

        public FormManagementView()
        {
            Text = "Formularze ePUAP";
            ClientSize = new Size(760, 360);
            ShowInTaskbar = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;

            foreach (var column in new[] { Tuple.Create("Formularz", 220), Tuple.Create("Typ", 105), Tuple.Create("Wersja", 115), Tuple.Create("Obowiązuje od", 85), Tuple.Create("Licencja", 55) })
                list.Columns.Add(column.Item1, column.Item2);
            list.DoubleClick += (s, e) => presenter.Fill();
            list.SelectedIndexChanged += (s, e) => purchase.Visible = SelectedTaxDeclarationForms.Any(f => !f.IsLicensed);
            onlyCurrent.CheckedChanged += (s, e) => FillList();
            purchase.LinkClicked += (s, e) => presenter.ShowPurchaseInformation(SelectedTaxDeclarationForms.FirstOrDefault());

            var buttons = new FlowLayoutPanel { Dock = DockStyle.Right, FlowDirection = FlowDirection.TopDown, Width = 180, Padding = new Padding(8) };
            AcceptButton = AddButton(buttons, "Wypełnij...", () => presenter.Fill());
            AddButton(buttons, "Wartości domyślne...", () => presenter.EditDefaults());
            AddButton(buttons, "Pomoc", () => presenter.ShowHelp());
            CancelButton = AddButton(buttons, "Zamknij", () => presenter.CloseView());
            Controls.AddRange(new Control[] { list, onlyCurrent, purchase, buttons });
        }

        private static Button AddButton(Control parent, string text, Action click)
        {
            var button = new Button { Text = text, Size = new Size(160, 27) };
            button.Click += (s, e) => click();
            parent.Controls.Add(button);
            return button;
        }

        private static ListViewItem Item(TaxDeclarationForm form)
        {
            return new ListViewItem(new[] { form.Name, form.Type, form.VersionNumber + " (" + form.VersionDescription + ")",
                form.ValidSince.ToString("yyyy-MM-dd"), form.IsLicensed ? "tak" : "nie" }) { Tag = form };
        }

        private void FillList()
        {
            list.BeginUpdate();
            list.Items.Clear();
            foreach (TaxDeclarationForm form in presenter.TaxDeclarationForms.Where(f => !ShowOnlyCurrentForms || f.ValidSince <= DateTime.Today))
                list.Items.Add(Item(form));
            if (list.Items.Count > 0)
                list.Items[0].Selected = true;
            list.EndUpdate();
        }

        /// <summary>
        /// Hides the forms not in force yet.
        /// </summary>
        public bool ShowOnlyCurrentForms
        {
            get { return onlyCurrent.Checked; }
            set { onlyCurrent.Checked = value; }
        }

        public BindingListEx<TaxDeclarationForm> SelectedTaxDeclarationForms
        {
            get
            {
                var selected = new BindingListEx<TaxDeclarationForm>();
                selected.AddRange(list.SelectedItems.Cast<ListViewItem>().Select(i => (TaxDeclarationForm)i.Tag));
                return selected;
            }
        }

        /// <summary>
        /// A list of the versions with OK and Cancel; null when cancelled.
        /// </summary>
        public TaxDeclarationForm ShowFormTypeVersionSelect(IEnumerable<TaxDeclarationForm> versions)
        {
            using (var dialog = new Form { Text = "Wybór wersji formularza", ClientSize = new Size(560, 240), StartPosition = FormStartPosition.CenterParent,
                ShowInTaskbar = false, MinimizeBox = false, MaximizeBox = false })
            {
                var choice = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, HideSelection = false, MultiSelect = false };
                foreach (ColumnHeader column in list.Columns)
                    choice.Columns.Add(column.Text, column.Width);
                choice.Items.AddRange(versions.Select(Item).ToArray());
                if (choice.Items.Count > 0)
                    choice.Items[0].Selected = true;
                var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 38, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(4) };
                var cancel = new Button { Text = "Anuluj", DialogResult = DialogResult.Cancel };
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
                buttons.Controls.AddRange(new Control[] { cancel, ok });
                choice.DoubleClick += (s, e) => dialog.DialogResult = DialogResult.OK;
                dialog.Controls.AddRange(new Control[] { choice, buttons });
                dialog.AcceptButton = ok;
                dialog.CancelButton = cancel;
                if (dialog.ShowDialog(this) != DialogResult.OK || choice.SelectedItems.Count == 0)
                    return null;
                return (TaxDeclarationForm)choice.SelectedItems[0].Tag;
            }
        }

        public void AttatchPresenter(IFormManagementPresenter formManagementPresenter)
        {
            presenter = formManagementPresenter;
            FillList();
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
