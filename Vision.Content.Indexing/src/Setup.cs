/*
 * Exposes typed index and Lucene settings over an IConfiguration, with one property per
 * configuration tag. Every getter reads the tag's string and parses it only when it is non-empty.
 * When parsing throws, the getter falls back to a hard-coded default, so a malformed value never
 * surfaces as an exception. Setters write values back as integer text, with booleans stored as 0
 * or 1. Writer reads its merge, buffering and field-length settings from here, and the optimize
 * date pair gives the next time an optimization is due.
 */
using System;
using Vision.Common;
using Vision.Common.Storage;
using System.IO;
using Lucene.Net.Search;

namespace Vision.Content.Indexing
{
	public class Setup
	{
		private IConfiguration _Config;

		public FullTextSearchOperator DefaultSearchOperator
		{
			get
			{
				FullTextSearchOperator ret = FullTextSearchOperator.And;

				string str = _Config.GetTagValue(ConfigurationTags.IndexDefaultOperator);
				if(str.Length > 0)
				{
					try
					{
						// The cast does not check the number against the enum, so any integer in
						// the tag is returned as it is. Non-numeric or overflowing text leaves the
						// default And.
						ret = (FullTextSearchOperator)Convert.ToInt32(str);
					}
					catch{}
				}

				return ret;
			}
			set
			{
				_Config.SetTagValue(ConfigurationTags.IndexDefaultOperator, ((int)value).ToString());
			}
		}

		public bool DefaultSortOperator
		{
			get
			{
				bool ret = true;

				string str = _Config.GetTagValue(ConfigurationTags.IndexDefaultSortOperator);
				if(str.Length > 0)
				{
					try
					{
						// The value is stored as an integer, so any non-zero number reads as true
						// and 0 reads as false. Text such as "true" fails Convert.ToInt32 and
						// yields the default true.
						ret = Convert.ToBoolean(Convert.ToInt32(str));
					}catch{}
				}
 
				return ret;
			}
			set
			{
				_Config.SetTagValue(ConfigurationTags.IndexDefaultSortOperator, Convert.ToInt32(value).ToString());
			}
		}

		public int LuceneMaxClauseCount
		{
			get
			{
				int ret = 1024;
				string str = _Config.GetTagValue(ConfigurationTags.IndexLuceneMaxClauseCount);
				if(str.Length > 0)
				{
					try
					{
						ret = Convert.ToInt32(str);
					}catch{}
				}

				return ret;
			}
		}

		public int LuceneMaxMergeDocs
		{
			get
			{
				int ret = 100000;
				string str = _Config.GetTagValue(ConfigurationTags.IndexLuceneMaxMergeDocs);
				if(str.Length > 0)
				{
					try
					{
						ret = Convert.ToInt32(str);
					}catch{}
				}

				return ret;
			}
		}

		public int LuceneMinMergeDocs
		{
			get
			{
				int ret = 100;
				string str = _Config.GetTagValue(ConfigurationTags.IndexLuceneMinMergeDocs);
				if(str.Length > 0)
				{
					try
					{
						ret = Convert.ToInt32(str);
					}catch{}
				}

				return ret;
			}
		}

		public int LuceneMergeFactor
		{
			get
			{
				int ret = 100;
				string str = _Config.GetTagValue(ConfigurationTags.IndexLuceneMergeFactor);
				if(str.Length > 0)
				{
					try
					{
						ret = Convert.ToInt32(str);
					}catch{}
				}

				return ret;
			}
		}

		public int LuceneWriterFlushLimit
		{
			get
			{
				int ret = 100000;
				string str = _Config.GetTagValue(ConfigurationTags.IndexLuceneWriterFlushLimit);
				if(str.Length > 0)
				{
					try
					{
						ret = Convert.ToInt32(str);
					}catch{}
				}

				return ret;
		
			}
		}

		public int LuceneMaxFieldLength
		{
			get
			{
				// With no configured value, the token limit per field is effectively unlimited.
				int ret = Int32.MaxValue;
				string str = _Config.GetTagValue(ConfigurationTags.IndexLuceneMaxFieldLength);
				if(str.Length > 0)
				{
					try
					{
						ret = Convert.ToInt32(str);
					}catch{}
				}

				return ret;
		
			}
		}


		public bool LuceneUseCompundFiles
		{
			get
			{
				bool ret = false;
				string str = _Config.GetTagValue(ConfigurationTags.IndexLuceneUseCompoundFiles);
				if(str.Length > 0)
				{
					try
					{
						ret = Convert.ToBoolean(Convert.ToInt32(str));
					}catch{}
				}

				return ret;
		
			}
			set
			{
				_Config.SetTagValue(ConfigurationTags.IndexLuceneUseCompoundFiles, Convert.ToInt32(value).ToString());
			}
		}





		public bool LuceneOptimizeBeforeWrite
		{
			get
			{
				bool ret = false;
				string str = _Config.GetTagValue(ConfigurationTags.IndexLuceneOptimizeBeforeWrite);
				if(str.Length > 0)
				{
					try
					{
						ret = Convert.ToBoolean(Convert.ToInt32(str));
					}catch{}
				}

				return ret;
		
			}
			set
			{
				_Config.SetTagValue(ConfigurationTags.IndexLuceneOptimizeBeforeWrite, Convert.ToInt32(value).ToString());
			}
		}

