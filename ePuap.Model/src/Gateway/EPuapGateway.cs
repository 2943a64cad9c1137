/*
 * Sends one XML document to an ePUAP mailbox over SOAP and turns the reply into a receipt.
 * SendDocument saves the caller's document to bytes and Base64-encodes them into the body. It
 * writes the sender, mailbox, reply address and trial flag into the header and leaves an empty
 * WS-Security element there. Sign then signs the finished envelope and fills that element, and
 * Post sends it and returns whatever envelope comes back, fault or not. SendDocument reads the
 * fault or the reply from that envelope; the service address is the only state kept between calls.
 */
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace ePuap.Gateway
{
    /// <summary>
    /// Client of the ePUAP mailbox service (skrytka, operation nadaj) at one address: sends one XML
    /// document in a SOAP 1.1 envelope whose WS-Security header holds an XML-DSig signature of the
    /// whole envelope, made with the sender's certificate.
    /// </summary>
    public class EPuapGateway
    {
        private const string SoapNs = "http://schemas.xmlsoap.org/soap/envelope/";
        private const string ObiNs = "http://wsdl.epuap.gov.pl/obiekty/";
        private const string WsseNs = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd";
        private readonly string serviceAddress;

        public EPuapGateway(string serviceAddress)
        {
            // An empty address is rejected as well as null, with ArgumentNullException in both
            // cases.
            if (String.IsNullOrEmpty(serviceAddress)) throw new ArgumentNullException("serviceAddress");
            this.serviceAddress = serviceAddress;
        }

        /// <summary>
        /// testTransmissionOnlyValidate asks for a trial send, which the service only validates.
        /// Throws ApplicationException when the service refuses the document (SOAP fault) and
        /// WebException when it cannot be reached; otherwise never returns null.
        /// </summary>
        public EPuapSendDocumentReceipt SendDocument(string senderId, string destinationAddress, string responseAddress, bool testTransmissionOnlyValidate, string documentName, XmlDocument xmlDocument, X509Certificate2 certificate)
        {
            // Checked before anything is built, because Sign needs the private key; a null
            // certificate gets the same ArgumentException.
            if (certificate == null || !certificate.HasPrivateKey)
                throw new ArgumentException("Certyfikat nie zawiera klucza prywatnego, nie można nim podpisać dokumentu.", "certificate");
            byte[] content;
            using (MemoryStream stream = new MemoryStream())
            {
                // The document is saved whole and travels as Base64 in zawartosc, so its bytes
                // reach the service unchanged instead of being merged into the envelope's XML.
                xmlDocument.Save(stream);
                content = stream.ToArray();
            }
            XNamespace s = SoapNs, obi = ObiNs, wsse = WsseNs;
            // The Security header starts empty and must already exist here, because Sign looks it
            // up and appends the signature to it. nazwaPliku, typPliku and zawartosc are in no
            // namespace. Example: documentName "deklaracja" with testTransmissionOnlyValidate true
            // gives nazwaPliku "deklaracja.xml" and CzyProbne "true".
            XElement envelope = new XElement(s + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", SoapNs), new XAttribute(XNamespace.Xmlns + "obi", ObiNs),
                new XElement(s + "Header",
                    new XElement(wsse + "Security", new XAttribute(XNamespace.Xmlns + "wsse", WsseNs), new XAttribute(s + "mustUnderstand", "1")),
                    new XElement(obi + "IdentyfikatorPodmiotu", senderId),
                    new XElement(obi + "AdresSkrytki", destinationAddress),
                    new XElement(obi + "AdresOdpowiedzi", responseAddress),
                    new XElement(obi + "CzyProbne", testTransmissionOnlyValidate ? "true" : "false")),
                new XElement(s + "Body", new XElement(obi + "Dokument",
                    new XElement("nazwaPliku", documentName + ".xml"),
                    new XElement("typPliku", "text/xml"),
                    new XElement("zawartosc", Convert.ToBase64String(content)))));
            // SignedXml works on an XmlDocument, so the envelope is loaded into one; whitespace is
            // preserved so the nodes that get signed are the same ones Post serializes.
            XmlDocument request = new XmlDocument { PreserveWhitespace = true };
            using (XmlReader reader = envelope.CreateReader())
                request.Load(reader);
            // Signing must be the last change to the envelope: anything added outside the
            // signature afterwards would no longer match the digest.
            Sign(request, certificate);

            XmlDocument answer = Post(request);
            XmlNamespaceManager ns = new XmlNamespaceManager(answer.NameTable);
            ns.AddNamespace("s", SoapNs);
            ns.AddNamespace("obi", ObiNs);
            // faultstring is unqualified, as SOAP 1.1 fault children are; Post hands back the HTTP
            // 500 fault envelope, so a refusal is reported here rather than as a WebException.
            XmlNode fault = answer.SelectSingleNode("/s:Envelope/s:Body/s:Fault/faultstring", ns);
            if (fault != null)
                throw new ApplicationException("Usługa ePUAP odrzuciła dokument: " + fault.InnerText);
            XmlNode reply = answer.SelectSingleNode("/s:Envelope/s:Body/obi:OdpowiedzSkrytki", ns);
            if (reply == null || reply.SelectSingleNode("status/kod") == null)
                throw new ApplicationException("Usługa ePUAP zwróciła nieoczekiwaną odpowiedź.");
            return new EPuapSendDocumentReceipt
            {
                StatusKod = Int32.Parse(reply.SelectSingleNode("status/kod").InnerText),
                StatusKomunikat = Text(reply, "status/komunikat"),
                IdentyfikatorDokumentu = Text(reply, "identyfikatorDokumentu"),
                IdentyfikatorUPP = Text(reply, "identyfikatorUpp")
            };
        }

        private static string Text(XmlNode node, string path)
        {
            XmlNode found = node.SelectSingleNode(path);
            return found == null ? null : found.InnerText;
        }

        /// <summary>
        /// Signs the whole envelope (enveloped signature, exclusive C14N, RSA-SHA256) and puts the
        /// signature with the certificate into the Security header.
        /// </summary>
        private static void Sign(XmlDocument request, X509Certificate2 certificate)
        {
            SignedXml signedXml = new SignedXml(request) { SigningKey = certificate.GetRSAPrivateKey() };
            signedXml.SignedInfo.CanonicalizationMethod = SignedXml.XmlDsigExcC14NTransformUrl;
            signedXml.SignedInfo.SignatureMethod = SignedXml.XmlDsigRSASHA256Url;
            // An empty URI references the whole document; the enveloped-signature transform leaves
            // the Signature element out of the digest, which is what lets it sit inside the
            // envelope it signs.
            Reference reference = new Reference("") { DigestMethod = SignedXml.XmlDsigSHA256Url };
            reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
            reference.AddTransform(new XmlDsigExcC14NTransform());
            signedXml.AddReference(reference);
            signedXml.KeyInfo = new KeyInfo();
            signedXml.KeyInfo.AddClause(new KeyInfoX509Data(certificate));
            signedXml.ComputeSignature();
            // The signature is appended only after ComputeSignature; [0] relies on the Security
            // element that SendDocument created.
            request.GetElementsByTagName("Security", WsseNs)[0].AppendChild(request.ImportNode(signedXml.GetXml(), true));
        }

        /// <summary>
        /// A SOAP fault comes back with HTTP 500; its envelope is returned like an answer.
        /// </summary>
        private XmlDocument Post(XmlDocument request)
        {
            HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(serviceAddress);
            webRequest.Method = "POST";
            webRequest.ContentType = "text/xml; charset=utf-8";
            webRequest.Headers.Add("SOAPAction", "\"http://ws.epuap.gov.pl/skrytka/nadaj\"");
            byte[] body = Encoding.UTF8.GetBytes(request.OuterXml);
            using (Stream stream = webRequest.GetRequestStream())
                stream.Write(body, 0, body.Length);
            WebResponse response;
            try
            {
                response = webRequest.GetResponse();
            }
            catch (WebException ex) when (ex.Response is HttpWebResponse && ((HttpWebResponse)ex.Response).StatusCode == HttpStatusCode.InternalServerError)
            {
                // Only an HTTP 500 that carries a response is kept; every other WebException, such
                // as a timeout or another status code, reaches the caller.
                response = ex.Response;
            }
            using (response)
            {
                XmlDocument answer = new XmlDocument();
                // The body, fault or reply, must be XML or Load throws; the using disposes the
                // response either way.
                answer.Load(response.GetResponseStream());
                return answer;
            }
        }
    }
}
