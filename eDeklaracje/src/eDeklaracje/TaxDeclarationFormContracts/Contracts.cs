using System;
using System.Collections.Generic;
using System.Xml;
using eDeklaracje.Entities;

namespace eDeklaracje.TaxDeclarationFormContracts
{
    /// <summary>
    /// A form type in one version, as a form plug-in (*.Form.dll) provides it.
    /// </summary>
    public interface ITaxDeclarationFormType
    {
        /// <summary>
        /// Form code, the catalog's key.
        /// </summary>
        string Type { get; }
        /// <summary>
        /// Code shared by related form types.
        /// </summary>
        string BaseType { get; }
        /// <summary>
        /// Version number, starting at 1.
        /// </summary>
        int Version { get; }
        string VersionDescription { get; }
        string DisplayName { get; }
        string Description { get; }
        DateTime ValidSince { get; }
        bool SupportedForOnlineProcessing { get; }
        /// <summary>
        /// The module the form type belongs to: Constants.ModuleDeclarations or Constants.ModuleEPuap.
        /// </summary>
        string Module { get; }
        IEnumerable<TaxDeclarationField> Fields { get; }
        IEnumerable<TaxDeclarationSection> Sections { get; }

        ITaxDeclarationForm CreateFromDictionary(IDictionary<string, string> fields);
        ITaxDeclarationForm CreateFromXML(XmlDocument xml);

        /// <summary>
        /// The version of this form type that the given data belong to.
        /// </summary>
        int SelectVersion(IDictionary<string, string> fields);
        int SelectVersion(XmlDocument xml);
    }

    /// <summary>
    /// A filled form.
    /// </summary>
    public interface ITaxDeclarationForm
    {
        ITaxDeclarationFormType Type { get; }
        XmlDocument XML { get; }

        /// <summary>
        /// The validation errors; null or empty when the form is valid.
        /// </summary>
        string[] Validate();

        /// <summary>
        /// Path of a PDF file showing the form with the given signature information.
        /// </summary>
        string GetPdfFile(SignatureInformation signatureInformation, bool isLicensed, bool isSigned);
    }

    /// <summary>
    /// A field of a form type.
    /// </summary>
    public class TaxDeclarationField
    {
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public string Description { get; set; }
        public TaxDeclarationFormFieldType DataType { get; set; }
        /// <summary>
        /// Name of the section the field belongs to.
        /// </summary>
        public string Section { get; set; }
        public bool CanHaveDefaultValue { get; set; }
    }

    /// <summary>
    /// A section of a form type.
    /// </summary>
    public class TaxDeclarationSection
    {
        public string Name { get; set; }
        public string Description { get; set; }
    }

    /// <summary>
    /// Signature and receipt details printed on a form.
    /// </summary>
    public class SignatureInformation
    {
        public SignatureInformation()
        {
        }

        public SignatureInformation(string signerFullName)
        {
            SignerFullName = signerFullName;
        }

        public string SignerFullName { get; set; }
        public DateTime? SignatureDate { get; set; }
        public string Name { get; set; }
        public string Surname { get; set; }
        public string Telephone { get; set; }
        public string ReferenceNumber { get; set; }
        public string StatusNumber { get; set; }
        public string StatusDescription { get; set; }
    }
}
