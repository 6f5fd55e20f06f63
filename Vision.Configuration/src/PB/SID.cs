/*
 * Maps Windows security identifiers to integer identifiers kept in a database table through stored
 * procedures. Three public Add overloads turn a WindowsIdentifier, an SIDToken or a
 * SecurityIdentifier into a byte array and an account name. They then share one private insert
 * that reads the new identifier from an output parameter. Four Get overloads look a row up either
 * by SID bytes or by integer identifier and return its first row or null.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Security.Principal;
using System.DirectoryServices;

using Vision.Common;

namespace Vision.Configuration.PB
{
	public class SID : BaseObject
	{
		public SID(string connectionString) : base(connectionString) { }

		private void Add(byte[] sid, 
			string name,
			out int identifier,
			out bool inserted)
		{
			inserted = false;
			identifier = 0;

			ParameterCollection param = new ParameterCollection();
			param.Add(new SqlParameter("@SID", SqlDbType.VarBinary));
			param.Add(new SqlParameter("@Name", SqlDbType.NVarChar));
			param.Add(new SqlParameter("@DisplayName", SqlDbType.NVarChar));
			param.Add(new SqlParameter("@Identifier", SqlDbType.Int));
			
			param["@SID"].Value = sid;
			param["@Name"].Value = name;
			param["@DisplayName"].Value = "";
			param["@Identifier"].Direction = ParameterDirection.Output;
			
			using(SqlCommand cmd = NewStoredProcCommand("SIDInsert", param.Values))
			{
				Execute(cmd);

				// Output parameter values are only filled once ExecuteNonQuery has returned, so
				// this check must follow Execute.
				if(param["@Identifier"].Value!=DBNull.Value)
				{
					inserted = true;
					identifier = (int)param["@Identifier"].Value;
				}
			}
		}

		public int Add(WindowsIdentifier id)
		{
			int identifier = 0;
			bool inserted = false;

			Add(id.BinarySID, id.AccountName, out identifier, out inserted);

			if(!inserted)
			{
				throw new Exception("Unable to add " + id.AccountName);
			}

			return identifier;
		}

		public int Add(SIDToken id)
		{
			int identifier = 0;
			bool inserted = false;

			Add(id.SID, string.Format("{0}\\{1}",id.Domain,id.Name), out identifier, out inserted);

			if(!inserted)
			{
				throw new Exception("Unable to add " + string.Format("{0}\\{1}",id.Domain,id.Name));
			}

			return identifier;
		}

		public int Add(SecurityIdentifier sid)
		{
			int identifier = 0;
			bool inserted = false;
			string displayName = sid.ToString();

			// The path binds to the directory object by SID. Reading Properties is what contacts
			// the directory, so a lookup failure throws here before anything is inserted.
			using (DirectoryEntry entry =new DirectoryEntry(string.Format("LDAP://<SID={0}>",sid.ToString())))
			{
				// Falls back to the SID's string form when the object has no cn value, so the name
				// passed on is never empty.
				displayName = (entry.Properties.Contains("cn") && entry.Properties["cn"].Count>0) ?  entry.Properties[ "cn" ].Value.ToString() : sid.ToString();
	
				// BinaryLength sizes the buffer exactly for GetBinaryForm, which writes from
				// offset 0.
				byte[] bSid = new byte[sid.BinaryLength];
				sid.GetBinaryForm(bSid,0);
				
				Add(bSid, displayName, out identifier, out inserted);
			}

			if(!inserted)
			{
				throw new Exception("Unable to add " + displayName);
			}

			return identifier;
		}


		public DataRow Get(WindowsIdentifier id)
		{
			DataRow info = null;
			ParameterCollection param = new ParameterCollection();

			param.Add(new SqlParameter("@SID", SqlDbType.Image));
			param["@SID"].Value = id.BinarySID;

			using(SqlCommand cmd = NewStoredProcCommand("SIDGetFromSID", param.Values))
			{
				DataTable t = new DataTable();
				Execute(t,cmd);

				// Only the first matching row is returned; null means no row had these bytes.
				if(t.Rows.Count>0)
				{
					info = t.Rows[0];
				}
			}

			return info;
		}

		public DataRow Get(SIDToken token)
		{
			DataRow info = null;
			ParameterCollection param = new ParameterCollection();

			param.Add(new SqlParameter("@SID", SqlDbType.Image));
			param["@SID"].Value = token.SID;

			using(SqlCommand cmd = NewStoredProcCommand("SIDGetFromSID", param.Values))
			{
				DataTable t = new DataTable();
				Execute(t,cmd);

				if(t.Rows.Count>0)
				{
					info = t.Rows[0];
				}
			}

			return info;
		}

		public DataRow Get(SecurityIdentifier pbSid)
		{
			DataRow info = null;
			ParameterCollection param = new ParameterCollection();

			param.Add(new SqlParameter("@SID", SqlDbType.Image));
			// Converts the SID to binary the same way Add(SecurityIdentifier) does, so a SID
			// stored there is found again by the same bytes.
			byte[] b = new byte[pbSid.BinaryLength];
			pbSid.GetBinaryForm(b,0);
			param["@SID"].Value = b;

			using(SqlCommand cmd = NewStoredProcCommand("SIDGetFromSID", param.Values))
			{
				DataTable t = new DataTable();
				Execute(t,cmd);

				if(t.Rows.Count>0)
				{
					info = t.Rows[0];
				}
			}

			return info;
		}

		/// <summary>
		/// Looks up by the integer identifier that Add returned, through SIDGetFromID, with the
		/// same first-row-or-null result.
		/// </summary>
		public DataRow Get(int identifier)
		{
			DataRow info = null;
			ParameterCollection param = new ParameterCollection();

			param.Add(new SqlParameter("@Identifier", SqlDbType.Int));
			param["@Identifier"].Value = identifier;

			using(SqlCommand cmd = NewStoredProcCommand("SIDGetFromID", param.Values))
			{
				DataTable t = new DataTable();
				Execute(t,cmd);

				if(t.Rows.Count>0)
				{
					info = t.Rows[0];
				}
			}

			return info;
		}
	}
}
