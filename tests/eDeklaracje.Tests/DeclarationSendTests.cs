/*
 * Runs signing, sending and receipt retrieval of declarations against a `DeclarationGatewayServer`
 * started inside the test process on a loopback port. `DeclarationSendTests` serves as the
 * module's certificate presenter and error presenter itself: `FakeApplication` returns the test
 * for any presenter but the progress one, and every reported error lands in `errors`, which the
 * tests expect to stay empty. `Module` builds `MainPresenterDeclarations` over a `RecordingView`
 * that records messages and answers Yes. It then initialises the module, opens a folder and
 * selects declarations, in that order. The database and gateway are shared by every test in the
 * class, and each test instance adds its own taxpayer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using eDeklaracje.Common;
using eDeklaracje.DataAccess.LinqImplementation;
using eDeklaracje.Entities;
using eDeklaracje.Model;
using eDeklaracje.Presentation;
using eDeklaracje.Presentation.CertyficatePres;
using eDeklaracje.Presentation.ErrorPres;
using Stubs.DeclarationGateway;
using Stubs.EPuapServer;
using Xunit;
using Cfg = eDeklaracje.Configurator;

namespace eDeklaracje.Tests
{
    /// <summary>
    /// The declaration gateway stand-in on a free loopback port, started in the test process.
    /// </summary>
    public sealed class DeclarationGatewayFixture : IDisposable
    {
        public readonly string Address;
        /// <summary>
        /// One certificate is used both to sign declarations and to check the signatures. The
        /// signer name stored on a signed declaration comes from its CN.
        /// </summary>
        public readonly X509Certificate2 Signer = EPuapMailboxServer.IssueTestCertificate("CN=Jan Podatnik", false);
        private readonly DeclarationGatewayServer server;

        public DeclarationGatewayFixture()
        {
            // Binding to port 0 lets the system pick a free port, which is read back and released
            // so the gateway server can listen on it at that address.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Address = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/bramka/";
            listener.Stop();
            server = new DeclarationGatewayServer(Address);
            server.Start();
        }

        public void Dispose()
        {
            server.Stop();
        }
    }

    /// <summary>
    /// Signing, sending and the receipt (UPO) of declarations through the module's presenter (its
    /// real view, messages recorded and answered Yes) and controller, against the gateway stand-in.
    /// </summary>
    [Collection("Configuration")]
    public class DeclarationSendTests : IClassFixture<DatabaseFixture>, IClassFixture<DeclarationGatewayFixture>, ICertyficatePrsenter, IErrorPresenter
    {
        private readonly DeclarationGatewayFixture gateway;
        /// <summary>
        /// A GUID in the name keeps each test's taxpayer distinct in the shared database.
        /// </summary>
        private readonly TaxPayer taxPayer = new TaxPayer { Name = "Wysyłka " + Guid.NewGuid().ToString("N") };
        private readonly TaxDeclarationRepository repository = new TaxDeclarationRepository();
        private readonly TaxDeclarationController controller;
        private readonly List<string> errors = new List<string>();

        public DeclarationSendTests(DatabaseFixture db, DeclarationGatewayFixture gateway)
        {
            db.Use();
            this.gateway = gateway;
            // The gateway address is set after `db.Use()`, so it applies to the configuration that
            // has just been made current.
            Cfg.Configurator.GetCurrentConfiguration().DeclarationGatewayAddress = gateway.Address;
            new TaxPayerRepository().Add(taxPayer);
            controller = new TaxDeclarationController(repository, new TaxDeclarationConstructor());
        }

        private class RecordingView : MainViewDeclarations, IMainViewDeclarations
        {
            public readonly List<string> Messages = new List<string>();
            /// <summary>
            /// `new` only hides the base method. Because the class lists `IMainViewDeclarations`
            /// again, calls made through that interface reach this recording version, while calls
            /// through a `MainViewDeclarations` reference would not.
            /// </summary>
            public new DialogResult ShowMessage(string message, string title, MessageType type) { Messages.Add(message); return DialogResult.Yes; }
        }

        /// <summary>
        /// The module's application: this test is its certificate dialog and error dialog.
        /// </summary>
        private class FakeApplication : IApplicationController
        {
            private readonly DeclarationSendTests test;
            public FakeApplication(DeclarationSendTests test) { this.test = test; }
            public TaxPayer CurrentTaxPayer { get { return test.taxPayer; } }
            public void SetLastUsedModule(string module) { }
            public T GetPresenter<T>() where T : class
            {
                // Any presenter type other than `IProgressReportPresenter` is cast from the test,
                // so asking for one the test does not implement throws `InvalidCastException`.
                return typeof(T) == typeof(IProgressReportPresenter) ? new ApplicationController().GetPresenter<T>() : (T)(object)test;
            }
        }

        /// <summary>
        /// A licence for the given form types, made up inside the test only.
        /// </summary>
        private class LicenceFor : ILicenseManager
        {
            private readonly Licensee licensee;
            public LicenceFor(params string[] types) { licensee = new Licensee { Name = "Test", LicensedFormTypes = types }; }
            public Licensee GetLicensee() { return licensee; }
            public bool IsFormTypeLicensed(string type) { return IsFormTypeLicensed(type, licensee); }
            /// <summary>
            /// A form type is licensed only if it appears in `LicensedFormTypes`. For example, `new
            /// LicenceFor("VAT-7K")` refuses VAT-7.
            /// </summary>
            public bool IsFormTypeLicensed(string type, Licensee licensee) { return licensee.LicensedFormTypes.Contains(type); }
            public bool IsJpkDocumentLicensed(string code, DateTime from, DateTime to) { throw new NotSupportedException(); }
            public bool IsJpkDocumentLicensed(string code, DateTime from, DateTime to, Licensee licensee) { throw new NotSupportedException(); }
            public bool IsFinancialStatementLicensed(string code, DateTime from, DateTime to, DateTime created) { throw new NotSupportedException(); }
            public bool IsFinancialStatementLicensed(string code, DateTime from, DateTime to, DateTime created, Licensee licensee) { throw new NotSupportedException(); }
            public bool Register(string productKey) { throw new NotSupportedException(); }
            public bool UpdateLicense() { throw new NotSupportedException(); }
        }

        /// <summary>
        /// The certificate presenter always offers the fixture's signer, with a null PIN, and
        /// reports both the dialog and the validation as accepted.
        /// </summary>
        public X509Certificate2 Certificate { get { return gateway.Signer; } }
        public string PINCode { get { return null; } }
        public bool ShowView() { return true; }
        public void SearchForCertificate() { }
        public void SetCertificateAsDefault() { }
        public void ShowHelp() { }
        public bool ValidateCertificate() { return true; }
        public string Caption { get; set; }
        public string Message { get; set; }
        public Exception Error { get; set; }
        /// <summary>
        /// Errors are collected rather than shown, so a test can assert that `errors` is empty
        /// after an operation.
        /// </summary>
        public void SetError(string message, string caption, Exception error) { errors.Add(message + " " + error.Message); }
        /// <summary>
        /// This is implemented explicitly because `ICertyficatePrsenter.ShowView` returns bool, and
        /// a class cannot have two `ShowView` methods that differ only in return type.
        /// </summary>
        void IErrorPresenter.ShowView() { }

        private MainPresenterDeclarations Module(ILicenseManager licenseManager, Folder folder, out RecordingView view, params TaxDeclaration[] selected)
        {
            view = new RecordingView();
            var presenter = new MainPresenterDeclarations(new FakeApplication(this), controller, view, ApplicationController.TaxDeclarationFormTypeCatalog, licenseManager);
            presenter.InitializeModule();
            presenter.ChangeCurrentFolder(folder);
            // The selection is set after the folder change, as is done again in the tests whenever
            // the folder changes.
            view.SelectedTaxDeclarationSummaryIds = selected.Select(d => d.Id).ToList();
            return presenter;
        }

        private TaxDeclaration Create(string type)
        {
            // The declaration is built from the newest version of the type, with P_1, P_4 and P_5
            // filled in.
            return controller.CreateTaxDeclaration(ApplicationController.TaxDeclarationFormTypeCatalog.GetFormType(type).CreateFromDictionary(
                new Dictionary<string, string> { { "P_1", "5261040828" }, { "P_4", "3" }, { "P_5", "2024" } }), type + " marzec", taxPayer);
        }

        private TaxDeclaration Signed(string type)
        {
            TaxDeclaration declaration = Create(type);
            // Signing goes straight through the controller, so no view messages are recorded. The
            // record is read back to get the stored signature data.
            controller.Sign(declaration.Id, gateway.Signer);
            return repository.GetTaxDeclarationById(declaration.Id);
        }

        [Fact]
        public void SignedDeclarationCarriesAVerifyingXadesSignatureUntilRevoked()
        {
            TaxDeclaration declaration = Create("VAT-7K");
            RecordingView view;
            // Signing succeeds with a plain `LicenseManager`, which the send test below shows is
            // unregistered.
            MainPresenterDeclarations presenter = Module(new LicenseManager(), Folder.Imported, out view, declaration);
            presenter.Sign();
            Assert.Empty(errors);
            TaxDeclaration signed = repository.GetTaxDeclarationById(declaration.Id);
            Assert.Equal(Folder.Signed, signed.Folder);
            Assert.Equal("Jan Podatnik", signed.SignerFullName);
            Assert.Equal(gateway.Signer.SerialNumber, signed.CertyficateSerialNumber);
            Assert.NotNull(signed.SignDate);

            // Whitespace is preserved because any change to the loaded XML would alter the digest
            // and fail the check.
            var xml = new XmlDocument { PreserveWhitespace = true };
            xml.LoadXml(Encoding.UTF8.GetString(signed.SignTaxDeclaration));
            var signedXml = new SignedXml(xml);
            signedXml.LoadXml(xml.DocumentElement);
            // Passing true to `CheckSignature` checks only the signature value against the
            // certificate's key and skips certificate chain validation.
            Assert.True(signedXml.CheckSignature(gateway.Signer, true));
            // A reference typed as SignedProperties shows the signature is XAdES and not plain
            // XML-DSig.
            Assert.Contains(signedXml.SignedInfo.References.Cast<Reference>(), r => r.Type == "http://uri.etsi.org/01903#SignedProperties");
            // The first child of the signature's ds:Object element has the same content as the
            // declaration's root element.
            Assert.Equal(declaration.XmlTaxDeclaration.DocumentElement.InnerXml, xml.GetElementsByTagName("Object", SignedXml.XmlDsigNamespaceUrl)[0].FirstChild.InnerXml);

            presenter.ChangeCurrentFolder(Folder.Signed);
            view.SelectedTaxDeclarationSummaryIds = new List<int> { declaration.Id };
            presenter.RevokeSignature();
            TaxDeclaration revoked = repository.GetTaxDeclarationById(declaration.Id);
            Assert.Equal(Folder.Imported, revoked.Folder);
            Assert.Null(revoked.SignTaxDeclaration);
            Assert.Null(revoked.SignerFullName);
            // Each question was answered Yes by the view, so signing went ahead despite the
            // invalid-document question, and the revocation was confirmed.
            Assert.Equal(new[] { MainViewMessages.DOCUMENTS_INCLUDE_INVALID_QUESTION, MainViewMessages.DOCUMENTS_SIGNED, MainViewMessages.REVOKE_SIGNATURE_CONFIRM_QUESTION }, view.Messages);
        }

        [Fact]
        public void UnregisteredProgramRefusesToSend()
        {
            TaxDeclaration declaration = Signed("VAT-7K");
            RecordingView view;
            // The unregistered licence stops sending after a single message, and the declaration
            // stays in `Signed`.
            Module(new LicenseManager(), Folder.Signed, out view, declaration).Send();
            Assert.Equal(new[] { MainViewMessages.ERROR_LICENSE_INVALID }, view.Messages);
            Assert.Equal(Folder.Signed, repository.GetTaxDeclarationById(declaration.Id).Folder);
        }

        [Fact]
        public void SentDeclarationIsConfirmedWithItsUpoAndAnUnlicensedOneIsSkipped()
        {
            TaxDeclaration licensed = Signed("VAT-7K"), unlicensed = Signed("VAT-7");
            RecordingView view;
            MainPresenterDeclarations presenter = Module(new LicenceFor("VAT-7K"), Folder.Signed, out view, licensed, unlicensed);
            presenter.Send();
            Assert.Empty(errors);
            // The summary is the last message, formatted with 1, 0 and 1. The unlicensed
            // declaration stays in `Signed`.
            Assert.Equal(string.Format(MainViewMessages.DOCUMENTS_SEND_SUMMARY, 1, 0, 1), view.Messages.Last());
            Assert.Equal(Folder.Signed, repository.GetTaxDeclarationById(unlicensed.Id).Folder);
            TaxDeclaration sent = repository.GetTaxDeclarationById(licensed.Id);
            Assert.Equal(Folder.Sent, sent.Folder);
            // The status number after sending is 301, and it becomes 200 once the receipt is
            // fetched.
            Assert.Equal(301, sent.StatusNumber);
            Assert.NotNull(sent.SendDate);

            presenter.ChangeCurrentFolder(Folder.Sent);
            view.SelectedTaxDeclarationSummaryIds = new List<int> { licensed.Id };
            presenter.GetDeliveryNote();
            Assert.Empty(errors);
            Assert.Equal(string.Format(MainViewMessages.DELIVERY_NOTE_SUCCESS_SUMMARY, 1, 1, 0), view.Messages.Last());
            TaxDeclaration confirmed = repository.GetTaxDeclarationById(licensed.Id);
            Assert.Equal(Folder.Confirmed, confirmed.Folder);
            Assert.Equal(200, confirmed.StatusNumber);
            Assert.NotNull(confirmed.ConfirmDate);
            // The receipt carries the reference number stored at send time and the form code.
            Assert.Equal(sent.ReferenceNumber, confirmed.DeliveryNote.SelectSingleNode("/Potwierdzenie/NumerReferencyjny").InnerText);
            Assert.Equal("VAT-7K", confirmed.DeliveryNote.SelectSingleNode("/Potwierdzenie/KodFormularza").InnerText);

            // the stored UPO renders to the PDF that PrintManager.PrintDeliveryNote prints
            FileInfo pdf = new JpkDeliveryNoteCreator().GetDelivaryNoteFilePath(confirmed.DeliveryNote);
            // The rendered PDF file is read as text to find the reference number, then deleted.
            Assert.Contains("NumerReferencyjny: " + sent.ReferenceNumber, File.ReadAllText(pdf.FullName));
            pdf.Delete();
        }

        [Fact]
        public void DeclarationChangedAfterSigningIsRejected()
        {
            TaxDeclaration declaration = Signed("VAT-7K");
            // The P_5 value inside the signed bytes is changed and saved, so the signature no
            // longer matches what is sent.
            declaration.SignTaxDeclaration = Encoding.UTF8.GetBytes(Encoding.UTF8.GetString(declaration.SignTaxDeclaration).Replace("<P_5>2024<", "<P_5>2023<"));
            repository.UpdateTaxDeclaration(declaration);
            controller.Send(declaration.Id);

            // The rejected declaration moves to `Error` with status 403 and no receipt.
            TaxDeclaration rejected = controller.GetDeliveryNote(declaration.Id);
            Assert.Equal(Folder.Error, repository.GetTaxDeclarationById(declaration.Id).Folder);
            Assert.Equal(403, rejected.StatusNumber);
            Assert.Equal("Dokument z niepoprawnym podpisem", rejected.StatusDescription);
            Assert.Null(rejected.DeliveryNote);
            // Sending a declaration from the `Error` folder throws `ApplicationException`.
            Assert.Throws<ApplicationException>(() => controller.Send(declaration.Id));
        }
    }
}
