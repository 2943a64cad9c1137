/*
 * Builds XAdES-BES signatures on top of SignedXml. The caller fills a XadesObject tree (target,
 * SignedProperties Id, signing time, certificate digests and issuer serials), passes it to
 * AddXadesObject, then signs as usual. QualifyingProperties.GetXml turns the tree into XML once,
 * during that call. The SignedProperties element lives in a private XmlDocument kept in a field,
 * and GetIdElement returns it when the reference is resolved. GetXml adds an Id to SignatureValue
 * after signing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Numerics;
using System.Security.Cryptography.Xml;
using System.Xml;
using System.Xml.Linq;

namespace Microsoft.Xades
{
    /// <summary>
    /// SignedXml making XAdES-BES signatures: AddXadesObject puts the qualifying properties in a
    /// ds:Object and signs their SignedProperties through a reference of the XAdES type. That
    /// reference uses exclusive canonicalisation, so its digest does not depend on the namespaces
    /// of the Signature around it, and GetIdElement finds SignedProperties before the object is
    /// part of any document.
    /// </summary>
    internal class XadesSignedXml : SignedXml
    {
        public const string XadesNamespaceUri = "http://uri.etsi.org/01903/v1.3.2#";
        public const string SignedPropertiesType = "http://uri.etsi.org/01903#SignedProperties";
        /// <summary>
        /// Set by AddXadesObject. The element belongs to the private document built there, not to
        /// the document passed to the constructor, so the base lookup cannot find it.
        /// </summary>
        private XmlElement signedProperties;

        public XadesSignedXml(XmlDocument document) : base(document)
        {
        }

        /// <summary>
        /// Id that GetXml gives the SignatureValue element.
        /// </summary>
        public string SignatureValueId { get; set; }

        /// <summary>
        /// Must be called after the XadesObject is fully filled and before ComputeSignature. The
        /// properties are serialised here, so later changes to the tree are not signed, and the
        /// reference is only added here.
        /// </summary>
        public void AddXadesObject(XadesObject xadesObject)
        {
            XmlDocument properties = new XmlDocument();
            properties.LoadXml(xadesObject.QualifyingProperties.GetXml().ToString(SaveOptions.DisableFormatting));
            // The cast relies on QualifyingProperties.GetXml writing SignedProperties as the first
            // child of QualifyingProperties.
            signedProperties = (XmlElement)properties.DocumentElement.FirstChild;
            // The whole QualifyingProperties element becomes the content of the ds:Object.
            AddObject(new DataObject { Data = properties.ChildNodes });
            // The Id is read from the loaded element, so the fragment always matches what
            // GetIdElement compares against.
            Reference reference = new Reference("#" + signedProperties.GetAttribute("Id")) { Type = SignedPropertiesType };
            reference.AddTransform(new XmlDsigExcC14NTransform());
            AddReference(reference);
        }

        public override XmlElement GetIdElement(XmlDocument document, string idValue)
        {
            // Compared against the Id held in the private document. Every other id, and every call
            // made before AddXadesObject, goes to the base lookup in the signed document.
            if (signedProperties != null && signedProperties.GetAttribute("Id") == idValue)
                return signedProperties;
            return base.GetIdElement(document, idValue);
        }

        /// <summary>
        /// Hides rather than overrides the base GetXml, so the Id is added only when the call is
        /// made through a XadesSignedXml reference.
        /// </summary>
        public new XmlElement GetXml()
        {
            XmlElement signature = base.GetXml();
            if (SignatureValueId != null)
                ((XmlElement)signature.GetElementsByTagName("SignatureValue", XmlDsigNamespaceUrl)[0]).SetAttribute("Id", SignatureValueId);
            return signature;
        }
    }

    internal class XadesObject
    {
        /// <summary>
        /// Read by AddXadesObject, so it must be filled before that call.
        /// </summary>
        public readonly QualifyingProperties QualifyingProperties = new QualifyingProperties();
    }

    internal class QualifyingProperties
    {
        /// <summary>
        /// Written as the Target attribute of QualifyingProperties.
        /// </summary>
        public string Target;
        public readonly SignedProperties SignedProperties = new SignedProperties();

        /// <summary>
        /// The xades:QualifyingProperties element, SignedProperties its first child; serial
        /// numbers (hexadecimal, as X509Certificate2 gives them) are written in decimal.
        /// </summary>
        internal XElement GetXml()
        {
            // The ds and xades namespaces are declared once on QualifyingProperties, so the ds
            // elements inside carry no declarations of their own.
            XNamespace xades = XadesSignedXml.XadesNamespaceUri, ds = SignedXml.XmlDsigNamespaceUrl;
            SignedSignatureProperties properties = SignedProperties.SignedSignatureProperties;
            // SigningTime is written in Local mode, with the machine's UTC offset. Each entry of
            // CertCollection becomes one Cert, in list order. A "0" is put before the serial
            // because HexNumber parsing treats a first digit of 8 or above as a negative sign:
            // "FF" alone reads as -1, while "0FF" reads as 255.
            return new XElement(xades + "QualifyingProperties", new XAttribute(XNamespace.Xmlns + "xades", xades), new XAttribute(XNamespace.Xmlns + "ds", ds),
                new XAttribute("Target", Target), new XElement(xades + "SignedProperties", new XAttribute("Id", SignedProperties.Id),
                    new XElement(xades + "SignedSignatureProperties",
                        new XElement(xades + "SigningTime", XmlConvert.ToString(properties.SigningTime, XmlDateTimeSerializationMode.Local)),
                        new XElement(xades + "SigningCertificate", properties.SigningCertificate.CertCollection.Select(c => new XElement(xades + "Cert",
                            new XElement(xades + "CertDigest", new XElement(ds + "DigestMethod", new XAttribute("Algorithm", c.CertDigest.DigestMethod.Algorithm)),
                                new XElement(ds + "DigestValue", Convert.ToBase64String(c.CertDigest.DigestValue))),
                            new XElement(xades + "IssuerSerial", new XElement(ds + "X509IssuerName", c.IssuerSerial.X509IssuerName),
                                new XElement(ds + "X509SerialNumber", BigInteger.Parse("0" + c.IssuerSerial.X509SerialNumber, NumberStyles.HexNumber).ToString(CultureInfo.InvariantCulture)))))))));
        }
    }

    internal class SignedProperties
    {
        public string Id;
        public readonly SignedSignatureProperties SignedSignatureProperties = new SignedSignatureProperties();
    }

    internal class SignedSignatureProperties
    {
        public DateTime SigningTime;
        public readonly SigningCertificate SigningCertificate = new SigningCertificate();
    }

    internal class SigningCertificate
    {
        public readonly List<Cert> CertCollection = new List<Cert>();
    }

    internal class Cert
    {
        public readonly IssuerSerial IssuerSerial = new IssuerSerial();
        public readonly CertDigest CertDigest = new CertDigest();
    }

    internal class IssuerSerial
    {
        public string X509IssuerName;
        /// <summary>
        /// Hexadecimal digits; GetXml writes them in decimal.
        /// </summary>
        public string X509SerialNumber;
    }

    internal class CertDigest
    {
        public readonly DigestMethod DigestMethod = new DigestMethod();
        /// <summary>
        /// Raw digest bytes, written as Base64.
        /// </summary>
        public byte[] DigestValue;
    }

    internal class DigestMethod
    {
        public string Algorithm;
    }
}
