/*
 * Reads and writes configuration values stored as text under numeric tags, through a
 * DTConfiguration built per call on the instance's data-layer transaction. Every typed getter goes
 * through GetTagValues, which returns all rows of a tag, and every setter ends in the string-array
 * SetTagValue, so dates, booleans and single strings are all stored as text values.
 */
namespace Vision.Tiers.Business
{
	using System;
	using System.Data;
	using System.Globalization;
	using System.IO;
	using Vision.Common;
	using Vision.Common.Storage;
	using Vision.Tiers.Data;

	/// <summary>
	/// Configuration values by tag, kept as text; a multi-valued tag keeps one row per value.
	/// </summary>
	public class BTConfiguration : BTTransactable, IConfiguration
	{
		public BTConfiguration()
		{
		}

		public BTConfiguration(bool autoCommit)
			: base(autoCommit)
		{
		}

		/// <summary>
		/// Gates the archiving service's jobs: the attachment folder must be configured and exist.
		/// </summary>
		public static void RunESMSetupCheck()
		{
			// Opened with autoCommit true and disposed by the using block; an unset location reads
			// as an empty string, for which Directory.Exists is false, so a missing setting also
			// throws.
			using (BTConfiguration configuration = new BTConfiguration(true))
			{
				string location = configuration.AttachmentDataLocation;
				if (!Directory.Exists(location))
					throw new DirectoryNotFoundException(location);
			}
		}

		public static TimeSpan WindowsServiceStartIntervalOnError
		{
			get { return new TimeSpan(0, 5, 0); }
		}

		public string IndexDataLocation
		{
			get { return GetTagValue(ConfigurationTags.FTIndexDataLocation); }
		}

		public string AttachmentDataLocation
		{
			get { return GetTagValue(ConfigurationTags.AppAttachmentDataLocation); }
		}

		public string[] GetTagValues(ConfigurationTags tag)
		{
			DataTable table = new DataTable();
			new DTConfiguration(DataLayerTransaction, ConnectionString).GetTagValues(table, (int)tag);
			string[] values = new string[table.Rows.Count];
			for (int i = 0; i < values.Length; i++)
				values[i] = table.Rows[i][0] as string ?? "";
			return values;
		}

		public string GetTagValue(ConfigurationTags tag)
		{
			return GetTagValue(tag, "");
		}

		public string GetTagValue(ConfigurationTags tag, string defaultValue)
		{
			string[] values = GetTagValues(tag);
			return values.Length > 0 ? values[0] : defaultValue;
		}

		public int GetTagValue(ConfigurationTags tag, int defaultValue)
		{
			// The null default tells a missing tag apart from a stored value: no rows gives
			// defaultValue, a stored "42" gives 42, and non-numeric text makes Convert.ToInt32
			// throw.
			string value = GetTagValue(tag, null);
			return value == null ? defaultValue : Convert.ToInt32(value, CultureInfo.InvariantCulture);
		}

		public void SetTagValue(ConfigurationTags tag, string value)
		{
			SetTagValue(tag, new string[] { value });
		}

		public void SetTagValue(ConfigurationTags tag, string[] values)
		{
			new DTConfiguration(DataLayerTransaction, ConnectionString).SetTagValues((int)tag, values);
		}

		public void SetTagValue(ConfigurationTags tag, DateTime value)
		{
			// The invariant "o" round-trip pattern keeps the date's kind and fractional seconds,
			// whatever the local culture.
			SetTagValue(tag, value.ToString("o", CultureInfo.InvariantCulture));
		}

		public void SetTagValue(ConfigurationTags tag, bool value)
		{
			SetTagValue(tag, value ? "1" : "0");
		}
	}
}
