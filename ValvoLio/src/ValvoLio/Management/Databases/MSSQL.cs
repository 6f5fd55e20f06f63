/*
 * Exposes a SQL Server database through the Data base class. Most properties build SQL text from
 * Encoder.en templates, often inserting the database Name, and read a single value back through
 * GetOutputParameter. Size properties return page counts; their String companions multiply those
 * counts by BytesPerPage as longs before calling FormatSize. SetDBOwner checks Server.IsSysAdmin,
 * runs a version-specific routine that reuses one SqlCommand, and then runs a final step only when
 * IsAccountDBOwner does not find the account. MSSQLFile and MSSQLLogin are small helpers, and
 * MSSQLLogin reads its values from one DataRow.
 */
using System;
using System.Collections.Generic;
using System.Data;

using System.Data.SqlClient;

using ValvoLio.Management.Accounts;
using ValvoLio.Management.Encryption;
using ValvoLio.Management.Localization;

namespace ValvoLio.Management.Databases
{
    /// <summary>
    /// Derived types supply IsMaster. Every other member queries through the inherited Data helpers
    /// (GetOutputParameter, GetRows, GetTable, Execute), using the connection string given to the
    /// constructor.
    /// </summary>
    public abstract class MSSQLDatabase : Data
    {
        #region Public Methods

        /// <summary>
        /// Internal, so only code in this assembly can create derived instances. The connection
        /// string is passed unchanged to the Data base class.
        /// </summary>
        internal MSSQLDatabase(string connection)
            : base(connection)
        {
        }

        public bool FullTextIndexEnabled
        {
            get
            {
                // Name fills placeholder {0} before the text is sent. Convert.ToBoolean then turns
                // the returned object into a bool, and a null result reads as false.
                string sql = string.Format(Encoder.en("VQBTAEUAIAB7ADAAfQANAAoAUwBFAEwARQBDAFQAIABAAHYAYQBsACAAPQAgAEQAQQBUAEEAQgBBAFMARQBQAFIATwBQAEUAUgBUAFkAKAAnAHsAMAB9ACcALAAgACcASQBzAEYAdQBsAGwAdABlAHgAdABFAG4AYQBiAGwAZQBkACcAKQA="), Name);
                return Convert.ToBoolean(GetOutputParameter(false, sql, Encoder.en("QAB2AGEAbAA=")));
            }
            set
            {
                // The setter picks one of two encoded fragments from value and places it at {1},
                // with Name at {0}. Nothing is read back, so a failure shows only as an exception
                // from Execute.
                string sql = string.Format(Encoder.en("VQBTAEUAIAB7ADAAfQANAAoARQBYAEUAQwAgAHMAcABfAGYAdQBsAGwAdABlAHgAdABfAGQAYQB0AGEAYgBhAHMAZQAgACcAewAxAH0AJwA="), Name, value ? Encoder.en("ZQBuAGEAYgBsAGUA") : Encoder.en("ZABpAHMAYQBiAGwAZQA="));
                Execute(sql);
            }
        }

        public bool IsSecurityAdmin
        {
            get
            {
                // IsSecurityAdmin, IsAccessAdmin and IsOwner share one pattern. Each uses a fixed
                // template with no Name substitution, reads the same output parameter and converts
                // it with Convert.ToBoolean, so a null result gives false.
                string sql = Encoder.en("UwBFAEwARQBDAFQAIABAAHYAYQBsACAAPQAgAEkAUwBfAE0ARQBNAEIARQBSACgAJwBkAGIAXwBzAGUAYwB1AHIAaQB0AHkAYQBkAG0AaQBuACcAKQA=");
                return Convert.ToBoolean(GetOutputParameter(false, sql, Encoder.en("QAB2AGEAbAA=")));
            }
        }
        public bool IsAccessAdmin
        {
            get
            {
                string sql = Encoder.en("UwBFAEwARQBDAFQAIABAAHYAYQBsACAAPQAgAEkAUwBfAE0ARQBNAEIARQBSACgAJwBkAGIAXwBhAGMAYwBlAHMAcwBhAGQAbQBpAG4AJwApAA==");
                return Convert.ToBoolean(GetOutputParameter(false, sql, Encoder.en("QAB2AGEAbAA=")));
            }
        }
        public bool IsOwner
        {
            get
            {
                string sql = Encoder.en("UwBFAEwARQBDAFQAIABAAHYAYQBsACAAPQAgAEkAUwBfAE0ARQBNAEIARQBSACgAJwBkAGIAXwBvAHcAbgBlAHIAJwApAA==");
                return Convert.ToBoolean(GetOutputParameter(false, sql, Encoder.en("QAB2AGEAbAA=")));
            }
        }

