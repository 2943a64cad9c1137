using System;
using System.IO;
using System.Xml;

namespace eDeklaracje.Entities
{
    /// <summary>
    /// An ePUAP document as listed in the module's grid.
    /// </summary>
    public class EPuapDocumentSummary
    {
        public int Id { get; set; }
        public int TaxPayerID { get; set; }
        public string DocumentType { get; set; }
        public string DocumentFileContentType { get; set; }
        public string CustomName { get; set; }
        public Folder Folder { get; set; }
        public DateTime ImportDate { get; set; }
        public DateTime? SendDate { get; set; }
        public DateTime? ConfirmDate { get; set; }
        public string ReferenceNumber { get; set; }
        public string UppReferenceNumber { get; set; }
        public string CertyficateSerialNumber { get; set; }
        public string SignerFullName { get; set; }
        public string SenderId { get; set; }
        public string DestinationAddress { get; set; }
        public string DestinationName { get; set; }
        public string ResponseAddress { get; set; }
        public int? StatusNumber { get; set; }
        public string StatusDescription { get; set; }
    }

    /// <summary>
    /// A whole ePUAP document with its file and the document that was sent.
    /// </summary>
    public class EPuapDocument : EPuapDocumentSummary
    {
        public Folder? PreviousFolder { get; set; }
        public byte[] DocumentFile { get; set; }
        public XmlDocument SentDocumentXmlFile { get; set; }

        /// <summary>
        /// The document file read as XML; null when there is no file.
        /// </summary>
        public XmlDocument DocumentFile_AsXML
        {
            get
            {
                if (DocumentFile == null)
                    return null;
                var xml = new XmlDocument();
                using (var stream = new MemoryStream(DocumentFile))
                    xml.Load(stream);
                return xml;
            }
        }
    }

    /// <summary>
    /// A JPK audit file as listed in the module's grid.
    /// </summary>
    public class JpkDocumentSummary
    {
        public int Id { get; set; }
        public int TaxPayerID { get; set; }
        public string JpkFormCode { get; set; }
        public string CustomName { get; set; }
        public Folder Folder { get; set; }
        public string NIP { get; set; }
        public DateTime ImportDate { get; set; }
        public DateTime? SignDate { get; set; }
        public DateTime? SendDate { get; set; }
        public DateTime? ConfirmDate { get; set; }
        public string ReferenceNumber { get; set; }
        public string CertyficateSerialNumber { get; set; }
        public string SignerFullName { get; set; }
        public int? StatusNumber { get; set; }
        public string StatusDescription { get; set; }
        public bool IsXmlValid { get; set; }
        public eDeklaracje.Entities.JpkDocumentType? JpkDocumentType { get; set; }

        /// <summary>
        /// The stored name of JpkDocumentType; null or empty clears it.
        /// </summary>
        public string JpkDocumentTypeString
        {
            set
            {
                JpkDocumentType = string.IsNullOrEmpty(value) ? (eDeklaracje.Entities.JpkDocumentType?)null
                    : (eDeklaracje.Entities.JpkDocumentType)Enum.Parse(typeof(eDeklaracje.Entities.JpkDocumentType), value);
            }
        }
    }

    /// <summary>
    /// A whole JPK audit file with what was used to send it and its receipt.
    /// </summary>
    public class JpkDocument : JpkDocumentSummary
    {
        public Folder? PreviousFolder { get; set; }
        public XmlDocument JpkFile { get; set; }
        public int JpkFileCharCount { get; set; }
        public XmlDocument SignedInitUploadFile { get; set; }
        public byte[] EncryptionKeyUsed { get; set; }
        public int? FileChunkSizeUsed { get; set; }
        public XmlDocument DeliveryNote { get; set; }
    }

    /// <summary>
    /// A financial statement as listed in a grid.
    /// </summary>
    public class FinancialStatementSummary
    {
        public FinancialStatementSummary()
        {
            Signatures = new FinancialStatementSignature[0];
        }

        public int Id { get; set; }
        public int TaxPayerID { get; set; }
        public string FormCode { get; set; }
        public string CustomName { get; set; }
        public Folder Folder { get; set; }
        public string NIP { get; set; }
        public DateTime ImportDate { get; set; }
        public DateTime? SignDate { get; set; }
        public DateTime? SendDate { get; set; }
        public DateTime? ConfirmDate { get; set; }
        public string ReferenceNumber { get; set; }
        public string CertyficateSerialNumber { get; set; }
        public string SignerFullName { get; set; }
        public int? StatusNumber { get; set; }
        public string StatusDescription { get; set; }
        public bool IsXmlValid { get; set; }
        public FinancialStatementSignature[] Signatures { get; set; }
    }

    /// <summary>
    /// A whole financial statement with its signed file and receipt.
    /// </summary>
    public class FinancialStatement : FinancialStatementSummary
    {
        public Folder? PreviousFolder { get; set; }
        public XmlDocument XmlFile { get; set; }
        public int XmlFileCharCount { get; set; }
        public XmlDocument SignedXmlFile { get; set; }
        public XmlDocument DeliveryNote { get; set; }
    }

    /// <summary>
    /// One signature of a financial statement.
    /// </summary>
    public class FinancialStatementSignature
    {
        public int Id { get; set; }
        public int FinancialStatementId { get; set; }
        public string CertificateSerialNumber { get; set; }
        public string SignatureDescription { get; set; }
        public string SignatureId { get; set; }
        public DateTime? SignatureImportDate { get; set; }
        public DateTime? SignDate { get; set; }
        public string SignerFullName { get; set; }
    }
}
