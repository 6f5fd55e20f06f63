namespace Vision.Tiers.Business.Management
{
	using System;
	using System.Data;
	using Vision.Common.ActiveDirectory;
	using Vision.Common.Storage;
	using Vision.Tiers.Data;

	/// <summary>
	/// Per Exchange server: whether its mailboxes are archived and how the service logs on to it.
	/// </summary>
	public class BTExchangeServer : BTBase
	{
		private string _ConnectionString;

		public BTExchangeServer()
			: this("")
		{
		}

		/// <summary>
		/// An empty connection string means the connection setting.
		/// </summary>
		public BTExchangeServer(string connectionString)
		{
			_ConnectionString = connectionString == "" ? ConnectionString : connectionString;
		}

		/// <summary>
		/// The server's row (Enabled, LogOnType) by its legacy Exchange DN.
		/// </summary>
		public DataTable Get(string legacyDN)
		{
			DataTable table = new DataTable();
			new DTExchangeServer(null, _ConnectionString).Get(table, legacyDN);
			return table;
		}

		public bool IsServerEnabled(ADExchangeServer server)
		{
			DataTable table = Get(server.LegacyExchangeDN);
			return table.Rows.Count > 0 && Convert.ToBoolean(table.Rows[0]["Enabled"]);
		}

		public ADExchangeServerLogOnType LogOnType(ADExchangeServer server)
		{
			DataTable table = Get(server.LegacyExchangeDN);
			return table.Rows.Count > 0 ? (ADExchangeServerLogOnType)Convert.ToInt32(table.Rows[0]["LogOnType"]) : default(ADExchangeServerLogOnType);
		}

		public void Insert(ADExchangeServer server, bool enabled, ADExchangeServerLogOnType logOnType)
		{
			new DTExchangeServer(null, _ConnectionString).Set(server.LegacyExchangeDN, server.Name, enabled, (int)logOnType);
		}
	}
}
