// Stand-in for the Ministry of Finance's JPK gateway (e-dokumenty.mf.gov.pl, REST API "Storage"),
// which takes the audit files the program sends and cannot be had here. It speaks HTTPS (TLS 1.2)
// on a loopback address with a self-signed certificate for the address's host name, made at start
// and trusted in the user's certificate store (CurrentUser\Root), as the program's client checks
// the server's certificate. It also makes the gateway's key encryption certificate; its private
// key never leaves the process.
//   POST .../api/Storage/InitUploadSigned  an enveloping XAdES signature of an InitUpload document:
//        the signature must verify and cover the InitUpload and the signed properties; answers with
//        a reference number and one upload address per part
//   PUT  .../blob/{reference}/{blob}        one encrypted part
//   POST .../api/Storage/FinishUpload       checks each part's length and MD5, then decrypts the AES
//        key with its private key and the parts with it, unzips the file and checks its length,
//        SHA-256 and that it is XML
//   GET  .../api/Storage/Status/{reference} Code 100 (upload not finished), 200 with the receipt (UPO)
//        or 400 with the reason the file was rejected
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.Script.Serialization;
using System.Xml;
using System.Xml.Linq;
using MX = Mono.Security.X509;

namespace Stubs.JpkGateway
{
    /// <summary>
    /// Receives JPK files at one address (scheme https, a host name resolving to 127.0.0.1).
    /// </summary>
    public class JpkGatewayServer
    {
        /// <summary>
        /// The program's default Configuration.JpkGatewayAddress (the test address lies below it).
        /// </summary>
        public const string DefaultAddress = "https://localhost:8733/";
        private const string MfNs = "http://e-dokumenty.mf.gov.pl";
        private readonly string address;
        private readonly TcpListener listener;
        private readonly X509Certificate2 tlsCertificate;
        private readonly RSACryptoServiceProvider keyEncryptionKey;
        private readonly Dictionary<string, Session> sessions = new Dictionary<string, Session>();
        private readonly JavaScriptSerializer json = new JavaScriptSerializer { MaxJsonLength = int.MaxValue };

        public JpkGatewayServer(string address)
        {
            Uri uri = new Uri(address);
            this.address = address.TrimEnd('/') + "/";
            listener = new TcpListener(IPAddress.Loopback, uri.Port);
            tlsCertificate = IssueCertificate("CN=" + uri.Host + ", OU=" + uri.Port + ", O=JPK gateway stand-in", uri.Host, out _);
            KeyEncryptionCertificate = new X509Certificate2(IssueCertificate("CN=Ministerstwo Finansow - szyfrowanie JPK (stand-in)", null, out keyEncryptionKey).RawData);
        }

        /// <summary>
        /// The certificate (public part) whose key the program encrypts the files' AES keys with.
        /// </summary>
        public X509Certificate2 KeyEncryptionCertificate { get; private set; }

