// Stand-in for SQL Server Compact: hands the work on to SQLite through Mono.Data.Sqlite.
using System.Data.Common;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    /// <summary>
    /// Command in the SQL CE dialect; the parts SQLite lacks are rewritten before it runs.
    /// Parameters are SQLite's own.
    /// </summary>
    public sealed class SqlCeCommand : DbCommand
    {
        private const RegexOptions Options = RegexOptions.IgnoreCase | RegexOptions.CultureInvariant;
        private static readonly Regex Identity = new Regex(@"CONVERT\(\s*Int\s*,\s*@@IDENTITY\s*\)", Options);
        private static readonly Regex Top = new Regex(@"\bSELECT\s+TOP\s*\(([^()]+)\)\s*", Options);
        private static readonly Regex OuterApply = new Regex(
            @"\s*OUTER\s+APPLY\s*\(\s*SELECT\s+(?<expr>\w+\([^()]*\))\s+AS\s+\[(?<column>\w+)\]\s+(?<from>FROM\b.*?)\s*\)\s*AS\s+\[(?<alias>\w+)\]",
            Options | RegexOptions.Singleline);
        private static readonly Regex IdentityColumn = new Regex(@"\bInt\s+NOT\s+NULL\s+IDENTITY\b", Options);
        private static readonly Regex PrimaryKey = new Regex(@",\s*CONSTRAINT\s+\[\w+\]\s+PRIMARY\s+KEY\s*\(\s*\[\w+\]\s*\)", Options);
        private static readonly Regex TextType = new Regex(@"(\]\s+)(N?VarChar\s*\(\s*(?:\d+|MAX)\s*\)|N?Char\s*\(\s*\d+\s*\)|N?Text\b)", Options);

        private readonly SqliteCommand inner = new SqliteCommand();
        private SqlCeConnection connection;
        private SqlCeTransaction transaction;

        public override string CommandText { get; set; }

        public override int CommandTimeout
        {
            get { return inner.CommandTimeout; }
            set { inner.CommandTimeout = value; }
        }

        public override CommandType CommandType
        {
            get { return inner.CommandType; }
            set { inner.CommandType = value; }
        }

        public override bool DesignTimeVisible { get; set; }

        public override UpdateRowSource UpdatedRowSource
        {
            get { return inner.UpdatedRowSource; }
            set { inner.UpdatedRowSource = value; }
        }

        protected override DbConnection DbConnection
        {
            get { return connection; }
            set
            {
                connection = (SqlCeConnection)value;
                inner.Connection = connection == null ? null : connection.Inner;
            }
        }

        protected override DbParameterCollection DbParameterCollection
        {
            get { return inner.Parameters; }
        }

        protected override DbTransaction DbTransaction
        {
            get { return transaction; }
            set
            {
                transaction = (SqlCeTransaction)value;
                inner.Transaction = transaction == null ? null : transaction.Inner;
            }
        }

        public override void Cancel()
        {
            inner.Cancel();
        }

        public override void Prepare()
        {
            Translated().Prepare();
        }

        protected override DbParameter CreateDbParameter()
        {
            return inner.CreateParameter();
        }

        public override int ExecuteNonQuery()
        {
            return Translated().ExecuteNonQuery();
        }

        public override object ExecuteScalar()
        {
            return Translated().ExecuteScalar();
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            return new SqlCeDataReader(Translated().ExecuteReader(behavior));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                inner.Dispose();
            base.Dispose(disposing);
        }

        private SqliteCommand Translated()
        {
            // CommandText keeps the SQL CE text as it was set, and inner gets the SQLite rewrite
            // afresh at each Prepare or Execute, so reading CommandText never shows the rewrite;
            // the real SqlCeCommand has its text run by the SQL CE engine as written.
            inner.CommandText = ToSqlite(CommandText);
            return inner;
        }

        /// <summary>
        /// Rewrites what SQLite lacks: @@IDENTITY, TOP (n), an aggregate OUTER APPLY, and in DDL
        /// IDENTITY keys and text columns (which compare case-insensitively, as in SQL CE).
        /// </summary>
        internal static string ToSqlite(string sql)
        {
            if (string.IsNullOrEmpty(sql))
                return sql;
            sql = Identity.Replace(sql, "last_insert_rowid()");
            sql = InlineOuterApply(sql);
            sql = LimitTop(sql);
            if (sql.TrimStart().StartsWith("CREATE TABLE", StringComparison.OrdinalIgnoreCase))
            {
                if (IdentityColumn.IsMatch(sql))
                    sql = PrimaryKey.Replace(IdentityColumn.Replace(sql, "INTEGER PRIMARY KEY AUTOINCREMENT"), string.Empty);
                sql = TextType.Replace(sql, "$1$2 COLLATE NOCASE");
            }
            return sql;
        }

        /// <summary>
        /// OUTER APPLY (SELECT COUNT(*) AS [value] FROM ...) AS [t3] becomes a correlated subquery
        /// in place of each [t3].[value].
        /// </summary>
        private static string InlineOuterApply(string sql)
        {
            for (Match m = OuterApply.Match(sql); m.Success; m = OuterApply.Match(sql))
            {
                string subquery = "(SELECT " + m.Groups["expr"].Value + " " + m.Groups["from"].Value + ")";
                string reference = "[" + m.Groups["alias"].Value + "].[" + m.Groups["column"].Value + "]";
                sql = sql.Remove(m.Index, m.Length).Replace(reference, subquery);
            }
            return sql;
        }

        /// <summary>
        /// SELECT TOP (n) ... becomes SELECT ... LIMIT n, closing the same (sub)query.
        /// </summary>
        private static string LimitTop(string sql)
        {
            for (Match m = Top.Match(sql); m.Success; m = Top.Match(sql))
            {
                int start = m.Index + m.Length;
                int end = start;
                for (int depth = 0; end < sql.Length; end++)
                {
                    if (sql[end] == '(')
                        depth++;
                    else if (sql[end] == ')' && --depth < 0)
                        break;
                }
                // Example: "(SELECT TOP (1) x FROM y) AS z" becomes "(SELECT x FROM y LIMIT 1) AS
                // z", because the scan stops at the ')' that takes depth below zero; for an outer
                // query it runs to the end of the text.
                sql = sql.Substring(0, m.Index) + "SELECT " + sql.Substring(start, end - start)
                    + " LIMIT " + m.Groups[1].Value + sql.Substring(end);
            }
            return sql;
        }
    }
}
