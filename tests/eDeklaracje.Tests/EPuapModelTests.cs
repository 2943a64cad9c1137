/*
 * Connects the ePUAP document controller to the real gateways, as the program does, with both
 * pointed at a local mailbox server started per test. The constructor finds a free loopback port,
 * writes the service and test-service addresses into the shared configuration, and starts the
 * server before building the gateway and controller. Documents are written straight into the
 * repository and then signed, sent, moved or deleted through the controller; results are read back
 * from the repository.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using eDeklaracje.DataAccess.LinqImplementation;
using eDeklaracje.Entities;
using eDeklaracje.Model;
using ePuap.Gateway;
using ePuap.Model;
using Stubs.EPuapServer;
using Xunit;
using Cfg = eDeklaracje.Configurator;

namespace eDeklaracje.Tests
{
    /// <summary>
    /// The ePUAP model joined as the program joins it, sending to the mailbox service stand-in.
    /// </summary>
    [Collection("Configuration")]
    public class EPuapModelTests : IClassFixture<DatabaseFixture>, IDisposable
    {
        private const string Mailbox = "/urzad-testowy/skrytka";
        /// <summary>
        /// One certificate is issued for the whole class and reused by every test.
        /// </summary>
        private static readonly X509Certificate2 certificate = EPuapMailboxServer.IssueTestCertificate("CN=Podmiot testowy", false);
        private readonly EPuapMailboxServer server;
        private readonly EPuapDocumentRepository repository;
        private readonly EPuapDocumentController controller;
        private readonly TaxPayer taxPayer = new TaxPayer { Name = "ePUAP" };

        public EPuapModelTests(DatabaseFixture db)
        {
            db.Use();
            // Binding to port 0 lets the system choose a free port; the listener is stopped only
            // to release it for the server.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var cfg = Cfg.Configurator.GetCurrentConfiguration();
            cfg.EPuapServiceAddress = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/epuap/";
            // The test gateway uses the same server under the "test/" path.
            cfg.EPuapTestServiceAddress = cfg.EPuapServiceAddress + "test/";
            listener.Stop();
            server = new EPuapMailboxServer(cfg.EPuapServiceAddress, Mailbox);
            server.Start();
            repository = new EPuapDocumentRepository();
            var gateway = new EPuapDocumentGateway(new LicenseManager(), new EPuapGateway(cfg.EPuapServiceAddress), new EPuapGateway(cfg.EPuapTestServiceAddress), new ExceptionLogger());
            controller = new EPuapDocumentController(repository, new EPuapDocumentConstructor(), gateway, new ExceptionLogger());
            new TaxPayerRepository().Add(taxPayer);
        }

        public void Dispose()
        {
            // Stops the server started in the constructor so its port is released after each test.
            server.Stop();
        }

        private int NewDocument()
        {
            var document = new EPuapDocument
            {
                TaxPayerID = taxPayer.Id, CustomName = "Wniosek", DocumentType = "WNIOSEK", DocumentFileContentType = "text/xml",
                Folder = Folder.Imported, ImportDate = DateTime.Now, DocumentFile = Encoding.UTF8.GetBytes("<Wniosek><Tresc>Proszę</Tresc></Wniosek>")
            };
            repository.AddEPuapDocument(document);
            return document.Id;
        }

        [Fact]
        public void SignedDocumentIsReceivedAndMovesToSentWithItsReceipt()
        {
            int id = NewDocument();
            // The server is new for this test, so the values given back for this first document
            // are "1" and "UPP-1".
            controller.SignAndSend(id, certificate, "podmiot", "/podmiot/skrytka", Mailbox, null);

            var sent = repository.GetEPuapDocumentById(id);
            Assert.Equal(Folder.Sent, sent.Folder);
            Assert.Equal(1, sent.StatusNumber);
            Assert.Equal("1", sent.ReferenceNumber);
            Assert.Equal("UPP-1", sent.UppReferenceNumber);
            Assert.Equal(certificate.SerialNumber, sent.CertyficateSerialNumber);
            Assert.Equal(Mailbox, sent.DestinationAddress);
        }

        [Fact]
        public void RefusedDocumentStaysUnsent()
        {
            int id = NewDocument();
            // An address the server does not know is refused with an ApplicationException whose
            // message contains "nie istnieje".
            var error = Assert.Throws<ApplicationException>(() => controller.SignAndSend(id, certificate, "podmiot", "/podmiot/skrytka", "/nieznany/skrytka", null));
            Assert.Contains("nie istnieje", error.Message);
            // A blank sender name and empty sender address are refused as well.
            Assert.Throws<ApplicationException>(() => controller.SignAndSend(id, certificate, " ", "", Mailbox, null));

            var kept = repository.GetEPuapDocumentById(id);
            Assert.Equal(Folder.Imported, kept.Folder);
            // After both refusals the document remains in Imported with no send date.
            Assert.Null(kept.SendDate);
        }

        [Fact]
        public void OnlyAnAssemblySignedWithTheProgramsKeyMaySend()
        {
            MethodCallVerifier.VerifyCall(typeof(EPuapModelTests).Assembly);
            // The assembly that defines System.Object is refused with a MemberAccessException,
            // while this test assembly is accepted.
            Assert.Throws<MemberAccessException>(() => MethodCallVerifier.VerifyCall(typeof(object).Assembly));
        }

        [Fact]
        public void DocumentGoesToTheBinComesBackAndIsDeletedOnlyFromTheBin()
        {
            int id = NewDocument();
            controller.MoveToBin(id);
            Assert.Equal(Folder.Bin, controller.GetEPuapDocumentById(id).Folder);
            controller.RestoreFromBin(id);
            Assert.Equal(Folder.Imported, controller.GetEPuapDocumentById(id).Folder);
            // Assert.Throws in xUnit requires the exact type Exception, not a subclass; outside
            // the bin, delete and archive are both refused.
            Assert.Throws<Exception>(() => controller.Delete(id));
            Assert.Throws<Exception>(() => controller.MoveToArchive(id));

            controller.MoveToBin(id);
            controller.Delete(id);
            // Deleting from the bin leaves it empty for this taxpayer.
            Assert.Empty(controller.GetEPuapDocumentSummaryFromFolder(Folder.Bin, taxPayer));
        }
    }
}
