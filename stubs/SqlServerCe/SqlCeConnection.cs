// Stand-in for SQL Server Compact: hands the work on to SQLite through Mono.Data.Sqlite.
using System.Data.Common;
using System.IO;
using System.Transactions;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    /// <summary>
    /// Connection to a built-in database file. LINQ to SQL switches to its SQL CE dialect by this
    /// type's full name.
    /// </summary>
    public sealed class SqlCeConnection : DbConnection
    {
        private readonly SqliteConnection inner = new SqliteConnection();
        private string connectionString = string.Empty;
        private string dataSource = string.Empty;
        private Transaction enlisted;

        public SqlCeConnection()
        {
        }

        public SqlCeConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        internal SqliteConnection Inner
        {
            get { return inner; }
        }

        /// <summary>
        /// The CE connection string as given. Only its Data Source is used; Password, Max Database
        /// Size and the like are dropped.
        /// </summary>
        public override string ConnectionString
        {
            get { return connectionString; }
            set
            {
                connectionString = value ?? string.Empty;
                dataSource = FilePath(connectionString);
                var sqlite = new DbConnectionStringBuilder();
                sqlite["Data Source"] = dataSource;
                // LINQ to SQL enlists the connection itself; the file must exist, as in SQL CE.
                sqlite["Enlist"] = "False";
                sqlite["FailIfMissing"] = "True";
                inner.ConnectionString = sqlite.ConnectionString;
            }
        }

        /// <summary>
        /// Full path of the database file.
        /// </summary>
        public override string DataSource
        {
            get { return dataSource; }
        }

        public override string Database
        {
            get { return string.Empty; }
        }

        public override string ServerVersion
        {
            get { return inner.ServerVersion; }
        }

        public override ConnectionState State
        {
            get { return inner.State; }
        }

        public override void Open()
        {
            inner.Open();
        }

        public override void Close()
        {
            inner.Close();
        }

        public override void ChangeDatabase(string databaseName)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// LINQ to SQL enlists once per data context, and a refresh context shares this connection,
        /// so the same transaction may come twice; it is enlisted once.
        /// </summary>
        public override void EnlistTransaction(Transaction transaction)
        {
            if (transaction == null || transaction == enlisted)
                return;
            inner.EnlistTransaction(transaction);
            enlisted = transaction;
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            return new SqlCeTransaction(this, inner.BeginTransaction(isolationLevel));
        }

        protected override DbCommand CreateDbCommand()
        {
            return new SqlCeCommand { Connection = this };
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                inner.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// The file named by Data Source, with |DataDirectory| expanded and backslashes made
        /// native.
        /// </summary>
        private static string FilePath(string ceConnectionString)
        {
            var builder = new DbConnectionStringBuilder { ConnectionString = ceConnectionString };
            object value;
            string path = builder.TryGetValue("Data Source", out value) ? Convert.ToString(value) : null;
            if (string.IsNullOrEmpty(path))
                return string.Empty;
            const string dataDirectory = "|DataDirectory|";
            if (path.StartsWith(dataDirectory, StringComparison.OrdinalIgnoreCase))
            {
                string folder = AppDomain.CurrentDomain.GetData("DataDirectory") as string
                    ?? AppDomain.CurrentDomain.BaseDirectory;
                path = Path.Combine(folder, path.Substring(dataDirectory.Length).TrimStart('\\', '/'));
            }
            return Path.GetFullPath(path.Replace('\\', Path.DirectorySeparatorChar));
        }
    }
}