		public int LuceneMainIndexMaxDoc
		{
			get
			{
				int ret = 100000;
				string str = _Config.GetTagValue(ConfigurationTags.IndexLuceneMainIndexMaxDoc);
				if(str.Length > 0)
				{
					try
					{
						ret = Convert.ToInt32(str);
					}catch{}
				}

				return ret;
			}
		}
	
		public int LuceneOptimizeInterval
		{
			get
			{
				// The value is in minutes. A stored 0 is replaced by 180, but negative values pass
				// through unchanged.
				int val = 180; // 3 hours
				string str = _Config.GetTagValue(ConfigurationTags.IndexLuceneOptimizeInterval);
				if(str.Length > 0)
				{
					try
					{
						val = Convert.ToInt32(str);
						if(val == 0)
						{
							val = 180;
						}
					}catch{}
				}
				return val;
			}
		}

		public DateTime NextIndexOptimizeDate
		{
			get
			{
				DateTime last = this.LastIndexOptimizeDate;
				// With no stored last date, this is DateTime.MinValue plus the interval, which is
				// already in the past.
				return last.AddMinutes((double)this.LuceneOptimizeInterval);
			}
		}

		public DateTime LastIndexOptimizeDate
		{
			get
			{
				DateTime ret = DateTime.MinValue;
				string str = _Config.GetTagValue(ConfigurationTags.IndexLuceneLastOptimizeDate);
				if(str.Length > 0)
				{
					try
					{
						// The tag holds UTC ticks written by the setter. new DateTime gives an
						// Unspecified kind, which ToLocalTime treats as UTC before converting to
						// local time.
						ret = new DateTime(Convert.ToInt64(str)).ToLocalTime();
					}catch{}
				}
				return ret;
			}
			set
			{
				_Config.SetTagValue(ConfigurationTags.IndexLuceneLastOptimizeDate, value.ToUniversalTime().Ticks.ToString());
			}
		}


		public int LuceneCachedSearchCount
		{
			get
			{
				int ret = 2000;
				string str = _Config.GetTagValue(ConfigurationTags.IndexLuceneDefaultNumberOfCachedSearches);
				if(str.Length > 0)
				{
					try
					{
						ret = Convert.ToInt32(str);
						// A stored 0 falls back to 2000, while negative numbers are kept; the
						// refresh interval below works the same way with 1.
						if(ret == 0)
						{
							ret = 2000;
						}
					}catch{}
				}
				return ret;
			}
			set
			{
				_Config.SetTagValue(ConfigurationTags.IndexLuceneDefaultNumberOfCachedSearches, value.ToString());
			}
		}

		public int LuceneSearcherRefreshInterval
		{
			get
			{
				int ret = 1;
				string str = _Config.GetTagValue(ConfigurationTags.IndexLuceneSearcherRefreshInterval);
				if(str.Length > 0)
				{
					try
					{
						ret = Convert.ToInt32(str);
						if(ret == 0)
						{
							ret = 1;
						}
					}catch{}
				}
				return ret;
			}
			set
			{
				_Config.SetTagValue(ConfigurationTags.IndexLuceneSearcherRefreshInterval, value.ToString());
			}
		}

		public int IFilterTextReaderTimeOut
		{
			get
			{
				int ret = 10;
				string str = _Config.GetTagValue(ConfigurationTags.IndexIFilterTimeOut);
				if(str.Length > 0)
				{
					try
					{
						ret = Convert.ToInt32(str);
						// Unlike the other fallbacks, a stored 0 becomes 1 here, not the default
						// 10.
						if(ret == 0)
						{
							ret = 1;
						}
					}catch{}
				}
				return ret;
			}
		}

		public int StartInterval
		{
			get
			{
				int ret = 30;
				try
				{
					string str = _Config.GetTagValue(ConfigurationTags.IndexLuceneStartInterval);
					if(str.Length > 0)
					{
						try
						{
							ret = Convert.ToInt32(str);

							// Any value below 1, including negatives, falls back to 30.
							if(ret < 1)
							{
								ret = 30;
							}
						}catch{}
					}	
				}catch{}
				return ret;
			}
		}

		public string IndexPath
		{
			get
			{
				string ret = _Config.IndexDataLocation;
				DirectoryInfo diIndex = new DirectoryInfo(ret);
				DirectoryInfo result = diIndex;

				// This is a case-insensitive check of the last path segment. For example, C:\Data
				// becomes C:\Data\Index, while C:\Data\index is used as it is. The separator is a
				// literal backslash.
				if(result.Name.ToLower() != "index")
				{
					// root does not end in index
					result = new DirectoryInfo(diIndex.FullName + @"\Index");
				}
			
				// Reading this property creates the directory when it is missing, so the getter
				// has a file-system side effect.
				if (!result.Exists)
				{
					result.Create();
				}
				return result.FullName;
			}
		}

		public IConfiguration Config
		{
			get
			{
				return _Config;
			}
		}

		public Setup(IConfiguration config)
		{
			_Config = config;
		}
	}
}
