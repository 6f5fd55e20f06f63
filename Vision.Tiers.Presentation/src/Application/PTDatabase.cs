using System;
using System.Data;
using ValvoLio.Management.Databases;
using Vision.Tiers.Business;

namespace Vision.Tiers.Presentation.Application
{
	/// <summary>
	/// Stores MSSQL information details.
	/// </summary>
	public class PTDatabase : PTRow
	{
		private MSSQLMasterDatabase _DB;

		public string Version
		{
			get
			{
				return BTBase.DatabaseVersion;
			}
		}

		public string Server
		{
			get {return (string)Row["database_server"];}
		}

		public string Name
		{
			get {return (string)Row["database_name"];}
		}

		/// <summary>
		/// Total data file size.
		/// </summary>
		public long DBSize
		{
			// Page count times page size gives bytes.
			get {return (long)_DB.SizeDatabase * (long)_DB.BytesPerPage;}
		}

		/// <summary>
		/// Total log file size.
		/// </summary>
		public long LogSize
		{
			get {return (long)_DB.SizeLogFile * (long)_DB.BytesPerPage;}
		}

		/// <summary>
		/// Total data + log size.
		/// </summary>
		public long TotalSize
		{
			get {return _DB.SizeTotal;}
		}

		internal PTDatabase(DataRow row) : base(row)
		{
			// Runs in the constructor, so building a PTDatabase requires the row to have non-null
			// server and name.
			_DB = new MSSQLMasterDatabase(this.Server, this.Name);
		}	
	}
}
