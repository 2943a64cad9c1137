/*
 * Drives the ePUAP module's main presenter end to end against the test database. Each test
 * instance creates its own taxpayer and temporary folder, then builds the document controller and
 * presenter the way the program does. The tests import XML letters, move them between folders,
 * rename them, edit the address book and send to a local mailbox server. While a presenter call is
 * blocked in a modal dialog, WhenShown polls the open forms on a Windows Forms timer and operates
 * the dialog, so each handler must be queued before the call that opens its dialog. Exceptions
 * raised inside handlers are kept in driveError and asserted after the call returns.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using eDeklaracje.Common;
using eDeklaracje.DataAccess.LinqImplementation;
using eDeklaracje.Entities;
using eDeklaracje.Model;
using eDeklaracje.Presentation;
using ePuap.Gateway;
using ePuap.Model;
using ePuap.Presentation.Module;
using ePuap.Presentation.Module.DocumentDefaultsPres;
using ePuap.Presentation.Module.EPuapMailboxPres;
using ePuap.Presentation.Module.ImportPres;
using ePuap.Presentation.Module.RenamePres;
using ePuap.Presentation.Module.TaxDeclarationFormPres;
using ePuap.Presentation.Module.TaxDeclarationPreviewPres;
using Stubs.EPuapServer;
using Xunit;
using Cfg = eDeklaracje.Configurator;
using ErrorPres = ePuap.Presentation.Module.ErrorPres;

namespace eDeklaracje.Tests
{
    /// <summary>
    /// The ePUAP module's presenter wired as the program wires it, with its real dialogs driven by a
    /// timer; only the file dialog, the module view's message boxes and the error dialog are
    /// recorded instead of shown.
    /// </summary>
    [Collection("Configuration")]
    public class EPuapModuleTests : IClassFixture<DatabaseFixture>, IDisposable
    {
        /// <summary>
        /// Mailbox address served by the local server in the send test; it is added to the address
        /// book there if not already present.
        /// </summary>
        private const string Mailbox = "/urzad-testowy/skrytka";
        /// <summary>
        /// A unique folder per test instance keeps the imported XML files of different tests apart;
        /// Dispose deletes it again.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "edekl-epuap-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The GUID makes the taxpayer unique, so folder queries by this taxpayer in the shared
        /// database see only this test's documents.
        /// </summary>
        private readonly TaxPayer taxPayer = new TaxPayer { Name = "ePUAP " + Guid.NewGuid().ToString("N") };
        private readonly EPuapDocumentRepository repository = new EPuapDocumentRepository();
        private readonly TestController application = new TestController();
        private readonly RecordingView view = new RecordingView();
        private readonly MainPresenterEPuap presenter;
        private readonly EPuapDocumentController controller;
        /// <summary>
        /// Set when a WhenShown action throws; the action runs in a timer tick inside a modal loop,
        /// where an exception would not reach the test, so tests assert this is null.
        /// </summary>
        private Exception driveError;

        public EPuapModuleTests(DatabaseFixture db)
        {
            db.Use();
            Directory.CreateDirectory(folder);
            new TaxPayerRepository().Add(taxPayer);
            // The taxpayer is put on the program's static property, which Dispose resets to null
            // so it does not leak into later tests of the same collection.
            ApplicationController.TaxPayer = taxPayer;
            var cfg = Cfg.Configurator.GetCurrentConfiguration();
            // Both gateways take their addresses from the current configuration; the send test
            // builds its own controller whose gateways point at a local server instead.
            controller = new EPuapDocumentController(repository, new EPuapDocumentConstructor(), new EPuapDocumentGateway(new LicenseManager(),
                new EPuapGateway(cfg.EPuapServiceAddress), new EPuapGateway(cfg.EPuapTestServiceAddress), new ExceptionLogger()), new ExceptionLogger());
            presenter = new MainPresenterEPuap(application, controller, view, new ProgramUsageLog(), new LicenseManager(), ApplicationController.TaxDeclarationFormTypeCatalog);
            presenter.InitializeModule();
        }

        public void Dispose()
        {
            ApplicationController.TaxPayer = null;
            // An IOException while deleting the folder is ignored, so cleanup never fails a test.
            try { Directory.Delete(folder, true); } catch (IOException) { }
        }

        /// <summary>
        /// The program's controller, but the import reads a given file and errors are recorded.
        /// </summary>
        private class TestController : IApplicationController
        {
            /// <summary>
            /// Every presenter other than the two replaced below comes from the program's own
            /// controller.
            /// </summary>
            private readonly ApplicationController program = new ApplicationController();
            /// <summary>
            /// Path the replaced open-file view imports; Import sets it before each ImportData
            /// call.
            /// </summary>
            public string ImportPath;
            /// <summary>
            /// Texts of errors the module would have shown; the tests assert this list stays empty.
            /// </summary>
            public readonly List<string> Errors = new List<string>();

            public T GetPresenter<T>() where T : class
            {
                // A real OpenFilePresenter, but with a view that skips the file dialog and imports
                // ImportPath at once.
                if (typeof(T) == typeof(IOpenFilePresenter))
                    return (T)(object)new OpenFilePresenter(new FileView { Path = ImportPath }, ApplicationController.TaxDeclarationFormTypeCatalog);
                // A new recorder for each request, all of them appending to the one Errors list.
                if (typeof(T) == typeof(ErrorPres.IErrorPresenter))
                    return (T)(object)new ErrorRecorder(Errors);
                return program.GetPresenter<T>();
            }

            public void SetLastUsedModule(string module)
            {
                program.SetLastUsedModule(module);
            }

            public TaxPayer CurrentTaxPayer
            {
                get { return program.CurrentTaxPayer; }
            }
        }

        private class FileView : IOpenFileView
        {
            private IOpenFilePresenter presenter;
            public string Path { get; set; }
            public void AttachPresenter(IOpenFilePresenter presenter) { this.presenter = presenter; }
            /// <summary>
            /// ShowDialog shows nothing and asks the presenter to import the file named by Path
            /// straight away.
            /// </summary>
            public void ShowDialog() { presenter.ImportTaxDeclarationData(); }
            /// <summary>
            /// Any message the import would show becomes an exception, so a failing import surfaces
            /// in the test instead of waiting on a dialog.
            /// </summary>
            public void ShowMessage(string message, string title) { throw new InvalidOperationException(message); }
        }

        private class ErrorRecorder : ErrorPres.IErrorPresenter
        {
            private readonly List<string> errors;
            public ErrorRecorder(List<string> errors) { this.errors = errors; }
            public string Caption { get; set; }
            public string Message { get; set; }
            public Exception Error { get; set; }
            /// <summary>
            /// The exception's text is appended to the message so that a failing assertion on
            /// Errors shows the cause; the caption is not kept.
            /// </summary>
            public void SetError(string message, string caption, Exception error) { Message = message + " " + error; }
            /// <summary>
            /// A message is recorded only when ShowView is called, not when SetError alone is.
            /// </summary>
            public void ShowView() { errors.Add(Message); }
        }

        /// <summary>
        /// The module view, with its questions answered Yes and its messages recorded.
        /// </summary>
        private class RecordingView : MainViewEPuap, IMainViewEPuap
        {
            public readonly List<string> Messages = new List<string>();

            /// <summary>
            /// Because the class lists IMainViewEPuap again, calls made through that interface
            /// reach this method rather than the hidden base one; every question is answered Yes.
            /// </summary>
            public new DialogResult ShowMessage(string message, string title, MessageType type)
            {
                Messages.Add(message);
                return DialogResult.Yes;
            }
        }

        /// <summary>
        /// Runs the action on the next shown form of the type (found by the type's name for Mono's
        /// internal message box) other than the given one; what the action throws is kept for the test.
        /// </summary>
        private void WhenShown<T>(Action<T> action, string typeName = null, Form other = null) where T : Form
        {
            // A Windows Forms timer ticks on the UI message loop, which keeps running inside a
            // modal ShowDialog, so the handler runs while the test's own call is still blocked; it
            // polls every 50 ms.
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                // Only visible forms count; other excludes a message box that is still open while
                // a second one is awaited on top of it, and typeName narrows a plain Form to a
                // class name.
                T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && f != other && (typeName == null || f.GetType().Name == typeName));
                if (form == null)
                    return;
                // The timer is disposed before the action so it fires only once, even when the
                // action opens a nested modal dialog during which the timer would keep ticking.
                timer.Dispose();
                // Exceptions are caught here because a throw from a timer tick would go to the
                // message loop, not to the test.
                try { action(form); }
                catch (Exception ex) { driveError = ex; }
            };
            timer.Start();
        }

        private static void Click(Control parent, string text)
        {
            // Single throws unless exactly one button in the container has this text.
            parent.Controls.OfType<Button>().Single(b => b.Text == text).PerformClick();
        }

        private EPuapDocument Import(string name, string xml)
        {
            // The lookup below finds the document by a CustomName equal to name, so the import is
            // expected to name the document after its file.
            application.ImportPath = Path.Combine(folder, name + ".xml");
            File.WriteAllText(application.ImportPath, xml);
            presenter.ImportData();
            // The folder listing gives summaries; each match is reloaded by Id to get the full
            // document with its XML. Single fails if the name is not unique among this taxpayer's
            // imported documents.
            return repository.GetEPuapDocumentsFromFolder(Folder.Imported, taxPayer).Where(d => d.CustomName == name)
                .Select(d => repository.GetEPuapDocumentById(d.Id)).Single();
        }

        private static string Letter(string title)
        {
            // The title is concatenated into the XML unescaped, so callers pass plain text only.
            return "<Deklaracja Typ=\"PISMO_OGOLNE\" Wersja=\"1\"><NadawcaNazwa>Gmina</NadawcaNazwa><NadawcaAdres>Testowo</NadawcaAdres>" +
                "<Adresat>Urząd</Adresat><Tytul>" + title + "</Tytul><Tresc>Proszę o informację.</Tresc></Deklaracja>";
        }

        /// <summary>
        /// Sets the selection through the view interface, which is where the presenter's
        /// selection-based commands such as MoveToBin and Rename find the documents to act on.
        /// </summary>
        private void Select(params int[] ids)
        {
            ((IMainViewEPuap)view).SelectedDocumentSummaryIds = ids.ToList();
        }

        private Folder FolderOf(int id)
        {
            return repository.GetEPuapDocumentById(id).Folder;
        }

        [Fact]
        public void XmlDocumentIsImportedIntoImportedAndListed()
        {
            EPuapDocument document = Import("pismo", Letter("Wniosek"));

            Assert.Equal("PISMO_OGOLNE", document.DocumentType);
            Assert.Equal("Wniosek", document.DocumentFile_AsXML.SelectSingleNode("//Tytul").InnerText);
            // Only the start of the summary message is compared, as it goes on after the count.
            Assert.Contains(view.Messages, m => m.StartsWith("Import zakończony. Zaimportowano 1 dokumentów"));
            // The presenter's dataset holds the listed rows, with the folder stored as its name.
            Assert.Contains(presenter.DataSet.EPuapDocument.Cast<EPuapDocumentDataSet.EPuapDocumentRow>(), r => r.Id == document.Id && r.Folder == "Imported");
            Assert.Empty(application.Errors);
        }

        [Fact]
        public void NewDocumentFromTheFormCarriesTheTaxPayersDefaults()
        {
            // The defaults for PISMO_OGOLNE are saved first so that the document created from the
            // form manager picks up the sender name.
            var defaults = application.GetPresenter<IDocumentDefaultsPresenter>();
            defaults.DocumentFormType = ApplicationController.TaxDeclarationFormTypeCatalog.GetFormType("PISMO_OGOLNE");
            defaults.DocumentDefaultFields.Single(f => f.FieldName == "NadawcaNazwa").Value = "Gmina Domyślna";
            Assert.True(defaults.Save());

            // Fill opens the new document in the viewer; the stand-in shows it (nothing can be
            // filled in there) and Zapisz stores the document with the name given.
            string shown = null;
            var messages = new List<string>();
            // Handlers nest in the order the dialogs appear: the form manager, then the preview
            // opened by its accept button, then the question and confirmation boxes opened by
            // Zapisz. Each inner WhenShown is queued before the click that opens its dialog.
            WhenShown<FormManagementView>(forms =>
            {
                WhenShown<TaxDeclarationPreviewView>(preview =>
                {
                    // The viewer control's first child carries the text of the document shown,
                    // which is searched below for the default sender name.
                    shown = preview.Controls.OfType<AxAcroPDFLib.AxAcroPDF>().Single().Controls[0].Text;
                    ((ITaxDeclarationPreviewView)preview).TaxDeclarationName = "Pismo z formularza";
                    // the letter lacks required fields: asked whether to save anyway (Yes), then told it is saved
                    WhenShown<Form>(question =>
                    {
                        messages.Add(question.Text);
                        // The confirmation box is awaited with the question excluded, because the
                        // question is still visible when the timer first ticks.
                        WhenShown<Form>(box => { messages.Add(box.Text); box.DialogResult = DialogResult.OK; }, "MessageBoxForm", question);
                        // Setting DialogResult closes the question, after which saving continues
                        // and shows the confirmation handled above.
                        question.DialogResult = DialogResult.Yes;
                    }, "MessageBoxForm");
                    Click(preview.Controls.OfType<FlowLayoutPanel>().Single(), "Zapisz");
                    // Closing the preview ends its modal loop and returns control to the form
                    // manager's handler.
                    preview.Close();
                });
                ((Button)forms.AcceptButton).PerformClick();
                // Closing the form manager lets ShowDocumentFormManager return to the test.
                forms.Close();
            });
            presenter.ShowDocumentFormManager();

            Assert.Null(driveError);
            Assert.Empty(application.Errors);
            Assert.Contains("NadawcaNazwa  Nazwa lub imię i nazwisko nadawcy: Gmina Domyślna", shown);
            // Both message boxes carry the same caption.
            Assert.Equal(new[] { "Zapis dokumentu", "Zapis dokumentu" }, messages);
            // Single: the new document must be the only row listed.
            EPuapDocumentDataSet.EPuapDocumentRow listed = presenter.DataSet.EPuapDocument.Cast<EPuapDocumentDataSet.EPuapDocumentRow>().Single();
            Assert.Equal("Pismo z formularza", listed.CustomName);
            Assert.Equal("Gmina Domyślna", repository.GetEPuapDocumentById(listed.Id).DocumentFile_AsXML.SelectSingleNode("//NadawcaNazwa").InnerText);
        }

        [Fact]
        public void DocumentsMoveBetweenFoldersAndComeBackFromTheBin()
        {
            int a = Import("a", Letter("A")).Id, b = Import("b", Letter("B")).Id;

            Select(a, b);
            // Both selected documents go to the bin in one call.
            presenter.MoveToBin();
            Assert.Equal(Folder.Bin, FolderOf(a));
            presenter.ChangeCurrentFolder(Folder.Bin);
            Select(a);
            presenter.RestoreFromBin();
            Assert.Equal(Folder.Imported, FolderOf(a));
            Select(b);
            // Deleting from the bin removes b for good; a was already restored, so the bin ends up
            // empty.
            presenter.Delete();
            Assert.Empty(repository.GetEPuapDocumentsFromFolder(Folder.Bin, taxPayer));

            EPuapDocument sent = repository.GetEPuapDocumentById(a);
            // No sending takes place; the document is put into Sent through the repository so that
            // the Sent folder's commands can be used on it.
            sent.Folder = Folder.Sent;
            repository.UpdateEPuapDocument(sent);
            presenter.ChangeCurrentFolder(Folder.Sent);
            Select(a);
            presenter.CopyToImported();
            // The copy is named after the source with " - kopia" appended, while the original
            // stays in Sent until it is archived below.
            Assert.Single(repository.GetEPuapDocumentsFromFolder(Folder.Imported, taxPayer), d => d.CustomName == "a - kopia");
            Select(a);
            presenter.MoveToArchive();
            Assert.Equal(Folder.Archive, FolderOf(a));

            EPuapDocument error = repository.GetEPuapDocumentById(a);
            // Put into Error directly, as with Sent above, to test MoveToImported from that
            // folder.
            error.Folder = Folder.Error;
            repository.UpdateEPuapDocument(error);
            presenter.ChangeCurrentFolder(Folder.Error);
            Select(a);
            presenter.MoveToImported();
            Assert.Equal(Folder.Imported, FolderOf(a));
            Assert.Empty(application.Errors);
        }

        [Fact]
        public void SentFolderOffersTheDeliveryNoteInsteadOfTheArchive()
        {
            // Only the factory's button states for the Sent folder are checked; no presenter or
            // database is involved.
            var sent = ePuap.Presentation.Module.MainViewButtonsControllerFactory.GetMainViewButtonsController(Folder.Sent, true);

            Assert.True(sent.DeliveryNoteBtnVisible && sent.DeliveryNoteBtnEnabled);
            Assert.False(sent.MoveToArchiveBtnVisible);
        }

        [Fact]
        public void RenameDialogChangesTheStoredName()
        {
            int id = Import("stara", Letter("X")).Id;
            Select(id);
            // Queued before Rename, which blocks in the dialog until the accept button closes it.
            WhenShown<RenameView>(dialog =>
            {
                ((IRenameView)dialog).EPuapDocumentName = "Nowa nazwa";
                ((Button)dialog.AcceptButton).PerformClick();
            });
            presenter.Rename();

            Assert.Null(driveError);
            Assert.Equal("Nowa nazwa", repository.GetEPuapDocumentById(id).CustomName);
        }

        [Fact]
        public void MailboxesAreAddedEditedAndDeletedInTheAddressBook()
        {
            var mailboxes = new EPuapMailboxRepository();
            // A random address keeps this mailbox from clashing with entries left in the shared
            // database.
            string address = "/gmina-" + Guid.NewGuid().ToString("N").Substring(0, 8) + "/skrytka";
            string added = null, edited = null;
            // Queues a handler for the next add/edit dialog and is called before each click that
            // opens one; both calls enter the same address, so the edit changes only the name.
            Action<string> fill = name => WhenShown<EPuapMailboxAddEditView>(dialog =>
            {
                ((IEPuapMailboxAddEditView)dialog).MailboxAddress = address;
                ((IEPuapMailboxAddEditView)dialog).MailboxName = name;
                ((Button)dialog.AcceptButton).PerformClick();
            });
            WhenShown<EPuapMailboxView>(book =>
            {
                Control buttons = book.Controls.OfType<FlowLayoutPanel>().Single();
                fill("Gmina");
                Click(buttons, "Dodaj...");
                // Read straight after the click returns, that is after the add dialog has closed
                // and saved.
                added = mailboxes.GetEPuapMailboxByAddress(address).MailboxName;
                fill("Gmina - sekretariat");
                Click(buttons, "Zmień...");
                edited = mailboxes.GetEPuapMailboxByAddress(address).MailboxName;
                // Deleting asks for confirmation, which is answered Yes.
                WhenShown<Form>(box => box.DialogResult = DialogResult.Yes, "MessageBoxForm");
                Click(buttons, "Usuń");
                book.Close();
            });
            presenter.ShowAddressBookEPuap();

            Assert.Null(driveError);
            Assert.Empty(application.Errors);
            Assert.Equal("Gmina", added);
            Assert.Equal("Gmina - sekretariat", edited);
            Assert.Null(mailboxes.GetEPuapMailboxByAddress(address));
        }

        [Fact]
        public void SendDialogRefusesAnEmptySenderIdThenSendsToTheMailbox()
        {
            // Port 0 makes the system choose a free loopback port; the listener is stopped at once
            // so that the mailbox server can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            string prefix = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/epuap/";
            listener.Stop();
            var server = new EPuapMailboxServer(prefix, Mailbox);
            server.Start();
            try
            {
                // A second presenter whose gateways both point at the local server; it shares the
                // view and application controller with the fixture's presenter.
                var module = new MainPresenterEPuap(application, new EPuapDocumentController(repository, new EPuapDocumentConstructor(),
                    new EPuapDocumentGateway(new LicenseManager(), new EPuapGateway(prefix), new EPuapGateway(prefix), new ExceptionLogger()), new ExceptionLogger()),
                    view, new ProgramUsageLog(), new LicenseManager(), ApplicationController.TaxDeclarationFormTypeCatalog);
                int id = Import("do wysłania", Letter("Wniosek")).Id;
                // The mailbox may remain from an earlier run in the shared database, so it is only
                // added when missing.
                if (new EPuapMailboxRepository().GetEPuapMailboxByAddress(Mailbox) == null)
                    new EPuapMailboxRepository().AddEPuapMailbox(new EPuapMailbox { MailboxAddress = Mailbox, MailboxName = "Urząd" });
                Select(id);

                string refusal = null;
                // First the accept button is pressed with an empty SenderID, which shows a refusal
                // box. Its handler fills in the sender and response address and queues a second
                // accept on the same SendView, which stays open after the refusal.
                WhenShown<SendView>(dialog =>
                {
                    ISendView send = dialog;
                    send.Certificate = EPuapMailboxServer.IssueTestCertificate("CN=Gmina testowa", false);
                    send.SenderID = "";
                    send.DestinationAddress = Mailbox;
                    WhenShown<Form>(box =>
                    {
                        refusal = box.Text;
                        box.DialogResult = DialogResult.OK;
                        send.SenderID = "gmina-testowa";
                        send.ResponseAddress = "/gmina-testowa/skrytka";
                        // No form is excluded here, so the still-visible SendView is found again.
                        WhenShown<SendView>(again => ((Button)again.AcceptButton).PerformClick());
                    }, "MessageBoxForm");
                    ((Button)dialog.AcceptButton).PerformClick();
                });
                module.Send();

                Assert.Null(driveError);
                Assert.Equal("Brak wymaganych danych", refusal);
                Assert.Empty(application.Errors);
                EPuapDocument sent = repository.GetEPuapDocumentById(id);
                Assert.Equal(Folder.Sent, sent.Folder);
                Assert.Equal("gmina-testowa", sent.SenderId);
                Assert.Equal(1, sent.StatusNumber);
                // The summary message separates its lines with \n.
                Assert.Contains(view.Messages, m => m.StartsWith("Wysyłanie zakończone.\nWysłano 1 dokumentów"));
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void TheViewersFormDataIsReadFromItsProcessMemory()
        {
            const string packet = "<xfa:datasets><xfa:data xfa:dataNode=\"dataGroup\"><Deklaracja Typ=\"PISMO_OGOLNE\"><Tytul>Z pamięci</Tytul></Deklaracja>\n</xfa:data></xfa:datasets>";
            // The UTF-8 bytes carry '!' in place of the colons, so the UTF-8 text with colons
            // appears in this process only in the unmanaged block written below.
            byte[] utf8 = Encoding.UTF8.GetBytes(packet.Replace("<xfa:", "<xfa!").Replace("</xfa:", "</xfa!"));
            IntPtr memory = Marshal.AllocHGlobal(utf8.Length);
            try
            {
                // written here byte by byte, so that the packet is nowhere else in this process
                for (int i = 0; i < utf8.Length; i++)
                    Marshal.WriteByte(memory, i, utf8[i] == '!' ? (byte)':' : utf8[i]);
                // Scans the memory of the process with this id, here the test process itself, and
                // returns the XFA data with Deklaracja as its document element.
                System.Xml.XmlDocument data = new XmlXFADataExtractor().FindXmlData(Process.GetCurrentProcess().Id);
                Assert.Equal("Z pamięci", data.SelectSingleNode("/Deklaracja/Tytul").InnerText);
            }
            finally
            {
                // The block is zeroed before it is freed so that the packet cannot be found in
                // freed memory by a later scan.
                for (int i = 0; i < utf8.Length; i++)
                    Marshal.WriteByte(memory, i, 0);
                Marshal.FreeHGlobal(memory);
            }
            // For an id that names no process, the extractor returns null.
            Assert.Null(new XmlXFADataExtractor().FindXmlData(-1));
        }
    }
}
