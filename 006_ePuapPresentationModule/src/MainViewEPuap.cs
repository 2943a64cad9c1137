using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using eDeklaracje.Common;
using eDeklaracje.Entities;

namespace ePuap.Presentation.Module
{
    /// <summary>
    /// The ePUAP module inside the main window: folders with their document counts on the left,
    /// the current folder's documents with the selected one's details on the right, and the
    /// module's buttons on the main window's tool strip.
    /// </summary>
    public class MainViewEPuap : UserControl, IMainViewEPuap
    {
        private static readonly Folder[] currentFolders = { Folder.Imported, Folder.Sent, Folder.Confirmed, Folder.Error };

        private readonly TreeView folders = new TreeView { Dock = DockStyle.Left, Width = 200, HideSelection = false };
        private readonly ListView list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, HideSelection = false, MultiSelect = true };
        private readonly Label folderName = new Label { Dock = DockStyle.Top, Height = 24, TextAlign = ContentAlignment.MiddleLeft, Font = new Font(SystemFonts.DefaultFont, FontStyle.Bold) };
        private readonly TextBox details = new TextBox { Dock = DockStyle.Bottom, Height = 150, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical };
        private readonly ToolStripItem[] buttons;
        private readonly ToolStripItem import, send, deliveryNote, show, print, rename, xml, saveAs, toArchive, toImported, copyToImported, toBin, restore, delete, emptyBin;
        private IMainPresenterEPuap presenter;
        private List<int> selectedIds = new List<int>();
        private int topRow;
        private bool refreshing;

        public MainViewEPuap()
        {
            var more = new ToolStripDropDownButton("Więcej") { DisplayStyle = ToolStripItemDisplayStyle.Text };
            more.DropDownItems.AddRange(new[]
            {
                copyToImported = Button<ToolStripMenuItem>("Kopiuj do wprowadzonych", () => presenter.CopyToImported()),
                saveAs = Button<ToolStripMenuItem>("Zapisz XML jako...", () => presenter.SaveToFile()),
                print = Button<ToolStripMenuItem>("Drukuj", () => presenter.Print()),
                Button<ToolStripMenuItem>("Pomoc", () => presenter.ShowHelp()),
            });
            buttons = new[]
            {
                Button<ToolStripButton>("Nowy dokument...", () => presenter.ShowDocumentFormManager()),
                import = Button<ToolStripButton>("Importuj...", () => presenter.ImportData()),
                send = Button<ToolStripButton>("Wyślij...", () => presenter.Send()),
                deliveryNote = Button<ToolStripButton>("Pobierz UPP", () => presenter.GetDeliveryNote()),
                new ToolStripSeparator(),
                show = Button<ToolStripButton>("Otwórz", () => presenter.ShowDocument()),
                xml = Button<ToolStripButton>("XML", () => presenter.ShowXML()),
                rename = Button<ToolStripButton>("Zmień nazwę...", () => presenter.Rename()),
                new ToolStripSeparator(),
                toArchive = Button<ToolStripButton>("Do archiwum", () => presenter.MoveToArchive()),
                toImported = Button<ToolStripButton>("Do wprowadzonych", () => presenter.MoveToImported()),
                toBin = Button<ToolStripButton>("Do kosza", () => presenter.MoveToBin()),
                restore = Button<ToolStripButton>("Przywróć", () => presenter.RestoreFromBin()),
                delete = Button<ToolStripButton>("Usuń", () => presenter.Delete()),
                emptyBin = Button<ToolStripButton>("Opróżnij kosz", () =>
                {
                    if (ShowMessage(MainViewMessages.EMPTY_BIN_CONFIRM_QUESTION, MainViewMessages.EMPTY_BIN_CONFIRM_QUESTION_CAPITON, MessageType.YesNo) == DialogResult.Yes)
                        presenter.EmptyBinFolder();
                }),
                new ToolStripSeparator(),
                Button<ToolStripButton>("Adresy ePUAP...", () => presenter.ShowAddressBookEPuap()),
                more,
            };

            TreeNode current = Node(Folder.Current);
            foreach (Folder folder in currentFolders)
                current.Nodes.Add(Node(folder));
            folders.Nodes.AddRange(new[] { current, Node(Folder.Archive), Node(Folder.Bin) });
            folders.ExpandAll();
            folders.AfterSelect += (s, e) =>
            {
                if (!refreshing && e.Node != null)
                    presenter.ChangeCurrentFolder((Folder)e.Node.Tag);
            };

            foreach (var column in new[] { Tuple.Create("Nazwa", 220), Tuple.Create("Typ dokumentu", 120), Tuple.Create("Folder", 90), Tuple.Create("Wprowadzono", 115),
                Tuple.Create("Wysłano", 115), Tuple.Create("Adresat", 170), Tuple.Create("Status", 160) })
                list.Columns.Add(column.Item1, column.Item2);
            list.SelectedIndexChanged += (s, e) =>
            {
                if (refreshing)
                    return;
                List<int> ids = SelectedDocumentSummaryIds;
                presenter.SetDocumentSummary(ids.Count > 0 ? ids[ids.Count - 1] : (int?)null);
            };
            list.DoubleClick += (s, e) => presenter.ShowDocument();
            list.HandleCreated += (s, e) => ApplySelection();

            var documents = new Panel { Dock = DockStyle.Fill };
            documents.Controls.AddRange(new Control[] { list, folderName, new Splitter { Dock = DockStyle.Bottom }, details });
            Controls.AddRange(new Control[] { documents, new Splitter { Dock = DockStyle.Left }, folders });
        }

