/*
 * Runs T-SQL against SQL Server and opens a fresh connection for every call. Execute attaches the
 * command to a connection opened from the stored string and runs it without reading rows. GetTable
 * fills a DataTable through an adapter, and GetRows takes one column from that table.
 * GetOutputParameter builds on Execute: the SQL assigns a Variant output parameter, and the
 * MSSQLServer properties use it to read the server name, login, sysadmin membership and product
 * version. Open builds the Windows-authenticated connection string to master with a connect
 * timeout.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;

namespace ValvoLio.Management.Databases
{
    /// <summary>
    /// Runs T-SQL text against the SQL Server that the connection string names.
    /// </summary>
    public abstract class Data
    {
        private string _Connection;

        internal Data(string connection)
        {
            _Connection = connection;
        }

        public string Connection
        {
            get { return _Connection; }
        }

        /// <summary>
        /// Runs the SQL and returns the value it gives the output parameter, or the default for NULL.
        /// </summary>
        internal object GetOutputParameter(object defaultValue, string sql, string parameterName)
        {
            using (SqlCommand command = new SqlCommand(sql))
            {
                // A Variant lets one parameter carry text or a number. The SQL must assign it, as
                // in "SELECT @Value = ...", or it stays NULL and the default is returned.
                SqlParameter parameter = command.Parameters.Add(parameterName, SqlDbType.Variant);
                parameter.Direction = ParameterDirection.Output;
                Execute(command);
                // A SQL NULL comes back as DBNull, so both null and DBNull give defaultValue.
                return parameter.Value == null || parameter.Value is DBNull ? defaultValue : parameter.Value;
            }
        }

        internal void Execute(string sql)
        {
            using (SqlCommand command = new SqlCommand(sql))
            {
                Execute(command);
            }
        }

        internal void Execute(SqlCommand command)
        {
            using (SqlConnection connection = new SqlConnection(_Connection))
            {
                connection.Open();
                // The command gets its connection only here, and that connection is disposed when
                // this block ends.
                command.Connection = connection;
                command.ExecuteNonQuery();
            }
        }

        internal DataTable GetTable(string sql)
        {
            DataTable table = new DataTable();
            // The adapter opens and closes the connection itself during Fill.
            using (SqlDataAdapter adapter = new SqlDataAdapter(sql, _Connection))
            {
                adapter.Fill(table);
            }
            return table;
        }

        /// <summary>
        /// The values of one column of the rows the SQL returns.
        /// </summary>
        internal IEnumerable GetRows(string sql, string column)
        {
            ArrayList values = new ArrayList();
            foreach (DataRow row in GetTable(sql).Rows)
            {
                // Indexing by name throws if the result has no such column. DBNull values are
                // added as they are.
                values.Add(row[column]);
            }
            return values;
        }

        internal static string FormatSize(long size, int decimals)
        {
            return Vision.Common.ToolBox.FormatSize(size, decimals);
        }
    }

    public class SqlDatabaseSetupException : Exception
    {
        public SqlDatabaseSetupException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    public enum MSSQLVersionEnum
    {
        MSSQL2000,
        MSSQL2005
    }

    /// <summary>
    /// A SQL Server instance, reached with the current Windows account.
    /// </summary>
    public class MSSQLServer : Data
    {
        private MSSQLServer(string connection)
            : base(connection)
        {
        }

        public static MSSQLServer Open(string dataSource)
        {
            // Uses a 15-second connect timeout.
            return Open(dataSource, 15);
        }

        public static MSSQLServer Open(string dataSource, int timeoutSeconds)
        {
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
            builder.DataSource = dataSource;
            // Server-level queries such as @@SERVERNAME do not depend on which database is
            // current, so master serves as the catalog.
            builder.InitialCatalog = "master";
            builder.IntegratedSecurity = true;
            builder.ConnectTimeout = timeoutSeconds;
            return new MSSQLServer(builder.ConnectionString);
        }

        public string Name
        {
            get { return Convert.ToString(GetOutputParameter("", "SELECT @Value = @@SERVERNAME", "@Value")); }
        }

        public string CurrentUser
        {
            get { return Convert.ToString(GetOutputParameter("", "SELECT @Value = SUSER_SNAME()", "@Value")); }
        }

        public bool IsSysAdmin
        {
            // IS_SRVROLEMEMBER gives 1 for a member, 0 for a non-member and NULL otherwise. NULL
            // becomes the default 0, so only 1 yields true.
            get { return Convert.ToInt32(GetOutputParameter(0, "SELECT @Value = IS_SRVROLEMEMBER('sysadmin')", "@Value")) == 1; }
        }

        /// <summary>
        /// SQL Server 2000 is version 8; every later version is set up alike.
        /// </summary>
        public MSSQLVersionEnum SQLVersion
        {
            get
            {
                string version = Convert.ToString(GetOutputParameter("", "SELECT @Value = SERVERPROPERTY('ProductVersion')", "@Value"));
                // "8.00.2039" gives MSSQL2000. "9.00.1399.06", "10.50.1600.1" and an empty string
                // from NULL all give MSSQL2005.
                return version.StartsWith("8.") ? MSSQLVersionEnum.MSSQL2000 : MSSQLVersionEnum.MSSQL2005;
            }
        }
    }

    /// <summary>
    /// The archive database on a SQL Server, reached with the current Windows account.
    /// </summary>
    public class MSSQLMasterDatabase : MSSQLDatabase
    {
        /// <summary>
        /// Unlike MSSQLServer.Open, the named database is the initial catalog and no connect
        /// timeout is set.
        /// </summary>
        public MSSQLMasterDatabase(string server, string database)
            : base(new SqlConnectionStringBuilder { DataSource = server, InitialCatalog = database, IntegratedSecurity = true }.ConnectionString)
        {
        }

        public override bool IsMaster
        {
            // Always true for this class.
            get { return true; }
        }
    }
}
