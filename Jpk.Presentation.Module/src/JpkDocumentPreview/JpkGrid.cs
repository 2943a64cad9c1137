using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using C1.Win.C1FlexGrid;
using Infra.Formy;

namespace Jpk.Presentation.Module.JpkDocumentPreview
{
    /// <summary>
    /// Rows of a JPK section (an array of form objects, one column per property) in the Infra
    /// grid, with a filter by column values, column descriptions from the form's schema and
    /// export to an Excel spreadsheet.
    /// </summary>
    public class JpkGrid : UserControl
    {
        private readonly InfraFlexGrid grid = new InfraFlexGrid { Dock = DockStyle.Fill };
        private readonly BindingSource source = new BindingSource();
        private readonly Dictionary<string, string> descriptions = new Dictionary<string, string>();
        private List<string> columnOrder;
        private string filter;
        private int currentRow = -1;
        private string currentColumn;

        public JpkGrid()
        {
            grid.AutoGenerateColumns = true;
            grid.AutoResize = true;
            grid.RowColChange += (s, e) =>
            {
                if (grid.Row != currentRow)
                {
                    currentRow = grid.Row;
                    CurrentRowIndexChanged?.Invoke(this, EventArgs.Empty);
                }
                string column = grid.Col >= grid.Cols.Fixed ? grid.Cols[grid.Col].Name : null;
                if (column != currentColumn)
                {
                    currentColumn = column;
                    CurrentColumnDescriptionChanged?.Invoke(this, EventArgs.Empty);
                }
            };
            Controls.Add(grid);
        }

        public event EventHandler CurrentRowIndexChanged;
        public event EventHandler CurrentColumnDescriptionChanged;

        public bool ExtendLastCol
        {
            get { return grid.ExtendLastCol; }
            set { grid.ExtendLastCol = value; }
        }

        /// <summary>
        /// The current row; null when the grid has none.
        /// </summary>
        public DataRowView CurrentRowData
        {
            get { return source.Count > 0 ? source.Current as DataRowView : null; }
        }

        /// <summary>
        /// The schema's documentation of the current column, else its name and type.
        /// </summary>
        public string CurrentColumnDescription
        {
            get
            {
                string description;
                return currentColumn == null ? string.Empty : descriptions.TryGetValue(currentColumn, out description) ? description : currentColumn;
            }
        }

        /// <summary>
        /// Takes the column order and descriptions from the schema's definition of the element.
        /// </summary>
        public void SetXmlSchema(XmlDocument schema, string elementName)
        {
            var ns = new XmlNamespaceManager(schema.NameTable);
            ns.AddNamespace("xs", XmlSchema.Namespace);
            var element = schema.SelectSingleNode("//xs:element[@name='" + elementName + "']", ns) as XmlElement;
            if (element == null)
                return;
            XmlNode type = element.SelectSingleNode("xs:complexType", ns);
            if (type == null && element.HasAttribute("type"))
                type = schema.SelectSingleNode("//xs:complexType[@name='" + element.GetAttribute("type").Split(':').Last() + "']", ns);
            if (type == null)
                return;
            columnOrder = new List<string>();
            foreach (XmlElement child in type.SelectNodes(".//xs:element", ns))
            {
                string name = child.GetAttribute("name");
                XmlNode documentation = child.SelectSingleNode("xs:annotation/xs:documentation", ns);
                columnOrder.Add(name);
                descriptions[name] = documentation != null ? documentation.InnerText.Trim() : name + " - typ " + child.GetAttribute("type");
            }
        }

        /// <summary>
        /// Shows the items of an array: one column per public property (the serializer's
        /// …Specified flags leave a value out).
        /// </summary>
        public void SetGridData(object array)
        {
            Type type = array == null ? null : array.GetType().GetElementType();
            PropertyInfo[] properties = type == null ? new PropertyInfo[0] : type.GetProperties()
                .Where(p => !p.IsDefined(typeof(XmlIgnoreAttribute), true))
                .OrderBy(p => columnOrder == null || !columnOrder.Contains(p.Name) ? int.MaxValue : columnOrder.IndexOf(p.Name)).ToArray();
            var table = new DataTable();
            foreach (PropertyInfo property in properties)
                table.Columns.Add(property.Name, property.PropertyType == typeof(decimal) ? typeof(decimal) : typeof(string));
            foreach (object item in (IEnumerable)array ?? new object[0])
            {
                DataRow row = table.NewRow();
                foreach (PropertyInfo property in properties)
                {
                    PropertyInfo specified = type.GetProperty(property.Name + "Specified");
                    object value = property.GetValue(item, null);
                    if (value == null || specified != null && !(bool)specified.GetValue(item, null))
                        continue;
                    row[property.Name] = value is decimal ? value : Text(value);
                }
                table.Rows.Add(row);
            }
            SetGridData(table);
        }

        /// <summary>
        /// Shows a table as it is; the first row becomes the current one.
        /// </summary>
        public void SetGridData(DataTable table)
        {
            source.DataSource = table;
            source.Filter = filter;
            grid.DataSource = source;
            currentRow = grid.Row;
            CurrentRowIndexChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Shows only the rows whose columns hold the given values; null shows all rows.
        /// </summary>
        public void SetFilter(KeyValuePair<string, string>[] columnValues)
        {
            filter = columnValues == null ? null
                : string.Join(" AND ", columnValues.Select(f => "[" + f.Key + "] = '" + (f.Value ?? string.Empty).Replace("'", "''") + "'").ToArray());
            if (source.DataSource != null)
                source.Filter = filter;
        }

        /// <summary>
        /// Writes the visible rows to an Excel XML spreadsheet as a sheet of the given name; with
        /// append the sheet is added to the given file. No file asks for one.
        /// </summary>
        /// <returns>The file written; null when the user cancelled.</returns>
        public string SaveToExcel(string sheetName, bool append, string fileName = null)
        {
            if (fileName == null)
            {
                using (var dialog = new SaveFileDialog { Filter = "Arkusz programu Excel (*.xls)|*.xls", DefaultExt = "xls", FileName = sheetName + ".xls" })
                {
                    if (dialog.ShowDialog(FindForm()) != DialogResult.OK)
                        return null;
                    fileName = dialog.FileName;
                }
            }
            const FileFlags flags = FileFlags.IncludeFixedCells | FileFlags.VisibleOnly;
            if (!append || !File.Exists(fileName))
            {
                grid.SaveExcel(fileName, sheetName, flags);
                return fileName;
            }
            string part = Path.GetTempFileName();
            try
            {
                grid.SaveExcel(part, sheetName, flags);
                var workbook = new XmlDocument();
                workbook.Load(fileName);
                var sheet = new XmlDocument();
                sheet.Load(part);
                foreach (XmlNode node in sheet.DocumentElement.ChildNodes)
                    workbook.DocumentElement.AppendChild(workbook.ImportNode(node, true));
                workbook.Save(fileName);
            }
            finally
            {
                File.Delete(part);
            }
            return fileName;
        }

        /// <summary>
        /// Dates without a time as yyyy-MM-dd; anything else as its text.
        /// </summary>
        private static string Text(object value)
        {
            if (!(value is DateTime))
                return value.ToString();
            var date = (DateTime)value;
            return date.ToString(date.TimeOfDay == TimeSpan.Zero ? "yyyy-MM-dd" : "yyyy-MM-dd HH:mm:ss");
        }
    }
}