        public bool IsValvoLioDB
        {
            get
            {
                // GetDataBaseAppID returns Guid.Empty on any failure. An unreachable database or a
                // failed query therefore makes this false instead of throwing, as long as
                // Configuration.IID_ValvoLio is not itself Guid.Empty.
                return Configuration.IID_ValvoLio.Equals(GetDataBaseAppID());
            }
        }

        public Version ValvoLioVersion
        {
            get
            {
                try
                {
                    // Name goes between the first two fragments, so building this batch also runs
                    // the query behind Name.
                    string sql = Encoder.en("VQBTAEUAIABbAA==") + Name + Encoder.en("XQANAAoA");
                    sql += Encoder.en("aQBmACAAZQB4AGkAcwB0AHMAIAAoAHMAZQBsAGUAYwB0ACAAKgAgAGYAcgBvAG0AIABkAGIAbwAuAHMAeQBzAG8AYgBqAGUAYwB0AHMAIAB3AGgAZQByAGUAIABpAGQAIAA9ACAAbwBiAGoAZQBjAHQAXwBpAGQAKABOACcAWwBkAGIAbwBdAC4AWwBTAHkAcwB0AGUAbQBdACcAKQAgAGEAbgBkACAATwBCAEoARQBDAFQAUABSAE8AUABFAFIAVABZACgAaQBkACwAIABOACcASQBzAFUAcwBlAHIAVABhAGIAbABlACcAKQAgAD0AIAAxACkADQAKAA==");
                    sql += Encoder.en("");
                    sql += Encoder.en("UwBFAEwARQBDAFQAIABUAE8AUAAgADEAIABAAHYAYQBsACAAPQAgAEMATwBOAFYARQBSAFQAKAB2AGEAcgBjAGgAYQByACgANQAwACkALABEAEEAVABBACkAIABGAFIATwBNACAAUwB5AHMAdABlAG0ADQAKAA==");
                    sql += Encoder.en("VwBIAEUAUgBFACAASQBkAGUAbgB0AGkAZgBpAGUAcgAgAD0AIAAwAHgAMQAwADAAMwAwADAAMQBFAA0ACgA=");
                    sql += Encoder.en("RQBOAEQADQAKAA==");
                    string version = (string)GetOutputParameter("", sql, Encoder.en("QAB2AGEAbAA="));
                    // System.Version needs two to four numeric parts. For example, "2.1" parses to
                    // 2.1, while "2", an empty string or null throws and ends in the catch below.
                    return new Version(version);
                }
                catch (Exception)
                {
                    return new Version(0, 0, 0, 0);
                }
            }
        }

        #endregion
        #region Public Properties
        /// <summary>
        /// Each derived class decides this value itself; nothing in this class queries for it.
        /// </summary>
        public abstract bool IsMaster
        {
            get;
        }
        public string Name
        {
            get
            {
                // The value is not cached, so each read runs a query. Most properties below read
                // Name one or more times while building their SQL.
                string sql = Encoder.en("cwBlAGwAZQBjAHQAIABAAHYAYQBsACAAPQAgAEQAQgBfAE4AQQBNAEUAKAApAA==");

                return Convert.ToString(GetOutputParameter("", sql, Encoder.en("QAB2AGEAbAA=")));
            }
        }



        public MSSQLServer Server
        {
            get
            {
                // The SqlConnection is built only to parse the connection string and read its
                // DataSource, and it is never opened. Each read of Server calls MSSQLServer.Open
                // again, so SetDBOwner calls it at least twice.
                using (SqlConnection connection = new SqlConnection(Connection))
                {
                    return MSSQLServer.Open(connection.DataSource);
                }
            }
        }

        public int LicensedSize
        {
            get
            {
                return 0;
            }
        }
        #region RunningEmpty

        public bool RunningEmpty
        {
            get
            {
                return false;
            }
        }
        #endregion
        #region Calculate Size

