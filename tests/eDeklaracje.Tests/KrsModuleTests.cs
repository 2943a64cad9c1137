/*
 * Drives the KRS module's presenter end to end against the shared test database. The test class
 * stands in for the application controller, the error presenter and the certificate presenter, so
 * every presenter the module asks for is this instance. A recording view subclass supplies the
 * files to import and the selected signature, and answers Yes to every message while logging its
 * text. The single test imports files and signs one statement twice with two test certificates. It
 * then removes both signatures, moves the statement to the bin, restores it, bins it again and
 * deletes it, checking stored rows and folder counts after each step; errors reported through
 * SetError must stay empty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using eDeklaracje.Common;
using eDeklaracje.DataAccess.LinqImplementation;
using eDeklaracje.Entities;
using eDeklaracje.Presentation;
using eDeklaracje.Presentation.CertyficatePres;
using eDeklaracje.Presentation.ErrorPres;
using Stubs.EPuapServer;
using Xunit;

namespace eDeklaracje.Tests
{
    /// <summary>
    /// The KRS module: its presenter with its real view, whose file choice, messages and chosen
    /// signature the test gives.
    /// </summary>
    [Collection("Configuration")]
    public class KrsModuleTests : IClassFixture<DatabaseFixture>, IApplicationController, IErrorPresenter, ICertyficatePrsenter, IDisposable
    {
        /// <summary>
        /// Two test certificates issued by the stub mailbox server and shared by all instances;
        /// Sign decides which one the Certificate property hands to the presenter.
        /// </summary>
        private static readonly X509Certificate2 first = EPuapMailboxServer.IssueTestCertificate("CN=Jan Kowalski", false),
            second = EPuapMailboxServer.IssueTestCertificate("CN=Anna Nowak", false);
        /// <summary>
        /// A fresh temp folder per test instance, made unique with a GUID so repeated runs don't
        /// collide; the files to import are written here and Dispose removes it.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "edekl-krs-" + Guid.NewGuid().ToString("N"));
        private readonly FinancialStatementRepository repository = new FinancialStatementRepository();
        /// <summary>
        /// Filled by SetError with each message and its exception's text; the test asserts it is
        /// still empty after signing and again after deleting.
        /// </summary>
        private readonly List<string> errors = new List<string>();
        /// <summary>
        /// The certificate returned by Certificate; Sign sets it just before each signing call.
        /// </summary>
        private X509Certificate2 signer;

        public KrsModuleTests(DatabaseFixture db)
        {
            // Called first, before TaxPayerRepository below writes the new taxpayer.
            db.Use();
            Directory.CreateDirectory(folder);
            // A GUID in the name keeps this taxpayer apart from others in the shared fixture
            // database, so the per-folder counts see only this test's statements.
            CurrentTaxPayer = new TaxPayer { Name = "KRS " + Guid.NewGuid().ToString("N") };
            new TaxPayerRepository().Add(CurrentTaxPayer);
        }

        public void Dispose()
        {
            // A failure to delete the folder is swallowed so it cannot fail the test run.
            try { Directory.Delete(folder, true); } catch (IOException) { }
        }

        /// <summary>
        /// Redeclaring IMainViewKRS maps the interface to these new members rather than the base
        /// form's, so a presenter calling through the interface gets the test's files, selection
        /// and answers instead of real dialogs.
        /// </summary>
        private class RecordingView : MainViewKRS, IMainViewKRS
        {
            public readonly List<string> Messages = new List<string>();
            public string[] Files;
            /// <summary>
            /// Hides the base property; the test sets it to pick which signature RemoveSignature
            /// acts on.
            /// </summary>
            public new int? SelectedSignatureId { get; set; }
            public new string[] ChooseFilesToImport() { return Files; }
            /// <summary>
            /// Records the text and answers Yes, so any confirmation the presenter asks for goes
            /// ahead.
            /// </summary>
            public new DialogResult ShowMessage(string message, string title, MessageType type) { Messages.Add(message); return DialogResult.Yes; }
        }

        public TaxPayer CurrentTaxPayer { get; private set; }
        /// <summary>
        /// Every presenter request returns this object, cast through object; a type this class does
        /// not implement would throw InvalidCastException.
        /// </summary>
        public T GetPresenter<T>() where T : class { return (T)(object)this; }
        public void SetLastUsedModule(string module) { }
        public string Caption { get; set; }
        public string Message { get; set; }
        public Exception Error { get; set; }
        /// <summary>
        /// Stores the message together with the exception's text; a null error would make this line
        /// throw.
        /// </summary>
        public void SetError(string message, string caption, Exception error) { errors.Add(message + " " + error.Message); }
        void IErrorPresenter.ShowView() { }
        /// <summary>
        /// The certificate choice always yields the last certificate given to Sign. PINCode is
        /// null, and ShowView and ValidateCertificate always report success, so no dialog appears.
        /// </summary>
        public X509Certificate2 Certificate { get { return signer; } }
        public string PINCode { get { return null; } }
        public bool ShowView() { return true; }
        public void SearchForCertificate() { }
        public void SetCertificateAsDefault() { }
        public void ShowHelp() { }
        public bool ValidateCertificate() { return true; }

        private string File(string name, string text)
        {
            string path = Path.Combine(folder, name);
            System.IO.File.WriteAllText(path, text);
            return path;
        }

        /// <summary>
        /// Returns zero when the folder has no entry in the repository's dictionary, since a folder
        /// without statements may be left out of it.
        /// </summary>
        private int Count(Folder folder)
        {
            int count;
            return repository.GetFinancialStatementCountInFolders(CurrentTaxPayer).TryGetValue(folder, out count) ? count : 0;
        }

        /// <summary>
        /// The certificate is set before calling Sign because the presenter reads it from this
        /// object's Certificate during the call.
        /// </summary>
        private void Sign(MainPresenterKRS presenter, X509Certificate2 certificate)
        {
            signer = certificate;
            presenter.Sign();
        }

        [Fact]
        public void StatementsAreImportedSignedByTwoUnsignedMovedAndDeleted()
        {
            var view = new RecordingView();
            var presenter = new MainPresenterKRS(this, repository, view);
            presenter.InitializeModule();
            // Two well-formed XML files and one plain-text file; the import must accept the first
            // two and name the third as rejected.
            view.Files = new[]
            {
                File("sf2024.xml", "<JednostkaInna xmlns=\"urn:test\"><Naglowek><NIP>5261040828</NIP></Naglowek><Bilans>150000.00</Bilans></JednostkaInna>"),
                File("sf2023.xml", "<JednostkaMala xmlns=\"urn:test\"><Bilans>90000.00</Bilans></JednostkaMala>"),
                File("notatka.xml", "To nie jest XML.")
            };
            presenter.ImportData();
            // The whole import shows exactly one message: the summary with a count of 2, which
            // also names the file that failed.
            Assert.StartsWith(string.Format(MainViewKRSMessages.IMPORT_SUMMARY, 2), view.Messages.Single());
            Assert.Contains("notatka.xml", view.Messages.Single());
            List<FinancialStatementSummary> imported = repository.GetFinancialStatementsFromFolder(Folder.Imported, CurrentTaxPayer);
            FinancialStatementSummary statement = imported.Single(s => s.CustomName == "sf2024.xml");
            // The stored form code equals the root element's name, the NIP equals the header's
            // value, and the file name becomes CustomName.
            Assert.Equal(new[] { "JednostkaInna", "5261040828" }, new[] { statement.FormCode, statement.NIP });
            Assert.Equal(2, Count(Folder.Imported));

            // The view's selection by id is how the presenter learns which statement to sign.
            view.SelectedFinancialStatementIds = new List<int> { statement.Id };
            Sign(presenter, first);
            // The second signature is added from the Signed folder, where the statement now is, so
            // both signatures attach to the same statement.
            presenter.ChangeCurrentFolder(Folder.Signed);
            Sign(presenter, second);
            Assert.Empty(errors);
            List<FinancialStatementSignature> signatures = repository.GetFinancialStatementSignatures(statement.Id).OrderBy(s => s.Id).ToList();
            Assert.Equal(new[] { "Jan Kowalski", "Anna Nowak" }, signatures.Select(s => s.SignerFullName));
            FinancialStatement signed = repository.GetFinancialStatementById(statement.Id);
            Assert.Equal(Folder.Signed, signed.Folder);
            // Two signings leave two child nodes under the signed document's root. The statement
            // moves to Signed, while the other file stays in Imported.
            Assert.Equal(2, signed.SignedXmlFile.DocumentElement.ChildNodes.Count);
            Assert.Equal(new[] { 1, 1 }, new[] { Count(Folder.Imported), Count(Folder.Signed) });

            // Removing the later signature first leaves the statement signed by the first signer.
            // Removing the remaining one returns it to Imported with no signed XML and no
            // signature rows.
            view.SelectedSignatureId = signatures[1].Id;
            presenter.RemoveSignature();
            Assert.Equal("Jan Kowalski", repository.GetFinancialStatementById(statement.Id).SignerFullName);
            view.SelectedSignatureId = signatures[0].Id;
            presenter.RemoveSignature();
            FinancialStatement unsigned = repository.GetFinancialStatementById(statement.Id);
            Assert.Equal(Folder.Imported, unsigned.Folder);
            Assert.Null(unsigned.SignedXmlFile);
            Assert.Empty(repository.GetFinancialStatementSignatures(statement.Id));

            presenter.ChangeCurrentFolder(Folder.Imported);
            view.SelectedFinancialStatementIds = new List<int> { statement.Id };
            // Moving to the bin and restoring brings Imported back to 2. The second move followed
            // by Delete then removes the statement for good, leaving the bin empty.
            presenter.MoveToBin();
            Assert.Equal(new[] { 1, 1 }, new[] { Count(Folder.Imported), Count(Folder.Bin) });
            presenter.ChangeCurrentFolder(Folder.Bin);
            presenter.RestoreFromBin();
            Assert.Equal(2, Count(Folder.Imported));
            // The selection is set again before the second move, as each action acts on the view's
            // current selection.
            view.SelectedFinancialStatementIds = new List<int> { statement.Id };
            presenter.MoveToBin();
            presenter.Delete();
            Assert.Empty(errors);
            Assert.Equal(new[] { 1, 0 }, new[] { Count(Folder.Imported), Count(Folder.Bin) });
        }
    }
}
