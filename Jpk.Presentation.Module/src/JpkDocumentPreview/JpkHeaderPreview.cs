/*
 * Shows the header fields of a JPK file as a grid of labels paired with read-only boxes. The
 * constructor lays out five rows of two pairs each. ReadCommonData then fills them from the parsed
 * form: the form code, dates and NIP come from IJpkForm, everything else from the XML through
 * Text, which matches elements by local name only. The public setters let a caller overwrite
 * single fields afterwards.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using Jpk.Forms;

namespace Jpk.Presentation.Module.JpkDocumentPreview
{
    /// <summary>
    /// The header of a JPK file: form, period, purpose, currency, tax office and the taxpayer.
    /// ReadCommonData fills it from the XML of any form; the setters overwrite single fields.
    /// </summary>
    public class JpkHeaderPreview : UserControl
    {
        /// <summary>
        /// All boxes come from Box(), so every one is read-only and fills its cell.
        /// </summary>
        private readonly TextBox formularz = Box(), okres = Box(), dataWytworzenia = Box(), celZlozenia = Box(), kodWaluty = Box(),
            urzadSkarbowy = Box(), nazwaPodmiotu = Box(), nip = Box(), regon = Box(), adres = Box();

        public JpkHeaderPreview()
        {
            // five rows of fields, and an empty last row that takes the rest of the height
            var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 4, RowCount = 6, Padding = new Padding(4) };
            for (int i = 0; i < 5; i++)
                layout.RowStyles.Add(new RowStyle(SizeType.Absolute, 26));
            layout.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            // The label columns have a fixed width; the two box columns split the remaining width
            // equally.
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 130));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 130));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            // Each Add call fills one row from left to right, since TableLayoutPanel places each
            // control in the next free cell.
            Add(layout, "Formularz:", formularz, "Nazwa podmiotu:", nazwaPodmiotu);
            Add(layout, "Okres:", okres, "NIP:", nip);
            Add(layout, "Data wytworzenia:", dataWytworzenia, "REGON:", regon);
            Add(layout, "Cel złożenia:", celZlozenia, "Adres:", adres);
            Add(layout, "Domyślny kod waluty:", kodWaluty, "Urząd skarbowy:", urzadSkarbowy);
            Controls.Add(new GroupBox { Text = "Nagłówek pliku kontrolnego", Dock = DockStyle.Fill, Controls = { layout } });
            Size = new Size(994, 170);
        }

        public string CelZlozenia { set { celZlozenia.Text = value; } }
        public string DomyslnyKodWaluty { set { kodWaluty.Text = value; } }
        public string UrzadSkarbowy { set { urzadSkarbowy.Text = value; } }
        public string NazwaPodmiotu { set { nazwaPodmiotu.Text = value; } }
        public string NIP { set { nip.Text = value; } }
        public string REGON { set { regon.Text = value; } }
        public string Adres { set { adres.Text = value; } }

        /// <summary>
        /// Reads the header and the taxpayer (Podmiot1) by element names, whatever the form.
        /// </summary>
        public void ReadCommonData(IJpkForm form)
        {
            XmlDocument xml = form.Document;
            formularz.Text = form.FormSystemCode;
            // A missing bound shows as "?", so only the known end of the period appears.
            okres.Text = Date(form.DateFrom) + " - " + Date(form.DateTo);
            dataWytworzenia.Text = form.DateCreated.HasValue ? form.DateCreated.Value.ToString("yyyy-MM-dd HH:mm:ss") : string.Empty;
            CelZlozenia = Text(xml, "Naglowek", "CelZlozenia");
            DomyslnyKodWaluty = Text(xml, "Naglowek", "DomyslnyKodWaluty");
            UrzadSkarbowy = Text(xml, "Naglowek", "KodUrzedu");
            NazwaPodmiotu = Text(xml, "Podmiot1", "PelnaNazwa");
            NIP = form.NIP;
            REGON = Text(xml, "Podmiot1", "REGON");
            string nrLokalu = Text(xml, "Podmiot1", "NrLokalu");
            // The postal part and the street part are joined by a semicolon and the edges are
            // trimmed. With KodPocztowy A, Miejscowosc B, Ulica C, NrDomu D and NrLokalu E the
            // result is "A B;C D / E". With every field empty, the string " ; " trims to empty.
            Adres = (Text(xml, "Podmiot1", "KodPocztowy") + " " + Text(xml, "Podmiot1", "Miejscowosc") + ";" +
                Text(xml, "Podmiot1", "Ulica") + " " + Text(xml, "Podmiot1", "NrDomu") + (nrLokalu.Length > 0 ? " / " + nrLokalu : "")).Trim(' ', ';');
        }

        private static string Text(XmlDocument xml, string section, string field)
        {
            // The path looks only at children of the root named section, then at any descendant
            // named field, ignoring namespaces so that every form version matches. The first match
            // in document order wins, and a missing element gives an empty string.
            XmlNode node = xml.SelectSingleNode("/*/*[local-name()='" + section + "']//*[local-name()='" + field + "']");
            return node == null ? string.Empty : node.InnerText.Trim();
        }

        private static string Date(System.DateTime? date)
        {
            return date.HasValue ? date.Value.ToString("yyyy-MM-dd") : "?";
        }

        private static TextBox Box()
        {
            return new TextBox { ReadOnly = true, Dock = DockStyle.Fill };
        }

        private static void Add(TableLayoutPanel layout, string label1, TextBox box1, string label2, TextBox box2)
        {
            // AutoSize with only a Left anchor keeps each label at its text width and centres it
            // vertically in its row.
            layout.Controls.Add(new Label { Text = label1, AutoSize = true, Anchor = AnchorStyles.Left });
            layout.Controls.Add(box1);
            layout.Controls.Add(new Label { Text = label2, AutoSize = true, Anchor = AnchorStyles.Left });
            layout.Controls.Add(box2);
        }
    }
}