        /// <summary>
        /// The number of bytes per data page.
        /// </summary>
        /// <value>An Int32 value representing the number of bytes per data page.</value>
        public int BytesPerPage
        {
            get
            {

                // Convert.ToInt32 turns a null result into 0. Every String size property
                // multiplies its page count by this value.
                string sql = Encoder.en("cwBlAGwAZQBjAHQAIABAAHYAYQBsACAAPQAgAGwAbwB3ACAAZgByAG8AbQAgAG0AYQBzAHQAZQByAC4AZABiAG8ALgBzAHAAdABfAHYAYQBsAHUAZQBzACAAdwBoAGUAcgBlACAAbgB1AG0AYgBlAHIAIAA9ACAAMQAgAGEAbgBkACAAdAB5AHAAZQAgAD0AIAAnAEUAJwA=");
                return Convert.ToInt32(GetOutputParameter(0, sql, Encoder.en("QAB2AGEAbAA=")));
            }
        }



        /// <summary>
        /// Gets the size of the database without log file.
        /// </summary>
        /// <value>Returns the size of the database without log file in pages.</value>
        public int SizeDatabase
        {
            get
            {
                // The query result is converted to int, and then SizeLogFile is subtracted, which
                // runs a second query of its own.
                string sql = Encoder.en("cwBlAGwAZQBjAHQAIABAAHYAYQBsACAAPQAgAHMAdQBtACgAYwBvAG4AdgBlAHIAdAAoAGQAZQBjACgAMQA1ACkALABzAGkAegBlACkAKQAgAGYAcgBvAG0AIABkAGIAbwAuAHMAeQBzAGYAaQBsAGUAcwAgAHcAaABlAHIAZQAgACgAcwB0AGEAdAB1AHMAIAAmACAAMAB4ADQAMAAgAD0AIAAwACkA");
                return Convert.ToInt32(GetOutputParameter(0, sql, Encoder.en("QAB2AGEAbAA="))) - this.SizeLogFile;
            }
        }
        /// <summary>
        /// Gets the size of the database without log file.
        /// </summary>
        /// <value>Returns the formatted size of the database without log file.</value>
        public string SizeDatabaseString
        {
            get
            {
                // Both factors are widened to long before multiplying. For example, 300,000 pages
                // times 10,000 bytes per page is 3,000,000,000, which is above int.MaxValue
                // (2,147,483,647) and would wrap to a negative number in int arithmetic.
                return FormatSize((long)this.SizeDatabase * (long)this.BytesPerPage, 2);
            }
        }


        /// <summary>
        /// Gets the size of the log file.
        /// </summary>
        /// <value>Returns the size of the log file in pages.</value>
        public int SizeLogFile
        {
            get
            {
                string sql = Encoder.en("cwBlAGwAZQBjAHQAIABAAHYAYQBsACAAPQAgAHMAdQBtACgAYwBvAG4AdgBlAHIAdAAoAGQAZQBjACgAMQA1ACkALABzAGkAegBlACkAKQAgAGYAcgBvAG0AIABkAGIAbwAuAHMAeQBzAGYAaQBsAGUAcwAgAHcAaABlAHIAZQAgACgAcwB0AGEAdAB1AHMAIAAmACAAMAB4ADQAMAAgAD0AIAAwAHgANAAwACkA");
                // The page count comes back through Convert.ToInt32, where null becomes 0.
                return Convert.ToInt32(GetOutputParameter(0, sql, Encoder.en("QAB2AGEAbAA=")));
            }
        }
        /// <summary>
        /// Gets the size of the log file.
        /// </summary>
        /// <value>Returns the formatted size of the log file.</value>
        public string SizeLogFileString
        {
            get
            {
                return FormatSize((long)this.SizeLogFile * (long)this.BytesPerPage, 2);
            }
        }

        /// <summary>
        /// Gets the total size of the database file including the log file.
        /// </summary>
        /// <value>Returns the total size of the database file in pages.</value>
        public int SizeTotal
        {
            get
            {
                // SizeDatabase already subtracts SizeLogFile, so adding it here restores the raw
                // query total. For example, if SizeDatabase's query returns 5,000 and the log
                // query returns 1,000, SizeDatabase is 4,000 and this returns 5,000. The log query
                // runs twice per read.
                return SizeDatabase + SizeLogFile;
            }
        }
        /// <summary>
        /// Gets the total size of the database file including the log file.
        /// </summary>
        /// <value>Returns the formatted total size of the database file.</value>
        public string SizeTotalString
        {
            get
            {
                // Widened to long for the same overflow reason as SizeDatabaseString.
                return FormatSize((long)this.SizeTotal * (long)this.BytesPerPage, 2);
            }
        }

