/*
 * Reads a JPK file's header straight from its XML with XPath steps that match elements by local
 * name only, so any form namespace works, and checks that the three header dates and the NIP are
 * present and well-formed. For forms with serialisation classes, JpkForm<T> also deserialises the
 * whole document into T, appends T's control-total errors, and exports an XSD from T's
 * serialisation mapping. ControlTotals.Check is the shared helper for those control-total checks.
 * The small classes at the end hold the text values of xsd simple types for XmlSerializer.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Jpk.Forms
{
    /// <summary>
    /// A JPK file read through its XML: the header by element names, whatever the form's
    /// namespace. Validation checks the header; JpkForm&lt;T&gt; adds the form's structure.
    /// </summary>
    public class JpkForm : IJpkForm
    {
        public JpkForm(XmlDocument document, string name, string formSystemCode)
        {
            Document = document;
            Name = name;
            FormSystemCode = formSystemCode;
        }

        public string Name { get; private set; }
        public XmlDocument Document { get; private set; }
        public string FormSystemCode { get; private set; }

        /// <summary>
        /// Header properties re-run their XPath on every read, so they reflect the document as it
        /// is now. NIP takes the first NIP element at any depth under a Podmiot1 child of the root,
        /// whatever the root's name.
        /// </summary>
        public string NIP
        {
            get { return Text(Document, "/*/*[local-name()='Podmiot1']//*[local-name()='NIP']"); }
        }

        /// <summary>
        /// Null when the field is missing, empty or not parseable as a date.
        /// </summary>
        public DateTime? DateFrom { get { return Date(HeaderText(Document, "DataOd")); } }
        public DateTime? DateTo { get { return Date(HeaderText(Document, "DataDo")); } }
        public DateTime? DateCreated { get { return Date(HeaderText(Document, "DataWytworzeniaJPK")); } }

        public virtual string[] Validate()
        {
            var errors = new List<string>();
            foreach (string field in new[] { "DataWytworzeniaJPK", "DataOd", "DataDo" })
            {
                string text = HeaderText(Document, field);
                // A missing field gives only the "Brak pola" error, never a parse error as well.
                if (string.IsNullOrEmpty(text))
                    errors.Add("Brak pola " + field + " w nagłówku.");
                else if (Date(text) == null)
                    errors.Add("Niepoprawna data w polu " + field + ": " + text);
            }
            // The lifted comparison is false when either date is null, so a missing or bad date
            // adds no ordering error; DataOd 2017-02-01 with DataDo 2017-01-31 adds one.
            if (DateFrom > DateTo)
                errors.Add("Data początkowa okresu (DataOd) jest późniejsza niż data końcowa (DataDo).");
            string nip = NIP;
            // Exactly ten digits after trimming; a NIP written with dashes or spaces fails.
            if (nip == null || !Regex.IsMatch(nip, "^[0-9]{10}$"))
                errors.Add("Niepoprawny NIP podmiotu: " + (nip ?? "brak"));
            return errors.ToArray();
        }

        public virtual XmlDocument GetXmlSchemaDocument()
        {
            return null;
        }

        /// <summary>
        /// Text of a node under JPK/Naglowek, e.g. "DataOd" or "KodFormularza/@kodSystemowy".
        /// </summary>
        internal static string HeaderText(XmlDocument document, string path)
        {
            string xpath = "/*[local-name()='JPK']/*[local-name()='Naglowek']";
            foreach (string step in path.Split('/'))
                xpath += step.StartsWith("@") ? "/" + step : "/*[local-name()='" + step + "']";
            return Text(document, xpath);
        }

        private static string Text(XmlDocument document, string xpath)
        {
            XmlNode node = document.SelectSingleNode(xpath);
            // For an element with children, InnerText joins all descendant text.
            return node == null ? null : node.InnerText.Trim();
        }

        private static DateTime? Date(string text)
        {
            try
            {
                // "2017-01-31" parses to midnight of that day; only FormatException is turned into
                // null, other exceptions propagate.
                return string.IsNullOrEmpty(text) ? (DateTime?)null : XmlConvert.ToDateTime(text, XmlDateTimeSerializationMode.Unspecified);
            }
            catch (FormatException)
            {
                return null;
            }
        }
    }

    /// <summary>
    /// A form with serialisation classes: the file must read into T, and T's control totals must
    /// match its rows. The schema is the one the classes describe.
    /// </summary>
    public class JpkForm<T> : JpkForm where T : class, IControlTotals
    {
        public JpkForm(XmlDocument document, string name, string formSystemCode)
            : base(document, name, formSystemCode)
        {
        }

        public override string[] Validate()
        {
            var errors = new List<string>(base.Validate());
            try
            {
                // XmlSerializer reports structure errors as InvalidOperationException, usually
                // with the position detail in the inner exception, hence both messages are joined
                // below.
                errors.AddRange(new XmlCreator<T>(false).Create(Document).CheckControlTotals());
            }
            catch (InvalidOperationException ex)
            {
                errors.Add("Plik niezgodny ze strukturą " + FormSystemCode + ": " + ex.Message + (ex.InnerException != null ? " " + ex.InnerException.Message : ""));
            }
            return errors.ToArray();
        }

        public override XmlDocument GetXmlSchemaDocument()
        {
            var schemas = new XmlSchemas();
            new XmlSchemaExporter(schemas).ExportTypeMapping(new XmlReflectionImporter().ImportTypeMapping(typeof(T)));
            // The export can yield one schema per namespace; only the one matching the file's root
            // namespace is returned, so a file in another namespace than T's gets null.
            XmlSchema schema = schemas.Cast<XmlSchema>().FirstOrDefault(s => s.TargetNamespace == Document.DocumentElement.NamespaceURI);
            if (schema == null)
                return null;
            var document = new XmlDocument();
            // Disposing the writer completes the appended content, so the schema is in the
            // document only after the using block ends.
            using (XmlWriter writer = document.CreateNavigator().AppendChild())
                schema.Write(writer);
            return document;
        }
    }

    /// <summary>
    /// A form's check of its control sections (…Ctrl) against its rows.
    /// </summary>
    public interface IControlTotals
    {
        IEnumerable<string> CheckControlTotals();
    }

    internal static class ControlTotals
    {
        /// <summary>
        /// The declared row count (and sum, when given) against the rows.
        /// </summary>
        internal static IEnumerable<string> Check<TRow>(string section, TRow[] rows, string declaredCount, decimal? declaredSum, Func<TRow, decimal> value)
        {
            // Check is an iterator: nothing runs until the caller enumerates it, and null rows
            // count as zero.
            int count = rows == null ? 0 : rows.Length;
            if (declaredCount == null)
            {
                // Without a control section, an error arises only if there are rows.
                if (count > 0)
                    yield return section + ": brak sekcji kontrolnej.";
                yield break;
            }
            // Counts are compared as text, so a declared "3" against 2 rows reports a mismatch,
            // and "03" against 3 does too.
            if (declaredCount.Trim() != count.ToString(CultureInfo.InvariantCulture))
                yield return string.Format("{0}: liczba wierszy w sekcji kontrolnej ({1}) różni się od liczby wierszy w pliku ({2}).", section, declaredCount, count);
            decimal sum = rows == null || value == null ? 0 : rows.Sum(value);
            // Runs only with both a declared sum and a selector; decimal equality ignores scale,
            // so 100.00 equals rows 60 + 40, while 60 + 40.5 gives 100.5 and an error.
            if (declaredSum.HasValue && value != null && declaredSum.Value != sum)
                yield return string.Format(CultureInfo.InvariantCulture, "{0}: suma kontrolna ({1}) różni się od sumy wierszy ({2}).", section, declaredSum.Value, sum);
        }
    }

    /// <summary>
    /// Tax office code (xsd TKodUS). Prints as the xsd enum member would: "Item" + code.
    /// </summary>
    public class TKodUS
    {
        [XmlText]
        public string Value { get; set; }

        public override string ToString()
        {
            // A null Value prints as "Item".
            return "Item" + Value;
        }
    }

    /// <summary>
    /// Currency code (xsd currCode_Type), e.g. PLN.
    /// </summary>
    public class currCode_Type
    {
        [XmlText]
        public string Value { get; set; }

        public override string ToString()
        {
            return Value ?? string.Empty;
        }
    }

    /// <summary>
    /// Country code (xsd TKodKraju), e.g. PL.
    /// </summary>
    public class TKodKraju
    {
        [XmlText]
        public string Value { get; set; }

        public override string ToString()
        {
            return Value ?? string.Empty;
        }
    }

    /// <summary>
    /// Naglowek/KodFormularza: the code with its system code and schema version.
    /// </summary>
    public class TNaglowekKodFormularza
    {
        [XmlAttribute]
        public string kodSystemowy { get; set; }

        [XmlAttribute]
        public string wersjaSchemy { get; set; }

        [XmlText]
        public string Value { get; set; }
    }
}
