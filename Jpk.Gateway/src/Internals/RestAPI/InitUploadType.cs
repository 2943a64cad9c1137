/*
 * Describes the InitUpload request as objects that XmlSerializer writes, with public fields in
 * declaration order as elements and [XmlAttribute] fields as attributes. The single Document gives
 * the form code, file name, full length and SHA-256 hash of the whole file. Its signature list
 * then names the split-zip packaging, the AES parameters with their IV, and one FileSignature per
 * part, each with its own number, name, length and MD5 hash.
 */
using System.Xml.Serialization;

// The InitUpload document (schema http://e-dokumenty.mf.gov.pl) that opens an upload session: the
// document type, the AES key encrypted for the ministry, and the one file with its encrypted parts.
// The fixed attributes of the schema are the fields' initial values.
namespace Jpk.Gateway.Internals.RestAPI
{
    [XmlRoot("InitUpload", Namespace = Ns), XmlType(Namespace = Ns)]
    public class InitUploadType
    {
        internal const string Ns = "http://e-dokumenty.mf.gov.pl";
        public InitUploadTypeDocumentType DocumentType;
        /// <summary>
        /// Written with this text unless replaced before serializing.
        /// </summary>
        public string Version = "01.02.01.20160617";
        public InitUploadTypeEncryptionKey EncryptionKey;
        public ArrayOfDocumentType DocumentList;
    }

    [XmlType(Namespace = InitUploadType.Ns)]
    public class InitUploadTypeEncryptionKey
    {
        [XmlAttribute] public string algorithm = "RSA";
        [XmlAttribute] public string mode = "ECB";
        [XmlAttribute] public string padding = "PKCS#1";
        [XmlAttribute] public string encoding = "Base64";
        /// <summary>
        /// Holds the key already encrypted and Base64-encoded; nothing here encrypts or encodes it.
        /// </summary>
        [XmlText] public string Value;
    }

    [XmlType(Namespace = InitUploadType.Ns)]
    public class ArrayOfDocumentType
    {
        /// <summary>
        /// A single field, so the list holds one document, or none when it is left null.
        /// </summary>
        public ArrayOfDocumentTypeDocument Document;
    }

    [XmlType(Namespace = InitUploadType.Ns)]
    public class ArrayOfDocumentTypeDocument
    {
        public DocumentTypeFormCode FormCode;
        public string FileName;
        /// <summary>
        /// long, because the whole file may exceed the int range used for the part lengths.
        /// </summary>
        public long ContentLength;
        public DocumentTypeHashValue HashValue;
        public DocumentTypeFileSignatureList FileSignatureList;
    }

    [XmlType(Namespace = InitUploadType.Ns)]
    public class DocumentTypeFormCode
    {
        [XmlAttribute] public string systemCode;
        [XmlAttribute] public string schemaVersion;
        [XmlText] public string Value;
    }

    [XmlType(Namespace = InitUploadType.Ns)]
    public class DocumentTypeHashValue
    {
        [XmlAttribute] public string algorithm = "SHA-256";
        [XmlAttribute] public string encoding = "Base64";
        [XmlText] public string Value;
    }

    [XmlType(Namespace = InitUploadType.Ns)]
    public class DocumentTypeFileSignatureList
    {
        /// <summary>
        /// Written as set; the serializer does not derive it from the length of FileSignature.
        /// </summary>
        [XmlAttribute] public int filesNumber;
        public ArrayOfFileSignatureTypePackaging Packaging;
        public ArrayOfFileSignatureTypeEncryption Encryption;
        /// <summary>
        /// XmlElement makes each part a direct child of FileSignatureList, after Packaging and
        /// Encryption, with no wrapper.
        /// </summary>
        [XmlElement] public FileSignatureType[] FileSignature;
    }

    [XmlType(Namespace = InitUploadType.Ns)]
    public class ArrayOfFileSignatureTypePackaging
    {
        /// <summary>
        /// The element is written as SplitZip; the field name Item does not appear in the XML.
        /// </summary>
        [XmlElement("SplitZip")] public ArrayOfFileSignatureTypePackagingSplitZip Item;
    }

    [XmlType(Namespace = InitUploadType.Ns)]
    public class ArrayOfFileSignatureTypePackagingSplitZip
    {
        [XmlAttribute] public string type = "split";
        [XmlAttribute] public string mode = "zip";
    }

    [XmlType(Namespace = InitUploadType.Ns)]
    public class ArrayOfFileSignatureTypeEncryption
    {
        /// <summary>
        /// Written as AES, with the field name Item left out.
        /// </summary>
        [XmlElement("AES")] public ArrayOfFileSignatureTypeEncryptionAES Item;
    }

    [XmlType(Namespace = InitUploadType.Ns)]
    public class ArrayOfFileSignatureTypeEncryptionAES
    {
        [XmlAttribute] public int size = 256;
        [XmlAttribute] public int block = 16;
        [XmlAttribute] public string mode = "CBC";
        [XmlAttribute] public string padding = "PKCS#7";
        public ArrayOfFileSignatureTypeEncryptionAESIV IV;
    }

    [XmlType(Namespace = InitUploadType.Ns)]
    public class ArrayOfFileSignatureTypeEncryptionAESIV
    {
        /// <summary>
        /// Matches the 16-byte block above; the IV text is supplied by the caller as Base64.
        /// </summary>
        [XmlAttribute] public int bytes = 16;
        [XmlAttribute] public string encoding = "Base64";
        [XmlText] public string Value;
    }

    [XmlType(Namespace = InitUploadType.Ns)]
    public class FileSignatureType
    {
        /// <summary>
        /// Set by the caller for each part; nothing here numbers the parts.
        /// </summary>
        public int OrdinalNumber;
        public string FileName;
        /// <summary>
        /// int, so a single part can be at most 2,147,483,647 bytes.
        /// </summary>
        public int ContentLength;
        public FileSignatureTypeHashValue HashValue;
    }

    [XmlType(Namespace = InitUploadType.Ns)]
    public class FileSignatureTypeHashValue
    {
        /// <summary>
        /// Each part carries its own MD5, while the whole file uses SHA-256.
        /// </summary>
        [XmlAttribute] public string algorithm = "MD5";
        [XmlAttribute] public string encoding = "Base64";
        [XmlText] public string Value;
    }
}
