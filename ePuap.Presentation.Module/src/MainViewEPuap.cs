/*
 * User control for the ePUAP module, built on a folder-list base that supplies the document list
 * and the folder tree. The constructor creates the tool strip items, which stay unplaced until
 * IntsallInContainer puts them on the main window's strip. It also lays out the list, a folder
 * caption and a details box. Folder and document selections in the base go to the presenter, which
 * answers by setting the folder name, summary, button states, selection and top row, then calling
 * UpdateAfterDataRefresh. AttachPresenter must come before any of this, because every handler
 * calls the presenter.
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

namespace ePuap.Presentation.Module
{
    /// <summary>
    /// The ePUAP module inside the main window: folders with their document counts on the left,
    /// the current folder's documents with the selected one's details on the right, and the
    /// module's buttons on the main window's tool strip.
    /// </summary>
    public class MainViewEPuap : FolderListView, IMainViewEPuap
    {
        private readonly Label folderName = new Label { Dock = DockStyle.Top, Height = 24, TextAlign = ContentAlignment.MiddleLeft, Font = new Font(SystemFonts.DefaultFont, FontStyle.Bold) };
        private readonly TextBox details = new TextBox { Dock = DockStyle.Bottom, Height = 150, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical };
        private readonly ToolStripItem[] buttons;
        private readonly ToolStripItem import, send, deliveryNote, show, print, rename, xml, saveAs, toArchive, toImported, copyToImported, toBin, restore, delete, emptyBin;
        private IMainPresenterEPuap presenter;

        /// <summary>
        /// The lambda reads the same dictionary as FolderName but without a fallback, so every
        /// folder passed here needs an entry.
        /// </summary>
        public MainViewEPuap()
            : base(folder => Module.CurrentFolderName.dictionary[folder], 200, new[] { Folder.Imported, Folder.Sent, Folder.Confirmed, Folder.Error }, Folder.Archive, Folder.Bin)
        {
            // Less-used commands go into a drop-down; the ones kept in fields still get their
            // state from ButtonsController.
            var more = new ToolStripDropDownButton("Więcej") { DisplayStyle = ToolStripItemDisplayStyle.Text };
            more.DropDownItems.AddRange(new[]
            {
                copyToImported = Button<ToolStripMenuItem>("Kopiuj do wprowadzonych", () => presenter.CopyToImported()),
                saveAs = Button<ToolStripMenuItem>("Zapisz XML jako...", () => presenter.SaveToFile()),
                print = Button<ToolStripMenuItem>("Drukuj", () => presenter.Print()),
                Button<ToolStripMenuItem>("Pomoc", () => presenter.ShowHelp()),
            });
            // Only the items kept in fields are shown, hidden or disabled by ButtonsController;
            // new document, the address book and help are always available.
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
                    // The bin is emptied only after a Yes to the confirmation.
                    if (ShowMessage(MainViewMessages.EMPTY_BIN_CONFIRM_QUESTION, MainViewMessages.EMPTY_BIN_CONFIRM_QUESTION_CAPITON, MessageType.YesNo) == DialogResult.Yes)
                        presenter.EmptyBinFolder();
                }),
                new ToolStripSeparator(),
                Button<ToolStripButton>("Adresy ePUAP...", () => presenter.ShowAddressBookEPuap()),
                more,
            };

            // Seven columns, in the same order as the sub-items UpdateAfterDataRefresh writes.
            foreach (var column in new[] { Tuple.Create("Nazwa", 220), Tuple.Create("Typ dokumentu", 120), Tuple.Create("Folder", 90), Tuple.Create("Wprowadzono", 115),
                Tuple.Create("Wysłano", 115), Tuple.Create("Adresat", 170), Tuple.Create("Status", 160) })
                list.Columns.Add(column.Item1, column.Item2);
            list.DoubleClick += (s, e) => presenter.ShowDocument();

            var documents = new Panel { Dock = DockStyle.Fill };
            // details is last in the collection, so it docks first at the bottom; the splitter
            // then docks just above it and resizes it, and folderName takes the top.
            documents.Controls.AddRange(new Control[] { list, folderName, new Splitter { Dock = DockStyle.Bottom }, details });
            AddBesideFolders(documents);
        }

        protected override void FolderSelected(Folder folder)
        {
            presenter.ChangeCurrentFolder(folder);
        }

        protected override void SummarySelected(int? id)
        {
            presenter.SetDocumentSummary(id);
        }

        /// <summary>
        /// Turns a Folder member name such as "Sent" into its display text, and shows a name with
        /// no entry as it is; a string that names no Folder member makes Enum.Parse throw.
        /// </summary>
        private static string FolderName(string folder)
        {
            string name;
            return Module.CurrentFolderName.dictionary.TryGetValue((Folder)Enum.Parse(typeof(Folder), folder), out name) ? name : folder;
        }

        /// <summary>
        /// One factory for both tool strip buttons and drop-down menu items, all showing text only.
        /// </summary>
        private static T Button<T>(string text, Action click) where T : ToolStripItem, new()
        {
            var button = new T { Text = text, DisplayStyle = ToolStripItemDisplayStyle.Text };
            button.Click += (s, e) => click();
            return button;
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
                SelectFolder(value);
            }
        }

        public int TopVisibleRow
        {
            // 0 before the list has a window, or when it has no items.
            get { return list.IsHandleCreated && list.TopItem != null ? list.TopItem.Index : 0; }
            // Only stored here; the next UpdateAfterDataRefresh applies it.
            set { topRow = value; }
        }

        public List<int> SelectedDocumentSummaryIds
        {
            get { return SelectedIds; }
            set { SelectedIds = value; }
        }

        /// <summary>
        /// The Current node counts its folders together.
        /// </summary>
        public void UpdateDocumentCountInFolders(Dictionary<Folder, int> documentCountInFolders)
        {
            ShowCountInFolders(documentCountInFolders);
        }

        public EPuapDocumentSummary EPuapDocumentSummary
        {
            set
            {
                // null clears the details box.
                if (value == null)
                {
                    details.Text = string.Empty;
                    return;
                }
                var text = new StringBuilder();
                text.AppendLine("Dokument: " + value.CustomName + "    typ: " + value.DocumentType + " (" + value.DocumentFileContentType + ")");
                text.AppendLine("Folder: " + FolderName(value.Folder.ToString()) + "    wprowadzony: " + Date(value.ImportDate));
                // The sending lines appear only once there is a send date. A document never sent
                // shows two lines; one sent and confirmed shows eight.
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
                // Each item follows its own pair of flags, except that rename, XML, save-as and
                // copy-to-imported share the open-document flags, and empty-bin follows the delete
                // visibility and is always enabled.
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

        /// <summary>
        /// Refills the list from the presenter's data set, keeping the selection and scroll
        /// position the presenter set.
        /// </summary>
        public void UpdateAfterDataRefresh()
        {
            // SendDate and StatusNumber are tested with IsNull, because the typed getters would
            // turn DBNull into DateTime.MinValue or 0; Tag keeps the Id for the selection.
            FillList(presenter.DataSet.EPuapDocument.Cast<EPuapDocumentDataSet.EPuapDocumentRow>().Select(row => new ListViewItem(new[]
            {
                row.CustomName, row.DocumentType, FolderName(row.Folder), Date(row.ImportDate),
                row.IsNull("SendDate") ? string.Empty : Date(row.SendDate), row.DestinationAddress,
                row.IsNull("StatusNumber") ? string.Empty : row.StatusNumber + " " + row.StatusDescription
            }) { Tag = row.Id }));
            // The selection is applied after the refill because the new items replace the old
            // ones.
            ApplySelection();
            // Example: topRow 5 with 3 items is skipped; with 20 items the list scrolls so that
            // row 5 is on top. A topRow of 0 is never applied.
            if (topRow > 0 && topRow < list.Items.Count && list.IsHandleCreated)
                list.TopItem = list.Items[topRow];
        }

        public DialogResult ShowMessage(string message, string title, MessageType type)
        {
            // Owned by the containing form, or by this control while it is not yet in one.
            return MessageDialog.Show((IWin32Window)FindForm() ?? this, message, title, type);
        }

        public string ShowSaveDocumentAs(EPuapDocument document)
        {
            // null means the save was cancelled; the suggested name is the document's name plus
            // ".xml".
            using (var dialog = new SaveFileDialog { Filter = "Dokumenty XML (*.xml)|*.xml|Wszystkie pliki (*.*)|*.*", DefaultExt = "xml", FileName = document.CustomName + ".xml" })
                return dialog.ShowDialog(this) == DialogResult.OK ? dialog.FileName : null;
        }

        /// <summary>
        /// Opens the Imported folder, where new documents go.
        /// </summary>
        public void InitializeModule()
        {
            // The presenter must already be attached.
            presenter.ChangeCurrentFolder(Folder.Imported);
        }

        public void IntsallInContainer(IModuleContainer container)
        {
            // The items were created in the constructor and are placed on the container's strip
            // only now.
            container.ToolStrip.Items.AddRange(buttons);
            container.SetModuleContent(this);
        }
    }
}
