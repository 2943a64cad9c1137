using System;
using System.Data.Common;
using System.Data.Linq.Mapping;
using System.Data.SqlClient;
using System.Data.SqlServerCe;
using System.Globalization;
using System.IO;
using System.Linq;
using eDeklaracje.DataAccess.LinqImplementation.DataModel;
using eDeklaracje.Entities;

namespace eDeklaracje.Model
{
    /// <summary>
    /// Sprawdza, tworzy, aktualizuje i kopiuje bazę danych programu: wbudowaną (SQL CE) albo SQL Server.
    /// </summary>
    public class DatabaseManager
    {
        /// <summary>
        /// Wersja schematu, którą tworzy ten program.
        /// </summary>
        private const decimal CurrentVersion = 2.7m;
        private const string VersionTable = "DatabaseVersion";
        private static readonly MetaModel Mapping = new AttributeMappingSource().GetModel(typeof(eDeklaracjeDataContext));

        /// <summary>
        /// Checks the format only: the string parses and names a data source.
        /// </summary>
        public bool ValidateConnectionString(DatabaseConnectionType type, string connectionString)
        {
            try
            {
                if (type == DatabaseConnectionType.SqlCE)
                    return new SqlCeConnection(connectionString).DataSource.Length > 0;
                return new SqlConnectionStringBuilder(connectionString).DataSource.Length > 0;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Opens and closes a connection. A built-in database file that does not exist yet passes:
        /// CreateDbSchema makes it.
        /// </summary>
        public bool TestConnectionToDb(DatabaseConnectionType type, string connectionString)
        {
            try
            {
                if (type == DatabaseConnectionType.SqlCE && !File.Exists(new SqlCeConnection(connectionString).DataSource))
                    return true;
                using (Open(type, connectionString))
                    return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// True when the database holds the program's schema (its taxpayer table).
        /// </summary>
        public bool ChceckDataBaseSchema(DatabaseConnectionType type, string connectionString)
        {
            if (type == DatabaseConnectionType.SqlCE && !File.Exists(new SqlCeConnection(connectionString).DataSource))
                return false;
            using (DbConnection connection = Open(type, connectionString))
                return TableExists(connection, Mapping.GetTable(typeof(TaxPayerDto)).TableName);
        }

        /// <summary>
        /// Creates the schema at the current version. A Data Source ending in .sdf (as LINQ to SQL
        /// reads it) is the built-in database, whose file is made here; anything else is SQL Server.
        /// </summary>
        public void CreateDbSchema(string connectionString)
        {
            var builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
            object dataSource;
            bool builtIn = builder.TryGetValue("Data Source", out dataSource)
                && Convert.ToString(dataSource).EndsWith(".sdf", StringComparison.OrdinalIgnoreCase);
            if (builtIn)
            {
                string file = new SqlCeConnection(connectionString).DataSource;
                if (!File.Exists(file))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(file));
                    using (var engine = new SqlCeEngine(connectionString))
                        engine.CreateDatabase();
                }
            }
            UpdateDbToLatestVersion(builtIn ? DatabaseConnectionType.SqlCE : DatabaseConnectionType.SqlServer, connectionString);
        }

        /// <summary>
        /// The stored schema version; 0 when the database has no version table.
        /// </summary>
        public decimal GetDbVersion(DatabaseConnectionType type, string connectionString)
        {
            using (DbConnection connection = Open(type, connectionString))
            {
                if (!TableExists(connection, VersionTable))
                    return 0m;
                object version = Execute(connection, "SELECT MAX([Version]) FROM [" + VersionTable + "]");
                return version == null || version is DBNull ? 0m : Convert.ToDecimal(version, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Adds every table of the data model the database lacks, then records the current version.
        /// Safe to run again after a failure.
        /// </summary>
        public void UpdateDbToLatestVersion(DatabaseConnectionType type, string connectionString)
        {
            using (DbConnection connection = Open(type, connectionString))
            {
                foreach (MetaTable table in Mapping.GetTables())
                {
                    if (!TableExists(connection, table.TableName))
                        Execute(connection, CreateTableCommand(table));
                }
                if (!TableExists(connection, VersionTable))
                    Execute(connection, "CREATE TABLE [" + VersionTable + "]([Version] Decimal(5,2) NOT NULL)");
                Execute(connection, "DELETE FROM [" + VersionTable + "]");
                Execute(connection, "INSERT INTO [" + VersionTable + "]([Version]) VALUES (@version)", CurrentVersion);
            }
        }

        /// <summary>
        /// Copies the built-in database file of the current configuration into the folder, as
        /// name_yyyyMMdd_HHmmss.sdf.
        /// </summary>
        public void BackupDataBase(string fullDirectoryPath)
        {
            string source = new SqlCeConnection(Configurator.Configurator.GetCurrentConfiguration().SqlCEConnectionString).DataSource;
            string name = Path.GetFileNameWithoutExtension(source) + DateTime.Now.ToString("_yyyyMMdd_HHmmss", CultureInfo.InvariantCulture)
                + Path.GetExtension(source);
            File.Copy(source, Path.Combine(fullDirectoryPath, name));
        }

        private static DbConnection Open(DatabaseConnectionType type, string connectionString)
        {
            DbConnection connection = type == DatabaseConnectionType.SqlCE
                ? (DbConnection)new SqlCeConnection(connectionString)
                : new SqlConnection(connectionString);
            try
            {
                connection.Open();
                return connection;
            }
            catch
            {
                connection.Dispose();
                throw;
            }
        }

        private static bool TableExists(DbConnection connection, string table)
        {
            try
            {
                Execute(connection, "SELECT COUNT(*) FROM [" + table + "] WHERE 1 = 0");
                return true;
            }
            catch (DbException)
            {
                return false;
            }
        }

        /// <summary>
        /// Runs the command with an optional @version parameter and returns its first value.
        /// </summary>
        private static object Execute(DbConnection connection, string sql, decimal? version = null)
        {
            using (DbCommand command = connection.CreateCommand())
            {
                command.CommandText = sql;
                if (version.HasValue)
                {
                    DbParameter parameter = command.CreateParameter();
                    parameter.ParameterName = "@version";
                    parameter.Value = version.Value;
                    command.Parameters.Add(parameter);
                }
                return command.ExecuteScalar();
            }
        }

        /// <summary>
        /// CREATE TABLE in the SQL CE / SQL Server dialect from the column types the data model maps.
        /// </summary>
        private static string CreateTableCommand(MetaTable table)
        {
            var columns = table.RowType.PersistentDataMembers
                .Where(member => !member.IsAssociation)
                .Select(member => "[" + member.MappedName + "] " + member.DbType)
                .Concat(new[] { "CONSTRAINT [PK_" + table.TableName + "] PRIMARY KEY ("
                    + string.Join(", ", table.RowType.IdentityMembers.Select(member => "[" + member.MappedName + "]")) + ")" });
            return "CREATE TABLE [" + table.TableName + "](" + string.Join(", ", columns) + ")";
        }
    }
}
