/*
 * Lists the forms the presenter supplies, one row per form version, and passes the user's choices
 * to the presenter: filling a declaration, editing defaults, licence purchase, help or closing.
 * The presenter must be attached before the window is used, because attaching fills the list and
 * every handler calls into the presenter. The version dialog uses the same list layout and row
 * filling, but it returns the chosen form straight to its caller.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using eDeklaracje.Common;
using eDeklaracje.Entities;
using eDeklaracje.Presentation.TaxPayerPres;

namespace eDeklaracje.Presentation.TaxDeclarationFormPres
{
    /// <summary>
    /// The declaration forms of the installed form plug-ins: a new declaration is filled from the
    /// chosen form, and the form's default values are edited here. A form type with several
    /// versions asks which one.
    /// </summary>
    public class FormManagementView : Form, IFormManagementView
    {
        /// <summary>
        /// Built by NewList, so its columns match the version dialog's, and each row's Tag holds
        /// its TaxDeclarationForm.
        /// </summary>
        private readonly ListView list = NewList();
        private IFormManagementPresenter presenter;

        public FormManagementView()
        {
            Text = "Formularze deklaracji";
            ClientSize = new Size(840, 320);
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;

            // A double-click does the same as the default button, and the presenter reads the
            // choice through SelectedTaxDeclarationForms.
            list.DoubleClick += (s, e) => presenter.Fill();
            FlowLayoutPanel buttons = TaxPayerManagementView.NewButtonColumn();
            // Enter fills a declaration; Escape, through CancelButton below, goes through the
            // presenter's CloseView rather than closing the form directly.
            AcceptButton = TaxPayerManagementView.AddButton(buttons, "Wypełnij deklarację", () => presenter.Fill());
            TaxPayerManagementView.AddButton(buttons, "Wartości domyślne...", () => presenter.EditDefaults());
            TaxPayerManagementView.AddButton(buttons, "Zakup licencji", () =>
            {
                // With MultiSelect off at most one row is selected; when none is, nothing is sent
                // to the presenter.
                TaxDeclarationForm form = SelectedTaxDeclarationForms.LastOrDefault();
                if (form != null)
                    presenter.ShowPurchaseInformation(form);
            });
            TaxPayerManagementView.AddButton(buttons, "Pomoc", () => presenter.ShowHelp());
            CancelButton = TaxPayerManagementView.AddButton(buttons, "Zamknij", () => presenter.CloseView());

            // The Fill-docked list is added before the button panel because WinForms lays out
            // docked controls from the end of the collection, so the panel claims its edge first
            // and the list fills the rest.
            Controls.Add(list);
            Controls.Add(buttons);
        }

        private static ListView NewList()
        {
            var list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, HideSelection = false, MultiSelect = false };
            foreach (var column in new[] { Tuple.Create("Formularz", 230), Tuple.Create("Kod", 70), Tuple.Create("Wersja", 50),
                Tuple.Create("Opis wersji", 150), Tuple.Create("Od", 80), Tuple.Create("Licencja", 60) })
                list.Columns.Add(column.Item1, column.Item2);
            return list;
        }

        /// <summary>
        /// Replaces all rows with one per form in the given order, with the date written as
        /// yyyy-MM-dd. It selects the first row, so a choice exists whenever the list is not empty;
        /// an empty sequence leaves nothing selected.
        /// </summary>
        private static void Fill(ListView list, IEnumerable<TaxDeclarationForm> forms)
        {
            list.Items.Clear();
            foreach (TaxDeclarationForm form in forms)
                list.Items.Add(new ListViewItem(new[] { form.Name, form.Type, form.VersionNumber.ToString(), form.VersionDescription,
                    form.ValidSince.ToString("yyyy-MM-dd"), form.IsLicensed ? "tak" : "nie" }) { Tag = form });
            if (list.Items.Count > 0)
                list.Items[0].Selected = true;
        }

        #region IFormManagementView Members

        /// <summary>
        /// Throws on null. Otherwise the list is filled from the presenter's forms here, once.
        /// </summary>
        public void AttatchPresenter(IFormManagementPresenter formManagementPresenter)
        {
            if (formManagementPresenter == null)
                throw new ArgumentNullException("formManagementPresenter");
            presenter = formManagementPresenter;
            Fill(list, presenter.TaxDeclarationForms);
        }

        /// <summary>
        /// The catalog lists each form in its current version only.
        /// </summary>
        public bool ShowOnlyCurrentForms { get; set; }

        public BindingListEx<TaxDeclarationForm> SelectedTaxDeclarationForms
        {
            get
            {
                // Each read builds a new list from the selected rows' Tags, so changing it does
                // not touch the view; it is empty when no row is selected.
                var selected = new BindingListEx<TaxDeclarationForm>();
                selected.AddRange(list.SelectedItems.Cast<ListViewItem>().Select(i => (TaxDeclarationForm)i.Tag));
                return selected;
            }
        }

        /// <summary>
        /// A dialog listing the versions; null when it is cancelled.
        /// </summary>
        public TaxDeclarationForm ShowFormTypeVersionSelect(IEnumerable<TaxDeclarationForm> versions)
        {
            using (var dialog = new Form { Text = "Wybór wersji formularza", ClientSize = new Size(640, 200), ShowInTaskbar = false,
                MinimizeBox = false, MaximizeBox = false, StartPosition = FormStartPosition.CenterScreen })
            {
                ListView versionList = NewList();
                Fill(versionList, versions);
                // Setting DialogResult on a modal form closes it, so double-clicking a row acts
                // like pressing OK.
                versionList.DoubleClick += (s, e) => dialog.DialogResult = DialogResult.OK;
                var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 38, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(4) };
                var cancel = new Button { Text = "Anuluj", DialogResult = DialogResult.Cancel };
                var ok = new Button { Text = "Wybierz", DialogResult = DialogResult.OK };
                // The right-to-left flow puts Cancel at the right edge and OK to its left.
                buttons.Controls.AddRange(new Control[] { cancel, ok });
                dialog.Controls.AddRange(new Control[] { versionList, buttons });
                dialog.AcceptButton = ok;
                dialog.CancelButton = cancel;
                // Pressing OK also returns null if no row is selected; because Fill selects the
                // first row, that happens only for an empty version list or a cleared selection.
                if (dialog.ShowDialog(this) != DialogResult.OK || versionList.SelectedItems.Count == 0)
                    return null;
                return (TaxDeclarationForm)versionList.SelectedItems[0].Tag;
            }
        }

        /// <summary>
        /// These explicit interface methods show the form modally and discard the DialogResult.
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
}