        public int SizeMax
        {
            get
            {
                // Unlike the other size properties, this has no String companion and is not
                // adjusted by SizeLogFile; the query result is converted straight to int.
                string sql = Encoder.en("cwBlAGwAZQBjAHQAIABAAHYAYQBsACAAPQAgAHMAdQBtACgAYwBvAG4AdgBlAHIAdAAoAGQAZQBjACgAMQA1ACkALABtAGEAeABzAGkAegBlACkAKQAgAGYAcgBvAG0AIABkAGIAbwAuAHMAeQBzAGYAaQBsAGUAcwAgAHcAaABlAHIAZQAgACgAcwB0AGEAdAB1AHMAIAAmACAAMAB4ADQAMAAgAD0AIAAwACkA");
                return Convert.ToInt32(GetOutputParameter(0, sql, Encoder.en("QAB2AGEAbAA=")));
            }
        }

        #endregion
        #region Calculate Size used
        /// <summary>
        /// The number of pages reserved by the database.
        /// </summary>
        /// <value>An Int32 value representing the number of pages reserved by the database.</value>
        /// <remarks>This value is approximate. It is meant to be used for decision making within an application.</remarks>
        public int SpaceReserved
        {
            get
            {
                // Name is not inserted into this SQL. The result is converted to a page count with
                // Convert.ToInt32.
                string strSql = Encoder.en("cwBlAGwAZQBjAHQAIABAAHYAYQBsACAAPQAgAHMAdQBtACgAYwBvAG4AdgBlAHIAdAAoAGQAZQBjACgAMQA1ACkALAByAGUAcwBlAHIAdgBlAGQAKQApACAAZgByAG8AbQAgAHMAeQBzAGkAbgBkAGUAeABlAHMAIAB3AGgAZQByAGUAIABpAG4AZABpAGQAIABpAG4AIAAoADAALAAgADEALAAgADIANQA1ACkA");
                return Convert.ToInt32(GetOutputParameter(0, strSql, Encoder.en("QAB2AGEAbAA=")));
            }
        }
        /// <summary>
        /// The number of bytes reserved by the database.
        /// </summary>
        /// <value>A String value representing the number of bytes reserved by the database.</value>
        /// <remarks>This value is approximate. It is meant to be used for decision making within an application.</remarks>
        public string SpaceReservedString
        {
            get
            {
                return FormatSize((long)this.SpaceReserved * (long)this.BytesPerPage, 2);
            }
        }

