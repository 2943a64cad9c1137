/*
 * Hosts the JPK module view: a folder tree from FolderListView, a document list, a details pane
 * and tool-strip buttons. Every button, list and folder event calls the attached presenter, so
 * AttachPresenter must run before the view is used or InitializeModule is called. The presenter
 * drives the view back through the IMainViewJPK members. It stores the selection and scroll
 * position, then calls UpdateAfterDataRefresh to rebuild the list from its data set. The
 * JpkDocumentSummary and ButtonsController setters refresh the details pane and the buttons.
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

namespace Jpk.Presentation.Module
{
    /// <summary>
    /// The JPK module inside the main window: folders with their document counts on the left,
    /// the current folder's documents with the selected one's details on the right, and the
    /// module's buttons on the main window's tool strip.
    /// </summary>
    public class MainViewJPK : FolderListView, IMainViewJPK
    {
        private readonly Label folderName = new Label { Dock = DockStyle.Top, Height = 24, TextAlign = ContentAlignment.MiddleLeft, Font = new Font(SystemFonts.DefaultFont, FontStyle.Bold) };
        private readonly TextBox details = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical };
        private readonly LinkLabel showErrors = new LinkLabel { Dock = DockStyle.Bottom, Height = 22, Text = "Pokaż błędy pliku kontrolnego", Visible = false };
        private readonly ToolStripButton import, send, deliveryNote, preview, print, rename, toArchive, toImported, toBin, restore, delete, emptyBin, help;
        private IMainPresenterJPK presenter;
        private int? summaryId;

        /// <summary>
        /// The base receives the lookup from Folder to its display name, the working folders, and
        /// then Archive and Bin.
        /// </summary>
        public MainViewJPK()
            : base(folder => Module.CurrentFolderName.dictionary[folder], 210, new[] { Folder.Imported, Folder.Sent, Folder.Confirmed, Folder.Error }, Folder.Archive, Folder.Bin)
        {
            import = Button("Importuj", () => presenter.ImportData());
            // These lambdas read the presenter field when clicked, not when created, so they work
            // once AttachPresenter has run.
            send = Button("Wyślij", () => presenter.Send());
            deliveryNote = Button("Pobierz UPO", () => presenter.GetDeliveryNote());
            preview = Button("Podgląd", () => presenter.ShowJpkDocument());
            print = Button("Drukuj", () => presenter.Print());
            rename = Button("Zmień nazwę", () => presenter.Rename());
            toArchive = Button("Do archiwum", () => presenter.MoveToArchive());
            toImported = Button("Do wprowadzonych", () => presenter.MoveToImported());
            toBin = Button("Do kosza", () => presenter.MoveToBin());
            restore = Button("Przywróć z kosza", () => presenter.RestoreFromBin());
            delete = Button("Usuń", () => presenter.Delete());
            emptyBin = Button("Opróżnij kosz", () =>
            {
                // Emptying the bin asks for confirmation first; the other buttons call the
                // presenter directly.
                if (ShowMessage("Usunąć wszystkie pliki kontrolne z kosza?", "Opróżnianie kosza", MessageType.Question) == DialogResult.Yes)
                    presenter.EmptyBinFolder();
            });
            help = Button("Pomoc", () => presenter.ShowHelp());

            // The column order must match the order of the strings built in
            // UpdateAfterDataRefresh.
            foreach (var column in new[] { Tuple.Create("Nazwa pliku", 220), Tuple.Create("Formularz", 100), Tuple.Create("Folder", 90),
                Tuple.Create("Zaimportowano", 120), Tuple.Create("Wysłano", 120), Tuple.Create("Numer referencyjny", 160), Tuple.Create("Status", 160), Tuple.Create("Poprawny", 70) })
                list.Columns.Add(column.Item1, column.Item2);
            list.DoubleClick += (s, e) => presenter.ShowJpkDocument();
            showErrors.LinkClicked += (s, e) =>
            {
                // summaryId comes from the JpkDocumentSummary setter. With no document shown, the
                // click does nothing.
                if (summaryId.HasValue)
                    presenter.ShowErrorsForJpkDocument(summaryId.Value);
            };

            var detailsPanel = new Panel { Dock = DockStyle.Bottom, Height = 170 };
            detailsPanel.Controls.Add(details);
            detailsPanel.Controls.Add(showErrors);
            var documents = new Panel { Dock = DockStyle.Fill };
            // Docking starts from the last added control. detailsPanel takes the bottom, the
            // splitter sits just above it, folderName takes the top and the list fills what is
            // left.
            documents.Controls.AddRange(new Control[] { list, folderName, new Splitter { Dock = DockStyle.Bottom }, detailsPanel });
            AddBesideFolders(documents);
        }

        protected override void FolderSelected(Folder folder)
        {
            presenter.ChangeCurrentFolder(folder);
        }

        protected override void SummarySelected(int? id)
        {
            presenter.SetJpkDocumentSummary(id);
        }

        #region IMainViewJPK Members

        public void AttachPresenter(IMainPresenterJPK presenter)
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
                // The folder node is selected by its display name, the same text shown in the
                // label.
                SelectFolder(value);
            }
        }

        public int TopVisibleRow
        {
            // The getter reads the list's actual top row. The setter only stores the value, which
            // ScrollToTopRow applies at the next UpdateAfterDataRefresh.
            get { return TopItemIndex(); }
            set { topRow = value; }
        }

        public List<int> SelectedJpkDocumentSummaryIds
        {
            // List items carry the row Id in their Tag, as set in UpdateAfterDataRefresh.
            get { return SelectedIds; }
            set { SelectedIds = value; }
        }

        /// <summary>
        /// The Current node counts the working folders together.
        /// </summary>
        public void UpdateJpkDocumentCountInFolders(Dictionary<Folder, int> jpkDocumentCountInFolders)
        {
            ShowCountInFolders(jpkDocumentCountInFolders);
        }

        public JpkDocumentSummary JpkDocumentSummary
        {
            set
            {
                // Only the Id is kept, so the error link can ask for the errors of the document
                // being shown.
                summaryId = value == null ? (int?)null : value.Id;
                // The link is shown only for a document whose XML is invalid.
                showErrors.Visible = value != null && !value.IsXmlValid;
                if (value == null)
                {
                    details.Text = string.Empty;
                    return;
                }
                var text = new StringBuilder();
                text.AppendLine("Nazwa pliku: " + value.CustomName);
                text.AppendLine("Formularz: " + value.JpkFormCode + "    NIP: " + value.NIP);
                text.AppendLine("Folder: " + Module.CurrentFolderName.dictionary[value.Folder]);
                text.AppendLine("Zaimportowany: " + value.ImportDate);
                // The sign, send and confirm lines appear only once their dates are set, so a
                // freshly imported document shows just the first lines.
                if (value.SignDate.HasValue)
                    text.AppendLine("Podpisany: " + value.SignDate + "    przez: " + value.SignerFullName);
                if (value.SendDate.HasValue)
                    text.AppendLine("Wysłany: " + value.SendDate + "    numer referencyjny: " + value.ReferenceNumber);
                if (value.ConfirmDate.HasValue)
                    text.AppendLine("Potwierdzony: " + value.ConfirmDate);
                if (!string.IsNullOrEmpty(value.StatusDescription))
                    text.AppendLine("Status: " + value.StatusNumber + " " + value.StatusDescription);
                text.Append(value.IsXmlValid ? "Plik kontrolny jest poprawny." : "Plik kontrolny zawiera błędy.");
                details.Text = text.ToString();
            }
        }

        public MainViewButtonsController ButtonsController
        {
            set
            {
                // Rename has no flags of its own and follows the preview flags. Empty bin is shown
                // together with Delete and is always enabled.
                Set(import, value.ImportBtnVisible, value.ImportBtnEnabled);
                Set(send, value.SendBtnVisible, value.SendBtnEnabled);
                Set(deliveryNote, value.DeliveryNoteBtnVisible, value.DeliveryNoteBtnEnabled);
                Set(preview, value.ShowDeclarationBtnVisible, value.ShowDeclarationBtnEnabled);
                Set(print, value.PrintBtnVisible, value.PrintBtnEnabled);
                Set(rename, value.ShowDeclarationBtnVisible, value.ShowDeclarationBtnEnabled);
                Set(toArchive, value.MoveToArchiveBtnVisible, value.MoveToArchiveBtnEnabled);
                Set(toImported, value.MoveToImportedBtnVisible, value.MoveToImportedBtnEnabled);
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
            // Folder is stored as the enum member's name and parsed back to get the display name;
            // an unknown name makes Enum.Parse throw. SendDate is tested with IsNull because the
            // row getter turns an empty date into DateTime.MinValue. Tag holds the row Id, and
            // invalid files are drawn in dark red.
            FillList(presenter.DataSet.JpkDocument.Cast<JPKSummaryDataSet.JpkDocumentRow>().Select(row => new ListViewItem(new[]
            {
                row.CustomName, row.JpkFormCode, Module.CurrentFolderName.dictionary[(Folder)Enum.Parse(typeof(Folder), row.Folder)],
                row.ImportDate.ToString("yyyy-MM-dd HH:mm"), row.IsNull("SendDate") ? string.Empty : row.SendDate.ToString("yyyy-MM-dd HH:mm"),
                row.ReferenceNumber, row.StatusDescription, row.IsXmlValid ? "tak" : "nie"
            }) { Tag = row.Id, ForeColor = row.IsXmlValid ? list.ForeColor : Color.DarkRed }));
            // Selection and scroll are restored after the list is filled, since refilling replaces
            // every item.
            ApplySelection();
            ScrollToTopRow();
        }

        public DialogResult ShowMessage(string message, string title, MessageType type)
        {
            return MessageDialog.Show(WindowHandle, message, title, type);
        }

        public IWin32Window WindowHandle
        {
            // FindForm returns null while the control is on no form; the control itself then owns
            // the dialog.
            get { return (IWin32Window)FindForm() ?? this; }
        }

        /// <summary>
        /// Opens the Imported folder.
        /// </summary>
        public void InitializeModule()
        {
            // Needs an attached presenter.
            presenter.ChangeCurrentFolder(Folder.Imported);
        }

        public void IntsallInContainer(IModuleContainer container)
        {
            // Buttons are added in this order, with separators between the send, view and move
            // groups, before the view becomes the module's content.
            container.ToolStrip.Items.AddRange(new ToolStripItem[] { import, send, deliveryNote, new ToolStripSeparator(), preview, print, rename,
                new ToolStripSeparator(), toArchive, toImported, toBin, restore, delete, emptyBin, new ToolStripSeparator(), help });
            container.SetModuleContent(this);
        }

        #endregion
    }
}
