/*
 * Wraps the first row that BTExchangeServer.Get returns for a legacy DN and exposes two settings
 * from it. A null or empty DN, or no matching row, leaves the row null, and both properties then
 * return defaults.
 */
using System;
using System.Data;
using Vision.Common;
using Vision.Common.Enums;
using Vision.Tiers.Business;
using Vision.Tiers.Business.IO;
using Vision.Tiers.Business.Management;

namespace Vision.Exchange.Archiving
{
	/// <summary>
	/// Summary description for ExchangeServer.
	/// </summary>
	public class ExchangeServer
	{
		DataRow	_Row;

		public Vision.Common.Storage.ADExchangeServerLogOnType LogOnType{
			get{
				// A missing row or a NULL LogOnType column yields the enum value 0.
				if(_Row  != null && _Row["LogOnType"] != DBNull.Value)
					return (Common.Storage.ADExchangeServerLogOnType)Convert.ToInt32(_Row["LogOnType"]);
				else
					return (Common.Storage.ADExchangeServerLogOnType)0;
			}
		}

		public bool Enabled{
			get{
				// This is false unless a row exists and its Enabled column is non-NULL and
				// converts to true.
				return ((_Row != null) && (_Row["Enabled"] != DBNull.Value) && Convert.ToBoolean(_Row["Enabled"]));
			}
		}

		// begin constructors

		public ExchangeServer(string legacyDN)
		{
			if(legacyDN != null && legacyDN != "")
			{
				BTExchangeServer	btExchangeServer = new BTExchangeServer();
				DataTable			table = btExchangeServer.Get(legacyDN);

				if(table.Rows.Count > 0)
				{
					_Row = table.Rows[0];
				}
			}
		}
		// end constructors
	}
}
