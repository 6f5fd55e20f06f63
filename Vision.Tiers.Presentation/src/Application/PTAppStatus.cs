using System;
using System.Data;
using System.Globalization;

using Vision.Common.Storage;
using Vision.Tiers.Business;

using ValvoLio.Management.Databases;

namespace Vision.Tiers.Presentation.Application
{
	/// <summary>
	/// Stores overall application details. I.e. counts, SQL information, drive space, etc.
	/// </summary>
	public class PTAppStatus : PTRow
	{
		private CultureInfo _Cult;

		#region MailBox Count

		/// <summary>
		/// Total number of managed mailboxes. This is determined by the licensing engine.
		/// </summary>
		public int ManagedMailBoxCount
		{
			get
			{
				BTConfiguration bt = new BTConfiguration(true);
				// Reads the configured limit, defaulting to 0 when unset; the business object is
				// not disposed here.
				return bt.GetTagValue(ConfigurationTags.MailBoxLimit, 0);
			}
		}

		/// <summary>
		/// Total number of mailboxes added to the system mailbox table.
		/// </summary>
		public long MailBoxCount
		{
			// Unboxes directly, so a DBNull or non-long column throws.
			get {return (long)Row["MailBoxCount"];}
		}

		#endregion

		#region Message count

		/// <summary>
		/// Number of messages in the current database/store.
		/// </summary>
		public long TotalMessageCount
		{
			get {return (long)Row["TotalMessageCount"];}
		}

		/// <summary>
		/// Absolute last message import date/time
		/// </summary>
		public DateTime LastMessageImport
		{
			get
			{
				if (Row["LastMessageImport"] == System.DBNull.Value)
				{
					// DateTime.MinValue stands for never.
					return DateTime.MinValue;
				}
				else
				{
					return (DateTime)Row["LastMessageImport"];
				}
			}
		}

		/// <summary>
		/// Absolute last journal mailbox import date/time
		/// </summary>
		public DateTime LastJournalMessageImport
		{
			get
			{
				if (Row["LastJournalMessageImport"] == System.DBNull.Value)
				{
					return DateTime.MinValue;
				}
				else
				{
					return (DateTime)Row["LastJournalMessageImport"];
				}
			}
		}
		#endregion

		#region Isolation status/statistics

		/// <summary>
		/// Absolute last message indexed date/time
		/// </summary>
		public DateTime LastMessageIndexed
		{
			get
			{
				if (Row["LastMessageIndexed"] == System.DBNull.Value)
				{
					return DateTime.MinValue;
				}
				else
				{
					return (DateTime)Row["LastMessageIndexed"];
				}
			}
		}

		/// <summary>
		/// Number of messages that have been indecated in the system
		/// </summary>
		public long IndexedMessageCount
		{
			get {return (long)Row["IndexedMessageCount"];}
		}

		public decimal IndexedMessageCountRatio
		{
			get
			{
				if (TotalMessageCount > 0 && IndexedMessageCount > 0)
				{
                    // Example: 250 indexed of 1000 total gives 25.
                    return (((decimal)IndexedMessageCount) / ((decimal)TotalMessageCount) * 100);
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
				string ratio = IndexedMessageCountRatio.ToString(_Cult);

				// return two decimal places, if that means anything in a particular culture.
				string sep = _Cult.NumberFormat.CurrencyDecimalSeparator;

				if (ratio.IndexOf(sep) > -1)
				{
					string[] vals = ratio.Split(sep.ToCharArray());
					// Keeps at most two fraction digits by truncation, not rounding; 33.3333
					// becomes 33.33.
					string buf = vals[1] != null ? vals[1] : "00";

					if (buf.Length > 2)
						buf = buf.Substring(0, 2);

					ratio = string.Format("{0}{1}{2}", vals[0] != null ? vals[0] : "0", sep, buf);
				}
				return ratio + " %";
			}
		}

		public long JournaledMessageCount
		{
			get {return (long)Row["JournaledMessageCount"];}
		}
		#endregion

		public long TotalAttachmentCount
		{
			get {return (long)Row["TotalAttachmentCount"];}
		}

		public long SingleInstanceAttachmentCount
		{
			get {return (long)Row["SingleInstanceAttachmentCount"];}
		}

		public long SingleInstanceAttachmentData
		{
			get
			{
				if (Row["SingleInstanceAttachmentData"] != System.DBNull.Value)
				{
					return Convert.ToInt64(Row["SingleInstanceAttachmentData"]);
				}
				else
				{
					return 0;
				}
			}
		}

		public decimal AttachmentDataReductionRatio
		{
			get
			{
				decimal ratio = 0;

				if (SingleInstanceAttachmentCount > 0)
				{
					// Example: 40 single-instance of 100 total gives 60 here, then 40 is returned;
					// when the counts are equal the intermediate is 0 and 100 is returned.
					ratio = 100 - (((decimal)SingleInstanceAttachmentCount / (decimal)TotalAttachmentCount) * 100);

					if (ratio == 0) // prevent a erm... percentage mass on boundry
					{
						return 100;
					}
					else
					{
						return 100 - ratio;
					}
				}
				else
				{
					return 0;
				}
			}
		}

		public string AttachmentDataReductionRatioTextual
		{
			get
			{
				if (AttachmentDataReductionRatio > 0)
				{
					// Inverts the ratio again, so 40 from the ratio property shows as 60 %.
					decimal reduced = 100 - AttachmentDataReductionRatio;
					return reduced.ToString("N", _Cult) + " %";
				}
				else
				{
					return ((decimal)0).ToString("N", _Cult) + " %";
				}
			}
		}

		public string SingleInstanceAttachmentDataTextual
		{
			get
			{
				return Vision.Common.ToolBox.FormatSize(this.SingleInstanceAttachmentData, 2, _Cult);
			}
		}

		internal PTAppStatus(DataRow row, CultureInfo cult) : base(row)
		{
			_Cult = cult;
		}	
	}
}