        /// <summary>
        /// The number of pages used by the database.
        /// </summary>
        /// <value>An Int32 value representing the number of pages used by the database.</value>
        public int SpaceUsed
        {
            get
            {
                // Name fills placeholder {0}, and then the single returned value is converted to a
                // page count.
                string strSql = string.Format(Encoder.en("cwBlAGwAZQBjAHQAIABAAHYAYQBsACAAPQAgAEYASQBMAEUAUABSAE8AUABFAFIAVABZACgATgAnAHsAMAB9ACcALAAnAFMAcABhAGMAZQBVAHMAZQBkACcAKQA="), Name);
                return Convert.ToInt32(GetOutputParameter(0, strSql, Encoder.en("QAB2AGEAbAA=")));
            }
        }
        /// <summary>
        /// The number of bytes used by the database.
        /// </summary>
        /// <value>A String value representing the number of bytes used by the database.</value>
        public string SpaceUsedString
        {
            get
            {
                return FormatSize((long)this.SpaceUsed * (long)this.BytesPerPage, 2);
            }
        }
        #endregion
        #region Calculate Size Free
        /// <summary>
        /// The number of unused pages.
        /// </summary>
        /// <value>An Int32 value representing the number of unused pages.</value>
        public int SpaceFree
        {
            get
            {
                // Simple page arithmetic: for example, 5,000 total pages minus 3,200 used pages
                // gives 1,800 free. Each read runs several queries, and nothing clamps a negative
                // result.
                return (this.SizeTotal - this.SpaceUsed);
            }
        }
        /// <summary>
        /// The number of bytes unused.
        /// </summary>
        /// <value>A String value representing the number of bytes unused.</value>
        public string SpaceFreeString
        {
            get
            {
                // Widened to long before multiplying, as with the other String size properties.
                return FormatSize((long)this.SpaceFree * (long)this.BytesPerPage, 2);
            }
        }
        #endregion
        /// <summary>
        /// The file paths of the database.
        /// </summary>
        /// <value>A <see cref="System.Collections.Generic.List<String></see> object containing the file paths of the database.</value>
        public List<string> FilePaths
        {
            get
            {
                // Each row value is cast directly to string, so a non-string value throws
                // InvalidCastException. If no rows come back, the list is empty.
                List<string> stringList = new List<string>();
                string sql = Encoder.en("");
                foreach (object o in GetRows(sql, Encoder.en("")))
                {
                    stringList.Add((string)o);
                }
                return stringList;
            }
        }
        /// <summary>
        /// The application Id of the database.
        /// </summary>
        /// <value>A <see cref="Guid"/> object containing the application Id of the database.</value>
        public Guid GetDataBaseAppID()
        {
            // Starts as Guid.Empty so that every failure path returns that value.
            Guid result = Guid.Empty;
            try
            {
                // Assembled like the ValvoLioVersion batch, with Name between the first two
                // fragments but with different fragments after them.
                string sql = Encoder.en("VQBTAEUAIABbAA==") + Name + Encoder.en("XQANAAoA");
                sql += Encoder.en("aQBmACAAZQB4AGkAcwB0AHMAIAAoAHMAZQBsAGUAYwB0ACAAKgAgAGYAcgBvAG0AIABkAGIAbwAuAHMAeQBzAG8AYgBqAGUAYwB0AHMAIAB3AGgAZQByAGUAIABpAGQAIAA9ACAAbwBiAGoAZQBjAHQAXwBpAGQAKABOACcAWwBkAGIAbwBdAC4AWwBTAHkAcwB0AGUAbQBdACcAKQAgAGEAbgBkACAATwBCAEoARQBDAFQAUABSAE8AUABFAFIAVABZACgAaQBkACwAIABOACcASQBzAFUAcwBlAHIAVABhAGIAbABlACcAKQAgAD0AIAAxACkADQAKAA==");
                sql += Encoder.en("");
                sql += Encoder.en("UwBFAEwARQBDAFQAIABUAE8AUAAgADEAIABAAHYAYQBsACAAPQAgAEMATwBOAFYARQBSAFQAKABVAE4ASQBRAFUARQBJAEQARQBOAFQASQBGAEkARQBSACwARABBAFQAQQApACAARgBSAE8ATQAgAFMAeQBzAHQAZQBtAA0ACgA=");
                sql += Encoder.en("VwBIAEUAUgBFACAASQBkAGUAbgB0AGkAZgBpAGUAcgAgAD0AIAAwAHgAMQAwADAAMgAwADAANAA4AA0ACgA=");
                sql += Encoder.en("RQBOAEQADQAKAA==");
                // The unboxing cast needs a boxed Guid. A null value throws
                // NullReferenceException, any other type throws InvalidCastException, and the
                // catch turns both into Guid.Empty.
                result = (Guid)(GetOutputParameter(Guid.Empty, sql, Encoder.en("QAB2AGEAbAA=")));
            }
            catch
            {
                result = Guid.Empty;
            }

            return result;
        }

