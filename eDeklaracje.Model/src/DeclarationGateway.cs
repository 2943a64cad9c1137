using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace eDeklaracje.Model
{
    /// <summary>
    /// The gateway's answer about one declaration: its reference number (after sending), status
    /// (200 accepted, 300-399 not yet decided, 400 and above rejected) with its description, and
    /// the receipt (UPO) of an accepted declaration.
    /// </summary>
    public class DeclarationGatewayAnswer
    {
        public string ReferenceNumber { get; set; }
        public int Status { get; set; }
        public string StatusDescription { get; set; }
        public XmlDocument Upo { get; set; }
    }

    /// <summary>
    /// Client of the ministry's declaration gateway (SOAP 1.1) at the configuration's
    /// DeclarationGatewayAddress: sendDocument takes a signed declaration, requestUPO asks for its
    /// status and receipt by the reference number sendDocument gave.
    /// </summary>
    public class DeclarationGateway
    {
        public const string Namespace = "https://bramka.e-deklaracje.mf.gov.pl/xsd";
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/", Gate = Namespace;

        public DeclarationGatewayAnswer SendDocument(byte[] signedDocument)
        {
            return Call("sendDocument", new XElement(Gate + "document", Convert.ToBase64String(signedDocument)));
        }

        public DeclarationGatewayAnswer RequestUpo(string referenceNumber)
        {
            return Call("requestUPO", new XElement(Gate + "refId", referenceNumber), new XElement(Gate + "language", "pl"));
        }

        /// <summary>
        /// Throws ApplicationException when the gateway refuses the request (a SOAP fault, sent
        /// with HTTP 500) and WebException when it cannot be reached.
        /// </summary>
        private static DeclarationGatewayAnswer Call(string operation, params XElement[] arguments)
        {
            var request = (HttpWebRequest)WebRequest.Create(Configurator.Configurator.GetCurrentConfiguration().DeclarationGatewayAddress);
            request.Method = "POST";
            request.ContentType = "text/xml; charset=utf-8";
            request.Headers.Add("SOAPAction", "\"" + operation + "\"");
            byte[] body = Encoding.UTF8.GetBytes(new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Soap.NamespaceName),
                new XElement(Soap + "Body", new XElement(Gate + operation, arguments))).ToString(SaveOptions.DisableFormatting));
            using (Stream stream = request.GetRequestStream())
                stream.Write(body, 0, body.Length);
            WebResponse response;
            try
            {
                response = request.GetResponse();
            }
            catch (WebException ex) when (ex.Response is HttpWebResponse && ((HttpWebResponse)ex.Response).StatusCode == HttpStatusCode.InternalServerError)
            {
                response = ex.Response;
            }
            XElement answer;
            using (response)
                answer = XElement.Load(response.GetResponseStream()).Element(Soap + "Body").Elements().Single();
            if (answer.Name == Soap + "Fault")
                throw new ApplicationException("Bramka Ministerstwa Finansów odrzuciła żądanie: " + (string)answer.Element("faultstring"));
            string upo = (string)answer.Element(Gate + "upo");
            var result = new DeclarationGatewayAnswer
            {
                ReferenceNumber = (string)answer.Element(Gate + "refId"), Status = (int)answer.Element(Gate + "status"),
                StatusDescription = (string)answer.Element(Gate + "statusOpis")
            };
            if (!string.IsNullOrEmpty(upo))
            {
                result.Upo = new XmlDocument();
                result.Upo.LoadXml(upo);
            }
            return result;
        }
    }
}
