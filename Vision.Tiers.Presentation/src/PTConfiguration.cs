/*
 * Implements IConfiguration by passing each call to a new BTConfiguration that is disposed as soon
 * as the call returns, so nothing is cached and every read goes back to the business tier.
 * MessageDataLocation is the one exception: it returns "" without any call.
 */
using System;
using Vision.Common;
using Vision.Tiers.Business;
using Vision.Common.Storage;

namespace Vision.Tiers.Presentation
{
	public class PTConfiguration : IConfiguration
	{
		public PTConfiguration()
		{
		}
		public string IndexDataLocation
		{
			get
			{
				using (BTConfiguration bt = new BTConfiguration(true))
				{
					return bt.IndexDataLocation;
				}
			}
		}
		public string MessageDataLocation
		{
			get
			{
				return "";
			}
		}
		public string AttachmentDataLocation
		{
			get
			{
				using (BTConfiguration bt = new BTConfiguration(true))
				{
					return bt.AttachmentDataLocation;
				}
			}
		}
		public string[] GetTagValues(ConfigurationTags tag)
		{
			using (BTConfiguration bt = new BTConfiguration(true))
			{
				return bt.GetTagValues(tag);
			}
		}
		public string GetTagValue(ConfigurationTags tag)
		{
			using (BTConfiguration bt = new BTConfiguration(true))
			{
				return bt.GetTagValue(tag);
			}
		}
		public string GetTagValue(ConfigurationTags tag, string defaultValue)
		{
			using (BTConfiguration bt = new BTConfiguration(true))
			{
				return bt.GetTagValue(tag, defaultValue);
			}
		}
		public void SetTagValue(ConfigurationTags tag, string val)
		{
			using (BTConfiguration bt = new BTConfiguration(true))
			{
				bt.SetTagValue(tag, val);
			}
		}
		public void SetTagValue(ConfigurationTags tag, string[] val)
		{
			// This overload alone uses the parameterless constructor and calls Commit before the
			// object is disposed.
			using (BTConfiguration bt = new BTConfiguration())
			{
				bt.SetTagValue(tag, val);
				bt.Commit();
			}
		}
		public void SetTagValue(ConfigurationTags tag, DateTime val)
		{
			using (BTConfiguration bt = new BTConfiguration(true))
			{
				bt.SetTagValue(tag, val);
			}
		}
	}
}
