/*
 * Edits the default values of a form's fields in a data-bound grid. AttachPresenter binds the grid
 * to the presenter's field list, UpdateTaxDeclarationDescription writes the heading from the
 * presenter's form type, and OK leaves saving to the presenter. Each row is a
 * TaxDeclarationFormFieldEx shown in four columns, of which only Value can be edited. Values are
 * validated as a cell is left, and OK first commits any open edit, so a refused value stops the
 * save.
 */
using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using eDeklaracje.Common;
using eDeklaracje.Entities;

namespace eDeklaracje.Presentation.TaxDeclarationDefaultsPres
{
    /// <summary>
    /// The fields of one form type and version that can have a default value, with the current
    /// taxpayer's defaults in an editable column; OK saves them. A tax office is given by its
    /// four-digit code: another value is refused while it is typed.
    /// </summary>
    public class TaxDeclarationDefaultsView : Form, ITaxDeclarationDefaultsView
    {
        private readonly Label description = new Label { Dock = DockStyle.Top, Height = 40, Padding = new Padding(8), Font = new Font(SystemFonts.DefaultFont, FontStyle.Bold) };
        private readonly DataGridView grid = new DataGridView
        {
            Dock = DockStyle.Fill, AutoGenerateColumns = false, AllowUserToAddRows = false, AllowUserToDeleteRows = false,
            RowHeadersVisible = false, SelectionMode = DataGridViewSelectionMode.CellSelect,
        };
        private ITaxDeclarationDefaultsPresenter presenter;

        public TaxDeclarationDefaultsView()
        {
            Text = "Wartości domyślne formularza";
            ClientSize = new Size(820, 420);
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;

            // Columns bind by DataPropertyName, so these names must match properties of the bound
            // items; only the column bound to Value is editable.
            foreach (var column in new[] { Tuple.Create("Section", "Część", 180), Tuple.Create("DisplayName", "Pole", 60),
                Tuple.Create("Description", "Opis", 300), Tuple.Create("Value", "Wartość domyślna", 240) })
                grid.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = column.Item1, HeaderText = column.Item2, Width = column.Item3, ReadOnly = column.Item1 != "Value" });
            grid.CellValidating += (s, e) =>
            {
                // The cast requires the bound list to hold TaxDeclarationFormFieldEx items.
                var field = (TaxDeclarationFormFieldEx)grid.Rows[e.RowIndex].DataBoundItem;
                string value = Convert.ToString(e.FormattedValue);
                // Only tax-office values are checked, and an empty value is allowed. "1435"
                // passes, while "143" or "14a5" make the presenter show its message, and e.Cancel
                // keeps the cell in edit mode.
                if (grid.Columns[e.ColumnIndex].DataPropertyName == "Value" && field.DataType == TaxDeclarationFormFieldType.TaxOffice
                    && value.Length > 0 && !Regex.IsMatch(value, @"^\d{4}$"))
                {
                    presenter.ShowFieldValidationError(field);
                    e.Cancel = true;
                }
            };

            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 38, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(4) };
            var cancel = new Button { Text = "Anuluj", DialogResult = DialogResult.Cancel };
            var ok = new Button { Text = "OK" };
            ok.Click += (s, e) =>
            {
                // EndEdit returns false when the open cell fails validation, in which case Save is
                // not called; the form closes only when Save reports success.
                if (grid.EndEdit() && presenter.Save())
                    DialogResult = DialogResult.OK;
            };
            var help = new Button { Text = "Pomoc" };
            help.Click += (s, e) => presenter.ShowHelp();
            // Right-to-left flow puts Cancel at the right edge, then OK, then help.
            buttons.Controls.AddRange(new Control[] { cancel, ok, help });
            AcceptButton = ok;
            CancelButton = cancel;

            // The Fill grid is added first so that it is docked last and takes the space left by
            // the description at the top and the buttons at the bottom.
            Controls.Add(grid);
            Controls.Add(description);
            Controls.Add(buttons);
        }

        public void AttachPresenter(ITaxDeclarationDefaultsPresenter presenter)
        {
            if (presenter == null)
                throw new ArgumentNullException("presenter");
            this.presenter = presenter;
            // The list is read only once here and the grid keeps that object, so a list assigned
            // to the presenter later is not shown.
            grid.DataSource = presenter.TaxDeclarationDefaultFields;
        }

        public void UpdateTaxDeclarationDescription()
        {
            // Needs the presenter attached first.
            var formType = presenter.TaxDeclarationFormType;
            // Example: display name X, type Y, version 2 and description Z give "X (Y), wersja 2:
            // Z"; without a form type the heading is empty.
            description.Text = formType == null ? string.Empty
                : formType.DisplayName + " (" + formType.Type + "), wersja " + formType.Version + ": " + formType.VersionDescription;
        }

        public DialogResult ShowMessage(string message, string title, MessageType type)
        {
            return MessageDialog.Show(this, message, title, type);
        }
    }
}
