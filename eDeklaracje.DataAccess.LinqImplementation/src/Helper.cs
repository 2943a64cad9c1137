/*
 * Creates the data context for a repository call: for SqlCE it wraps the connection string in a
 * SqlCeConnection, and for every other connection type it passes the string straight to the
 * context.
 */
using eDeklaracje.DataAccess.LinqImplementation.DataModel;
using eDeklaracje.Entities;
using System.Data.SqlServerCe;

namespace eDeklaracje.DataAccess.LinqImplementation
{
    internal class Helper
    {
        public static eDeklaracjeDataContext GetDataContext(DatabaseConnectionType connectionType,
            string connectionString)
        {
            if (connectionType == DatabaseConnectionType.SqlCE)
            {
                return new eDeklaracjeDataContext(new SqlCeConnection(connectionString));
            }
            else
            {
                return new eDeklaracjeDataContext(connectionString);
            }
        }
    }
}
