/*
 * Prints a JPK document as plain monospaced text and offers the delivery-note printout. The
 * presenter sets the header, details and XML through the setters, then calls PrintDocument.
 * PrintDocument collects all lines first, then lets each PrintPage event draw the next
 * LinesPerPage of them. EstimatePageCount uses the same XML line splitting as the printout.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using eDeklaracje.Common;
using eDeklaracje.Common.Controls;

namespace Jpk.Presentation.Module.PrintPres
{
    /// <summary>
    /// Print dialog: the printer and the two printouts. A document is printed as text: header,
    /// details, then its indented XML, a fixed number of lines per page.
    /// </summary>
    public class PrintView : PrintViewBase, IPrintView
    {
        private const int LinesPerPage = 70;
        private const int LineLength = 90;
        private IPrintPresenter presenter;
        private string header, documentDetails;
        private XmlDocument xml;

        public PrintView()
            : base("Wydruk pliku kontrolnego", "Drukuj plik kontrolny")
        {
            printDocument.Click += (s, e) =>
            {
                try
                {
                    // Errors from printing the document are shown in a message; the delivery-note
                    // handler has no such catch.
                    presenter.PrintJpkDocument();
                }
                catch (Exception ex)
                {
                    ShowMessage(MainViewMessages.ERROR_PRINT_JPK_DOCUMENT_OR_UPO + Environment.NewLine + ex.Message, "Błąd wydruku", MessageType.Error);
                }
            };
            printDeliveryNote.Click += (s, e) => presenter.PrintDeliveryNote();
        }

        public void AttachPresenter(IPrintPresenter presenter)
        {
            if (presenter == null)
                throw new ArgumentNullException("presenter");
            this.presenter = presenter;
        }

        public bool PrintDeliveryNoteEnabled { set { printDeliveryNote.Enabled = value; } }
        public string DocumentHeader { set { header = value; } }
        public string DocumentDetails { set { documentDetails = value; } }
        public XmlDocument XmlDocument { set { xml = value; } }

        /// <summary>
        /// The XML's lines plus room for the header and details.
        /// </summary>
        public int EstimatePageCount(XmlDocument document)
        {
            // Ceiling division: 130 XML lines plus 12 give 142, and (142 + 69) / 70 = 3 pages.
            return (XmlLines(document).Count + 12 + LinesPerPage - 1) / LinesPerPage;
        }

        public void PrintDocument()
        {
            var lines = new List<string> { header, string.Empty };
            // Details are split on \n and any trailing \r is dropped, so both line-end styles
            // work. Null details give one empty line.
            lines.AddRange((documentDetails ?? string.Empty).Split('\n').Select(l => l.TrimEnd('\r')));
            lines.Add(string.Empty);
            lines.AddRange(XmlLines(xml));

            using (var document = new PrintDocument { DocumentName = header })
            using (var font = new Font(FontFamily.GenericMonospace, 8))
            using (var bold = new Font(FontFamily.GenericMonospace, 10, FontStyle.Bold))
            {
                document.PrinterSettings.PrinterName = PrinterName;
                // next is shared by every PrintPage call through the closure, so each page
                // continues where the last one stopped. For example, 150 lines print as 70, 70 and
                // 10.
                int next = 0;
                document.PrintPage += (s, e) =>
                {
                    // Lines are spaced evenly over the margin height, so line spacing depends on
                    // paper and margins, not on the font. Only the first line, the header, uses
                    // the bold font.
                    float lineHeight = e.MarginBounds.Height / (float)LinesPerPage;
                    for (int i = 0; i < LinesPerPage && next < lines.Count; i++, next++)
                        e.Graphics.DrawString(lines[next], next == 0 ? bold : font, Brushes.Black, e.MarginBounds.Left, e.MarginBounds.Top + i * lineHeight);
                    e.HasMorePages = next < lines.Count;
                };
                // Print runs all pages before returning, so the using blocks can dispose the fonts
                // right after it.
                document.Print();
            }
        }

        /// <summary>
        /// The indented XML, long lines cut into pieces of LineLength characters.
        /// </summary>
        private static List<string> XmlLines(XmlDocument document)
        {
            var lines = new List<string>();
            // A null document gives no lines, so both printing and estimating proceed without XML.
            if (document == null)
                return lines;
            using (var text = new StringWriter())
            {
                using (var writer = new XmlTextWriter(text) { Formatting = Formatting.Indented, Indentation = 2 })
                    document.WriteTo(writer);
                // The i == 0 test keeps an empty line as one empty entry. A 200-character line
                // becomes pieces of 90, 90 and 20.
                foreach (string line in text.ToString().Split('\n').Select(l => l.TrimEnd('\r')))
                    for (int i = 0; i == 0 || i < line.Length; i += LineLength)
                        lines.Add(line.Substring(i, Math.Min(LineLength, line.Length - i)));
            }
            return lines;
        }
    }
}
