// Part of the form plug-in stand-in (see FormTypes.cs): a filled form, its checks and its PDF, a
// plain listing of the values written by hand (the real plug-ins render the official form).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using eDeklaracje.TaxDeclarationFormContracts;

namespace Stubs.FormPlugin
{
    /// <summary>
    /// A filled form of one form type.
    /// </summary>
    public class Form : ITaxDeclarationForm
    {
        internal Form(FormType type, XmlDocument xml)
        {
            Type = type;
            XML = xml;
        }

        public ITaxDeclarationFormType Type { get; private set; }
        public XmlDocument XML { get; private set; }

        /// <summary>
        /// Each field's own rules: filled when required, matching its pattern when filled.
        /// </summary>
        public string[] Validate()
        {
            Dictionary<string, string> values = FormType.ReadFields(XML);
            var errors = new List<string>();
            foreach (FormField field in Type.Fields)
            {
                string value;
                values.TryGetValue(field.Name, out value);
                if (string.IsNullOrEmpty(value))
                {
                    if (field.Required)
                        errors.Add("Pole " + field.Name + " (" + field.Description + ") jest wymagane.");
                }
                else if (field.Pattern != null && !Regex.IsMatch(value, "^(" + field.Pattern + ")$"))
                {
                    errors.Add("Pole " + field.Name + " (" + field.Description + ") ma niepoprawną wartość: " + value);
                }
            }
            return errors.ToArray();
        }

        /// <summary>
        /// A PDF in the temp folder listing the values section by section and the signature
        /// details; an unlicensed form is marked as such.
        /// </summary>
        public string GetPdfFile(SignatureInformation signatureInformation, bool isLicensed, bool isSigned)
        {
            Dictionary<string, string> values = FormType.ReadFields(XML);
            var lines = new List<string> { Type.DisplayName + " - " + Type.Type + ", wersja " + Type.Version + " (" + Type.VersionDescription + ")" };
            if (!isLicensed)
                lines.Add("WYDRUK BEZ LICENCJI");
            foreach (TaxDeclarationSection section in Type.Sections)
            {
                lines.Add("");
                lines.Add(section.Name + ". " + section.Description);
                foreach (TaxDeclarationField field in Type.Fields.Where(f => f.Section == section.Name))
                {
                    string value;
                    values.TryGetValue(field.Name, out value);
                    lines.Add("    " + field.DisplayName + "  " + field.Description + ": " + value);
                }
            }
            SignatureInformation s = signatureInformation ?? new SignatureInformation();
            lines.Add("");
            lines.AddRange(new[]
            {
                isSigned ? Join("Podpisano elektronicznie: ", s.SignatureDate.ToString(), s.SignerFullName) : null,
                Join("Osoba podpisująca: ", s.Name, s.Surname, s.Telephone),
                Join("Numer referencyjny: ", s.ReferenceNumber),
                Join("Status: ", s.StatusNumber, s.StatusDescription),
            }.Where(l => l != null));

            string path = Path.Combine(Path.GetTempPath(), Type.Type + "_" + Guid.NewGuid().ToString("N") + ".pdf");
            Pdf.Write(path, lines);
            return path;
        }

        private static string Join(string label, params string[] parts)
        {
            string text = string.Join(" ", parts.Where(p => !string.IsNullOrEmpty(p)));
            return text.Length == 0 ? null : label + text;
        }
    }

    /// <summary>
    /// Writes text lines as a plain PDF: A4 pages in Helvetica, the Polish letters through the
    /// font's own glyphs.
    /// </summary>
    internal static class Pdf
    {
        private const string Polish = "ĄąĆćĘęŁłŃńŚśŹźŻż";
        private const int LinesPerPage = 56;
        private const int LineLength = 95;

        public static void Write(string path, IEnumerable<string> text)
        {
            var lines = text.SelectMany(l => l.Replace("\r", "").Split('\n')).SelectMany(Wrap).ToList();
            int pageCount = Math.Max(1, (lines.Count + LinesPerPage - 1) / LinesPerPage);
            var objects = new List<string>
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Count " + pageCount + " /Kids [" + string.Join(" ", Enumerable.Range(0, pageCount).Select(p => (4 + 2 * p) + " 0 R")) + "] >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding << /Type /Encoding /BaseEncoding /WinAnsiEncoding /Differences [128 "
                    + "/Aogonek /aogonek /Cacute /cacute /Eogonek /eogonek /Lslash /lslash /Nacute /nacute /Sacute /sacute /Zacute /zacute /Zdotaccent /zdotaccent] >> >>",
            };
            for (int p = 0; p < pageCount; p++)
            {
                string content = "BT /F1 10 Tf 14 TL 40 810 Td" + string.Concat(lines.Skip(p * LinesPerPage).Take(LinesPerPage).Select(l => " (" + Encode(l) + ") '")) + " ET";
                objects.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 3 0 R >> >> /Contents " + (5 + 2 * p) + " 0 R >>");
                objects.Add("<< /Length " + content.Length + " >>\nstream\n" + content + "\nendstream");
            }

            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (int i = 0; i < objects.Count; i++)
            {
                offsets.Add(pdf.Length);
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
            }
            int xref = pdf.Length;
            pdf.Append("xref\n0 ").Append(objects.Count + 1).Append("\n0000000000 65535 f \n");
            foreach (int offset in offsets)
                pdf.Append(offset.ToString("D10")).Append(" 00000 n \n");
            pdf.Append("trailer\n<< /Size ").Append(objects.Count + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            // One byte per character (see Encode).
            File.WriteAllBytes(path, Encoding.GetEncoding(28591).GetBytes(pdf.ToString()));
        }

        private static IEnumerable<string> Wrap(string line)
        {
            for (int i = 0; i == 0 || i < line.Length; i += LineLength)
                yield return line.Substring(i, Math.Min(LineLength, line.Length - i));
        }

        /// <summary>
        /// A PDF string's content: the Polish letters get the codes 128.. of the font's encoding,
        /// other characters outside Latin-1 become '?'.
        /// </summary>
        private static string Encode(string line)
        {
            var text = new StringBuilder();
            foreach (char c in line)
            {
                int polish = Polish.IndexOf(c);
                char b = polish >= 0 ? (char)(128 + polish) : c < 256 ? c : '?';
                if (b == '(' || b == ')' || b == '\\')
                    text.Append('\\');
                text.Append(b);
            }
            return text.ToString();
        }
    }
}
