using System;
using Vision.Common.Storage;

namespace Vision.Common
{
	/// <summary>
	/// The archive's configuration values, read and written by tag.
	/// </summary>
	public interface IConfiguration
	{
		string IndexDataLocation { get; }

		string GetTagValue(ConfigurationTags tag);

		string[] GetTagValues(ConfigurationTags tag);

		void SetTagValue(ConfigurationTags tag, string val);

		void SetTagValue(ConfigurationTags tag, string[] val);

		void SetTagValue(ConfigurationTags tag, DateTime val);
	}
}
