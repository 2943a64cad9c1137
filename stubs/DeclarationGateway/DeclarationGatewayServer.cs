// Stand-in for the Ministry of Finance's declaration gateway (e-Deklaracje, GateService), which
// takes the signed tax declarations the program sends and cannot be had here. It listens on a
// loopback address for SOAP 1.1 requests:
//   sendDocument(document)  a declaration inside an enveloping XAdES signature (base64): answers
//        with a reference number and status 301 (being processed) and checks the document: the
//        signature must verify with the certificate it carries and cover the declaration and the
//        XAdES signed properties, and the certificate must be valid today
//   requestUPO(refId)  status 200 with the receipt (UPO) for a declaration that passed the checks,
//        403 (signature) or 404 (certificate) with the reason for one that did not, 408 for a
//        document that is not a signed declaration, 300 for an unknown reference number
// A request it cannot read gets a SOAP fault.
using System;
using System.Collections.Concurrent;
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

namespace Stubs.DeclarationGateway
{
    /// <summary>
    /// Receives declarations at one listen prefix.
    /// </summary>
    public class DeclarationGatewayServer
    {
        /// <summary>
        /// The program's default Configuration.DeclarationGatewayAddress.
        /// </summary>
        public const string DefaultPrefix = "http://127.0.0.1:8734/bramka/";
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/", Gate = "https://bramka.e-deklaracje.mf.gov.pl/xsd";
        private readonly HttpListener listener = new HttpListener();
        private readonly ConcurrentDictionary<string, XElement[]> results = new ConcurrentDictionary<string, XElement[]>();

        public DeclarationGatewayServer(string prefix)
        {
            listener.Prefixes.Add(prefix);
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
                    answer = Answer(XElement.Load(context.Request.InputStream).Element(Soap + "Body").Elements().First());
                }
                catch (Exception ex)
                {
                    Console.WriteLine(DateTime.Now.ToString("T") + " odrzucono żądanie: " + ex.Message);
                    answer = new XElement(Soap + "Fault", new XElement("faultcode", "soap:Client"), new XElement("faultstring", ex.Message));
                    context.Response.StatusCode = 500;
                }
                byte[] body = Encoding.UTF8.GetBytes(new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Soap.NamespaceName),
                    new XElement(Soap + "Body", answer)).ToString(SaveOptions.DisableFormatting));
                context.Response.ContentType = "text/xml; charset=utf-8";
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        private XElement Answer(XElement operation)
        {
            if (operation.Name == Gate + "sendDocument")
            {
                byte[] document = Convert.FromBase64String((string)operation.Element(Gate + "document"));
                string referenceNumber = Guid.NewGuid().ToString("N");
                XElement[] result = results[referenceNumber] = Check(document, referenceNumber);
                Console.WriteLine(DateTime.Now.ToString("T") + " dokument " + referenceNumber + ": " + result[0].Value + " " + result[1].Value);
                return new XElement(Gate + "sendDocumentResponse", new XElement(Gate + "refId", referenceNumber),
                    Status(301, "Dokument w trakcie przetwarzania, sprawdź wynik następnej weryfikacji dokumentu"));
            }
            if (operation.Name == Gate + "requestUPO")
            {
                XElement[] result;
                return new XElement(Gate + "requestUPOResponse", results.TryGetValue((string)operation.Element(Gate + "refId") ?? "", out result) ? result : Status(300, "Brak dokumentu"));
            }
            throw new InvalidOperationException("Nieznana operacja " + operation.Name.LocalName + ".");
        }

        private static XElement[] Status(int status, string description, string upo = null)
        {
            return new[] { new XElement(Gate + "status", status), new XElement(Gate + "statusOpis", description), new XElement(Gate + "upo", upo) };
        }

        /// <summary>
        /// The status (and receipt) the document earns.
        /// </summary>
        private static XElement[] Check(byte[] document, string referenceNumber)
        {
            var xml = new XmlDocument { PreserveWhitespace = true };
            try
            {
                xml.Load(new MemoryStream(document));
            }
            catch (XmlException ex)
            {
                return Status(408, "Dokument zawiera błędy uniemożliwiające jego przetworzenie: " + ex.Message);
            }
            var ns = new XmlNamespaceManager(xml.NameTable);
            ns.AddNamespace("ds", SignedXml.XmlDsigNamespaceUrl);
            var declaration = xml.SelectSingleNode("/ds:Signature/ds:Object/*[local-name() != 'QualifyingProperties']", ns) as XmlElement;
            if (declaration == null)
                return Status(408, "Dokument zawiera błędy uniemożliwiające jego przetworzenie: oczekiwano podpisu XAdES otaczającego deklarację.");
            var signedXml = new SignedXml(xml);
            signedXml.LoadXml(xml.DocumentElement);
            X509Certificate2 signer = signedXml.KeyInfo.OfType<KeyInfoX509Data>().SelectMany(d => d.Certificates.Cast<X509Certificate2>()).FirstOrDefault();
            var references = signedXml.SignedInfo.References.Cast<Reference>().ToList();
            if (signer == null || !signedXml.CheckSignature(signer, true) || !references.Any(r => r.Uri == "#" + ((XmlElement)declaration.ParentNode).GetAttribute("Id"))
                || !references.Any(r => r.Type == "http://uri.etsi.org/01903#SignedProperties"))
                return Status(403, "Dokument z niepoprawnym podpisem");
            if (DateTime.Now < signer.NotBefore || DateTime.Now > signer.NotAfter)
                return Status(404, "Dokument z nieważnym certyfikatem");
            string form = declaration.GetAttribute("Typ");
            using (SHA1 sha1 = SHA1.Create())
                return Status(200, "Przetwarzanie dokumentu zakończone poprawnie, pobierz UPO", new XElement("Potwierdzenie",
                    new XElement("NazwaPodmiotuPrzyjmujacego", "Ministerstwo Finansów (bramka zastępcza)"),
                    new XElement("NumerReferencyjny", referenceNumber),
                    new XElement("SkrotDokumentu", Convert.ToBase64String(sha1.ComputeHash(document))),
                    new XElement("KodFormularza", form.Length > 0 ? form : declaration.LocalName),
                    new XElement("Podpisujacy", signer.GetNameInfo(X509NameType.SimpleName, false)),
                    new XElement("DataWplyniecia", DateTime.Now.ToString("s")),
                    new XElement("DataPrzyjeciaUPO", DateTime.Now.ToString("s"))).ToString());
        }
    }

    internal static class Program
    {
        /// <summary>
        /// Serves on the prefix given as the argument (default DefaultPrefix) until killed.
        /// </summary>
        private static void Main(string[] args)
        {
            string prefix = args.Length > 0 ? args[0] : DeclarationGatewayServer.DefaultPrefix;
            new DeclarationGatewayServer(prefix).Start();
            Console.WriteLine("Declaration gateway stand-in on " + prefix);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
