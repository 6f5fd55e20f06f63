using System;
using System.Diagnostics;
using System.Threading;
using Vision.Common;
using Vision.Common.Storage;
using Vision.Tiers.Business;

namespace Vision.Service.ESM
{
	/// <summary>
	/// The service's settings in the configuration, read afresh on every access. A missing or
	/// non-numeric number falls back to the default that the configuration console writes.
	/// </summary>
	internal class Setup
	{
		/// <summary>
		/// Mailboxes are archived outside the configured disabled hours.
		/// </summary>
		internal bool ICSIsEnabled
		{
			get { return !IsNow(ConfigurationTags.ExchSyncDisabledHoursStart, ConfigurationTags.ExchSyncDisabledHoursEnd); }
		}

		/// <summary>
		/// Below normal inside the configured low-priority hours.
		/// </summary>
		internal ProcessPriorityClass ICSThreadPriority
		{
			get { return IsLowPriority ? ProcessPriorityClass.BelowNormal : ProcessPriorityClass.Normal; }
		}

		internal ThreadPriority ThreadPriority
		{
			get { return IsLowPriority ? ThreadPriority.BelowNormal : ThreadPriority.Normal; }
		}

		internal int ICSThreadCount
		{
			get { return GetNumber(ConfigurationTags.ExchSyncThreads, 3); }
		}

		/// <summary>
		/// Minutes between two mailbox runs.
		/// </summary>
		internal int StartInterval
		{
			get { return GetNumber(ConfigurationTags.ExchStartInterval, 30); }
		}

		/// <summary>
		/// Minutes between two journal account runs.
		/// </summary>
		internal int StartIntervalJournalAccounts
		{
			get { return GetNumber(ConfigurationTags.ExchStartIntervalJournalAccounts, 5); }
		}

		internal int SyncThreadsJournalAccounts
		{
			get { return GetNumber(ConfigurationTags.ExchJournalAccountsSyncThreads, 2); }
		}

		private bool IsLowPriority
		{
			get { return IsNow(ConfigurationTags.ExchSyncLowThreadPriorityHoursStart, ConfigurationTags.ExchSyncLowThreadPriorityHoursEnd); }
		}

		/// <summary>
		/// Whether now lies in the hours the two tags give ("HH:mm"); unset hours make an empty range.
		/// </summary>
		private static bool IsNow(ConfigurationTags start, ConfigurationTags end)
		{
			using (BTConfiguration conf = new BTConfiguration(true))
			{
				return ToolBox.IsHourMinuteTimeRangeNow(conf.GetTagValue(start, "00:00"), conf.GetTagValue(end, "00:00"));
			}
		}

		/// <summary>
		/// Values below 1 fall back to the default too.
		/// </summary>
		private static int GetNumber(ConfigurationTags tag, int defaultValue)
		{
			int ret = defaultValue;
			using (BTConfiguration conf = new BTConfiguration(true))
			{
				try
				{
					ret = Convert.ToInt32(conf.GetTagValue(tag, defaultValue.ToString()));
				}
				catch{}
			}
			return ret < 1 ? defaultValue : ret;
		}
	}
}