        #endregion
        #region Public Methods
        /// <summary>
        /// SetDBOwner uses this for MSSQL2000 servers. The first Execute is outside any try, so its
        /// failure propagates unwrapped; only the second statement gets error translation.
        /// </summary>
        private void SetSQL2000DBOwner(Account account)
        {
            using (SqlCommand command = new SqlCommand())
            {
                command.CommandType = CommandType.Text;
                // Name fills {0} and the account name fills {1}. The same command object is reused
                // for the next statement by replacing only CommandText.
                command.CommandText = string.Format(Encoder.en("VQBTAEUAIAB7ADAAfQANAAoARQBYAEUAQwAgAHMAcABfAGcAcgBhAG4AdABsAG8AZwBpAG4AIABOACcAewAxAH0AJwANAAoARQBYAEUAQwAgAHMAcABfAGQAZQBmAGEAdQBsAHQAZABiACAATgAnAHsAMQB9ACcALAAgAE4AJwB7ADAAfQAnAA=="), Name, account.AccountName);
                Execute(command);
                try
                {
                    command.CommandText = string.Format(Encoder.en("VQBTAEUAIAB7ADAAfQANAAoARQBYAEUAQwAgAHMAcABfAGcAcgBhAG4AdABkAGIAYQBjAGMAZQBzAHMAIABOACcAewAxAH0AJwAsACAATgAnAHsAMQB9ACcA"), Name, account.AccountName);
                    Execute(command);
                }
                catch (SqlException sqlEx)
                {
                    // Error number 15023 is tolerated and the method returns normally. Any other
                    // SQL error becomes a SqlDatabaseSetupException that carries the server's
                    // current user and name, with the original as inner exception.
                    if (sqlEx.Number != 15023)
                    {
                        throw new SqlDatabaseSetupException(string.Format(Localized.GetText(Localized.TextString.SQLServer_CurrentUserIsNotSysAdminOnServer), Server.CurrentUser, Server.Name), sqlEx);
                    }
                }
            }
        }
        /// <summary>
        /// SetDBOwner uses this for every version other than MSSQL2000. The account name fills {0}
        /// and Name fills {1}, the reverse of SetSQL2000DBOwner.
        /// </summary>
        private void SetAboveSQL2000DBOwner(Account account)
        {
            using (SqlCommand command = new SqlCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = string.Format(Encoder.en("QwBSAEUAQQBUAEUAIABMAE8ARwBJAE4AIABbAHsAMAB9AF0AIABGAFIATwBNACAAVwBJAE4ARABPAFcAUwAgAFcASQBUAEgAIABEAEUARgBBAFUATABUAF8ARABBAFQAQQBCAEEAUwBFAD0AWwB7ADEAfQBdAA=="), account.AccountName, Name);
                try
                {
                    Execute(command);
                }
                catch (SqlException sqlEx)
                {
                    // Only 15025 passes silently here. Any other number is wrapped and thrown, so
                    // the second statement never runs.
                    if (sqlEx.Number != 15025)
                    {
                        throw new SqlDatabaseSetupException(string.Format(Localized.GetText(Localized.TextString.SQLServer_CurrentUserIsNotSysAdminOnServer), Server.CurrentUser, Server.Name), sqlEx);
                    }
                }
                try
                {
                    command.CommandText = string.Format(Encoder.en("VQBTAEUAIAB7ADEAfQANAAoAQwBSAEUAQQBUAEUAIABVAFMARQBSACAAWwB7ADAAfQBdACAARgBPAFIAIABMAE8ARwBJAE4AIABbAHsAMAB9AF0A"), account.AccountName, Name);
                    Execute(command);
                }
                catch (SqlException sqlEx)
                {
                    // The second statement tolerates 15023 instead, so each step accepts a
                    // different error number.
                    if (sqlEx.Number != 15023)
                    {
                        throw new SqlDatabaseSetupException(string.Format(Localized.GetText(Localized.TextString.SQLServer_CurrentUserIsNotSysAdminOnServer), Server.CurrentUser, Server.Name), sqlEx);
                    }
                }
            }
        }
        internal void SetDBOwner(Account account)
        {
            // The progress notice goes out before any permission check, so it appears even when
            // the method then throws.
            Configuration.NotifyCallBackObject(String.Format(Localized.GetText(Localized.TextString.SQLServer_DataBaseSettingUser), account.AccountName, Name));

            // Without sysadmin rights nothing is attempted, and the thrown exception has no inner
            // exception.
            if (Server.IsSysAdmin)
            {
                if (Server.SQLVersion == MSSQLVersionEnum.MSSQL2000)
                {
                    this.SetSQL2000DBOwner(account);
                }
                else
                {
                    this.SetAboveSQL2000DBOwner(account);
                }


                // This check runs after the version-specific steps. The last statement runs only
                // if the account's SID is still missing from the members that IsAccountDBOwner
                // reads.
                if (!IsAccountDBOwner(account))
                {
                    using (SqlCommand command = new SqlCommand())
                    {
                        command.CommandType = CommandType.Text;
                        command.CommandText = string.Format(Encoder.en("VQBTAEUAIAB7ADAAfQANAAoARQBYAEUAQwAgAHMAcABfAGEAZABkAHIAbwBsAGUAbQBlAG0AYgBlAHIAIABOACcAZABiAF8AbwB3AG4AZQByACcALAAgAE4AJwB7ADEAfQAnAA=="), Name, account.AccountName);
                        Execute(command);
                    }
                }
            }
            else
            {
                throw new SqlDatabaseSetupException(string.Format(Localized.GetText(Localized.TextString.SQLServer_CurrentUserIsNotSysAdminOnServer), Server.CurrentUser, Server.Name), null);
            }
        }
        public bool IsAccountDBOwner(Account account)
        {
            bool containsAccount = false;
            // The account's SID and each returned SID go through the same Account.GetSidString
            // conversion, so the match compares strings, not bytes.
            string accountSIDString = Account.GetSidString(account.SID);
            string sqlString = Encoder.en("RQBYAEUAQwAgAHMAcABfAGgAZQBsAHAAcgBvAGwAZQBtAGUAbQBiAGUAcgAgACcAZABiAF8AbwB3AG4AZQByACcA");
            // The foreach casts each row value to byte[] outside the try, so a value of another
            // type throws out of the method.
            foreach (byte[] memberSID in GetRows(sqlString, Encoder.en("TQBlAG0AYgBlAHIAUwBJAEQA")))
            {
                try
                {
                    // A conversion error for one row is swallowed and that row is skipped. The
                    // loop stops at the first match.
                    if (accountSIDString == Account.GetSidString(memberSID))
                    {
                        containsAccount = true;
                        break;
                    }
                }
                catch { }
            }

            return containsAccount;
        }

