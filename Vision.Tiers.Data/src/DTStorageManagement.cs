/*
 * Wraps seven stored procedures that add, read, update and delete storage-management rows, each
 * keyed by a binary id together with an environment number. Every public method gets a command
 * from the inherited NewCommand inside a using block. It then builds SqlParameter objects named by
 * the constants below, sets their values by array position, and passes them to the inherited
 * Execute for writes or Fill for reads. The only state shared between calls is the connection
 * string given to the base class, so the methods need no particular call order.
 */
namespace Vision.Tiers.Data
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.Data.Common;
    using Vision.Common.Storage;

    public class DTStorageManagement : DTBase
    {
		/// <summary>
		/// These names are sent exactly as written, so they must match the parameter names the
		/// stored procedures declare.
		/// </summary>
		private const string ParamEnviromentID = "@EnviromentID";
		private const string ParamEnviromentNumber = "@EnviromentNumber";
		private const string ParamEnabled = "@Enabled";
		private const string ParamType = "@Type";

        private const string StoredProcAdd = "StorageManagement_Add";
        private const string StoredProcGetID = "StorageManagement_GetID";
        private const string StoredProcGetEnabledEnviroments = "StorageManagement_GetEnabledEnviroments";
        private const string StoredProcGetAllInEnviroment = "StorageManagement_GetAllInEnviroment";
        private const string StoredProcDeleteID = "StorageManagement_DeleteID";
        private const string StoredProcDeleteAllInEnviroment = "StorageManagement_DeleteAllInEnviroment";
        private const string StoredProcUpdateID = "StorageManagement_UpdateID";

		public DTStorageManagement(string connectionString)
            : base(connectionString)
		{
		}

		/// <summary>
		/// Inserts one row, passing the type enum value in a SmallInt parameter alongside the id,
		/// environment number and enabled flag.
		/// </summary>
		public void Add(byte[] id, int enviromentNumber, bool enabled, StorageManagementType type)
		{
			using (DbCommand command = this.NewCommand())
			{
				try
				{
					// The VarBinary size comes from id.Length, so a 16-byte id gives a parameter
					// of size 16, and a null id throws NullReferenceException here before any
					// command runs.
					SqlParameter[] parameters =
					{
						new SqlParameter(ParamEnviromentID, SqlDbType.VarBinary, id.Length),
				new SqlParameter(ParamEnviromentNumber, SqlDbType.SmallInt),
				new SqlParameter(ParamEnabled, SqlDbType.Bit),
				new SqlParameter(ParamType, SqlDbType.SmallInt)
			};

					// Values are assigned by index, so this order must follow the array above: id,
					// number, enabled, type.
					parameters[0].Value = id;
					parameters[1].Value = enviromentNumber;
					parameters[2].Value = enabled;
					parameters[3].Value = type;
					Execute(command, StoredProcAdd, parameters);
				}
				catch (SqlException exception)
				{
					// A bare throw rethrows the original SqlException with its stack trace intact
					// for the caller.
					throw;
				}
			}
		}

		/// <summary>
		/// Passes the caller's dataTable to Fill together with the id and environment number; the
		/// caller creates and owns the table.
		/// </summary>
		public void GetID(DataTable dataTable, byte[] id
			 , int enviromentNumber)
		{
			using (DbCommand command = this.NewCommand())
			{
				try
				{
					SqlParameter[] parameters =
					{
						new SqlParameter(ParamEnviromentID, 
							SqlDbType.VarBinary, id.Length),
						new SqlParameter(ParamEnviromentNumber, 
							SqlDbType.Int),
					};

					parameters[0].Value = id;
					parameters[1].Value = enviromentNumber;
					Fill(command, dataTable, StoredProcGetID, parameters);
				}
				catch (SqlException exception)
				{
					throw;
				}
			}
		}

		public void GetEnabledEnviroments(DataTable dataTable)
		{
			using (DbCommand command = this.NewCommand())
			{
				// An empty parameter array is passed because this procedure takes no arguments.
				Fill(command, dataTable, StoredProcGetEnabledEnviroments, new SqlParameter[0]);
			}
		}

		/// <summary>
		/// Passes the caller's dataTable to Fill with the environment number as the only filter.
		/// </summary>
		public void GetAllInEnviroment(DataTable dataTable
			, int enviromentNumber)
		{
			using (DbCommand command = this.NewCommand())
			{
				SqlParameter[] parameters =
				{
						new SqlParameter(ParamEnviromentNumber, 
							SqlDbType.Int),
				};
				parameters[0].Value = enviromentNumber;
				Fill(command, dataTable, StoredProcGetAllInEnviroment, parameters);
			}
		}

		/// <summary>
		/// Uses a single procedure call for every row tied to the given environment number, with no
		/// id parameter.
		/// </summary>
		public void DeleteAllInEnviroment(int enviromentNumber)
		{
			using (DbCommand command = this.NewCommand())
			{
				SqlParameter[] parameters =
				{
						new SqlParameter(ParamEnviromentNumber, 
							SqlDbType.Int)
				};

				parameters[0].Value = enviromentNumber;
				Execute(command, StoredProcDeleteAllInEnviroment, parameters);
			}
		}

		/// <summary>
		/// Identifies the row by both the id and the environment number; a null id fails the same
		/// way as in Add.
		/// </summary>
		public void DeleteID(byte[] id, int enviromentNumber)
		{
			using (DbCommand command = this.NewCommand())
			{
				try
				{
					SqlParameter[] parameters =
					{
						new SqlParameter(ParamEnviromentID, 
							SqlDbType.VarBinary, id.Length),
						new SqlParameter(ParamEnviromentNumber, 
							SqlDbType.Int)
					};

					parameters[0].Value = id;
					parameters[1].Value = enviromentNumber;
					Execute(command, StoredProcDeleteID, parameters);
				}
				catch (SqlException exception)
				{
					throw;
				}
			}
		}

		/// <summary>
		/// Passes the id and environment number to identify the row, plus the enabled flag as a
		/// Bit.
		/// </summary>
		public void UpdateID(byte[] id, int enviromentNumber, bool enable)
		{
			using (DbCommand command = this.NewCommand())
			{
				SqlParameter[] parameters =
				{
						new SqlParameter(ParamEnviromentID, 
							SqlDbType.VarBinary, id.Length),
						new SqlParameter(ParamEnviromentNumber, 
							SqlDbType.Int),
						new SqlParameter(ParamEnabled, 
							SqlDbType.Bit)
				};

				parameters[0].Value = id;
				parameters[1].Value = enviromentNumber;
				parameters[2].Value = enable;
				Execute(command, StoredProcUpdateID, parameters);
			}
		}
    }

 
}
