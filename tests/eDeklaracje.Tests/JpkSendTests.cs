using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Xml;
using eDeklaracje.DataAccess.LinqImplementation;
using eDeklaracje.Entities;
using ICSharpCode.SharpZipLib.Zip;
using Jpk.Gateway;
using Jpk.Gateway.Internals;
using Jpk.Model;
using Stubs.EPuapServer;
using Stubs.JpkGateway;
using Xunit;
using Cfg = eDeklaracje.Configurator;

namespace eDeklaracje.Tests
{
    /// <summary>
    /// The JPK gateway stand-in on a free loopback port (its TLS certificate trusted while it runs)
    /// and a signing certificate of the taxpayer.
    /// </summary>
    public sealed class JpkGatewayFixture : IDisposable
    {
        public readonly string Address;
        public readonly JpkGatewayServer Server;
        public readonly X509Certificate2 Signer = EPuapMailboxServer.IssueTestCertificate("CN=Podatnik testowy JPK", false);

        public JpkGatewayFixture()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Address = "https://localhost:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/";
            listener.Stop();
            Server = new JpkGatewayServer(Address);
            Server.Start();
        }

        public void Dispose()
        {
            Server.Stop();
        }
    }

    /// <summary>
    /// Sending JPK files through the gateway client to the stand-in, in parts of 300 bytes. The
    /// licence gate of the main window is not on this path (see MainPresenterJPK.Send).
    /// </summary>
    [Collection("Configuration")]
    public class JpkSendTests : IClassFixture<DatabaseFixture>, IClassFixture<JpkGatewayFixture>
    {
        private readonly JpkGatewayFixture gateway;
        private readonly JpkDocumentRepository repository = new JpkDocumentRepository();
        private readonly JpkDocumentController controller;
        private readonly TaxPayer taxPayer = new TaxPayer { Name = "JPK wysyłka" };

        public JpkSendTests(DatabaseFixture db, JpkGatewayFixture gateway)
        {
            db.Use();
            this.gateway = gateway;
            Cfg.Configurator.GetCurrentConfiguration().JpkGatewayAddress = gateway.Address;
            new TaxPayerRepository().Add(taxPayer);
            controller = new JpkDocumentController(repository, new JpkDocumentGateway(300));
        }

        /// <summary>
        /// A JPK_MAG file of about 1.5 KB that zips to several 300-byte parts.
        /// </summary>
        private static XmlDocument JpkFile()
        {
            var xml = new XmlDocument();
            xml.LoadXml("<JPK xmlns=\"http://jpk.mf.gov.pl/wzor/2016/03/09/03093/\"><Naglowek><KodFormularza kodSystemowy=\"JPK_MAG (1)\" wersjaSchemy=\"1-0\">JPK_MAG</KodFormularza>" +
                "</Naglowek><Magazyn>" + string.Concat(Enumerable.Range(0, 40).Select(i => Guid.NewGuid().ToString())) + "</Magazyn></JPK>");
            return xml;
        }

        private int NewDocument()
        {
            var document = new JpkDocument
            {
                TaxPayerID = taxPayer.Id, CustomName = "JPK_MAG styczeń 2024 (magazyn główny) - wersja ostateczna", JpkFile = JpkFile(),
                JpkFormCode = "JPK_MAG (1)", ImportDate = DateTime.Now, Folder = Folder.Imported, IsXmlValid = true
            };
            repository.AddJpkDocument(document);
            return document.Id;
        }

        /// <summary>
        /// The file prepared for sending (parts in the temp folder): its path and the send data.
        /// </summary>
        private JPKSendData Prepare(out string path)
        {
            path = Path.Combine(Path.GetTempPath(), "jpk-" + Guid.NewGuid().ToString("N") + ".xml");
            JpkFile().Save(path);
            var file = new JPKFileData { FilePath = path, FormCode = "JPK_MAG", FormSystemCode = "JPK_MAG (1)", SchemaVersion = "1-0" };
            return new JPKSender(300, false).PrepreForDispatch(new[] { file }, JPKDocumentTypeEnum.NormalCyclical, (RSACryptoServiceProvider)gateway.Signer.PrivateKey);
        }

        private static void Delete(string path, JPKSendData data)
        {
            foreach (string part in data.FilesToSend[0].FilesParts)
                File.Delete(part);
            File.Delete(path);
        }

        [Fact]
        public void SentFileIsConfirmedWithItsUpo()
        {
            int id = NewDocument();
            controller.SignAndSend(id, gateway.Signer, gateway.Server.KeyEncryptionCertificate, JpkDocumentType.Normal, null, null);

            JpkDocument sent = repository.GetJpkDocumentById(id);
            Assert.Equal(Folder.Sent, sent.Folder);
            Assert.Equal(300, sent.FileChunkSizeUsed);
            Assert.Equal(32, sent.EncryptionKeyUsed.Length);
            Assert.Equal(gateway.Signer.SerialNumber, sent.CertyficateSerialNumber);
            Assert.Equal("Signature", sent.SignedInitUploadFile.DocumentElement.LocalName);
            Assert.Null(sent.ConfirmDate);

            JpkDocument confirmed = controller.GetDeliveryNote(id);
            Assert.Equal(Folder.Confirmed, repository.GetJpkDocumentById(id).Folder);
            Assert.Equal(200, confirmed.StatusNumber);
            Assert.NotNull(confirmed.ConfirmDate);
            Assert.Equal(sent.ReferenceNumber, confirmed.DeliveryNote.SelectSingleNode("//NumerReferencyjny").InnerText);
        }

        [Fact]
        public void FileWhoseKeyIsEncryptedForAnotherRecipientIsRejected()
        {
            int id = NewDocument();
            controller.SignAndSend(id, gateway.Signer, new X509Certificate2(gateway.Signer.RawData), JpkDocumentType.InResponse, null, null);

            JpkDocument rejected = controller.GetDeliveryNote(id);
            Assert.Equal(Folder.Error, rejected.Folder);
            Assert.Equal(400, rejected.StatusNumber);
            Assert.Contains("klucza szyfrującego", rejected.StatusDescription);
            Assert.Null(rejected.DeliveryNote);
            Assert.Throws<ApplicationException>(() => controller.GetDeliveryNote(NewDocument()));
        }

        [Fact]
        public void PreparedPartsDecryptAndUnzipToTheOriginal()
        {
            string path;
            JPKSendData data = Prepare(out path);
            try
            {
                JPKSendFileData file = data.FilesToSend.Single();
                Assert.True(file.FilesParts.Length > 1);
                Assert.Equal(data.EncryptionKey.Key, ((RSACryptoServiceProvider)gateway.Signer.PrivateKey).Decrypt(data.EncryptionKeyEncryptedByRSA, false));
                var zip = new MemoryStream();
                for (int i = 0; i < file.FilesParts.Length; i++)
                {
                    byte[] part = File.ReadAllBytes(file.FilesParts[i]);
                    Assert.Equal(MD5.Create().ComputeHash(part), file.FilesHashValues[i]);
                    Assert.Equal(Path.GetFileName(path) + "." + i.ToString("000"), file.FilesNames[i]);
                    byte[] plain = data.EncryptionKey.CreateDecryptor().TransformFinalBlock(part, 0, part.Length);
                    zip.Write(plain, 0, plain.Length);
                }
                zip.Position = 0;
                byte[] original = File.ReadAllBytes(path);
                using (var unzip = new ZipInputStream(zip))
                {
                    Assert.Equal(Path.GetFileName(path), unzip.GetNextEntry().Name);
                    var content = new MemoryStream();
                    unzip.CopyTo(content);
                    Assert.Equal(original, content.ToArray());
                    Assert.Null(unzip.GetNextEntry());
                }
                Assert.Equal(SHA256.Create().ComputeHash(original), file.HashFileValue);
            }
            finally
            {
                Delete(path, data);
            }
        }

        [Fact]
        public void InitUploadCarriesAVerifyingXadesSignature()
        {
            string path;
            JPKSendData data = Prepare(out path);
            XmlDocument signed;
            try
            {
                signed = new JPKSender(300, false).CreateInitUploadDocumentAndSign(data, gateway.Signer);
            }
            finally
            {
                Delete(path, data);
            }

            var signedXml = new SignedXml(signed);
            signedXml.LoadXml(signed.DocumentElement);
            Assert.True(signedXml.CheckSignature(gateway.Signer, true));
            var references = signedXml.SignedInfo.References.Cast<Reference>().ToList();
            Assert.Contains(references, r => r.Uri == "#o-id-1");
            Reference properties = references.Single(r => r.Type == "http://uri.etsi.org/01903#SignedProperties");
            XmlElement signedProperties = signedXml.GetIdElement(signed, properties.Uri.Substring(1));
            Assert.Equal("SignedProperties", signedProperties.LocalName);
            Assert.Equal(Convert.ToBase64String(gateway.Signer.GetCertHash()), signedProperties.GetElementsByTagName("DigestValue", SignedXml.XmlDsigNamespaceUrl)[0].InnerText);

            signed.GetElementsByTagName("FileName", "http://e-dokumenty.mf.gov.pl")[0].InnerText = "inny.xml";
            signedXml = new SignedXml(signed);
            signedXml.LoadXml(signed.DocumentElement);
            Assert.False(signedXml.CheckSignature(gateway.Signer, true));
        }

        [Fact]
        public void OnlyTheProgramsAssembliesMayUseTheGatewayClient()
        {
            MethodCallVerifier.CheckIfCallingAssemblySignatureIsInfra();
            MethodInfo check = typeof(JPKSender).Assembly.GetType("Jpk.Gateway.Internals.MethodCallVerifier").GetMethod("CheckIfCallingAssemblySignatureIsInfra");
            Assert.IsType<MemberAccessException>(Assert.Throws<TargetInvocationException>(() => check.Invoke(null, null)).InnerException);
        }
    }
}
