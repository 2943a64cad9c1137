/*
 * Puts the financial-statement module into the main window and turns user actions into calls on
 * the attached presenter. Data comes back only through the IMainViewKRS methods:
 * ShowFinancialStatements fills the list, ShowFinancialStatement fills the details pane and sets
 * the tool-strip buttons, and UpdateFinancialStatementCountInFolders updates the folder counts.
 * The view remembers the current folder so that ShowFinancialStatement can still set the buttons
 * when no statement is selected. AttachPresenter has to be called before the user can click
 * anything, and IntsallInContainer places the buttons and the view in the host.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using eDeklaracje.Common;
using eDeklaracje.Common.Controls;
using eDeklaracje.Entities;

namespace eDeklaracje.Presentation
{
    /// <summary>
    /// View of the KRS module; it keeps the selection across data refreshes.
    /// </summary>
    public interface IMainViewKRS
    {
        void AttachPresenter(IMainPresenterKRS presenter);
        string CurrentFolderName { get; set; }
        /// <summary>
        /// Ids of the selected statements; empty when nothing is selected.
        /// </summary>
        List<int> SelectedFinancialStatementIds { get; set; }
        /// <summary>
        /// The signature chosen in the details; null when none is.
        /// </summary>
        int? SelectedSignatureId { get; }
        void ShowFinancialStatements(List<FinancialStatementSummary> statements);
        void ShowFinancialStatement(FinancialStatementSummary statement, List<FinancialStatementSignature> signatures);
        void UpdateFinancialStatementCountInFolders(Dictionary<Folder, int> countInFolders);
        /// <summary>
        /// The files the user chose to import; empty when cancelled.
        /// </summary>
        string[] ChooseFilesToImport();
        /// <summary>
        /// The new name the user gave; null when cancelled.
        /// </summary>
        string AskForName(string name);
        DialogResult ShowMessage(string message, string title, MessageType type);
        void IntsallInContainer(IModuleContainer container);
    }

    /// <summary>
    /// The KRS module inside the main window: folders with their statement counts on the left; the
    /// current folder's statements with the selected one's details and signatures on the right;
    /// the module's buttons on the main window's tool strip.
    /// </summary>
    public class MainViewKRS : FolderListView, IMainViewKRS
    {
        /// <summary>
        /// CurrentFolderName reads and writes this label's text, so the getter returns whatever
        /// text was last set.
        /// </summary>
        private readonly Label folderName = new Label { Dock = DockStyle.Top, Height = 24, TextAlign = ContentAlignment.MiddleLeft, Font = new Font(SystemFonts.DefaultFont, FontStyle.Bold) };
        private readonly TextBox details = new TextBox { Dock = DockStyle.Left, Width = 380, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical };
        private readonly ListView signatures = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, HideSelection = false, MultiSelect = false };
        /// <summary>
        /// Created in the constructor but only added to a tool strip by IntsallInContainer; until
        /// then they have no owner.
        /// </summary>
        private readonly ToolStripButton import, sign, removeSignature, rename, xml, toArchive, toBin, restore, delete, emptyBin, help;
        private IMainPresenterKRS presenter;
        /// <summary>
        /// Null until CurrentFolderName is first set. ShowFinancialStatement falls back to it when
        /// no statement is selected, to decide the bin buttons.
        /// </summary>
        private Folder? currentFolder;

        /// <summary>
        /// The five folders in the array, then Archive and Bin, are handed to the base folder list.
        /// Their labels come from MainViewKRSMessages.FolderNames, so every folder passed here
        /// needs an entry there or the indexer throws KeyNotFoundException.
        /// </summary>
        public MainViewKRS()
            : base(folder => MainViewKRSMessages.FolderNames[folder], 200,
                new[] { Folder.Imported, Folder.Signed, Folder.Sent, Folder.Confirmed, Folder.Error }, Folder.Archive, Folder.Bin)
        {
            import = Button("Importuj...", () => presenter.ImportData());
            sign = Button("Podpisz", () => presenter.Sign());
            removeSignature = Button("Usuń podpis", () => presenter.RemoveSignature());
            rename = Button("Zmień nazwę...", () => presenter.Rename());
            xml = Button("XML", () => presenter.ShowXML());
            toArchive = Button("Do archiwum", () => presenter.MoveToArchive());
            toBin = Button("Do kosza", () => presenter.MoveToBin());
            restore = Button("Przywróć z kosza", () => presenter.RestoreFromBin());
            delete = Button("Usuń", () => presenter.Delete());
            emptyBin = Button("Opróżnij kosz", () => presenter.EmptyBinFolder());
            help = Button("Pomoc", () => presenter.ShowHelp());

            // Seven columns, in the same order as the seven texts each row gets in
            // ShowFinancialStatements.
            foreach (var column in new[] { Tuple.Create("Nazwa", 220), Tuple.Create("Formularz", 140), Tuple.Create("NIP", 90), Tuple.Create("Folder", 100),
                Tuple.Create("Wprowadzone", 115), Tuple.Create("Podpisane", 115), Tuple.Create("Podpisał", 150) })
                list.Columns.Add(column.Item1, column.Item2);
            // Four columns, matching the four texts of a signature row in ShowFinancialStatement.
            foreach (var column in new[] { Tuple.Create("Podpisujący", 160), Tuple.Create("Numer seryjny", 150), Tuple.Create("Data podpisu", 115), Tuple.Create("Opis", 250) })
                signatures.Columns.Add(column.Item1, column.Item2);
            // ShowFinancialStatement resets removeSignature, and it becomes usable again only
            // here, once a signature row is selected; clearing the selection turns it off again.
            signatures.SelectedIndexChanged += (s, e) => removeSignature.Enabled = SelectedSignatureId.HasValue;

            var detailsPanel = new Panel { Dock = DockStyle.Bottom, Height = 150 };
            // WinForms docks controls in the reverse of the order they were added, so the Fill
            // control goes first and takes what is left: details is docked left, the splitter sits
            // beside it, and signatures fills the rest.
            detailsPanel.Controls.AddRange(new Control[] { signatures, new Splitter { Dock = DockStyle.Left }, details });
            var statements = new Panel { Dock = DockStyle.Fill };
            // Same rule: detailsPanel takes the bottom first, the splitter sits on top of it,
            // folderName takes the top strip and list fills the middle.
            statements.Controls.AddRange(new Control[] { list, folderName, new Splitter { Dock = DockStyle.Bottom }, detailsPanel });
            AddBesideFolders(statements);
        }

        /// <summary>
        /// The title and currentFolder are not changed here; they change only when
        /// CurrentFolderName is set.
        /// </summary>
        protected override void FolderSelected(Folder folder)
        {
            presenter.ChangeCurrentFolder(folder);
        }

        protected override void SummarySelected(int? id)
        {
            presenter.SetFinancialStatement(id);
        }

        public void AttachPresenter(IMainPresenterKRS presenter)
        {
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
                // The value must be one of the FolderNames texts, or First throws
                // InvalidOperationException. The reverse lookup works only because every name is
                // different.
                currentFolder = MainViewKRSMessages.FolderNames.First(f => f.Value == value).Key;
            }
        }

        public List<int> SelectedFinancialStatementIds
        {
            get { return SelectedIds; }
            set { SelectedIds = value; }
        }

        public int? SelectedSignatureId
        {
            // MultiSelect is off, so at most one row is selected. Its Tag holds the signature Id
            // stored in ShowFinancialStatement, hence the cast to int.
            get { return signatures.SelectedItems.Count > 0 ? (int)signatures.SelectedItems[0].Tag : (int?)null; }
        }

        public void ShowFinancialStatements(List<FinancialStatementSummary> statements)
        {
            // Each row's Tag holds the statement Id. SignDate is passed to Date even when it has
            // no value, which is the case for unsigned statements.
            FillList(statements.Select(s => new ListViewItem(new[]
            {
                s.CustomName, s.FormCode, s.NIP, MainViewKRSMessages.FolderNames[s.Folder], Date(s.ImportDate), Date(s.SignDate), s.SignerFullName
            }) { Tag = s.Id }));
        }

        /// <summary>
        /// The details and signatures of the statement; the buttons as its folder allows.
        /// </summary>
        public void ShowFinancialStatement(FinancialStatementSummary statement, List<FinancialStatementSignature> statementSignatures)
        {
            var text = new StringBuilder();
            // With a null statement the details are cleared, but statementSignatures is still
            // enumerated below, so it must be a list (empty when nothing is selected), never null.
            if (statement != null)
            {
                text.AppendLine("Nazwa: " + statement.CustomName);
                text.AppendLine("Formularz: " + statement.FormCode + "    NIP: " + statement.NIP);
                text.AppendLine("Folder: " + MainViewKRSMessages.FolderNames[statement.Folder]);
                text.AppendLine("Wprowadzone: " + Date(statement.ImportDate));
                if (statement.SignDate.HasValue)
                    text.AppendLine("Podpisane: " + Date(statement.SignDate) + "    przez: " + statement.SignerFullName + "    certyfikat: " + statement.CertyficateSerialNumber);
                text.Append("Podpisy: " + statementSignatures.Count);
            }
            details.Text = text.ToString();
            // Old signature rows are dropped before refilling, which also clears any signature
            // selection.
            signatures.Items.Clear();
            foreach (FinancialStatementSignature signature in statementSignatures)
                signatures.Items.Add(new ListViewItem(new[] { signature.SignerFullName, signature.CertificateSerialNumber, Date(signature.SignDate), signature.SignatureDescription }) { Tag = signature.Id });

            Folder? folder = statement == null ? (Folder?)null : statement.Folder;
            // inBin uses the statement's own folder when there is one and the current folder
            // otherwise. Example: with nothing selected in the open Bin folder, folder is null and
            // inBin is true; a statement in Signed viewed from the Signed folder gives inBin
            // false.
            bool inBin = (folder ?? currentFolder) == Folder.Bin;
            // The first flag given to Set is either true or depends only on inBin or
            // currentFolder; the second also looks at the selected statement's folder. For the
            // Signed example, sign, rename, xml, toArchive and toBin get true, true, while
            // restore, delete and emptyBin get false, false.
            Set(sign, true, folder == Folder.Imported || folder == Folder.Signed);
            Set(removeSignature, true, false);
            Set(rename, true, folder.HasValue);
            Set(xml, true, folder.HasValue);
            Set(toArchive, !inBin, folder.HasValue && folder != Folder.Archive);
            Set(toBin, !inBin, folder.HasValue);
            Set(restore, inBin, inBin);
            Set(delete, inBin, inBin);
            // Emptying the bin depends only on the open folder, not on the selection.
            Set(emptyBin, currentFolder == Folder.Bin, currentFolder == Folder.Bin);
            // Owner is null until IntsallInContainer has added the buttons to a tool strip; after
            // that the strip is laid out again so the changed buttons are arranged.
            if (help.Owner != null)
                help.Owner.PerformLayout();
        }

        public void UpdateFinancialStatementCountInFolders(Dictionary<Folder, int> countInFolders)
        {
            ShowCountInFolders(countInFolders);
        }

        public string[] ChooseFilesToImport()
        {
            // Multiselect lets several files be imported in one go; the first filter shows only
            // .xml files.
            using (var dialog = new OpenFileDialog { Title = MainViewKRSMessages.IMPORT_TITLE, Filter = "Pliki XML (*.xml)|*.xml|Wszystkie pliki (*.*)|*.*", Multiselect = true })
                return dialog.ShowDialog(FindForm()) == DialogResult.OK ? dialog.FileNames : new string[0];
        }

        public string AskForName(string name)
        {
            // The name is read inside the using block, before the dialog is disposed.
            using (var dialog = new RenameView(name))
                return dialog.ShowDialog(FindForm()) == DialogResult.OK ? dialog.NewName : null;
        }

        /// <summary>
        /// The statement's name; OK with an empty name is refused with a message.
        /// </summary>
        private class RenameView : RenameViewBase
        {
            public RenameView(string name)
                : base(MainViewKRSMessages.RENAME_TITLE, "Nazwa sprawozdania finansowego:")
            {
                nameBox.Text = name;
                ok.Click += (s, e) =>
                {
                    // NewName is trimmed, so a name made only of spaces counts as empty and keeps
                    // the dialog open.
                    if (NewName.Length > 0)
                        DialogResult = DialogResult.OK;
                    else
                        MessageDialog.Show(this, MainViewKRSMessages.RENAME_MISSING_NAME, MainViewKRSMessages.RENAME_TITLE, MessageType.Warning);
                };
            }

            public string NewName
            {
                get { return nameBox.Text.Trim(); }
            }
        }

        public DialogResult ShowMessage(string message, string title, MessageType type)
        {
            // The owner is the form that contains the view, as found by FindForm.
            return MessageDialog.Show(FindForm(), message, title, type);
        }

        public void IntsallInContainer(IModuleContainer container)
        {
            // Separators group the buttons as import; signing; rename and XML; moving and
            // deleting; help.
            container.ToolStrip.Items.AddRange(new ToolStripItem[] { import, new ToolStripSeparator(), sign, removeSignature, new ToolStripSeparator(),
                rename, xml, new ToolStripSeparator(), toArchive, toBin, restore, delete, emptyBin, new ToolStripSeparator(), help });
            container.SetModuleContent(this);
        }
    }
}
