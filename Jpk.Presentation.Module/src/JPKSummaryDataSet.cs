/*
 * Defines a typed DataSet by hand, holding one JpkDocument table. The table creates its columns
 * grouped by type and keys rows on Id. Through NewRowFromBuilder it makes every new row a
 * JpkDocumentRow, whose properties read and write the columns by name. Getters turn DBNull into
 * the type's default, so callers that must tell an empty date from a real one check IsNull first.
 * The table's enumerator walks its rows, so LINQ can cast them to JpkDocumentRow.
 */
using System;
using System.Collections;
using System.Data;

namespace Jpk.Presentation.Module
{
    /// <summary>
    /// The documents listed in the module: one table, JpkDocument, with typed rows. Dates without
    /// a value stay DBNull.
    /// </summary>
    public class JPKSummaryDataSet : DataSet
    {
        public JPKSummaryDataSet()
        {
            DataSetName = "JPKSummaryDataSet";
            // The table is created and registered in the same constructor, so JpkDocument always
            // refers to the table inside Tables.
            JpkDocument = new JpkDocumentDataTable();
            Tables.Add(JpkDocument);
        }

        public JpkDocumentDataTable JpkDocument { get; private set; }

        public class JpkDocumentDataTable : DataTable, IEnumerable
        {
            public JpkDocumentDataTable()
                : base("JpkDocument")
            {
                foreach (string name in new[] { "Id", "TaxPayerId", "StatusNumber" })
                    Columns.Add(name, typeof(int));
                foreach (string name in new[] { "ImportDate", "ImportDateNoTime", "SignDate", "SignDateNoTime", "SendDate", "SendDateNoTime", "ConfirmDate", "ConfirmDateNoTime" })
                    Columns.Add(name, typeof(DateTime));
                foreach (string name in new[] { "CustomName", "ReferenceNumber", "CertyficateSerialNumber", "SignerFullName", "StatusDescription", "Folder", "JpkFormCode", "JpkDocumentType" })
                    Columns.Add(name, typeof(string));
                Columns.Add("IsXmlValid", typeof(bool));
                // Setting the key makes Id unique and not null: adding a row whose Id is already
                // present throws ConstraintException.
                PrimaryKey = new[] { Columns["Id"] };
            }

            public JpkDocumentRow NewJpkDocumentRow()
            {
                // The cast holds because NewRowFromBuilder always builds a JpkDocumentRow.
                return (JpkDocumentRow)NewRow();
            }

            public void AddJpkDocumentRow(JpkDocumentRow row)
            {
                // A row from NewJpkDocumentRow is detached until this call, which places it in the
                // table and checks the key.
                Rows.Add(row);
            }

            public IEnumerator GetEnumerator()
            {
                // Yields DataRow objects, which for this table are always JpkDocumentRow
                // instances.
                return Rows.GetEnumerator();
            }

            protected override Type GetRowType()
            {
                // Tells DataTable which row class the table uses, matching NewRowFromBuilder.
                return typeof(JpkDocumentRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new JpkDocumentRow(builder);
            }
        }

        public class JpkDocumentRow : DataRow
        {
            internal JpkDocumentRow(DataRowBuilder builder)
                : base(builder)
            {
            }

            /// <summary>
            /// Value-type setters store the value directly; only the string setters go through Set
            /// and can write DBNull.
            /// </summary>
            public int Id { get { return Get<int>("Id"); } set { this["Id"] = value; } }
            public int TaxPayerId { get { return Get<int>("TaxPayerId"); } set { this["TaxPayerId"] = value; } }
            public string CustomName { get { return Get<string>("CustomName"); } set { Set("CustomName", value); } }
            public string ReferenceNumber { get { return Get<string>("ReferenceNumber"); } set { Set("ReferenceNumber", value); } }
            public DateTime ImportDate { get { return Get<DateTime>("ImportDate"); } set { this["ImportDate"] = value; } }
            public DateTime ImportDateNoTime { get { return Get<DateTime>("ImportDateNoTime"); } set { this["ImportDateNoTime"] = value; } }
            public DateTime SignDate { get { return Get<DateTime>("SignDate"); } set { this["SignDate"] = value; } }
            public DateTime SignDateNoTime { get { return Get<DateTime>("SignDateNoTime"); } set { this["SignDateNoTime"] = value; } }
            public DateTime SendDate { get { return Get<DateTime>("SendDate"); } set { this["SendDate"] = value; } }
            public DateTime SendDateNoTime { get { return Get<DateTime>("SendDateNoTime"); } set { this["SendDateNoTime"] = value; } }
            public DateTime ConfirmDate { get { return Get<DateTime>("ConfirmDate"); } set { this["ConfirmDate"] = value; } }
            public DateTime ConfirmDateNoTime { get { return Get<DateTime>("ConfirmDateNoTime"); } set { this["ConfirmDateNoTime"] = value; } }
            public string CertyficateSerialNumber { get { return Get<string>("CertyficateSerialNumber"); } set { Set("CertyficateSerialNumber", value); } }
            public string SignerFullName { get { return Get<string>("SignerFullName"); } set { Set("SignerFullName", value); } }
            public int StatusNumber { get { return Get<int>("StatusNumber"); } set { this["StatusNumber"] = value; } }
            public string StatusDescription { get { return Get<string>("StatusDescription"); } set { Set("StatusDescription", value); } }
            public string Folder { get { return Get<string>("Folder"); } set { Set("Folder", value); } }
            public string JpkFormCode { get { return Get<string>("JpkFormCode"); } set { Set("JpkFormCode", value); } }
            public string JpkDocumentType { get { return Get<string>("JpkDocumentType"); } set { Set("JpkDocumentType", value); } }
            public bool IsXmlValid { get { return Get<bool>("IsXmlValid"); } set { this["IsXmlValid"] = value; } }

            /// <summary>
            /// DBNull reads as the type's default (null for text).
            /// </summary>
            private T Get<T>(string column)
            {
                object value = this[column];
                // Unboxing needs the stored type to be exactly T, which the column types
                // guarantee. An empty int column reads as 0, a date as DateTime.MinValue and a
                // flag as false.
                return value == DBNull.Value ? default(T) : (T)value;
            }

            private void Set(string column, string value)
            {
                // A null string is stored as DBNull, so the column reads back as null through Get.
                this[column] = (object)value ?? DBNull.Value;
            }
        }
    }
}
