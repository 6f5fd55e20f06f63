/*
 * Exposes one mailbox's statistics from a data row: the owner, the account, the message count and
 * the indexed count. It derives from these an indexing percentage and its culture-formatted text,
 * using the culture given at construction.
 */
using System.Data;
using System.Globalization;
using System.ServiceProcess;
using ValvoLio.Management.Databases;
using Vision.Tiers.Business;

namespace Vision.Tiers.Presentation.Application
{
	/// <summary>
	/// Stores MSSQL information details.
	/// </summary>
	public class PTMailboxStatus : PTRow
	{
		private CultureInfo _Cult;

		public string Owner
		{
			get {return (string)Row["LoginDisplayName"];}
		}

		public string Account
		{
			get {return (string)Row["LoginAccountName"];}
		}

		public long MessageCount
		{
			get
			{
				// A DBNull count reads as 0, which also makes the ratio below return 0.
				if (Row["MessageCount"] == System.DBNull.Value)
				{
					return 0;
				}
				else
				{
					return (long)Row["MessageCount"];
				}
			}
		}

		public string MessageCountTextual
		{
			get
			{
				return MessageCount.ToString("n0", _Cult);
			}
		}

		public long IndexedMessageCount
		{
			get
			{
				if (Row["IndexedMessageCount"] == System.DBNull.Value)
				{
					return 0;
				}
				else
				{
					return (long)Row["IndexedMessageCount"];
				}
			}
		}

		public decimal IndexedMessageCountRatio
		{
			get
			{
				// Guards against division by zero. For example, 1 indexed out of 3 messages gives
				// 33.333… percent.
				if (IndexedMessageCount > 0 && MessageCount > 0)
				{
                    return (((decimal)IndexedMessageCount) / ((decimal)MessageCount) * 100);
				}
				else
				{
					return 0;
				}
			}
		}

		public string IndexedMessageCountRatioTextual
		{
			get
			{
				// The percentage is cut, not rounded, to two fraction digits by splitting on the
				// culture's decimal separator. For example, 33.333… becomes "33.33 %", and a value
				// without a separator, such as 0, gives "0 %".
				string ratio = IndexedMessageCountRatio.ToString(_Cult);

				// return two decimal places, if that means anything in a particular culture.
				string sep = _Cult.NumberFormat.CurrencyDecimalSeparator;

				if (ratio.IndexOf(sep) > -1)
				{
					string[] vals = ratio.Split(sep.ToCharArray());
					string buf = vals[1] != null ? vals[1] : "00";

					if (buf.Length > 2)
						buf = buf.Substring(0, 2);

					ratio = string.Format("{0}{1}{2}", vals[0] != null ? vals[0] : "0", sep, buf);
				}
				return ratio + " %";
			}
		}

		internal PTMailboxStatus(DataRow row, CultureInfo cult) : base(row)
		{
			_Cult = cult;
		}	
	}
}
