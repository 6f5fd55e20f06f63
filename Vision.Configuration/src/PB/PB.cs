/*
 * Wraps ADO.NET calls to stored procedures for a small SQL Server schema of SIDs and managers.
 * BaseObject holds a connection string and gives subclasses a way to build a stored-procedure
 * command and run it on a fresh connection, either filling a DataTable or as a non-query. Managers
 * builds on it and on SID: it resolves or inserts SID rows to get integer identifiers, then passes
 * them to ManagerInsert or ManagerRemove. ParameterCollection gathers SqlParameters by name before
 * they are handed to a command as an array.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
using System.Security.Principal;

using Vision.Common;

namespace Vision.Configuration.PB
{
	public class BaseObject : MarshalByRefObject
	{
		/// <summary>
		/// Set once by the constructor and read through ConnectionString; every Execute call opens
		/// its own connection from it.
		/// </summary>
		private string _ConnectionString = "";
		internal virtual string ConnectionString
		{
			get
			{
				return _ConnectionString;
			}
		}

		public BaseObject(string connectionString)
		{
			_ConnectionString = connectionString;
		}

		#region Helpers
			#region NewStoredProcCommand

			/// <summary>
			/// The parameters are moved into the new command's collection, and a SqlParameter can
			/// belong to only one command, so callers build fresh parameters for each call. Pass an
			/// empty array, not null, when there are none.
			/// </summary>
			internal SqlCommand NewStoredProcCommand(
				string sp,
				SqlParameter[] param)
			{
				SqlCommand cmd = new SqlCommand(sp);
				cmd.CommandType	= CommandType.StoredProcedure;
				foreach(SqlParameter p in param)
				{
					cmd.Parameters.Add(p);
				}
				return cmd;
			}																

			#endregion

			#region Execute
			public void Execute(
				DataTable table,
				SqlCommand cmd)
			{
				// The connection lives only for this call and is closed when the using block ends.
				// The command is only attached to it, so disposing the command is left to the
				// caller.
				using(SqlConnection conn = new SqlConnection(ConnectionString))
				{
					conn.Open();
					cmd.Connection = conn;

					SqlDataAdapter da = new SqlDataAdapter();
					da.SelectCommand = cmd;
					try
					{
						// Fill appends the result rows to the given table; with no rows the table
						// stays as it was.
						da.Fill(table);
					}
					catch(Exception xe)
					{
						string exerr = xe.Message;
						throw;
					}
					finally
					{
						da.Dispose();
					}
				}
			}

			public void Execute(
				SqlCommand cmd)
			{
				using(SqlConnection conn = new SqlConnection(ConnectionString))
				{
					conn.Open();
					cmd.Connection = conn;

					try
					{
						cmd.ExecuteNonQuery();;
					}
					catch(Exception xe)
					{
						string exerr = xe.Message;
						throw;
					}
				}
			}
			#endregion
		#endregion
	}

		
	public class Managers : BaseObject
	{
		public Managers(string connectionString) : base(connectionString) { }

		/// <summary>
		/// Both accounts go through SID.Add, which throws if SIDInsert returns no identifier, so in
		/// that case ManagerInsert is never run. addedBy is stored first, so a failure on pbsid
		/// happens after its SIDInsert call has already run.
		/// </summary>
		public void Add(SecurityIdentifier pbsid, WindowsIdentifier addedBy, out int identifier)
		{
			identifier = 0;
			SID sid = new SID(ConnectionString);
			int addedBysid = sid.Add(addedBy);
			identifier = sid.Add(pbsid);

			ParameterCollection param = new ParameterCollection();

			param.Add(
				new SqlParameter("@SIDIdentifier", SqlDbType.Int)).Value = identifier;

			param.Add(
				new SqlParameter("@AddedBySID", SqlDbType.Int)).Value = addedBysid;
			
			using(SqlCommand cmd = NewStoredProcCommand("ManagerInsert", param.Values))
			{
				Execute(cmd);
			}
		}

		public void Remove(SIDToken token)
		{
			SID sid = new SID(ConnectionString);
			// If no SID row matches the token, the method returns without touching the manager
			// table.
			DataRow d = sid.Get(token);

			if(d!=null)
			{
				ParameterCollection param = new ParameterCollection();

				param.Add(
					new SqlParameter("@SIDIdentifier", SqlDbType.Int)).Value = (int)d["Identifier"];

				using(SqlCommand cmd = NewStoredProcCommand("ManagerRemove", param.Values))
				{
					Execute(cmd);
				}
			}
		}

		public void Remove(SecurityIdentifier pbSid)
		{
			SID sid = new SID(ConnectionString);
			// Same rule as the token overload: with no matching SID row nothing is removed and no
			// error is raised.
			DataRow d = sid.Get(pbSid);

			if(d!=null)
			{
				ParameterCollection param = new ParameterCollection();

				param.Add(
					new SqlParameter("@SIDIdentifier", SqlDbType.Int)).Value = (int)d["Identifier"];

				using(SqlCommand cmd = NewStoredProcCommand("ManagerRemove", param.Values))
				{
					Execute(cmd);
				}
			}
		}

		public DataTable GetAll()
		{
			DataTable t = new DataTable();
			using(SqlCommand cmd = NewStoredProcCommand("ManagerGetAll", new SqlParameter[]{}))
			{
				Execute(t,cmd);
			}
			return t;
		}

	}

	
	/// <summary>
	/// Parameters are keyed by ParameterName in a Hashtable, so Values comes out in hash order
	/// rather than Add order. SqlClient binds stored-procedure parameters by name, so the order
	/// does not matter there.
	/// </summary>
	internal class ParameterCollection
	{
		private Hashtable _Parameters = new Hashtable();

		public ParameterCollection()
		{
		}

		internal SqlParameter[] Values
		{
			get
			{
				SqlParameter[] p = new SqlParameter[_Parameters.Count];
				_Parameters.Values.CopyTo(p,0);
				return p;
			}
		}

		internal void Clear()
		{
			_Parameters.Clear();
		}

		/// <summary>
		/// Sets every held parameter to DBNull so the same collection can be filled with new
		/// values.
		/// </summary>
		internal void ResetValues()
		{
			foreach(SqlParameter p in _Parameters.Values)
			{
				p.Value = DBNull.Value;
			}
		}

		internal SqlParameter this[string name]
		{
			get
			{
				return _Parameters[name] as SqlParameter;
			}
		}

		/// <summary>
		/// A parameter whose name is already present is not stored, yet it is still returned, so a
		/// value set on the result of a duplicate Add does not reach the collection.
		/// </summary>
		internal SqlParameter Add(SqlParameter param)
		{
			if(!_Parameters.Contains(param.ParameterName))
			{
				_Parameters.Add(param.ParameterName,param);
			}
			return param;
		}

		internal void Add(SqlParameter[] param)
		{
			foreach(SqlParameter p in param)
			{
				Add(p);
			}
		}
	}
}
