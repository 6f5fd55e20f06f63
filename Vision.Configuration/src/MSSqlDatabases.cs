/*
 * Builds SQL Server connection strings, lists the databases on a server and reads two values from
 * a database's System table. GetDatabaseNames and CanConnect open and close their own connection
 * from a connection string. DataBaseAppID and DataBaseVersion take a connection the caller has
 * already opened and switch it to the named database with USE before querying. Read failures in
 * those two are swallowed and yield Guid.Empty or an empty string.
 */
using System;
using DevExpress.XtraEditors;
using System.Data.SqlClient;

namespace Vision.Configuration
{
	/// <summary>
	/// Summary description for MSSqlDatabases.
	/// </summary>
	internal class MSSqlDatabases
	{
		public MSSqlDatabases()
		{
		}

		/// <summary>
		/// Uses SQL Server authentication; null arguments become empty strings so the builder never
		/// receives a null value.
		/// </summary>
		public static string GetConnectionStrings(string server, string username, string password, string database, int timeout)
		{			
			SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
			builder.DataSource = server ?? "";
			builder.UserID = username ?? "";
			builder.Password = password ?? "";
			builder.InitialCatalog = database ?? "";
			builder.ConnectTimeout = timeout;
			return builder.ConnectionString;
		}

		/// <summary>
		/// Like the overload above, but with Windows integrated security instead of a user ID and
		/// password.
		/// </summary>
		public static string GetConnectionStrings(string server,  string database, int timeout)
		{			
			SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
			builder.DataSource = server ?? "";
			builder.InitialCatalog = database ?? "";
			builder.IntegratedSecurity = true;
			builder.ConnectTimeout = timeout;
			return builder.ConnectionString;
		}

		private static string QuoteName(string name)
		{
			// Doubles each closing bracket so the name stays inside the [ ] delimiters, e.g. a]b
			// becomes a]]b; null yields an empty name.
			return name == null ? "" : name.Replace("]", "]]");
		}

		internal static Guid DataBaseAppID(SqlConnection conn, string name)
		{
			Guid result = Guid.Empty;
			try
			{
				// The USE stays in effect on conn after this batch. If the System table is
				// missing, the batch returns no rows, and any error, including a failed cast,
				// leaves Guid.Empty.
				string CommandText = "USE [" + QuoteName(name) + "]\r\n";
				CommandText += "if exists (select * from dbo.sysobjects where id = object_id(N'[dbo].[System]') and OBJECTPROPERTY(id, N'IsUserTable') = 1)\r\n";
				CommandText += "BEGIN\r\n";
				CommandText += "SELECT CONVERT(UNIQUEIDENTIFIER,DATA) AS AppID FROM System\r\n";
				CommandText += "WHERE Identifier = 0x10020048\r\n";
				CommandText += "END\r\n";
				using (SqlCommand comm = new SqlCommand( CommandText, conn))
				{
					comm.CommandType = System.Data.CommandType.Text;
                    SqlDataAdapter da = new SqlDataAdapter();
					da.SelectCommand = comm;
                    System.Data.DataTable dt = new System.Data.DataTable();
					da.Fill(dt);
					if (dt.Rows.Count>0)
					{
						result = (Guid)dt.Rows[0]["AppID"];
					}
				}
			}
			catch(Exception)
			{
			}
			return result;
		}

		internal static string DataBaseVersion(SqlConnection conn, string name)
		{
			string result = "";
			string CommandText = "USE [" + QuoteName(name) + "]\r\n";
			CommandText += "if exists (select * from dbo.sysobjects where id = object_id(N'[dbo].[System]') and OBJECTPROPERTY(id, N'IsUserTable') = 1)\r\n";
			CommandText += "BEGIN\r\n";
			CommandText += "SELECT CONVERT(varchar(50),DATA) AS Version FROM System\r\n";
			CommandText += "WHERE Identifier = 0x1003001E\r\n";
			CommandText += "END\r\n";
			try
			{
				using (SqlCommand comm = new SqlCommand(CommandText, conn))
				{
					comm.CommandType = System.Data.CommandType.Text;
                    SqlDataAdapter da = new SqlDataAdapter();
					da.SelectCommand = comm;
					System.Data.DataTable dt = new System.Data.DataTable();
					da.Fill(dt);
					if (dt.Rows.Count>0)
					{
						// A NULL DATA value fails this cast, and the catch leaves the empty
						// string.
						result = (string)dt.Rows[0]["Version"];
					}
				}
			}
			catch{}

			return result;
		}

		public static string[] GetDatabaseNames(string connectString)
		{
			string[] result = new string[0];

			SqlConnection conn = new SqlConnection(connectString);
			try
			{
				// An exception from Open or from the query reaches the caller; the finally still
				// closes the connection.
				conn.Open();
				result = GetDBNames(conn);
			}
			finally 
			{
				conn.Close();
			}
			
			return result;
		}

		public static bool CanConnect(string connectString)
		{
			bool result = false;

			SqlConnection conn = new SqlConnection(connectString);
			try
			{
				conn.Open();
				// Reached only when Open succeeds; a failed Open throws out of the method after
				// the connection is closed.
				result = true;
			}
			finally 
			{
				conn.Close();
			}
			
			return result;
		}

		/// <summary>
		/// Expects an already open connection and returns one entry per row of
		/// master..sysdatabases, or an empty array when there are none.
		/// </summary>
		private static string[] GetDBNames(SqlConnection conn)
		{
			string[] result = new string[0];
			SqlCommand comm = new SqlCommand("SELECT * FROM master..sysdatabases", conn);
			comm.CommandType = System.Data.CommandType.Text;
            SqlDataAdapter da = new SqlDataAdapter();
			da.SelectCommand = comm;
			System.Data.DataTable dt = new System.Data.DataTable();
			da.Fill(dt);
			result = new string[dt.Rows.Count];
			
			for( int i = 0; i < dt.Rows.Count; i++ )
			{
				result[i] = dt.Rows[i]["name"].ToString();
			}

			return result;
		}
	}
}
