using System;
using System.Xml;

namespace Jpk.Forms
{
    /// <summary>
    /// A JPK file read from XML: its header data, validation and schema.
    /// </summary>
    public interface IJpkForm
    {
        /// <summary>
        /// The document's name (the file name it was read from).
        /// </summary>
        string Name { get; }
        XmlDocument Document { get; }

        /// <summary>
        /// Naglowek/KodFormularza/@kodSystemowy, e.g. "JPK_MAG (1)".
        /// </summary>
        string FormSystemCode { get; }
        string NIP { get; }
        DateTime? DateFrom { get; }
        DateTime? DateTo { get; }
        DateTime? DateCreated { get; }

        /// <summary>
        /// The errors found in the file; empty when it is valid.
        /// </summary>
        string[] Validate();

        /// <summary>
        /// The form's schema; null when the project holds none for the form.
        /// </summary>
        XmlDocument GetXmlSchemaDocument();
    }
}
