// Stand-in for the ePUAP mailbox service (web service "skrytka", operation nadaj), which takes the
// documents the program sends to a public body's mailbox and cannot be had here. It listens on a
// loopback address and checks each request: a SOAP envelope with the sender id, mailbox address,
// response address and trial flag headers, an XML-DSig signature of the whole envelope in the
// WS-Security header made with the certificate it carries, and a well-formed XML document. It
// answers with a receipt (status, document id, UPP id), or with a SOAP fault when a check fails or
// the mailbox address is not one of those it knows. It also issues self-signed test certificates,
// as the ePUAP administrator issues a public body's certificate.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using MX = Mono.Security.X509;

namespace Stubs.EPuapServer
{
    /// <summary>
    /// Receives documents for a fixed list of mailbox addresses.
    /// </summary>
    public class EPuapMailboxServer
    {
        /// <summary>
        /// The program's default Configuration.EPuapServiceAddress (and, below it, the test address).
        /// </summary>
        public const string DefaultPrefix = "http://127.0.0.1:8732/epuap/";
        public static readonly string[] DefaultMailboxes = { "/urzad-testowy/skrytka", "/gmina-testowa/SkrytkaESP" };

        private const string SoapNs = "http://schemas.xmlsoap.org/soap/envelope/";
        private const string ObiNs = "http://wsdl.epuap.gov.pl/obiekty/";
        private const string WsseNs = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd";
        private readonly HttpListener listener = new HttpListener();
        private readonly HashSet<string> mailboxes;
        private int lastId;

        public EPuapMailboxServer(string prefix, params string[] mailboxes)
        {
            listener.Prefixes.Add(prefix);
            this.mailboxes = new HashSet<string>(mailboxes, StringComparer.OrdinalIgnoreCase);
        }