        /// <summary>
        /// Trusts the TLS certificate (replacing one of an earlier start on the same port) and
        /// starts listening.
        /// </summary>
        public void Start()
        {
            Install(StoreName.Root, new X509Certificate2(tlsCertificate.RawData));
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Stops listening and takes the TLS certificate out of the trusted ones.
        /// </summary>
        public void Stop()
        {
            listener.Stop();
            Install(StoreName.Root, null);
        }

        /// <summary>
        /// Puts the key encryption certificate into CurrentUser\My, where the program's send dialog
        /// looks for it, replacing one of an earlier start.
        /// </summary>
        public void InstallKeyEncryptionCertificate()
        {
            Install(StoreName.My, KeyEncryptionCertificate);
        }

        /// <summary>
        /// Removes the certificates made by this stand-in (the same subject, which names the port)
        /// from the user's store, then adds certificate unless it is null.
        /// </summary>
        private void Install(StoreName storeName, X509Certificate2 certificate)
        {
            string subject = storeName == StoreName.Root ? tlsCertificate.Subject : KeyEncryptionCertificate.Subject;
            var store = new X509Store(storeName, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadWrite);
            foreach (X509Certificate2 old in store.Certificates.Cast<X509Certificate2>().Where(c => c.Subject == subject).ToList())
                store.Remove(old);
            if (certificate != null)
                store.Add(certificate);
            store.Close();
        }

        /// <summary>
        /// A self-signed certificate with its RSA 2048 private key, valid for a year; with a DNS
        /// name it is a server certificate for that name.
        /// </summary>
        private static X509Certificate2 IssueCertificate(string subject, string dnsName, out RSACryptoServiceProvider key)
        {
            key = new RSACryptoServiceProvider(2048);
            MX.X509CertificateBuilder builder = new MX.X509CertificateBuilder(3)
            {
                SerialNumber = Guid.NewGuid().ToByteArray().Take(8).ToArray(), IssuerName = subject, SubjectName = subject,
                NotBefore = DateTime.UtcNow.AddDays(-1), NotAfter = DateTime.UtcNow.AddYears(1), SubjectPublicKey = key, Hash = "SHA256"
            };
            if (dnsName != null)
            {
                builder.Extensions.Add(new MX.Extensions.SubjectAltNameExtension(null, new[] { dnsName }, null, null));
                builder.Extensions.Add(new MX.Extensions.BasicConstraintsExtension { CertificateAuthority = true });
            }
            MX.PKCS12 pfx = new MX.PKCS12 { Password = "stand-in" };
            pfx.AddCertificate(new MX.X509Certificate(builder.Sign(key)));
            pfx.AddPkcs8ShroudedKeyBag(key);
            return new X509Certificate2(pfx.GetBytes(), "stand-in", X509KeyStorageFlags.Exportable);
        }

        private void Serve()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception ex) when (ex is SocketException || ex is ObjectDisposedException || ex is InvalidOperationException)
                {
                    return;
                }
                try
                {
                    using (client)
                    using (var tls = new SslStream(client.GetStream()))
                    {
                        client.ReceiveTimeout = client.SendTimeout = 30000;
                        tls.AuthenticateAsServer(tlsCertificate, false, SslProtocols.Tls12, false);
                        Answer(tls);
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(DateTime.Now.ToString("T") + " połączenie przerwane: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Reads one HTTP/1.1 request (the request line may carry the absolute URI) and answers it
        /// with a Content-Length and no chunking, as the program's client needs.
        /// </summary>
        private void Answer(Stream stream)
        {
            var head = new List<byte>();
            while (head.Count < 4 || head[head.Count - 4] != '\r' || head[head.Count - 3] != '\n' || head[head.Count - 2] != '\r' || head[head.Count - 1] != '\n')
            {
                int b = stream.ReadByte();
                if (b < 0)
                    return;
                head.Add((byte)b);
            }
            string[] lines = Encoding.ASCII.GetString(head.ToArray()).Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            string[] requestLine = lines[0].Split(' ');
            string lengthHeader = lines.Skip(1).Where(l => l.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase)).Select(l => l.Substring(15).Trim()).FirstOrDefault();
            byte[] body = new byte[lengthHeader == null ? 0 : int.Parse(lengthHeader)];
            for (int read = 0, n; read < body.Length; read += n)
                if ((n = stream.Read(body, read, body.Length - read)) <= 0)
                    throw new EndOfStreamException();
            string path = new Uri(new Uri(address), requestLine[1]).AbsolutePath;

            int status = 200;
            string answer;
            try
            {
                answer = Handle(requestLine[0], path, body, ref status);
            }
            catch (Refusal ex)
            {
                Console.WriteLine(DateTime.Now.ToString("T") + " odrzucono " + requestLine[0] + " " + path + ": " + ex.Message);
                status = ex.Status;
                answer = json.Serialize(new { Code = ex.Status, Message = ex.Message });
            }
            byte[] content = Encoding.UTF8.GetBytes(answer);
            byte[] header = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + (status < 300 ? " OK" : " Error") + "\r\nContent-Type: application/json; charset=utf-8\r\nContent-Length: " +
                content.Length + "\r\nConnection: close\r\n\r\n");
            stream.Write(header, 0, header.Length);
            stream.Write(content, 0, content.Length);
            stream.Flush();
        }

        private string Handle(string method, string path, byte[] body, ref int status)
        {
            if (method == "POST" && path.EndsWith("/api/Storage/InitUploadSigned"))
                return InitUpload(body);
            if (method == "PUT" && path.StartsWith(new Uri(address).AbsolutePath + "blob/"))
            {
                string[] names = path.Split('/');
                Part part = FindSession(names[names.Length - 2]).Parts.FirstOrDefault(p => p.Blob == names[names.Length - 1]);
                if (part == null)
                    throw new Refusal(404, "Nieznany obiekt do przesłania: " + path);
                part.Content = body;
                status = 201;
                return "";
            }
            if (method == "POST" && path.EndsWith("/api/Storage/FinishUpload"))
                return FinishUpload(body);
            if (method == "GET" && path.Contains("/api/Storage/Status/"))
            {
                string referenceNumber = path.Substring(path.LastIndexOf('/') + 1);
                Session session = FindSession(referenceNumber);
                return json.Serialize(new
                {
                    Code = session.Code, Description = session.Description, Details = "", Timestamp = DateTime.Now.ToString("o"),
                    Upo = session.Upo == null ? "" : HttpUtility.HtmlEncode(session.Upo)
                });
            }
            throw new Refusal(404, "Nieznane żądanie: " + method + " " + path);
        }

        private Session FindSession(string referenceNumber)
        {
            Session session;
            if (!sessions.TryGetValue(referenceNumber, out session))
                throw new Refusal(404, "Nieznany numer referencyjny: " + referenceNumber);
            return session;
        }

        private string InitUpload(byte[] body)
        {
            var request = new XmlDocument { PreserveWhitespace = true };
            try
            {
                request.LoadXml(Encoding.UTF8.GetString(body));
            }
            catch (XmlException ex)
            {
                throw new Refusal(400, "Dokument InitUpload nie jest poprawnym XML: " + ex.Message);
            }
            var ns = new XmlNamespaceManager(request.NameTable);
            ns.AddNamespace("ds", SignedXml.XmlDsigNamespaceUrl);
            ns.AddNamespace("mf", MfNs);
            XmlElement initUpload = request.SelectSingleNode("/ds:Signature/ds:Object/mf:InitUpload", ns) as XmlElement;
            if (initUpload == null)
                throw new Refusal(400, "Oczekiwano podpisu XAdES otaczającego dokument InitUpload.");
            var signedXml = new SignedXml(request);
            signedXml.LoadXml(request.DocumentElement);
            X509Certificate2 signer = signedXml.KeyInfo.OfType<KeyInfoX509Data>().SelectMany(d => d.Certificates.Cast<X509Certificate2>()).FirstOrDefault();
            List<Reference> references = signedXml.SignedInfo.References.Cast<Reference>().ToList();
            if (signer == null || !signedXml.CheckSignature(signer, true))
                throw new Refusal(400, "Podpis dokumentu InitUpload jest nieprawidłowy.");
            if (!references.Any(r => r.Uri == "#" + ((XmlElement)initUpload.ParentNode).GetAttribute("Id")) || !references.Any(r => r.Type == "http://uri.etsi.org/01903#SignedProperties"))
                throw new Refusal(400, "Podpis nie obejmuje dokumentu InitUpload albo właściwości podpisanych (XAdES).");

            var session = new Session { Document = (XmlElement)initUpload.SelectSingleNode("mf:DocumentList/mf:Document", ns), Namespaces = ns };
            try
            {
                session.Key = keyEncryptionKey.Decrypt(Convert.FromBase64String(initUpload.SelectSingleNode("mf:EncryptionKey", ns).InnerText), false);
            }
            catch (CryptographicException)
            {
            }
            session.IV = Convert.FromBase64String(session.Document.SelectSingleNode("mf:FileSignatureList/mf:Encryption/mf:AES/mf:IV", ns).InnerText);
            foreach (XmlElement file in session.Document.SelectNodes("mf:FileSignatureList/mf:FileSignature", ns))
                session.Parts.Add(new Part
                {
                    Blob = Guid.NewGuid().ToString("N"), FileName = file.SelectSingleNode("mf:FileName", ns).InnerText,
                    Length = int.Parse(file.SelectSingleNode("mf:ContentLength", ns).InnerText), MD5 = file.SelectSingleNode("mf:HashValue", ns).InnerText
                });
            string referenceNumber = Guid.NewGuid().ToString("N");
            sessions[referenceNumber] = session;
            Console.WriteLine(DateTime.Now.ToString("T") + " sesja " + referenceNumber + ": " + session.Text("mf:FileName") + ", podpisał " + signer.Subject);
            return json.Serialize(new
            {
                ReferenceNumber = referenceNumber, TimeoutInSec = 900,
                RequestToUploadFileList = session.Parts.Select(p => new
                {
                    BlobName = p.Blob, FileName = p.FileName, Url = address + "blob/" + referenceNumber + "/" + p.Blob, Method = "PUT",
                    HeaderList = new[] { new { Key = "x-ms-blob-type", Value = "BlockBlob" } }
                })
            });
        }

        private string FinishUpload(byte[] body)
        {
            var request = json.Deserialize<Dictionary<string, object>>(Encoding.UTF8.GetString(body));
            string referenceNumber = (string)request["ReferenceNumber"];
            Session session = FindSession(referenceNumber);
            var blobs = ((System.Collections.IEnumerable)request["AzureBlobNameList"]).Cast<string>().ToList();
            using (MD5 md5 = MD5.Create())
                foreach (Part part in session.Parts)
                    if (!blobs.Contains(part.Blob) || part.Content == null || part.Content.Length != part.Length || Convert.ToBase64String(md5.ComputeHash(part.Content)) != part.MD5)
                        throw new Refusal(400, "Część " + part.FileName + " nie została przesłana albo jej długość lub skrót MD5 się nie zgadza.");
            try
            {
                session.Check();
                session.Code = 200;
                session.Description = "Przetwarzanie dokumentu zakończone poprawnie, pobierz UPO.";
                session.Upo = new XElement("Potwierdzenie",
                    new XElement("NazwaPodmiotuPrzyjmujacego", "Ministerstwo Finansów (bramka zastępcza)"),
                    new XElement("NumerReferencyjny", referenceNumber),
                    new XElement("SkrotDokumentu", session.Text("mf:HashValue")),
                    new XElement("NazwaPliku", session.Text("mf:FileName")),
                    new XElement("KodFormularza", new XAttribute("kodSystemowy", ((XmlElement)session.Document.SelectSingleNode("mf:FormCode", session.Namespaces)).GetAttribute("systemCode")),
                        session.Text("mf:FormCode")),
                    new XElement("DataWplyniecia", DateTime.Now.ToString("s")),
                    new XElement("DataPrzyjeciaUPO", DateTime.Now.ToString("s"))).ToString();
            }
            catch (Exception ex) when (ex is Refusal || ex is CryptographicException || ex is InvalidDataException || ex is XmlException)
            {
                session.Code = 400;
                session.Description = "Dokument odrzucony: " + ex.Message;
            }
            Console.WriteLine(DateTime.Now.ToString("T") + " sesja " + referenceNumber + ": " + session.Code + " " + session.Description);
            return "{}";
        }

        private class Session
        {
            public XmlElement Document;
            public XmlNamespaceManager Namespaces;
            public byte[] Key;
            public byte[] IV;
            public readonly List<Part> Parts = new List<Part>();
            public int Code = 100;
            public string Description = "Sesja wysyłki rozpoczęta; przesyłanie pliku nie zostało zakończone.";
            public string Upo;

            public string Text(string xpath)
            {
                return Document.SelectSingleNode(xpath, Namespaces).InnerText;
            }

            /// <summary>
            /// Decrypts and joins the parts, unzips the one file and compares it with the
            /// InitUpload's length and SHA-256; throws when anything fails.
            /// </summary>
            public void Check()
            {
                if (Key == null || Key.Length != 32)
                    throw new Refusal(400, "nie można odszyfrować klucza szyfrującego (zaszyfrowano go innym certyfikatem niż certyfikat bramki).");
                var zip = new MemoryStream();
                using (Aes aes = Aes.Create())
                {
                    aes.Key = Key;
                    aes.IV = IV;
                    foreach (Part part in Parts)
                    {
                        byte[] plain = aes.CreateDecryptor().TransformFinalBlock(part.Content, 0, part.Content.Length);
                        zip.Write(plain, 0, plain.Length);
                    }
                }
                zip.Position = 0;
                byte[] file;
                using (var archive = new ZipArchive(zip, ZipArchiveMode.Read))
                {
                    if (archive.Entries.Count != 1)
                        throw new Refusal(400, "archiwum powinno zawierać jeden plik, zawiera " + archive.Entries.Count + ".");
                    using (Stream entry = archive.Entries[0].Open())
                    using (var content = new MemoryStream())
                    {
                        entry.CopyTo(content);
                        file = content.ToArray();
                    }
                }
                using (SHA256 sha256 = SHA256.Create())
                    if (file.Length != long.Parse(Text("mf:ContentLength")) || Convert.ToBase64String(sha256.ComputeHash(file)) != Text("mf:HashValue"))
                        throw new Refusal(400, "długość lub skrót SHA-256 pliku nie zgadza się z dokumentem InitUpload.");
                new XmlDocument().Load(new MemoryStream(file));
            }
        }

        private class Part
        {
            public string Blob;
            public string FileName;
            public int Length;
            public string MD5;
            public byte[] Content;
        }

        private class Refusal : Exception
        {
            public readonly int Status;

            public Refusal(int status, string message) : base(message)
            {
                Status = status;
            }
        }
    }

    internal static class Program
    {
        /// <summary>
        /// Serves at the address given as the argument (default DefaultAddress) until killed, with
        /// the key encryption certificate put into CurrentUser\My for the program's send dialog.
        /// </summary>
        private static void Main(string[] args)
        {
            var server = new JpkGatewayServer(args.Length > 0 ? args[0] : JpkGatewayServer.DefaultAddress);
            server.Start();
            server.InstallKeyEncryptionCertificate();
            Console.WriteLine("JPK gateway stand-in on " + (args.Length > 0 ? args[0] : JpkGatewayServer.DefaultAddress) + "; key encryption certificate in CurrentUser\\My: " +
                server.KeyEncryptionCertificate.Subject + ", thumbprint " + server.KeyEncryptionCertificate.Thumbprint);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
