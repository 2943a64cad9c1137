/*
 * Typed DataSet holding one TaxDeclaration table of declaration summaries, keyed by Id. The table
 * overrides row creation so that every row it makes is a TaxDeclarationRow. That row's properties
 * read and write columns by name, turning DBNull into the type's default on read and null into
 * DBNull on write.
 */
using System;
using System.Data;

namespace eDeklaracje.Presentation
{
    /// <summary>
    /// Declaration summaries listed by the declarations module: one table, TaxDeclaration, with
    /// typed rows; a missing date stays DBNull and reads as null.
    /// </summary>
    public class TaxDeclarationSummaryDataSet : DataSet
    {
        public TaxDeclarationSummaryDataSet()
        {
            DataSetName = "TaxDeclarationSummaryDataSet";
            // The table is kept in the property and also added to Tables, so both refer to the
            // same instance.
            Tables.Add(TaxDeclaration = new TaxDeclarationDataTable());
        }

        public TaxDeclarationDataTable TaxDeclaration { get; private set; }

        public class TaxDeclarationDataTable : DataTable
        {
            public TaxDeclarationDataTable()
                : base("TaxDeclaration")
            {
                Columns.Add("Id", typeof(int));
                foreach (string name in new[] { "CustomName", "TaxDeclarationType", "Folder", "ReferenceNumber", "StatusDescription" })
                    Columns.Add(name, typeof(string));
                foreach (string name in new[] { "ImportDate", "SignDate", "SendDate" })
                    Columns.Add(name, typeof(DateTime));
                Columns.Add("IsXmlValid", typeof(bool));
                // Id is the primary key, so adding a row with a duplicate Id is rejected and Id
                // cannot be null.
                PrimaryKey = new[] { Columns["Id"] };
            }

            public TaxDeclarationRow NewTaxDeclarationRow()
            {
                // The cast holds because NewRowFromBuilder below makes every new row a
                // TaxDeclarationRow; the returned row is not yet in the table.
                return (TaxDeclarationRow)NewRow();
            }

            protected override Type GetRowType()
            {
                return typeof(TaxDeclarationRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new TaxDeclarationRow(builder);
            }
        }

        public class TaxDeclarationRow : DataRow
        {
            internal TaxDeclarationRow(DataRowBuilder builder)
                : base(builder)
            {
            }

            public int Id { get { return Get<int>("Id"); } set { Set("Id", value); } }
            public string CustomName { get { return Get<string>("CustomName"); } set { Set("CustomName", value); } }
            public string TaxDeclarationType { get { return Get<string>("TaxDeclarationType"); } set { Set("TaxDeclarationType", value); } }
            /// <summary>
            /// The Folder member's name.
            /// </summary>
            public string Folder { get { return Get<string>("Folder"); } set { Set("Folder", value); } }
            public string ReferenceNumber { get { return Get<string>("ReferenceNumber"); } set { Set("ReferenceNumber", value); } }
            public string StatusDescription { get { return Get<string>("StatusDescription"); } set { Set("StatusDescription", value); } }
            public DateTime ImportDate { get { return Get<DateTime>("ImportDate"); } set { Set("ImportDate", value); } }
            public DateTime? SignDate { get { return Get<DateTime?>("SignDate"); } set { Set("SignDate", value); } }
            public DateTime? SendDate { get { return Get<DateTime?>("SendDate"); } set { Set("SendDate", value); } }
            public bool IsXmlValid { get { return Get<bool>("IsXmlValid"); } set { Set("IsXmlValid", value); } }

            /// <summary>
            /// DBNull becomes default(T): null for string and DateTime?, 0 for Id, false for
            /// IsXmlValid and DateTime.MinValue for ImportDate.
            /// </summary>
            private T Get<T>(string column)
            {
                object value = this[column];
                // A boxed DateTime unboxes directly to DateTime?, which is why SignDate and
                // SendDate can use this same cast.
                return value == DBNull.Value ? default(T) : (T)value;
            }

            private void Set(string column, object value)
            {
                // Null, as from a string or a DateTime? without a value, is stored as DBNull.
                this[column] = value ?? DBNull.Value;
            }
        }
    }
}
