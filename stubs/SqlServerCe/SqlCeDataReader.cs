// Stand-in for SQL Server Compact: hands the work on to SQLite through Mono.Data.Sqlite.
using System.Collections;
using System.Data.Common;
using System.Globalization;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    /// <summary>
    /// Reader over SQLite results. LINQ to SQL finds this type by name and compiles its
    /// materializers against the typed getters, so they convert what SQLite stores (Int64 for
    /// integers and counts, text for dates) to the asked type.
    /// </summary>
    public sealed class SqlCeDataReader : DbDataReader
    {
        private static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;
        private readonly SqliteDataReader inner;

        internal SqlCeDataReader(SqliteDataReader inner)
        {
            this.inner = inner;
        }

        public override bool GetBoolean(int ordinal)
        {
            return Convert.ToBoolean(GetValue(ordinal), Invariant);
        }

        public override byte GetByte(int ordinal)
        {
            return Convert.ToByte(GetValue(ordinal), Invariant);
        }

        public override char GetChar(int ordinal)
        {
            return Convert.ToChar(GetValue(ordinal), Invariant);
        }

        public override short GetInt16(int ordinal)
        {
            return Convert.ToInt16(GetValue(ordinal), Invariant);
        }

        public override int GetInt32(int ordinal)
        {
            return Convert.ToInt32(GetValue(ordinal), Invariant);
        }

        public override long GetInt64(int ordinal)
        {
            return Convert.ToInt64(GetValue(ordinal), Invariant);
        }

        public override float GetFloat(int ordinal)
        {
            return Convert.ToSingle(GetValue(ordinal), Invariant);
        }

        public override double GetDouble(int ordinal)
        {
            return Convert.ToDouble(GetValue(ordinal), Invariant);
        }

        public override decimal GetDecimal(int ordinal)
        {
            return Convert.ToDecimal(GetValue(ordinal), Invariant);
        }

        public override DateTime GetDateTime(int ordinal)
        {
            // Dates stored as text are parsed here with the invariant culture, so text in a form
            // that culture cannot read throws FormatException; the real reader returns a stored
            // datetime with no parsing.
            return Convert.ToDateTime(GetValue(ordinal), Invariant);
        }

        public override string GetString(int ordinal)
        {
            return Convert.ToString(GetValue(ordinal), Invariant);
        }

        public override Guid GetGuid(int ordinal)
        {
            object value = GetValue(ordinal);
            if (value is Guid)
                return (Guid)value;
            byte[] bytes = value as byte[];
            // A 16-byte blob or the text form of a Guid is turned into a Guid here, while the real
            // reader only returns a value stored as a Guid.
            return bytes != null ? new Guid(bytes) : new Guid(Convert.ToString(value, Invariant));
        }

        public override object GetValue(int ordinal)
        {
            return inner.GetValue(ordinal);
        }

        public override int GetValues(object[] values)
        {
            return inner.GetValues(values);
        }

        public override bool IsDBNull(int ordinal)
        {
            return inner.IsDBNull(ordinal);
        }

        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length)
        {
            return inner.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length);
        }

        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length)
        {
            return inner.GetChars(ordinal, dataOffset, buffer, bufferOffset, length);
        }

        public override string GetDataTypeName(int ordinal)
        {
            return inner.GetDataTypeName(ordinal);
        }

        public override Type GetFieldType(int ordinal)
        {
            return inner.GetFieldType(ordinal);
        }

        public override string GetName(int ordinal)
        {
            return inner.GetName(ordinal);
        }

        public override int GetOrdinal(string name)
        {
            return inner.GetOrdinal(name);
        }

        public override DataTable GetSchemaTable()
        {
            return inner.GetSchemaTable();
        }

        public override IEnumerator GetEnumerator()
        {
            return new DbEnumerator(this);
        }

        public override object this[int ordinal]
        {
            get { return GetValue(ordinal); }
        }

        public override object this[string name]
        {
            get { return GetValue(GetOrdinal(name)); }
        }

        public override int Depth
        {
            get { return inner.Depth; }
        }

        public override int FieldCount
        {
            get { return inner.FieldCount; }
        }

        public override bool HasRows
        {
            get { return inner.HasRows; }
        }

        public override bool IsClosed
        {
            get { return inner.IsClosed; }
        }

        public override int RecordsAffected
        {
            get { return inner.RecordsAffected; }
        }

        public override bool NextResult()
        {
            return inner.NextResult();
        }

        public override bool Read()
        {
            return inner.Read();
        }

        public override void Close()
        {
            inner.Close();
        }
    }
}