        public void Start()
        {
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        /// <summary>
        /// Makes a self-signed certificate with its private key (RSA 2048, valid for a year); with
        /// addToStore it is also put, key included, into Mono's CurrentUser\My store, where the
        /// program looks for its signing certificate.
        /// </summary>
        public static X509Certificate2 IssueTestCertificate(string subject, bool addToStore)
        {
            RSACryptoServiceProvider key = new RSACryptoServiceProvider(2048);
            MX.X509CertificateBuilder builder = new MX.X509CertificateBuilder(3)
            {
                SerialNumber = Guid.NewGuid().ToByteArray().Take(8).ToArray(), IssuerName = subject, SubjectName = subject,
                NotBefore = DateTime.UtcNow.AddDays(-1), NotAfter = DateTime.UtcNow.AddYears(1), SubjectPublicKey = key, Hash = "SHA256"
            };
            MX.X509Certificate certificate = new MX.X509Certificate(builder.Sign(key)) { RSA = key };
            if (addToStore)
                MX.X509StoreManager.CurrentUser.Personal.Import(certificate);
            MX.PKCS12 pfx = new MX.PKCS12 { Password = "test" };
            pfx.AddCertificate(certificate);
            pfx.AddPkcs8ShroudedKeyBag(key);
            return new X509Certificate2(pfx.GetBytes(), "test", X509KeyStorageFlags.Exportable);
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception ex) when (ex is HttpListenerException || ex is ObjectDisposedException || ex is InvalidOperationException)
                {
                    return;
                }
                XElement answer;
                try
                {
                    answer = Receive(context.Request);
                    context.Response.StatusCode = 200;
                }
                catch (Exception ex)
                {
                    Console.WriteLine(DateTime.Now.ToString("T") + " odrzucono: " + ex.Message);
                    answer = new XElement(XName.Get("Fault", SoapNs), new XElement("faultcode", "soap:Client"), new XElement("faultstring", ex.Message));
                    context.Response.StatusCode = 500;
                }
                byte[] body = Encoding.UTF8.GetBytes(new XElement(XName.Get("Envelope", SoapNs), new XAttribute(XNamespace.Xmlns + "soap", SoapNs),
                    new XElement(XName.Get("Body", SoapNs), answer)).ToString(SaveOptions.DisableFormatting));
                context.Response.ContentType = "text/xml; charset=utf-8";
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        /// <summary>
        /// Checks the request and returns the OdpowiedzSkrytki element; throws (Refusal, XmlException,
        /// FormatException …) when a check fails.
        /// </summary>
        private XElement Receive(HttpListenerRequest httpRequest)
        {
            if (httpRequest.HttpMethod != "POST" || httpRequest.Headers["SOAPAction"] == null)
                throw new Refusal("Oczekiwano żądania SOAP (POST z nagłówkiem SOAPAction).");
            XmlDocument request = new XmlDocument { PreserveWhitespace = true };
            request.Load(httpRequest.InputStream);
            XmlNamespaceManager ns = new XmlNamespaceManager(request.NameTable);
            ns.AddNamespace("s", SoapNs);
            ns.AddNamespace("obi", ObiNs);
            ns.AddNamespace("wsse", WsseNs);
            ns.AddNamespace("ds", SignedXml.XmlDsigNamespaceUrl);
            XmlElement signature = request.SelectSingleNode("/s:Envelope/s:Header/wsse:Security/ds:Signature", ns) as XmlElement;
            if (signature == null)
                throw new Refusal("Brak podpisu żądania w nagłówku WS-Security.");
            SignedXml signedXml = new SignedXml(request);
            signedXml.LoadXml(signature);
            X509Certificate2 certificate = signedXml.KeyInfo.OfType<KeyInfoX509Data>().SelectMany(d => d.Certificates.Cast<X509Certificate2>()).FirstOrDefault();
            if (certificate == null || signedXml.SignedInfo.References.Count != 1 || ((Reference)signedXml.SignedInfo.References[0]).Uri != "" || !signedXml.CheckSignature(certificate, true))
                throw new Refusal("Podpis żądania jest nieprawidłowy albo nie obejmuje całej koperty.");
            if (DateTime.Now < certificate.NotBefore || DateTime.Now > certificate.NotAfter)
                throw new Refusal("Certyfikat podpisu jest nieważny.");

            string Header(string name)
            {
                XmlNode node = request.SelectSingleNode("/s:Envelope/s:Header/obi:" + name, ns);
                return node == null ? "" : node.InnerText.Trim();
            }
            string mailbox = Header("AdresSkrytki");
            if (Header("IdentyfikatorPodmiotu").Length == 0)
                throw new Refusal("Brak identyfikatora podmiotu nadawcy.");
            if (!mailboxes.Contains(mailbox))
                throw new Refusal("Skrytka o adresie '" + mailbox + "' nie istnieje.");
            XmlNode content = request.SelectSingleNode("/s:Envelope/s:Body/obi:Dokument/zawartosc", ns);
            if (content == null)
                throw new Refusal("Brak dokumentu w treści żądania.");
            new XmlDocument().Load(new MemoryStream(Convert.FromBase64String(content.InnerText)));

            bool trial = Header("CzyProbne") == "true";
            string id = trial ? null : Interlocked.Increment(ref lastId).ToString();
            Console.WriteLine(DateTime.Now.ToString("T") + " " + (trial ? "sprawdzono (próbnie) dokument do " : "przyjęto dokument " + id + " do ") + mailbox);
            return new XElement(XName.Get("OdpowiedzSkrytki", ObiNs), new XAttribute(XNamespace.Xmlns + "obi", ObiNs),
                new XElement("status", new XElement("kod", 1), new XElement("komunikat", trial ? "Dokument jest poprawny (wysyłka próbna)." : "Dokument przyjęto do skrytki.")),
                new XElement("identyfikatorDokumentu", id),
                new XElement("identyfikatorUpp", trial ? null : "UPP-" + id));
        }

        private class Refusal : Exception
        {
            public Refusal(string message) : base(message) { }
        }
    }

    internal static class Program
    {
        /// <summary>
        /// Serves on the prefix given as the first argument (default DefaultPrefix) for the mailbox
        /// addresses given after it (default DefaultMailboxes) until killed. With --certificate
        /// [subject] it only issues a test certificate into the CurrentUser\My store.
        /// </summary>
        private static void Main(string[] args)
        {
            if (args.Length > 0 && args[0] == "--certificate")
            {
                X509Certificate2 certificate = EPuapMailboxServer.IssueTestCertificate(args.Length > 1 ? args[1] : "CN=Podmiot testowy ePUAP", true);
                Console.WriteLine("Certyfikat testowy w magazynie CurrentUser\\My: " + certificate.Subject + ", odcisk " + certificate.Thumbprint);
                return;
            }
            string prefix = args.Length > 0 ? args[0] : EPuapMailboxServer.DefaultPrefix;
            string[] mailboxes = args.Length > 1 ? args.Skip(1).ToArray() : EPuapMailboxServer.DefaultMailboxes;
            new EPuapMailboxServer(prefix, mailboxes).Start();
            Console.WriteLine("ePUAP mailbox service stand-in on " + prefix + " for: " + String.Join(", ", mailboxes));
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
