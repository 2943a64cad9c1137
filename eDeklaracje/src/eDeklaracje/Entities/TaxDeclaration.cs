using System;
using System.Collections.Generic;
using System.Xml;

namespace eDeklaracje.Entities
{
    /// <summary>
    /// A tax declaration as listed in the module's grid.
    /// </summary>
    public class TaxDeclarationSummary
    {
        public int Id { get; set; }
        public int TaxPayerID { get; set; }
        public string TaxDeclarationType { get; set; }
        public string CustomName { get; set; }
        public Folder Folder { get; set; }
        public decimal? Amount { get; set; }
        public string NIP { get; set; }
        public DateTime ImportDate { get; set; }
        public DateTime? SignDate { get; set; }
        public DateTime? SendDate { get; set; }
        public DateTime? ConfirmDate { get; set; }
        public string ReferenceNumber { get; set; }
        public string CertyficateSerialNumber { get; set; }
        public string SignerFullName { get; set; }
        public int StatusNumber { get; set; }
        public string StatusDescription { get; set; }
        public bool IsXmlValid { get; set; }
    }

    /// <summary>
    /// A whole tax declaration with its XML, signature and receipt.
    /// </summary>
    public class TaxDeclaration : TaxDeclarationSummary
    {
        public Folder? PreviousFolder { get; set; }
        public XmlDocument XmlTaxDeclaration { get; set; }
        public byte[] SignTaxDeclaration { get; set; }
        public XmlDocument DeliveryNote { get; set; }
        public TaxDeclarationData TaxDeclarationData { get; set; }
    }

    /// <summary>
    /// Data read from an import file, before it becomes a declaration.
    /// </summary>
    [Serializable]
    public class TaxDeclarationData
    {
        public TaxDeclarationData()
        {
            TaxDeclarationFields = new Dictionary<string, string>();
        }

        public string TaxDeclarationType { get; set; }
        public Dictionary<string, string> TaxDeclarationFields { get; set; }
        public bool IsXml { get; set; }
        public string CustomName { get; set; }

        [NonSerialized]
        private XmlDocument xmlDocument;

        public XmlDocument XmlDocument
        {
            get { return xmlDocument; }
            set { xmlDocument = value; }
        }
    }

    /// <summary>
    /// Parameter type of the form-copy check; no member is read.
    /// </summary>
    public class TaxDeclarationType
    {
        public string Type { get; set; }
    }
}
