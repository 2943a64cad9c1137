/*
 * Collects every leaf element of the UPO into text lines, then builds a minimal PDF by hand and
 * writes it to a unique temp file. Pdf splits the lines into pages, emits numbered objects, and
 * records each object's offset for the cross-reference table. That table stays valid only because
 * Escape leaves only ASCII, so each character is one byte.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace eDeklaracje.Model
{
    /// <summary>
    /// Renders a JPK receipt (UPO) to a PDF file: a title, then each value of the UPO's XML as
    /// "element: value", in Helvetica on A4 pages (Polish letters without their marks, as the
    /// standard font's encoding lacks them).
    /// </summary>
    public class JpkDeliveryNoteCreator
    {
        private const int LinesPerPage = 60;

        /// <summary>
        /// Writes the PDF to the temp folder and returns it.
        /// </summary>
        public FileInfo GetDelivaryNoteFilePath(XmlDocument deliveryNote)
        {
            var lines = new List<string> { "Urzedowe Poswiadczenie Odbioru (UPO) dokumentu elektronicznego", string.Empty };
            // The XPath picks elements without child elements, so empty leaves also get a line.
            foreach (XmlElement element in deliveryNote.SelectNodes("//*[not(*)]").OfType<XmlElement>())
            {
                // Namespace declarations are left out; only real attributes are shown in
                // parentheses.
                string attributes = string.Join(", ", element.Attributes.Cast<XmlAttribute>().Where(a => a.Prefix != "xmlns" && a.Name != "xmlns").Select(a => a.Name + "=" + a.Value).ToArray());
                lines.Add(element.LocalName + ": " + element.InnerText.Trim() + (attributes.Length > 0 ? " (" + attributes + ")" : string.Empty));
            }

            // The GUID keeps one print's file from overwriting another's.
            var file = new FileInfo(Path.Combine(Path.GetTempPath(), "UPO_" + Guid.NewGuid().ToString("N") + ".pdf"));
            File.WriteAllBytes(file.FullName, Pdf(lines));
            // FileInfo caches its state, so Refresh makes it reflect the written file.
            file.Refresh();
            return file;
        }

        private static byte[] Pdf(List<string> lines)
        {
            Encoding latin1 = Encoding.GetEncoding(28591);
            var pages = new List<List<string>>();
            for (int i = 0; i < lines.Count; i += LinesPerPage)
                pages.Add(lines.Skip(i).Take(LinesPerPage).ToList());

            // objects: 1 catalog, 2 page tree, 3 font, then a page and its content per page
            var objects = new List<string> { "<< /Type /Catalog /Pages 2 0 R >>", null, "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>" };
            var kids = new List<string>();
            foreach (List<string> page in pages)
            {
                var content = new StringBuilder("BT /F1 10 Tf 13 TL 50 800 Td\n");
                foreach (string line in page)
                    content.Append("(").Append(Escape(line)).Append(") Tj T*\n");
                content.Append("ET");
                // Object numbers are index+1; with three objects before it, the first page is
                // object 4 and its content object 5.
                kids.Add((objects.Count + 1) + " 0 R");
                objects.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 3 0 R >> >> /Contents " + (objects.Count + 2) + " 0 R >>");
                objects.Add("<< /Length " + content.Length + " >>\nstream\n" + content + "\nendstream");
            }
            objects[1] = "<< /Type /Pages /Kids [" + string.Join(" ", kids.ToArray()) + "] /Count " + pages.Count + " >>";

            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (int i = 0; i < objects.Count; i++)
            {
                offsets.Add(pdf.Length);
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
            }
            int xref = pdf.Length;
            // Each xref entry is exactly 20 bytes: 10 offset digits plus " 00000 n \n".
            pdf.Append("xref\n0 ").Append(objects.Count + 1).Append("\n0000000000 65535 f \n");
            foreach (int offset in offsets)
                pdf.Append(offset.ToString("D10", CultureInfo.InvariantCulture)).Append(" 00000 n \n");
            pdf.Append("trailer\n<< /Size ").Append(objects.Count + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            return latin1.GetBytes(pdf.ToString());
        }

        /// <summary>
        /// Text as a PDF string: marks dropped from letters, only printable ASCII, ( ) \ escaped.
        /// </summary>
        private static string Escape(string text)
        {
            var plain = new StringBuilder();
            // 'ł' has no decomposition, so it is replaced first; FormD splits letters like 'ą'
            // into 'a' and a mark, and the mark is dropped below.
            foreach (char c in text.Replace('ł', 'l').Replace('Ł', 'L').Normalize(NormalizationForm.FormD))
            {
                if (c >= ' ' && c < 127)
                    plain.Append(c == '(' || c == ')' || c == '\\' ? "\\" + c : c.ToString());
                else if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark)
                    plain.Append('?');
            }
            return plain.ToString();
        }
    }
}
