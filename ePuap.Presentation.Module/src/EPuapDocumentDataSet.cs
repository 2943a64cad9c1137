/*
 * Typed in-memory table of the module's documents, built in code. The table declares its columns
 * by type, makes Id the primary key, and has DataTable build an EPuapDocumentRow for every new
 * row, so rows can be cast and read through typed properties. On reading, the rows map DBNull to
 * null or the type's default; on writing, they map null to DBNull. That is why callers test IsNull
 * before reading int and date columns.
 */
using System;
using System.Collections;
using System.Data;

namespace ePuap.Presentation.Module
{
    /// <summary>
    /// The documents listed in the module: one table, EPuapDocument, with typed rows. Values
    /// without one stay DBNull.
    /// </summary>
    public class EPuapDocumentDataSet : DataSet
    {
        public EPuapDocumentDataSet()
        {
            DataSetName = "EPuapDocumentDataSet";
            // Kept in a property as well as in Tables, so callers reach the table typed.
            EPuapDocument = new EPuapDocumentDataTable();
            Tables.Add(EPuapDocument);
        }

        public EPuapDocumentDataTable EPuapDocument { get; private set; }

        public class EPuapDocumentDataTable : DataTable, IEnumerable
        {
            public EPuapDocumentDataTable()
                : base("EPuapDocument")
            {
                // Three int, six DateTime and thirteen string columns; the property names on
                // EPuapDocumentRow must match these names exactly.
                foreach (string name in new[] { "Id", "TaxPayerId", "StatusNumber" })
                    Columns.Add(name, typeof(int));
                foreach (string name in new[] { "ImportDate", "ImportDateNoTime", "SendDate", "SendDateNoTime", "ConfirmDate", "ConfirmDateNoTime" })
                    Columns.Add(name, typeof(DateTime));
                foreach (string name in new[] { "CustomName", "ReferenceNumber", "Folder", "DocumentType", "DocumentFileContentType", "CertyficateSerialNumber",
                    "SignerFullName", "SenderId", "DestinationAddress", "DestinationName", "ResponseAddress", "StatusDescription", "UppReferenceNumber" })
                    Columns.Add(name, typeof(string));
                // As primary key, Id must be unique and non-null, so adding a row with a repeated
                // or missing Id throws.
                PrimaryKey = new[] { Columns["Id"] };
            }

            public EPuapDocumentRow NewEPuapDocumentRow()
            {
                // NewRow goes through NewRowFromBuilder, so this cast always succeeds; the row
                // stays detached until AddEPuapDocumentRow adds it.
                return (EPuapDocumentRow)NewRow();
            }

            public void AddEPuapDocumentRow(EPuapDocumentRow row)
            {
                Rows.Add(row);
            }

            /// <summary>
            /// Lets foreach and LINQ's Cast walk the table's rows directly; the main view relies on
            /// this to refill its list.
            /// </summary>
            public IEnumerator GetEnumerator()
            {
                return Rows.GetEnumerator();
            }

            /// <summary>
            /// Together with NewRowFromBuilder, this makes the table create an EPuapDocumentRow for
            /// every row it creates.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(EPuapDocumentRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new EPuapDocumentRow(builder);
            }
        }

        public class EPuapDocumentRow : DataRow
        {
            internal EPuapDocumentRow(DataRowBuilder builder)
                : base(builder)
            {
            }

            /// <summary>
            /// Reading an int or DateTime column that holds DBNull returns 0 or DateTime.MinValue
            /// rather than failing; IsNull is the way to tell a missing value from a real one.
            /// </summary>
            public int Id { get { return Get<int>("Id"); } set { Set("Id", value); } }
            public int TaxPayerId { get { return Get<int>("TaxPayerId"); } set { Set("TaxPayerId", value); } }
            public int StatusNumber { get { return Get<int>("StatusNumber"); } set { Set("StatusNumber", value); } }
            public DateTime ImportDate { get { return Get<DateTime>("ImportDate"); } set { Set("ImportDate", value); } }
            public DateTime ImportDateNoTime { get { return Get<DateTime>("ImportDateNoTime"); } set { Set("ImportDateNoTime", value); } }
            public DateTime SendDate { get { return Get<DateTime>("SendDate"); } set { Set("SendDate", value); } }
            public DateTime SendDateNoTime { get { return Get<DateTime>("SendDateNoTime"); } set { Set("SendDateNoTime", value); } }
            public DateTime ConfirmDate { get { return Get<DateTime>("ConfirmDate"); } set { Set("ConfirmDate", value); } }
            public DateTime ConfirmDateNoTime { get { return Get<DateTime>("ConfirmDateNoTime"); } set { Set("ConfirmDateNoTime", value); } }
            public string CustomName { get { return Get<string>("CustomName"); } set { Set("CustomName", value); } }
            public string ReferenceNumber { get { return Get<string>("ReferenceNumber"); } set { Set("ReferenceNumber", value); } }
            public string Folder { get { return Get<string>("Folder"); } set { Set("Folder", value); } }
            public string DocumentType { get { return Get<string>("DocumentType"); } set { Set("DocumentType", value); } }
            public string DocumentFileContentType { get { return Get<string>("DocumentFileContentType"); } set { Set("DocumentFileContentType", value); } }
            public string CertyficateSerialNumber { get { return Get<string>("CertyficateSerialNumber"); } set { Set("CertyficateSerialNumber", value); } }
            public string SignerFullName { get { return Get<string>("SignerFullName"); } set { Set("SignerFullName", value); } }
            public string SenderId { get { return Get<string>("SenderId"); } set { Set("SenderId", value); } }
            public string DestinationAddress { get { return Get<string>("DestinationAddress"); } set { Set("DestinationAddress", value); } }
            public string DestinationName { get { return Get<string>("DestinationName"); } set { Set("DestinationName", value); } }
            public string ResponseAddress { get { return Get<string>("ResponseAddress"); } set { Set("ResponseAddress", value); } }
            public string StatusDescription { get { return Get<string>("StatusDescription"); } set { Set("StatusDescription", value); } }
            public string UppReferenceNumber { get { return Get<string>("UppReferenceNumber"); } set { Set("UppReferenceNumber", value); } }

            /// <summary>
            /// DBNull reads as the type's default (null for text).
            /// </summary>
            private T Get<T>(string column)
            {
                object value = this[column];
                // The cast unboxes, so T must be exactly the column's type.
                return value == DBNull.Value ? default(T) : (T)value;
            }

            private void Set(string column, object value)
            {
                // null is stored as DBNull, so clearing a text column makes IsNull true for it.
                this[column] = value ?? DBNull.Value;
            }
        }
    }
}
