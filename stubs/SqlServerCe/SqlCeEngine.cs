// Stand-in for SQL Server Compact: hands the work on to SQLite through Mono.Data.Sqlite.
using System.IO;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    /// <summary>
    /// Creates database files. LINQ to SQL's CreateDatabase finds this type by name.
    /// </summary>
    public sealed class SqlCeEngine : IDisposable
    {
        private readonly string connectionString;

        public SqlCeEngine(string connectionString)
        {
            this.connectionString = connectionString;
        }

        /// <summary>
        /// Creates an empty database file; an existing file is an error, as in SQL CE.
        /// </summary>
        public void CreateDatabase()
        {
            string path = new SqlCeConnection(connectionString).DataSource;
            if (File.Exists(path))
                throw new IOException("The database file already exists: " + path);
            SqliteConnection.CreateFile(path);
        }

        public void Dispose()
        {
        }
    }
}
