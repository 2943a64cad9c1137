/*
 * Dialog that edits the default values of a form type's fields in a grid bound to the presenter's
 * list. AttachPresenter binds the grid and must come before the dialog is used, because edit
 * errors, OK and Help all call the presenter. OK commits the cell being edited and lets the
 * presenter save, closing only when that succeeds; Cancel closes without any call.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using eDeklaracje.Common;
using eDeklaracje.Entities;

namespace ePuap.Presentation.Module.DocumentDefaultsPres
{
    /// <summary>
    /// The default values of the form type's fields that can have one; OK stores the filled ones.
    /// </summary>
    public class DocumentDefaultsView : Form, IDocumentDefaultsView
    {
        private readonly Label description = new Label { Dock = DockStyle.Top, Height = 30, TextAlign = ContentAlignment.MiddleLeft, Font = new Font(SystemFonts.DefaultFont, FontStyle.Bold) };
        private readonly DataGridView grid = new DataGridView
        {
            Dock = DockStyle.Fill, AutoGenerateColumns = false, BackgroundColor = SystemColors.Window, AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false,
            SelectionMode = DataGridViewSelectionMode.CellSelect, EditMode = DataGridViewEditMode.EditOnEnter
        };
        private IDocumentDefaultsPresenter presenter;

        public DocumentDefaultsView()
        {
            Text = "Wartości domyślne formularza";
            ClientSize = new Size(820, 420);
            ShowInTaskbar = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;

            // Columns bind by property name; AutoGenerateColumns is off, so only these four appear
            // and only the default value can be edited.
            AddColumn("Section", "Część", 170, true);
            AddColumn("DisplayName", "Pole", 110, true);
            AddColumn("Description", "Opis", 250, true);
            AddColumn("Value", "Wartość domyślna", 260, false);
            // Raised when a typed value cannot be stored in the bound item; the presenter reports
            // it for that row, whose bound item must be a TaxDeclarationFormFieldEx for the cast
            // to hold.
            grid.DataError += (s, e) =>
            {
                presenter.ShowFieldValidationError((TaxDeclarationFormFieldEx)grid.Rows[e.RowIndex].DataBoundItem);
                e.Cancel = true;
            };

            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 38, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(4) };
            var cancel = new Button { Text = "Anuluj", DialogResult = DialogResult.Cancel, Size = new Size(100, 27) };
            var ok = new Button { Text = "OK", Size = new Size(100, 27) };
            ok.Click += (s, e) =>
            {
                // Commits the value still being typed so Save sees it; without this the last edit
                // would be lost.
                grid.EndEdit();
                // On false the dialog stays open so the values can be corrected.
                if (presenter.Save())
                    DialogResult = DialogResult.OK;
            };
            var help = new Button { Text = "Pomoc", Size = new Size(100, 27) };
            help.Click += (s, e) => presenter.ShowHelp();
            // With right-to-left flow, Cancel ends up rightmost, then OK, then Help.
            buttons.Controls.AddRange(new Control[] { cancel, ok, help });
            CancelButton = cancel;
            // The grid is first in the collection, so it docks last and fills only the space the
            // top label and the bottom buttons leave.
            Controls.AddRange(new Control[] { grid, description, buttons });
        }

        private void AddColumn(string property, string header, int width, bool readOnly)
        {
            grid.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = property, HeaderText = header, Width = width, ReadOnly = readOnly });
        }

        public DialogResult ShowMessage(string message, string title, MessageType type)
        {
            return MessageDialog.Show(this, message, title, type);
        }

        public void AttachPresenter(IDocumentDefaultsPresenter presenter)
        {
            if (presenter == null)
                throw new ArgumentNullException("presenter");
            this.presenter = presenter;
            grid.DataSource = presenter.DocumentDefaultFields;
        }

        public void UpdateDocumentDescription()
        {
            // Example: DisplayName "D", Type "T" and Version 2 give "D (T, wersja 2)"; with no
            // form type the label is cleared.
            description.Text = presenter.DocumentFormType == null ? string.Empty
                : presenter.DocumentFormType.DisplayName + " (" + presenter.DocumentFormType.Type + ", wersja " + presenter.DocumentFormType.Version + ")";
        }
    }
}