        private static TreeNode Node(Folder folder)
        {
            return new TreeNode(Module.CurrentFolderName.dictionary[folder]) { Tag = folder };
        }

        private static string FolderName(string folder)
        {
            string name;
            return Module.CurrentFolderName.dictionary.TryGetValue((Folder)Enum.Parse(typeof(Folder), folder), out name) ? name : folder;
        }

        private static T Button<T>(string text, Action click) where T : ToolStripItem, new()
        {
            var button = new T { Text = text, DisplayStyle = ToolStripItemDisplayStyle.Text };
            button.Click += (s, e) => click();
            return button;
        }

        private static string Date(DateTime? date)
        {
            return date.HasValue ? date.Value.ToString("yyyy-MM-dd HH:mm") : string.Empty;
        }

        private IEnumerable<TreeNode> AllNodes()
        {
            return folders.Nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(n.Nodes.Cast<TreeNode>()));
        }

        /// <summary>
        /// Selects the list items of the remembered ids without telling the presenter.
        /// </summary>
        private void ApplySelection()
        {
            refreshing = true;
            foreach (ListViewItem item in list.Items)
            {
                item.Selected = selectedIds.Contains((int)item.Tag);
                if (item.Selected && list.IsHandleCreated)
                {
                    item.Focused = true;
                    item.EnsureVisible();
                }
            }
            refreshing = false;
        }

        public void AttachPresenter(IMainPresenterEPuap presenter)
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
            set
            {
                folderName.Text = value;
                refreshing = true;
                folders.SelectedNode = AllNodes().FirstOrDefault(n => Module.CurrentFolderName.dictionary[(Folder)n.Tag] == value);
                refreshing = false;
            }
        }

        public int TopVisibleRow
        {
            get { return list.IsHandleCreated && list.TopItem != null ? list.TopItem.Index : 0; }
            set { topRow = value; }
        }

        public List<int> SelectedDocumentSummaryIds
        {
            get
            {
                if (list.IsHandleCreated)
                    selectedIds = list.SelectedItems.Cast<ListViewItem>().Select(i => (int)i.Tag).ToList();
                return new List<int>(selectedIds);
            }
            set
            {
                selectedIds = new List<int>(value ?? new List<int>());
                ApplySelection();
            }
        }

        /// <summary>
        /// The Current node counts its folders together.
        /// </summary>
        public void UpdateDocumentCountInFolders(Dictionary<Folder, int> documentCountInFolders)
        {
            Func<Folder, int> countIn = f => documentCountInFolders.ContainsKey(f) ? documentCountInFolders[f] : 0;
            foreach (TreeNode node in AllNodes())
            {
                var folder = (Folder)node.Tag;
                int count = folder == Folder.Current ? currentFolders.Sum(countIn) : countIn(folder);
                node.Text = Module.CurrentFolderName.dictionary[folder] + (count > 0 ? " (" + count + ")" : string.Empty);
            }
        }

        public EPuapDocumentSummary EPuapDocumentSummary
        {
            set
            {
                if (value == null)
                {
                    details.Text = string.Empty;
                    return;
                }
                var text = new StringBuilder();
                text.AppendLine("Dokument: " + value.CustomName + "    typ: " + value.DocumentType + " (" + value.DocumentFileContentType + ")");
                text.AppendLine("Folder: " + FolderName(value.Folder.ToString()) + "    wprowadzony: " + Date(value.ImportDate));
                if (value.SendDate.HasValue)
                {
                    text.AppendLine("Wysłany: " + Date(value.SendDate) + "    przez: " + value.SenderId + "    do: " + value.DestinationAddress + " " + value.DestinationName);
                    text.AppendLine("Adres odpowiedzi: " + value.ResponseAddress);
                    text.AppendLine("Certyfikat: " + value.SignerFullName + " (nr " + value.CertyficateSerialNumber + ")");
                    text.AppendLine("Status: " + value.StatusNumber + " - " + value.StatusDescription);
                    text.AppendLine("Identyfikator dokumentu: " + value.ReferenceNumber + "    UPP: " + value.UppReferenceNumber);
                }
                if (value.ConfirmDate.HasValue)
                    text.AppendLine("Potwierdzony: " + Date(value.ConfirmDate));
                details.Text = text.ToString();
            }
        }

        public MainViewButtonsController ButtonsController
        {
            set
            {
                Set(import, value.ImportBtnVisible, value.ImportBtnEnabled);
                Set(send, value.SendBtnVisible, value.SendBtnEnabled);
                Set(deliveryNote, value.DeliveryNoteBtnVisible, value.DeliveryNoteBtnEnabled);
                Set(show, value.ShowDeclarationBtnVisible, value.ShowDeclarationBtnEnabled);
                Set(print, value.PrintBtnVisible, value.PrintBtnEnabled);
                Set(rename, value.ShowDeclarationBtnVisible, value.ShowDeclarationBtnEnabled);
                Set(xml, value.ShowDeclarationBtnVisible, value.ShowDeclarationBtnEnabled);
                Set(saveAs, value.ShowDeclarationBtnVisible, value.ShowDeclarationBtnEnabled);
                Set(toArchive, value.MoveToArchiveBtnVisible, value.MoveToArchiveBtnEnabled);
                Set(toImported, value.MoveToImportedBtnVisible, value.MoveToImportedBtnEnabled);
                Set(copyToImported, value.ShowDeclarationBtnVisible, value.ShowDeclarationBtnEnabled);
                Set(toBin, value.MoveToBinBtnVisible, value.MoveToBinBtnEnabled);
                Set(restore, value.RestoreFromBinBtnVisible, value.RestoreFromBinBtnEnabled);
                Set(delete, value.DeleteBtnVisible, value.DeleteBtnEnabled);
                Set(emptyBin, value.DeleteBtnVisible, true);
            }
        }

        private static void Set(ToolStripItem button, bool visible, bool enabled)
        {
            button.Visible = visible;
            button.Enabled = enabled;
        }

        /// <summary>
        /// Refills the list from the presenter's data set, keeping the selection and scroll
        /// position the presenter set.
        /// </summary>
        public void UpdateAfterDataRefresh()
        {
            refreshing = true;
            list.BeginUpdate();
            list.Items.Clear();
            foreach (EPuapDocumentDataSet.EPuapDocumentRow row in presenter.DataSet.EPuapDocument)
                list.Items.Add(new ListViewItem(new[]
                {
                    row.CustomName, row.DocumentType, FolderName(row.Folder), Date(row.ImportDate),
                    row.IsNull("SendDate") ? string.Empty : Date(row.SendDate), row.DestinationAddress,
                    row.IsNull("StatusNumber") ? string.Empty : row.StatusNumber + " " + row.StatusDescription
                }) { Tag = row.Id });
            list.EndUpdate();
            refreshing = false;
            ApplySelection();
            if (topRow > 0 && topRow < list.Items.Count && list.IsHandleCreated)
                list.TopItem = list.Items[topRow];
        }

        public DialogResult ShowMessage(string message, string title, MessageType type)
        {
            return MessageDialog.Show((IWin32Window)FindForm() ?? this, message, title, type);
        }

        public string ShowSaveDocumentAs(EPuapDocument document)
        {
            using (var dialog = new SaveFileDialog { Filter = "Dokumenty XML (*.xml)|*.xml|Wszystkie pliki (*.*)|*.*", DefaultExt = "xml", FileName = document.CustomName + ".xml" })
                return dialog.ShowDialog(this) == DialogResult.OK ? dialog.FileName : null;
        }

        /// <summary>
        /// Opens the Imported folder, where new documents go.
        /// </summary>
        public void InitializeModule()
        {
            presenter.ChangeCurrentFolder(Folder.Imported);
        }

        public void IntsallInContainer(IModuleContainer container)
        {
            container.ToolStrip.Items.AddRange(buttons);
            container.SetModuleContent(this);
        }
    }
}