        public void SetFileGrowth(int megaBytes, bool logFile)
        {
            // logFile picks which of two encoded filter fragments fills {0} of the selection
            // template, so one call uses one filter or the other, never both.
            string where = string.Format(Encoder.en("cwBlAGwAZQBjAHQAIAAqACAAZgByAG8AbQAgAGQAYgBvAC4AcwB5AHMAZgBpAGwAZQBzACAAdwBoAGUAcgBlACAAewAwAH0A"), logFile ? Encoder.en("KABzAHQAYQB0AHUAcwAgACYAIAAwAHgANAAwACAAPQAgADAAeAA0ADAAKQA=") : Encoder.en("KABzAHQAYQB0AHUAcwAgACYAIAAwAHgANAAwACAAPQAgADAAKQA="));
            // Name is appended directly, with no placeholder, to form a prefix that is reused for
            // every row.
            string sql = Encoder.en("QQBMAFQARQBSACAARABBAFQAQQBCAEEAUwBFACAA") + Name;
            string alter = "";
            // One statement runs per selected row, and nothing runs if GetTable returns no rows.
            // megaBytes is passed through as given, with no range check.
            foreach (DataRow row in GetTable(where).Rows)
            {
                // The row's value under the encoded column key and megaBytes are the format
                // arguments for the per-row clause.
                alter = string.Format(Encoder.en(""), row[Encoder.en("bgBhAG0AZQA=")], megaBytes);
                Execute(string.Format(Encoder.en("ewAwAH0AIAB7ADEAfQA="), sql, alter));
            }

        }
        private void SetDBFileGrowth(int megaBytes, bool unlimited)
        {

        }
        #endregion
    }
    /// <summary>
    /// Derived classes say whether they represent a log file. FileStatFlag maps that to 0x40 for a
    /// log file and 0 otherwise.
    /// </summary>
    public abstract class MSSQLFile
    {
        #region Internal Properties
        internal abstract bool IsLogFile
        {
            get;
        }
        private int FileStatFlag
        {
            get
            {
                if (IsLogFile)
                {
                    return 0x40;
                }
                else
                {
                    return 0;
                }
            }
        }
        #endregion
    }
    /// <summary>
    /// Wraps one DataRow passed in by internal code. The row is held by reference, so later edits
    /// to it show through these properties.
    /// </summary>
    public class MSSQLLogin
    {
        #region Constructors
        DataRow _Row;
        internal MSSQLLogin(DataRow row)
        {
            _Row = row;
        }
        #endregion

        #region Internal Properties
        internal string LoginName
        {
            get
            {
                // DBNull becomes an empty string, so callers get a string rather than DBNull.
                if (_Row[Encoder.en("")] != System.DBNull.Value)
                {
                    return _Row[Encoder.en("")].ToString();
                }
                else
                {
                    return "";
                }
            }
        }
        internal bool User
        {
            get
            {
                // True only when the column is non-null and its lower-cased text equals the
                // encoded comparison value. ToLower uses the current culture, and a null or
                // different value gives false.
                if (_Row[Encoder.en("QQBVAHMAZQByAA==")] != System.DBNull.Value && _Row[Encoder.en("QQBVAHMAZQByAA==")].ToString().ToLower() == Encoder.en("eQBlAHMA"))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        #endregion
    }
}
