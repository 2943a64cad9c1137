/*
 * Exercises the declarations module end to end against the shared test database: each test makes
 * its own taxpayer and temporary folder, builds the module presenter over a view that records its
 * messages, and checks what lands in the repository. Dialog-based tests cannot call modal windows
 * directly, so Drive starts a timer before the blocking ShowView call. The timer then runs steps
 * inside that dialog's message loop, one per found window or message box. Any failure inside a
 * step is kept in driveError and checked after the dialog returns. ApplicationController's static
 * taxpayer and signer are set per test and cleared in Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using eDeklaracje.Common;
using eDeklaracje.DataAccess.LinqImplementation;
using eDeklaracje.Entities;
using eDeklaracje.Model;
using eDeklaracje.Presentation;
using eDeklaracje.Presentation.ErrorPres;
using eDeklaracje.Presentation.Import;
using eDeklaracje.Presentation.ImportPres;
using eDeklaracje.Presentation.RenamePres;
using eDeklaracje.Presentation.TaxDeclarationDefaultsPres;
using eDeklaracje.Presentation.TaxDeclarationFormPres;
using eDeklaracje.Presentation.TaxDeclarationPreviewPres;
using Xunit;
using Cfg = eDeklaracje.Configurator;

namespace eDeklaracje.Tests
{
    /// <summary>
    /// The declarations module: its presenter with its real view (messages recorded and answered
    /// Yes), and the dialogs it opens, real and driven by a timer.
    /// </summary>
    [Collection("Configuration")]
    public class DeclarationsTests : IClassFixture<DatabaseFixture>, IDisposable
    {
        /// <summary>
        /// A fresh directory name per test instance, since xUnit builds a new instance for every
        /// test, so import files never collide across tests.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "edekl-decl-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The Guid makes the taxpayer unique, so folder queries and Stored lookups see only this
        /// test's declarations.
        /// </summary>
        private readonly TaxPayer taxPayer = new TaxPayer { Name = "Deklaracje " + Guid.NewGuid().ToString("N") };
        private readonly ITaxDeclarationFormTypeCatalog catalog = ApplicationController.TaxDeclarationFormTypeCatalog;
        private readonly TaxDeclarationController controller = new TaxDeclarationController(new TaxDeclarationRepository(), new TaxDeclarationConstructor());
        /// <summary>
        /// Message boxes already given a result; a box can stay visible for a tick after its result
        /// is set and must not be counted as a new one.
        /// </summary>
        private readonly HashSet<Form> answered = new HashSet<Form>();
        /// <summary>
        /// Set by Drive or On when a step throws; checked only after the modal call returns,
        /// because an exception inside the timer would not reach the test.
        /// </summary>
        private Exception driveError;

        public DeclarationsTests(DatabaseFixture db)
        {
            // Must run before any repository is created so they all work on the fixture's
            // database.
            db.Use();
            Directory.CreateDirectory(folder);
            new TaxPayerRepository().Add(taxPayer);
            // Static, program-wide state; Dispose resets it so later tests in the same collection
            // do not inherit this taxpayer.
            ApplicationController.TaxPayer = taxPayer;
            // with a signer the hint about adding one is not shown
            ApplicationController.SigningAuthorizedPerson = new SigningAuthorizedPerson { Name = "Jan", Surname = "Kowalski" };
        }

        public void Dispose()
        {
            ApplicationController.TaxPayer = null;
            ApplicationController.SigningAuthorizedPerson = null;
            // Deletion can fail while a file is still held open; that leftover is ignored rather
            // than failing the test.
            try { Directory.Delete(folder, true); } catch (IOException) { }
        }

        /// <summary>
        /// Re-listing IMainViewDeclarations makes the presenter's interface calls to ShowMessage
        /// reach this hiding method rather than the base form's. Calls through a
        /// MainViewDeclarations reference would still reach the base.
        /// </summary>
        private class RecordingView : MainViewDeclarations, IMainViewDeclarations
        {
            public readonly List<string> Messages = new List<string>();
            /// <summary>
            /// Every confirmation is answered Yes, so each asked operation goes ahead and its
            /// question is kept in order.
            /// </summary>
            public new DialogResult ShowMessage(string message, string title, MessageType type) { Messages.Add(message); return DialogResult.Yes; }
        }

        /// <summary>
        /// Hands out the given presenters; errors are recorded.
        /// </summary>
        private class FakeApplication : IApplicationController, IErrorPresenter
        {
            public readonly Dictionary<Type, Func<object>> Presenters = new Dictionary<Type, Func<object>>();
            public readonly List<string> Errors = new List<string>();

            public FakeApplication(TaxPayer taxPayer)
            {
                CurrentTaxPayer = taxPayer;
                Presenters[typeof(IErrorPresenter)] = () => this;
                // The progress presenter is the real one, taken from a real ApplicationController.
                Presenters[typeof(IProgressReportPresenter)] = () => new ApplicationController().GetPresenter<IProgressReportPresenter>();
            }

            public TaxPayer CurrentTaxPayer { get; private set; }
            /// <summary>
            /// Any presenter type not registered in Presenters throws KeyNotFoundException, so an
            /// unexpected dialog request fails the test.
            /// </summary>
            public T GetPresenter<T>() where T : class { return (T)Presenters[typeof(T)](); }
            public void SetLastUsedModule(string module) { }
            public string Caption { get; set; }
            public string Message { get; set; }
            public Exception Error { get; set; }
            /// <summary>
            /// Message and exception text are joined with one space; the folder test compares
            /// against exactly that form.
            /// </summary>
            public void SetError(string message, string caption, Exception error) { Errors.Add(message + " " + error.Message); }
            public void ShowView() { }
        }

        /// <summary>
        /// The import dialog gives the file named here.
        /// </summary>
        private class FakeOpenFileView : IOpenFileView
        {
            private IOpenFilePresenter presenter;
            public string Path { get; set; }
            public void AttachPresenter(IOpenFilePresenter presenter) { this.presenter = presenter; }
            /// <summary>
            /// No dialog is shown: the import runs at once with the Path set beforehand.
            /// </summary>
            public void ShowDialog() { presenter.ImportTaxDeclarationData(); }
            /// <summary>
            /// Throwing turns any message from the open-file presenter into a test failure.
            /// </summary>
            public void ShowMessage(string message, string title) { throw new InvalidOperationException(message); }
        }

        private MainPresenterDeclarations NewModule(FakeApplication application, out RecordingView view)
        {
            view = new RecordingView();
            // The presenter shares this class's controller and catalog, so what it stores can be
            // read back with Stored.
            var presenter = new MainPresenterDeclarations(application, controller, view, catalog, new LicenseManager());
            // Must be called before the presenter's operations are used.
            presenter.InitializeModule();
            return presenter;
        }

        private TaxDeclaration Create(string name, string type, params string[] fields)
        {
            // Each field is written "name=value" and split on '=', taking only the first two
            // parts. Repeated names make ToDictionary throw.
            return controller.CreateTaxDeclaration(catalog.GetFormType(type).CreateFromDictionary(
                fields.Select(f => f.Split('=')).ToDictionary(f => f[0], f => f[1])), name, taxPayer);
        }

        private static Dictionary<string, string> Fields(TaxDeclaration declaration)
        {
            // Only direct children of the root element are read, name to inner text. A name that
            // occurs twice throws.
            return declaration.XmlTaxDeclaration.DocumentElement.ChildNodes.OfType<XmlElement>().ToDictionary(e => e.Name, e => e.InnerText);
        }

        private TaxDeclaration Stored(Folder folder, string name)
        {
            // Single throws if no declaration, or more than one, in the folder has that name;
            // tests therefore remove earlier copies before importing again.
            return controller.GetTaxDeclarationById(controller.GetTaxDeclarationSummariesFromFolder(folder, taxPayer).Single(d => d.CustomName == name).Id);
        }

        /// <summary>
        /// Runs the steps one after another, each as soon as it finds its window.
        /// </summary>
        private void Drive(params Func<bool>[] steps)
        {
            // Index of the step still waiting; a step that returns false is retried on the next
            // tick.
            int next = 0;
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                try
                {
                    // A step returns true once it has found its window, even though the action may
                    // still be queued.
                    if (steps[next]())
                        next++;
                }
                catch (Exception ex)
                {
                    driveError = ex;
                    // After an error the remaining steps are skipped and the timer is stopped, so
                    // the test is not left driving the wrong windows.
                    next = steps.Length;
                }
                // The timer is disposed after the last step; a dialog left open after that would
                // block the test.
                if (next == steps.Length)
                    timer.Dispose();
            };
            timer.Start();
        }

        /// <summary>
        /// Acts on the visible window of the type once the timer's tick is over (so it may open
        /// dialogs of its own).
        /// </summary>
        private Func<bool> On<T>(Action<T> act) where T : Form
        {
            return () =>
            {
                // Only visible forms count, so a hidden instance of the same type is not acted on.
                T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (form != null)
                    form.BeginInvoke(new MethodInvoker(() =>
                    {
                        try { act(form); }
                        catch (Exception ex) { driveError = ex; }
                    }));
                // Found counts as done right away; the action itself runs later through
                // BeginInvoke.
                return form != null;
            };
        }

        private Func<bool> Answer(DialogResult answer)
        {
            return () =>
            {
                // Message boxes are found by their class name "MessageBoxForm" and must be visible
                // and not yet answered.
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.GetType().Name == "MessageBoxForm" && !answered.Contains(f));
                // Setting DialogResult on a modal box closes it with that result.
                if (box != null && answered.Add(box))
                    box.DialogResult = answer;
                return box != null;
            };
        }

        private static T Find<T>(Control parent, Func<T, bool> which = null) where T : Control
        {
            // Searches depth first: each child is checked, then its descendants, before the next
            // sibling, and the first match wins.
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c as T, Find(c, which) }).FirstOrDefault(c => c != null && (which == null || which(c)));
        }

        [Fact]
        public void NewDeclarationFromAFormHasTheTaxpayersDefaults()
        {
            var application = new ApplicationController();
            // The taxpayer's defaults for VAT-7K are saved through the real defaults presenter
            // before the form is opened.
            ITaxDeclarationDefaultsPresenter defaults = application.GetPresenter<ITaxDeclarationDefaultsPresenter>();
            defaults.TaxDeclarationFormType = catalog.GetFormType("VAT-7K");
            defaults.TaxDeclarationDefaultFields.Single(f => f.FieldName == "P_1").Value = "5261040828";
            defaults.TaxDeclarationDefaultFields.Single(f => f.FieldName == "P_7").Value = "Firma Testowa";
            Assert.True(defaults.Save());

            // The steps must be set up before ShowView, which blocks in the form manager's modal
            // loop until both windows are closed.
            Drive(
                On<FormManagementView>(view =>
                {
                    Find<ListView>(view).Items.Cast<ListViewItem>().Single(i => ((TaxDeclarationForm)i.Tag).Type == "VAT-7K").Selected = true;
                    ((Button)view.AcceptButton).PerformClick();
                }),
                On<TaxDeclarationPreviewView>(view => Find<Button>(view, b => b.Text == "Zapisz").PerformClick()),
                Answer(DialogResult.OK), // the name is missing
                On<TaxDeclarationPreviewView>(view =>
                {
                    ((ITaxDeclarationPreviewView)view).TaxDeclarationName = "VAT-7K z formularza";
                    // With a name set, saving first asks about the form's validation errors and
                    // then reports success, hence the two answers that follow.
                    Find<Button>(view, b => b.Text == "Zapisz").PerformClick();
                }),
                Answer(DialogResult.Yes), // the form's errors: save anyway
                Answer(DialogResult.OK), // saved
                On<TaxDeclarationPreviewView>(view => view.Close()),
                On<FormManagementView>(view => view.Close()));
            // Returns only after the last step closes the form manager.
            application.GetPresenter<IFormManagementPresenter>().ShowView();
            Assert.Null(driveError);

            TaxDeclaration declaration = Stored(Folder.Imported, "VAT-7K z formularza");
            Assert.Equal("VAT-7K", declaration.TaxDeclarationType);
            Assert.Equal("5261040828", Fields(declaration)["P_1"]);
            Assert.Equal("Firma Testowa", Fields(declaration)["P_7"]);
            // The declaration was saved despite the errors, so it is stored as invalid.
            Assert.False(declaration.IsXmlValid);
        }

        [Fact]
        public void ImportedXmlAndTxtFilesFollowTheDefaultValuesRule()
        {
            // These defaults apply to VAT-7; the text file's P_7 has a value and its P_14 is
            // empty, so each import rule gives a different result.
            new TaxDeclarationFormDefaultsRepository().SetDefaultValues(taxPayer.Id, "VAT-7", 2, new[]
            {
                new TaxDeclarationFormField { FieldName = "P_7", Value = "Firma domyślna" },
                new TaxDeclarationFormField { FieldName = "P_14", Value = "600 100 200" },
            });
            string txt = Path.Combine(folder, "deklaracje.txt");
            // The file is written in code page 1250. A blank line separates two records; the
            // second has an unknown type and only adds to the count of unrecognised declarations.
            File.WriteAllText(txt, "# luty\nTYP=VAT-7\nNAZWA=VAT-7 luty\nP_4=2\nP_5=2021\nP_7=Firma z pliku\nP_14=\n\nTYP=NIEZNANY\nP_1=1\n", Encoding.GetEncoding(1250));
            string xml = Path.Combine(folder, "vat7k.xml");
            File.WriteAllText(xml, "<Deklaracja Typ=\"VAT-7K\" Wersja=\"1\"><P_4>1</P_4><P_5>2021</P_5><P_7>Firma z XML</P_7></Deklaracja>");

            var application = new FakeApplication(taxPayer);
            var file = new FakeOpenFileView();
            application.Presenters[typeof(IOpenFilePresenter)] = () => new OpenFilePresenter(new TaxDeclarationDataProvider(catalog),
                FileReaderFactory.GetFileReader(".txt"), file, new TaxDeclarationFormDefaultsRepository());
            RecordingView view;
            MainPresenterDeclarations presenter = NewModule(application, out view);

            // Expected P_7 and P_14 per rule. None keeps the file's values, leaving P_14 absent or
            // null. All puts both defaults over them. MissingOnly fills only the empty P_14.
            var expected = new Dictionary<DefaultValuesImportOptions, string[]>
            {
                { DefaultValuesImportOptions.None, new[] { "Firma z pliku", null } },
                { DefaultValuesImportOptions.All, new[] { "Firma domyślna", "600 100 200" } },
                { DefaultValuesImportOptions.MissingOnly, new[] { "Firma z pliku", "600 100 200" } },
            };
            foreach (var rule in expected)
            {
                // The rule is read from the current configuration during import, so it is changed
                // before each pass.
                Cfg.Configurator.GetCurrentConfiguration().DefaultValuesImportOptions = rule.Key;
                file.Path = txt;
                presenter.ImportData();
                Assert.Contains("Zaimportowano 1 deklaracji", view.Messages.Last());
                Assert.Contains("1 deklaracji zawierało nierozpoznany typ", view.Messages.Last());

                // Only the VAT-7 record is stored; its NAZWA line gives the name.
                TaxDeclaration declaration = Stored(Folder.Imported, "VAT-7 luty");
                Assert.Equal(rule.Value[0], Fields(declaration)["P_7"]);
                Assert.Equal(rule.Value[1], Fields(declaration).ContainsKey("P_14") ? Fields(declaration)["P_14"] : null);
                // Moved to the bin and then deleted, so the next pass finds exactly one
                // declaration with this name.
                controller.MoveToBin(declaration.Id);
                controller.Delete(declaration.Id);
            }

            file.Path = xml;
            presenter.ImportData();
            Assert.Empty(application.Errors);
            // Without a NAZWA entry the XML declaration is named after its file, without the
            // extension.
            Assert.Equal("Firma z XML", Fields(Stored(Folder.Imported, "vat7k"))["P_7"]);
            // After importing, the module selects the newly imported declaration.
            Assert.Equal(new List<int> { Stored(Folder.Imported, "vat7k").Id }, view.SelectedTaxDeclarationSummaryIds);
        }

        [Fact]
        public void DeclarationsMoveBetweenFoldersAndLeaveThroughTheBin()
        {
            TaxDeclaration a = Create("A", "VAT-7K", "P_4=1"), b = Create("B", "VAT-7K", "P_4=2"), c = Create("C", "VAT-7K", "P_4=3");
            var application = new FakeApplication(taxPayer);
            RecordingView view;
            MainPresenterDeclarations presenter = NewModule(application, out view);
            // Reads the folder back from the repository, since the local objects are not updated
            // by the presenter.
            Func<TaxDeclaration, Folder> folderOf = d => controller.GetTaxDeclarationById(d.Id).Folder;
            // The current folder is changed first, then the selection is set; the presenter acts
            // on the selection within the current folder.
            Action<Folder, TaxDeclaration[]> select = (f, declarations) =>
            {
                presenter.ChangeCurrentFolder(f);
                view.SelectedTaxDeclarationSummaryIds = declarations.Select(d => d.Id).ToList();
            };

            select(Folder.Imported, new[] { a });
            presenter.MoveToDrafts();
            Assert.Equal(Folder.Temporary, folderOf(a));
            select(Folder.Temporary, new[] { a });
            // Back from drafts, a is in Imported again, where the next step selects it together
            // with b.
            presenter.MoveFromDrafts();
            select(Folder.Imported, new[] { a, b });
            presenter.MoveToBin();
            Assert.Equal(Folder.Bin, folderOf(b));
            select(Folder.Bin, new[] { a });
            presenter.RestoreFromBin();
            Assert.Equal(Folder.Imported, folderOf(a));
            select(Folder.Bin, new[] { b });
            presenter.Delete();
            Assert.DoesNotContain(controller.GetTaxDeclarationSummariesFromFolder(Folder.Bin, taxPayer), d => d.Id == b.Id);

            select(Folder.Imported, new[] { c });
            presenter.MoveToArchive();
            select(Folder.Archive, new[] { c });
            // Copying leaves the original in Archive and adds "C - kopia" to Imported with the
            // same fields.
            presenter.CopyToImported();
            Assert.Equal(Folder.Archive, folderOf(c));
            Assert.Equal(Fields(c), Fields(Stored(Folder.Imported, "C - kopia")));
            // The selection is still c in Archive, so c goes to the bin.
            presenter.MoveToBin();
            Assert.Empty(application.Errors);

            // a move the folder does not allow is refused
            select(Folder.Imported, new[] { a });
            // The move is still confirmed first; the refusal then arrives through SetError and a
            // stays where it was.
            presenter.MoveToImported();
            Assert.Equal(new[] { MainViewMessages.ERROR_MOVE_TO_IMPORTED + " Do wprowadzonych można przywrócić tylko błędną deklarację." }, application.Errors);
            Assert.Equal(Folder.Imported, folderOf(a));

            presenter.EmptyBinFolder();
            // An empty folder has no entry in the counts at all rather than a zero.
            Assert.False(controller.GetTaxDeclarationCountInFolders(taxPayer).ContainsKey(Folder.Bin));
            // Left in Imported are a and the copy of c; b was deleted and c went with the emptied
            // bin.
            Assert.Equal(new Dictionary<Folder, int> { { Folder.Imported, 2 } }, controller.GetTaxDeclarationCountInFolders(taxPayer));
            // Every confirmation the presenter asked, in order, including the one for the refused
            // move and the literal question for emptying the bin.
            Assert.Equal(new[] { MainViewMessages.MOVE_TO_DRAFTS_CONFIRM_QUESTION, MainViewMessages.MOVE_FROM_DRAFTS_CONFIRM_QUESTION,
                MainViewMessages.MOVE_TO_BIN_CONFIRM_QUESTION, MainViewMessages.RESTORE_FROM_BIN_CONFIRM_QUESTION, MainViewMessages.DELETE_CONFIRM_QUESTION,
                MainViewMessages.MOVE_TO_ARCHIVE_CONFIRM_QUESTION, MainViewMessages.COPY_TO_IMPORTED_CONFIRM_QUESTION, MainViewMessages.MOVE_TO_BIN_CONFIRM_QUESTION,
                MainViewMessages.MOVE_TO_IMPORTED_CONFIRM_QUESTION, "Usunąć wszystkie deklaracje z kosza?" }, view.Messages);
        }

        [Fact]
        public void RenameRefusesAnEmptyName()
        {
            TaxDeclaration declaration = Create("Stara nazwa", "VAT-7K");
            IRenamePresenter rename = new ApplicationController().GetPresenter<IRenamePresenter>();
            rename.TaxDeclaration = declaration;
            Drive(
                On<RenameView>(view =>
                {
                    ((IRenameView)view).TaxDeclarationName = " ";
                    ((Button)view.AcceptButton).PerformClick();
                }),
                Answer(DialogResult.OK),
                On<RenameView>(view =>
                {
                    ((IRenameView)view).TaxDeclarationName = "Nowa nazwa";
                    ((Button)view.AcceptButton).PerformClick();
                }));
            // True once the second, non-empty name has been accepted and saved.
            Assert.True(rename.ShowView());
            Assert.Null(driveError);
            Assert.Equal("Nowa nazwa", controller.GetTaxDeclarationById(declaration.Id).CustomName);
        }

        [Fact]
        public void ErrorsOfABadDeclarationAreShown()
        {
            // Only P_1's value is invalid here, so exactly one error line is expected.
            TaxDeclaration declaration = Create("Zła", "VAT-7K", "P_1=123", "P_4=1", "P_5=2021", "P_6=1471", "P_7=Firma", "P_10=1", "P_11=1");
            Assert.False(declaration.IsXmlValid);
            RecordingView view;
            MainPresenterDeclarations presenter = NewModule(new FakeApplication(taxPayer), out view);

            // The errors are shown as one message: the heading, a newline, then one line per
            // invalid field.
            presenter.ShowErrorsForDeclaration(declaration.Id);
            Assert.Equal(MainViewMessages.DECLARATION_VALIDATION_ERRORS + Environment.NewLine +
                "Pole P_1 (Numer identyfikacyjny podatnika (NIP)) ma niepoprawną wartość: 123", view.Messages.Single());
        }
    }
}
