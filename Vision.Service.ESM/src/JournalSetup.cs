/*
 * Reads a journaling account's scheduling and import settings from its DataRow on every property
 * access, so changes to the row show up on the next read. Null columns fall back to defaults:
 * disabled, no deletion after import, and a 00:00 start and end for each time window.
 */
using System;
using System.Data;
using System.Threading;
using Vision.Common;
using Vision.Tiers.Business;
using Vision.Exchange.Archiving.Calendar;
using Vision.Common.Calendar;

using Vision.Common.Exchange;

namespace Vision.Service.ESM
{
	/// <summary>
	/// Settings of a journaling account read from its data row.
	/// </summary>
	internal class JournalSetup
	{
		DataRow _Row;

		internal ThreadPriority ThreadPriority
		{
			get
			{
				ThreadPriority result = ThreadPriority.Normal;

				string start = "00:00";
				// Priority drops to BelowNormal while ToolBox.IsHourMinuteTimeRangeNow reports the
				// current time inside the low-hours range.
				if (_Row["ThreadPriorityLowHoursStart"] != DBNull.Value)
				{
					start = _Row["ThreadPriorityLowHoursStart"].ToString();
				}
				string end = "00:00";
				if (_Row["ThreadPriorityLowHoursEnd"] != DBNull.Value)
				{
					end = _Row["ThreadPriorityLowHoursEnd"].ToString();
				}

				bool low = ToolBox.IsHourMinuteTimeRangeNow(start, end);
				if (low)
				{
					result = ThreadPriority.BelowNormal;
				}
				return result;
			}
		}

		internal bool IsEnabled
		{
			get
			{
				bool result = false;
				if (_Row["Enabled"] != DBNull.Value)
				{
					result = Convert.ToBoolean(_Row["Enabled"]);
					// An enabled account is still reported as off while the current time falls in
					// its disabled-hours window.
					if (result)
					{
						string start = "00:00";
						if (_Row["DisabledHoursStart"] != DBNull.Value)
						{
							start = _Row["DisabledHoursStart"].ToString();
						}
						string end = "00:00";
						if (_Row["DisabledHoursEnd"] != DBNull.Value)
						{
							end = _Row["DisabledHoursEnd"].ToString();
						}
						result = !ToolBox.IsHourMinuteTimeRangeNow(start, end);
					}
				}
				return result;
			}
		}

		internal bool DeleteItemsAfterImport
		{
			get
			{
				return (_Row["DeleteItemsAfterImport"] != DBNull.Value) && (Convert.ToBoolean(_Row["DeleteItemsAfterImport"]));
			}
		}

		internal DateTime LastProcessed
		{
			get
			{
				// Fallback when the account was never processed; JournalMBX subtracts its
				// one-minute overlap only from dates in 1754 or later, so this default passes
				// through unchanged. Stored values are converted with ToLocalTime.
				DateTime result = new DateTime(1753, 1, 1);
				if (_Row["LastProcessed"] != DBNull.Value)
				{
					result = Convert.ToDateTime(_Row["LastProcessed"]).ToLocalTime();
				}
				return result;
			}
		}

		internal JournalSetup(DataRow row)
		{
			_Row = row;
		}

	}
}
