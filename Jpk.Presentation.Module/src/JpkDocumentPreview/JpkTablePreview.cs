/*
 * Builds a generic preview of any JPK form from its XML. ViewDocument parses the form, checks that
 * its code equals the one the subclass passes in, and fills the header. It then groups the root's
 * element children by local name and turns each group into a DataTable, shown in its own tab
 * through a JpkGrid. The subclasses only bind a form code.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Jpk.Forms;

namespace Jpk.Presentation.Module.JpkDocumentPreview
{
    /// <summary>
    /// Preview read from the XML alone, for forms without their own layout: the header, then one
    /// tab per kind of section under JPK (rows such as SprzedazWiersz, controls such as
    /// SprzedazCtrl), each a grid with a column per field.
    /// </summary>
    public class JpkTablePreview : UserControl
    {
        private readonly string formSystemCode;
        private readonly JpkHeaderPreview header = new JpkHeaderPreview { Dock = DockStyle.Top };
        private readonly TabControl sections = new TabControl { Dock = DockStyle.Fill };

        protected JpkTablePreview(string formSystemCode)
        {
            this.formSystemCode = formSystemCode;
            Controls.Add(sections);
            Controls.Add(header);
        }

        /// <summary>
        /// Throws InvalidOperationException when the document is of another form.
        /// </summary>
        public void ViewDocument(eDeklaracje.Entities.JpkDocument jpkDocument)
        {
            IJpkForm form = JpkFormCreator.CreateJpkForm(jpkDocument.JpkFile, jpkDocument.CustomName);
            // The comparison is exact, so the subclass string must match FormSystemCode character
            // for character.
            if (form.FormSystemCode != formSystemCode)
                throw new InvalidOperationException("Zły typ dokumentu: " + form.FormSystemCode);
            header.ReadCommonData(form);

            // Elements without element children, such as plain values directly under the root, are
            // left out and get no tab.
            var sectionElements = jpkDocument.JpkFile.DocumentElement.ChildNodes.OfType<XmlElement>()
                .Where(e => e.LocalName != "Naglowek" && e.LocalName != "Podmiot1" && e.ChildNodes.OfType<XmlElement>().Any());
            // GroupBy keeps the order in which each name first appears, and that becomes the tab
            // order.
            foreach (var section in sectionElements.GroupBy(e => e.LocalName))
            {
                var table = new DataTable(section.Key);
                foreach (XmlElement element in section)
                {
                    DataRow row = table.NewRow();
                    foreach (XmlElement field in element.ChildNodes.OfType<XmlElement>())
                    {
                        // Columns grow as fields appear, all typed string. A row that lacks a
                        // field, or was added before that column existed, holds DBNull there.
                        if (!table.Columns.Contains(field.LocalName))
                            table.Columns.Add(field.LocalName);
                        // A field repeated within one element overwrites the earlier value.
                        row[field.LocalName] = field.InnerText;
                    }
                    table.Rows.Add(row);
                }
                var grid = new JpkGrid { Dock = DockStyle.Fill };
                grid.SetGridData(table);
                // The tab title carries the row count: three SprzedazWiersz elements give
                // "SprzedazWiersz (3)".
                var page = new TabPage(section.Key + " (" + table.Rows.Count + ")");
                page.Controls.Add(grid);
                sections.TabPages.Add(page);
            }
        }
    }
}

namespace Jpk.Presentation.Module.JpkDocumentPreview.JPK_KR_1
{
    /// <summary>
    /// Binds the generic preview to one form code; a document of any other form makes ViewDocument
    /// throw.
    /// </summary>
    public class JpkKrPreview : JpkTablePreview
    {
        public JpkKrPreview() : base("JPK_KR (1)") { }
    }
}

namespace Jpk.Presentation.Module.JpkDocumentPreview.JPK_FA_1
{
    public class JpkFaPreview : JpkTablePreview
    {
        public JpkFaPreview() : base("JPK_FA (1)") { }
    }
}

namespace Jpk.Presentation.Module.JpkDocumentPreview.JPK_VAT_1
{
    public class JpkVatPreview : JpkTablePreview
    {
        public JpkVatPreview() : base("JPK_VAT (1)") { }
    }
}

namespace Jpk.Presentation.Module.JpkDocumentPreview.JPK_VAT_2
{
    public class JpkVatPreview : JpkTablePreview
    {
        public JpkVatPreview() : base("JPK_VAT (2)") { }
    }
}

namespace Jpk.Presentation.Module.JpkDocumentPreview.JPK_VAT_3
{
    public class JpkVatPreview : JpkTablePreview
    {
        public JpkVatPreview() : base("JPK_VAT (3)") { }
    }
}
