/*
 * Shows the declarations module inside the main window and forwards every user action to an
 * IMainPresenterDeclarations. The constructor creates the tool strip buttons, the list columns and
 * the layout, but IntsallInContainer is what places the buttons on the main window's tool strip.
 * The presenter pushes state back through property setters: the current folder name, folder
 * counts, the selected summary's details, button states and captions. After changing its data set
 * it calls UpdateAfterDataRefresh, which rebuilds the list with the form filter applied and
 * repairs the selection. AttachPresenter must come before any click, filter change or refresh,
 * since all of them read the presenter field.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using eDeklaracje.Common;
using eDeklaracje.Common.Controls;
using eDeklaracje.Entities;
using eDeklaracje.TaxDeclarationFormContracts;

namespace eDeklaracje.Presentation
{
    /// <summary>
    /// The declarations module inside the main window: folders with their declaration counts on
    /// the left; the current folder's declarations (of the form chosen in the filter) with the
    /// selected one's details on the right; the module's buttons on the main window's tool strip.
    /// </summary>
    public class MainViewDeclarations : FolderListView, IMainViewDeclarations
    {
        private readonly Label folderName = new Label { Dock = DockStyle.Left, AutoSize = true, TextAlign = ContentAlignment.MiddleLeft, Font = new Font(SystemFonts.DefaultFont, FontStyle.Bold) };
        private readonly ComboBox filter = new ComboBox { Dock = DockStyle.Right, Width = 300, DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly TextBox details = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical };
        /// <summary>
        /// Stays hidden until a summary with invalid XML is shown.
        /// </summary>
        private readonly LinkLabel showErrors = new LinkLabel { Dock = DockStyle.Bottom, Height = 22, Text = "Pokaż błędy deklaracji", Visible = false };
        private readonly ToolStripButton newDeclaration, import, sign, send, deliveryNote, revokeSignature, open, print, rename, xml,
            toDrafts, fromDrafts, toArchive, toImported, copy, toBin, restore, delete, emptyBin, help;
        private IMainPresenterDeclarations presenter;
        /// <summary>
        /// Id of the summary shown in the details box, null when none; the error link reads it when
        /// clicked.
        /// </summary>
        private int? summaryId;

        /// <summary>
        /// The folder name lookup is qualified with the namespace, because inside this class the
        /// simple name CurrentFolderName means the property below.
        /// </summary>
        public MainViewDeclarations()
            : base(folder => Presentation.CurrentFolderName.dictionary[folder], 220,
                new[] { Folder.Imported, Folder.Signed, Folder.Sent, Folder.Confirmed, Folder.Error }, Folder.Temporary, Folder.Archive, Folder.Bin)
        {
            // Each lambda reads the presenter field at click time, not at construction, so the
            // buttons can be built before AttachPresenter runs.
            newDeclaration = Button("Nowa deklaracja...", () => presenter.ShowTaxDeclarationFormManager());
            import = Button("Importuj...", () => presenter.ImportData());
            sign = Button("Podpisz", () => presenter.Sign());
            send = Button("Wyślij", () => presenter.Send());
            deliveryNote = Button("Pobierz UPO", () => presenter.GetDeliveryNote());
            revokeSignature = Button("Wycofaj podpis", () => presenter.RevokeSignature());
            open = Button("Otwórz", () => presenter.ShowTaxDeclaration());
            print = Button("Drukuj...", () => presenter.Print());
            rename = Button("Zmień nazwę...", () => presenter.Rename());
            xml = Button("XML", () => presenter.ShowXML());
            toDrafts = Button("Do roboczych", () => presenter.MoveToDrafts());
            fromDrafts = Button("Do wprowadzonych", () => presenter.MoveFromDrafts());
            toArchive = Button("Do archiwum", () => presenter.MoveToArchive());
            toImported = Button("Przywróć błędne", () => presenter.MoveToImported());
            copy = Button("Kopiuj", () => presenter.CopyToImported());
            toBin = Button("Do kosza", () => presenter.MoveToBin());
            restore = Button("Przywróć z kosza", () => presenter.RestoreFromBin());
            delete = Button("Usuń", () => presenter.Delete());
            emptyBin = Button("Opróżnij kosz", () => presenter.EmptyBinFolder());
            help = Button("Pomoc", () => presenter.ShowHelp());

            // Nine columns, in the same order as the nine texts each list item gets in
            // UpdateAfterDataRefresh; adding or moving a column means changing both places.
            foreach (var column in new[] { Tuple.Create("Nazwa", 220), Tuple.Create("Formularz", 80), Tuple.Create("Folder", 110), Tuple.Create("Wprowadzona", 115),
                Tuple.Create("Podpisana", 115), Tuple.Create("Wysłana", 115), Tuple.Create("Numer referencyjny", 150), Tuple.Create("Status", 150), Tuple.Create("Poprawna", 65) })
                list.Columns.Add(column.Item1, column.Item2);
            list.DoubleClick += (s, e) => presenter.ShowTaxDeclaration();
            // This also fires when UpdateTaxDeclarationFilter selects its first entry, so filling
            // the filter refreshes the list as well.
            filter.SelectedIndexChanged += (s, e) => UpdateAfterDataRefresh();
            showErrors.LinkClicked += (s, e) =>
            {
                // The guard skips the call when no summary is shown.
                if (summaryId.HasValue)
                    presenter.ShowErrorsForDeclaration(summaryId.Value);
            };

            var header = new Panel { Dock = DockStyle.Top, Height = 28, Padding = new Padding(2) };
            header.Controls.AddRange(new Control[] { folderName, filter });
            var detailsPanel = new Panel { Dock = DockStyle.Bottom, Height = 150 };
            detailsPanel.Controls.AddRange(new Control[] { details, showErrors });
            var declarations = new Panel { Dock = DockStyle.Fill };
            // Docking runs from the last added control back. The details panel takes the bottom,
            // the splitter sits above it and resizes it, the header takes the top, and the list,
            // added first, fills the rest.
            declarations.Controls.AddRange(new Control[] { list, header, new Splitter { Dock = DockStyle.Bottom }, detailsPanel });
            AddBesideFolders(declarations);
        }

        protected override void FolderSelected(Folder folder)
        {
            presenter.ChangeCurrentFolder(folder);
        }

        protected override void SummarySelected(int? id)
        {
            presenter.SetTaxDeclarationSummary(id);
        }

        #region IMainViewDeclarations Members

        public void AttachPresenter(IMainPresenterDeclarations presenter)
        {
            // Rejecting null here means every later presenter call can rely on the field once it
            // is attached.
            if (presenter == null)
                throw new ArgumentNullException("presenter");
            this.presenter = presenter;
        }

        /// <summary>
        /// Also selects the folder's node, e.g. when the presenter changes the folder itself.
        /// </summary>
        public string CurrentFolderName
        {
            get { return folderName.Text; }
            set
            {
                folderName.Text = value;
                SelectFolder(value);
            }
        }

        /// <summary>
        /// The getter reads the list's current top row. The setter only stores topRow and does not
        /// scroll; UpdateAfterDataRefresh calls ScrollToTopRow as its last step.
        /// </summary>
        public int TopVisibleRow
        {
            get { return TopItemIndex(); }
            set { topRow = value; }
        }

        /// <summary>
        /// Only declarations the form filter shows can be selected.
        /// </summary>
        public List<int> SelectedTaxDeclarationSummaryIds
        {
            get { return SelectedIds; }
            set { SelectedIds = value; }
        }

        /// <summary>
        /// The Current node counts the working folders together.
        /// </summary>
        public void UpdateTaxDeclarationCountInFolders(Dictionary<Folder, int> taxDeclarationCountInFolders)
        {
            ShowCountInFolders(taxDeclarationCountInFolders);
        }

        public TaxDeclarationSummary TaxDeclarationSummary
        {
            set
            {
                // A null summary clears the id, hides the error link and empties the details box.
                summaryId = value == null ? (int?)null : value.Id;
                showErrors.Visible = value != null && !value.IsXmlValid;
                if (value == null)
                {
                    details.Text = string.Empty;
                    return;
                }
                // Lines for signing, sending, confirming and status appear only when the matching
                // date or description exists. For example, a summary that is signed but not sent
                // gives the name, form and folder, import date and signing line, then the validity
                // sentence.
                var text = new StringBuilder();
                text.AppendLine("Nazwa: " + value.CustomName);
                text.AppendLine("Formularz: " + value.TaxDeclarationType + "    Folder: " + Presentation.CurrentFolderName.dictionary[value.Folder]);
                text.AppendLine("Wprowadzona: " + Date(value.ImportDate));
                if (value.SignDate.HasValue)
                    text.AppendLine("Podpisana: " + Date(value.SignDate) + "    przez: " + value.SignerFullName);
                if (value.SendDate.HasValue)
                    text.AppendLine("Wysłana: " + Date(value.SendDate) + "    numer referencyjny: " + value.ReferenceNumber);
                if (value.ConfirmDate.HasValue)
                    text.AppendLine("Potwierdzona: " + Date(value.ConfirmDate));
                if (!string.IsNullOrEmpty(value.StatusDescription))
                    text.AppendLine("Status: " + value.StatusNumber + " " + value.StatusDescription);
                // Append instead of AppendLine leaves no empty line at the end of the box.
                text.Append(value.IsXmlValid ? "Deklaracja jest poprawna." : "Deklaracja zawiera błędy.");
                details.Text = text.ToString();
            }
        }

        public MainViewButtonsController ButtonsController
        {
            set
            {
                // Each button takes both flags of its pair. The help button has no pair in the
                // controller and keeps its state.
                Set(newDeclaration, value.NewDeclarationBtnVisible, value.NewDeclarationBtnEnabled);
                Set(import, value.ImportBtnVisible, value.ImportBtnEnabled);
                Set(sign, value.SignBtnVisible, value.SignBtnEnabled);
                Set(send, value.SendBtnVisible, value.SendBtnEnabled);
                Set(deliveryNote, value.DeliveryNoteBtnVisible, value.DeliveryNoteBtnEnabled);
                Set(revokeSignature, value.RevokeSignatureBtnVisible, value.RevokeSignatureBtnEnabled);
                Set(open, value.ShowDeclarationBtnVisible, value.ShowDeclarationBtnEnabled);
                Set(print, value.PrintBtnVisible, value.PrintBtnEnabled);
                Set(rename, value.RenameBtnVisible, value.RenameBtnEnabled);
                Set(xml, value.ShowXmlBtnVisible, value.ShowXmlBtnEnabled);
                Set(toDrafts, value.MoveToDraftsBtnVisible, value.MoveToDraftsBtnEnabled);
                Set(fromDrafts, value.MoveFromDraftsBtnVisible, value.MoveFromDraftsBtnEnabled);
                Set(toArchive, value.MoveToArchiveBtnVisible, value.MoveToArchiveBtnEnabled);
                Set(toImported, value.MoveToImportedBtnVisible, value.MoveToImportedBtnEnabled);
                Set(copy, value.CopyToImportedBtnVisible, value.CopyToImportedBtnEnabled);
                Set(toBin, value.MoveToBinBtnVisible, value.MoveToBinBtnEnabled);
                Set(restore, value.RestoreFromBinBtnVisible, value.RestoreFromBinBtnEnabled);
                Set(delete, value.DeleteBtnVisible, value.DeleteBtnEnabled);
                Set(emptyBin, value.EmptyBinBtnVisible, value.EmptyBinBtnEnabled);
                // Mono lays the strip out again only when told; until then hidden and shown
                // buttons overlap.
                if (help.Owner != null)
                    help.Owner.PerformLayout();
            }
        }

        /// <summary>
        /// Captions of the New and Import buttons.
        /// </summary>
        public Dictionary<MainViewActionsEnum, string> ActionNames
        {
            set
            {
                string name;
                // A missing key leaves the current caption; keys other than these two are ignored.
                if (value.TryGetValue(MainViewActionsEnum.NewDeclarationButton, out name))
                    newDeclaration.Text = name;
                if (value.TryGetValue(MainViewActionsEnum.ImportDeclarationButton, out name))
                    import.Text = name;
            }
        }

        public DialogResult ShowMessage(string message, string title, MessageType type)
        {
            // FindForm gives the form that holds this control, which is the main window once the
            // module is installed.
            return MessageDialog.Show(FindForm(), message, title, type);
        }

        /// <summary>
        /// The filter lists every form, then the given form types.
        /// </summary>
        public void UpdateTaxDeclarationFilter(IEnumerable<ITaxDeclarationFormType> formTypes)
        {
            // Setting index 0 after the clear changes the selection, which raises
            // SelectedIndexChanged and refreshes the list; the presenter and its data set must
            // already be attached.
            filter.Items.Clear();
            filter.Items.Add("Wszystkie formularze");
            // The entries after the first follow the display names in sorted order, not the order
            // given.
            foreach (ITaxDeclarationFormType formType in formTypes.OrderBy(t => t.DisplayName))
                filter.Items.Add(new FormTypeItem(formType));
            filter.SelectedIndex = 0;
        }

        private class FormTypeItem
        {
            public readonly string Type, Text;

            public FormTypeItem(ITaxDeclarationFormType formType)
            {
                Type = formType.Type;
                // A form with DisplayName "A" and Type "B" appears as "A (B)"; Type is kept
                // separately for the row filter.
                Text = formType.DisplayName + " (" + formType.Type + ")";
            }

            public override string ToString()
            {
                return Text;
            }
        }

        /// <summary>
        /// Refills the list from the presenter's data set, the form filter applied, keeping the
        /// selection (when the filter shows it) and scroll position the presenter set.
        /// </summary>
        public void UpdateAfterDataRefresh()
        {
            // The first entry is a plain string, so the cast yields null and the view gets an
            // empty filter that shows every row.
            var formType = filter.SelectedItem as FormTypeItem;
            // A single quote in a type is doubled so the filter expression stays valid: O'X
            // becomes 'O''X'. CurrentRows leaves out deleted rows.
            var rows = new DataView(presenter.DataSet.TaxDeclaration, formType == null ? string.Empty : "TaxDeclarationType = '" + formType.Type.Replace("'", "''") + "'",
                string.Empty, DataViewRowState.CurrentRows);
            // The folder column is stored as text and parsed back into Folder to get its display
            // name. Each item's Tag carries the row id that the selection logic reads, and rows
            // with invalid XML are drawn in dark red.
            FillList(rows.Cast<DataRowView>().Select(rowView => (TaxDeclarationSummaryDataSet.TaxDeclarationRow)rowView.Row).Select(row => new ListViewItem(new[]
            {
                row.CustomName, row.TaxDeclarationType, Presentation.CurrentFolderName.dictionary[(Folder)Enum.Parse(typeof(Folder), row.Folder)],
                Date(row.ImportDate), Date(row.SignDate), Date(row.SendDate), row.ReferenceNumber, row.StatusDescription, row.IsXmlValid ? "tak" : "nie"
            }) { Tag = row.Id, ForeColor = row.IsXmlValid ? list.ForeColor : Color.DarkRed }));
            // A selection the filter hides moves to the first declaration shown.
            List<int> shown = list.Items.Cast<ListViewItem>().Select(i => (int)i.Tag).ToList();
            // With ids 3 and 5 shown and a selection of {7}, the selection becomes {3}; if nothing
            // is shown it becomes empty. A selection with at least one shown id is left as it is.
            bool hidden = selectedIds.Count > 0 && !selectedIds.Any(shown.Contains);
            if (hidden)
                selectedIds = shown.Take(1).ToList();
            ApplySelection();
            // SelectionChanged is called only when the selection was replaced here, so a kept
            // selection causes no extra notice.
            if (hidden)
                SelectionChanged();
            ScrollToTopRow();
        }

        /// <summary>
        /// Opens the Imported folder.
        /// </summary>
        public void InitializeModule()
        {
            // The folder is opened through the presenter, just as a folder click is in
            // FolderSelected.
            presenter.ChangeCurrentFolder(Folder.Imported);
        }

        public void IntsallInContainer(IModuleContainer container)
        {
            // The order here is the order on the strip, and the separators split the groups. The
            // same button objects are added each time, which works because MainView empties the
            // strip before installing a module.
            container.ToolStrip.Items.AddRange(new ToolStripItem[] { newDeclaration, import, new ToolStripSeparator(), sign, send, deliveryNote, revokeSignature,
                new ToolStripSeparator(), open, print, rename, xml, new ToolStripSeparator(), toDrafts, fromDrafts, toArchive, toImported, copy, toBin,
                restore, delete, emptyBin, new ToolStripSeparator(), help });
            container.SetModuleContent(this);
        }

        #endregion

        #region IView Members: the module is shown inside the main window (IntsallInContainer).

        /// <summary>
        /// Every show variant ignores the parent and calls Show, never opening a modal dialog,
        /// because the control lives in the main window's content panel.
        /// </summary>
        void IView.Show(IWin32Window parent)
        {
            Show();
        }

        void IView.ShowDialog()
        {
            Show();
        }

        void IView.ShowDialog(IWin32Window parent)
        {
            Show();
        }

        public void Close()
        {
            // Only hides the control; it stays in its container and keeps its state.
            Hide();
        }

        #endregion
    }
}
