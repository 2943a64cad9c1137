/*
 * Sends JPK files through the gateway client to a local HTTPS gateway server that
 * JpkGatewayFixture starts once per class. A part size of 300 bytes makes even a small file split
 * into several parts. The controller tests sign and send a stored document, then fetch its
 * delivery note. Tests on JPKSender check that the prepared parts decrypt and unzip to the
 * original file, that the signed InitUpload document verifies and stops verifying once edited, and
 * how a file is split. Serve, a one-request loopback TLS server, checks how BCHttpsRequest reads
 * response bodies, writes chunked requests and times out.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using eDeklaracje.DataAccess.LinqImplementation;
using eDeklaracje.Entities;
using ICSharpCode.SharpZipLib.Zip;
using Infra.Net.BCHttps;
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
        /// <summary>
        /// A self-issued certificate with its private key; it signs the files and, in some tests,
        /// is also the recipient the symmetric key is encrypted for.
        /// </summary>
        public readonly X509Certificate2 Signer = EPuapMailboxServer.IssueTestCertificate("CN=Podatnik testowy JPK", false);

        public JpkGatewayFixture()
        {
            // Port 0 makes the system choose a free loopback port; stopping the listener frees it
            // for the gateway server.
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
            // The gateway address is written into the shared current configuration, which is why
            // the class is in the Configuration collection.
            Cfg.Configurator.GetCurrentConfiguration().JpkGatewayAddress = gateway.Address;
            new TaxPayerRepository().Add(taxPayer);
            // 300 is the part size in bytes the gateway splits files into.
            controller = new JpkDocumentController(repository, new JpkDocumentGateway(300));
        }

        /// <summary>
        /// A JPK_MAG file of about 1.5 KB that zips to several 300-byte parts.
        /// </summary>
        private static XmlDocument JpkFile()
        {
            var xml = new XmlDocument();
            // Forty GUIDs of 36 characters each give 1,440 characters of random text, which
            // compresses poorly, so the zip still spans several 300-byte parts.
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
            // The symmetric key is encrypted with the signer's own RSA key here, which lets the
            // next test decrypt it with that certificate's private key.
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
            // The key is encrypted for the server's key-encryption certificate, so the server can
            // read it and accept the upload.
            controller.SignAndSend(id, gateway.Signer, gateway.Server.KeyEncryptionCertificate, JpkDocumentType.Normal, null, null);

            JpkDocument sent = repository.GetJpkDocumentById(id);
            Assert.Equal(Folder.Sent, sent.Folder);
            Assert.Equal(300, sent.FileChunkSizeUsed);
            // The stored symmetric key is 32 bytes, that is 256 bits.
            Assert.Equal(32, sent.EncryptionKeyUsed.Length);
            Assert.Equal(gateway.Signer.SerialNumber, sent.CertyficateSerialNumber);
            Assert.Equal("Signature", sent.SignedInitUploadFile.DocumentElement.LocalName);
            // ConfirmDate stays empty until a delivery note has been fetched.
            Assert.Null(sent.ConfirmDate);

            // Fetching the note moves the document to Confirmed with status 200 and stores the
            // UPO, whose reference number matches the one recorded when sending.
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
            // The key is encrypted for the signer's certificate, not the server's, so the server
            // cannot read it and reports status 400.
            controller.SignAndSend(id, gateway.Signer, new X509Certificate2(gateway.Signer.RawData), JpkDocumentType.InResponse, null, null);

            JpkDocument rejected = controller.GetDeliveryNote(id);
            Assert.Equal(Folder.Error, rejected.Folder);
            Assert.Equal(400, rejected.StatusNumber);
            Assert.Contains("klucza szyfrującego", rejected.StatusDescription);
            Assert.Null(rejected.DeliveryNote);
            // For a document that was never sent, GetDeliveryNote throws ApplicationException.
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
                // More than one part shows that the 300-byte split has taken effect.
                Assert.True(file.FilesParts.Length > 1);
                // Decrypting with PKCS#1 v1.5 padding (fOAEP false) gives back the symmetric key
                // used for the parts.
                Assert.Equal(data.EncryptionKey.Key, ((RSACryptoServiceProvider)gateway.Signer.PrivateKey).Decrypt(data.EncryptionKeyEncryptedByRSA, false));
                var zip = new MemoryStream();
                for (int i = 0; i < file.FilesParts.Length; i++)
                {
                    byte[] part = File.ReadAllBytes(file.FilesParts[i]);
                    // Each part's MD5 is taken over its encrypted bytes as written to disk.
                    Assert.Equal(MD5.Create().ComputeHash(part), file.FilesHashValues[i]);
                    // Part names are the source file name plus a three-digit index, e.g.
                    // name.xml.000, name.xml.001.
                    Assert.Equal(Path.GetFileName(path) + "." + i.ToString("000"), file.FilesNames[i]);
                    // Each part is decrypted on its own with TransformFinalBlock, so each carries
                    // its own padding; the plaintexts joined in order form the zip.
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
                    // The zip holds exactly one entry.
                    Assert.Null(unzip.GetNextEntry());
                }
                // The whole-file SHA-256 is taken over the original XML, not over the zip.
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
                // The parts are deleted in the finally block before verifying, since only the
                // signed XML is needed afterwards.
                signed = new JPKSender(300, false).CreateInitUploadDocumentAndSign(data, gateway.Signer);
            }
            finally
            {
                Delete(path, data);
            }

            var signedXml = new SignedXml(signed);
            signedXml.LoadXml(signed.DocumentElement);
            // With verifySignatureOnly true, only the signature value is checked and the
            // certificate chain is not validated.
            Assert.True(signedXml.CheckSignature(gateway.Signer, true));
            var references = signedXml.SignedInfo.References.Cast<Reference>().ToList();
            // One reference points at the element whose Id is o-id-1.
            Assert.Contains(references, r => r.Uri == "#o-id-1");
            Reference properties = references.Single(r => r.Type == "http://uri.etsi.org/01903#SignedProperties");
            // The reference Uri has the form #id, so the leading '#' is dropped to find the
            // element.
            XmlElement signedProperties = signedXml.GetIdElement(signed, properties.Uri.Substring(1));
            Assert.Equal("SignedProperties", signedProperties.LocalName);
            // The first DigestValue in the signed properties must equal the base64 of GetCertHash,
            // the SHA-1 hash of the signer's certificate.
            Assert.Equal(Convert.ToBase64String(gateway.Signer.GetCertHash()), signedProperties.GetElementsByTagName("DigestValue", SignedXml.XmlDsigNamespaceUrl)[0].InnerText);

            // Changing a value inside the signed content must make the same signature fail to
            // verify.
            signed.GetElementsByTagName("FileName", "http://e-dokumenty.mf.gov.pl")[0].InnerText = "inny.xml";
            signedXml = new SignedXml(signed);
            signedXml.LoadXml(signed.DocumentElement);
            Assert.False(signedXml.CheckSignature(gateway.Signer, true));
        }

        [Fact]
        public void ZipJustOverTwoPartsIsSplitIntoThreeWithAllItsBytes()
        {
            string zip = Path.GetTempFileName();
            using (FileStream file = File.OpenWrite(zip))
                file.SetLength((1 << 24) + 1);
            // SplitFile is private, so it is called through reflection with a part size of 2^23.
            var parts = (string[])typeof(JPKSender).GetMethod("SplitFile", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(new JPKSender(1 << 23, false), new object[] { zip, 1 << 23 });
            try
            {
                Assert.Equal(new long[] { 1 << 23, 1 << 23, 1 }, parts.Select(part => new FileInfo(part).Length));
            }
            finally
            {
                foreach (string part in parts)
                    File.Delete(part);
                File.Delete(zip);
            }
        }

        /// <summary>
        /// A loopback HTTPS server (with the stand-in's certificate) for one request: it answers with
        /// answer (null: never) and waits until the client has closed the connection. The task
        /// gives the request it read.
        /// </summary>
        private Task<string> Serve(string answer, out Uri address)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            address = new Uri("https://localhost:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/");
            // The gateway server's private TLS certificate is read through reflection, so this
            // one-off server presents the certificate the client already trusts while the fixture
            // runs.
            var certificate = (X509Certificate2)typeof(JpkGatewayServer).GetField("tlsCertificate", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(gateway.Server);
            return Task.Run(() =>
            {
                using (TcpClient client = listener.AcceptTcpClient())
                using (var tls = new SslStream(client.GetStream()))
                {
                    // Only one connection is served, so the listener stops once it has been
                    // accepted.
                    listener.Stop();
                    // The 20 s receive timeout bounds every read on the socket beneath the TLS
                    // stream, so a client that stalls cannot keep the task waiting forever.
                    client.ReceiveTimeout = 20000;
                    tls.AuthenticateAsServer(certificate, false, SslProtocols.Tls12, false);
                    string request = "";
                    // Reads one byte at a time until the headers end with a blank line; when the
                    // request mentions chunked, reading goes on until the last chunk's 0\r\n\r\n.
                    // A closed stream stops the loop early.
                    for (int b; !request.EndsWith("\r\n\r\n") || request.Contains("chunked") && !request.EndsWith("0\r\n\r\n"); request += (char)b)
                        if ((b = tls.ReadByte()) < 0)
                            break;
                    if (answer != null)
                        tls.Write(Encoding.ASCII.GetBytes(answer), 0, answer.Length);
                    // Drains the raw socket until the client closes it, so the task completes only
                    // after the client has closed the connection.
                    while (client.GetStream().Read(new byte[256], 0, 256) > 0)
                    {
                    }
                    return request;
                }
            });
        }

        private static T Within<T>(Func<T> run)
        {
            Task<T> task = Task.Run(run);
            // Each client call gets 10 s; an exception from run reaches the caller as
            // AggregateException through task.Result.
            Assert.True(task.Wait(10000), "no end in 10 s");
            return task.Result;
        }

        /// <summary>
        /// Bodies read through the gateway's HTTPS client on a connection the server keeps open:
        /// each ends where its length (in any letter case) or its last chunk says, and the client
        /// closes the connection with the response.
        /// </summary>
        [Fact]
        public void ResponseBodyEndsWhereItsLengthOrLastChunkSays()
        {
            Func<string, string> body = answer =>
            {
                Uri address;
                Task<string> server = Serve(answer, out address);
                string text = Within(() =>
                {
                    using (WebResponse response = new BCHttpsRequest(address).GetResponse())
                    using (Stream stream = response.GetResponseStream())
                    {
                        string read = new StreamReader(stream).ReadToEnd();
                        // A further read returning 0 shows that the body stream really has ended.
                        Assert.Equal(0, stream.Read(new byte[1], 0, 1));
                        return read;
                    }
                });
                Assert.True(server.Wait(10000));
                return text;
            };
            // A lowercase content-length must limit the body to its 2 bytes, leaving the extra 204
            // response that follows unread.
            Assert.Equal("ok", body("HTTP/1.1 200 OK\r\ncontent-length: 2\r\n\r\nokHTTP/1.1 204 No Content\r\n\r\n"));
            // A zero length gives an empty body without waiting for more data.
            Assert.Equal("", body("HTTP/1.1 200 OK\r\nContent-Length: 0\r\n\r\n"));
            // One chunk of 2 bytes followed by the last chunk gives "ok".
            Assert.Equal("ok", body("HTTP/1.1 200 OK\r\nTransfer-Encoding: chunked\r\n\r\n2\r\nok\r\n0\r\n\r\n"));
        }

        [Fact]
        public void ChunkedRequestBodyKeepsItsDataAfterAnEmptyWrite()
        {
            Uri address;
            Task<string> server = Serve("HTTP/1.1 200 OK\r\nContent-Length: 0\r\n\r\n", out address);
            var request = new BCHttpsRequest(address) { Method = "POST", ContentType = "text/plain" };
            Within(() =>
            {
                using (Stream body = request.GetRequestStream())
                {
                    // A zero-length write must not produce a zero-size chunk, which would mark the
                    // end of the body before abc.
                    body.Write(new byte[0], 0, 0);
                    body.Write(Encoding.ASCII.GetBytes("abc"), 0, 3);
                }
                request.GetResponse().Close();
                return 0;
            });
            Assert.True(server.Wait(10000));
            // After the headers' blank line the server must see exactly one chunk, abc, and then
            // the last chunk.
            Assert.EndsWith("\r\n\r\n3\r\nabc\r\n0\r\n\r\n", server.Result);
        }

        [Fact]
        public void RequestToAServerThatDoesNotAnswerEndsAfterItsTimeout()
        {
            Uri address;
            // The server never answers; its task is not awaited.
            Serve(null, out address);
            var request = new BCHttpsRequest(address) { Timeout = 1000 };
            // With a 1000 ms timeout the read fails with an IOException, which Within's
            // task.Result wraps in an AggregateException.
            Assert.IsAssignableFrom<IOException>(Assert.Throws<AggregateException>(() => Within(() => request.GetResponse())).InnerException);
        }

        [Fact]
        public void OnlyTheProgramsAssembliesMayUseTheGatewayClient()
        {
            // Called directly from the test assembly, the check returns without throwing.
            MethodCallVerifier.CheckIfCallingAssemblySignatureIsInfra();
            MethodInfo check = typeof(JPKSender).Assembly.GetType("Jpk.Gateway.Internals.MethodCallVerifier").GetMethod("CheckIfCallingAssemblySignatureIsInfra");
            // Invoked through reflection, the same check throws MemberAccessException, which
            // Invoke wraps in a TargetInvocationException.
            Assert.IsType<MemberAccessException>(Assert.Throws<TargetInvocationException>(() => check.Invoke(null, null)).InnerException);
        }
    }
}
