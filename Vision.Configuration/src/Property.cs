/*
 * Holds configuration values keyed by ConfigurationTags, loading each value from BTConfiguration
 * the first time it is asked for and writing back only values that changed. Property wraps a
 * string array with a dirty flag that its value setters raise. The PropertyCollection indexer
 * fetches a missing tag on first access. Single-value tags are read with hard-coded defaults, and
 * multi-value tags are read as a full array. Update writes the dirty properties and clears their
 * flags. Only tags already fetched or assigned are enumerated, so Dirty, Update and UpdateAll see
 * only those.
 */
using System;
using Vision.Common;
using Vision.Common.Storage;
using Vision.Tiers.Business;
using System.Collections;

namespace Vision.Configuration
{
	/// <summary>
	/// Sort order follows the display label from ToString; tags without a label compare as "".
	/// </summary>
	internal class Property : IComparable
	{
		private bool _Dirty;
		private string[] _Val;
		private ConfigurationTags _Tag;

		public ConfigurationTags Tag
		{
			get
			{
				return _Tag;
			}
		}

		public bool Dirty
		{
			get
			{
				return _Dirty;
			}
			set
			{
				_Dirty = value;
			}
		}
		
		public string[] Values
		{
			get
			{
				return _Val;
			}
			set
			{
				_Val = value;
				// Only the setters mark the property dirty; constructors do not, so freshly loaded
				// values start clean.
				_Dirty = true;
			}
		}

		public string FirstValue
		{
			get
			{
				// Returns "" for a null or empty array.
				if(_Val != null && _Val.Length > 0)
				{
					return _Val[0];
				}
				else
				{
					return "";
				}
			}
			set
			{
				// Replaces the whole array with a single element, discarding any extra values.
				_Val = new string[1] { value };
				_Dirty = true;
			}
		}

		public Property(ConfigurationTags tag, string[] val)
		{
			_Val = val;
			_Tag = tag;
		}

		public Property(ConfigurationTags tag, string val)
		{
			_Val = new string[1] { val };
			_Tag = tag;
		}
		
		public string StringValue()
		{
			return StringValue("");
		}

		/// <summary>
		/// A separator is added only once the text so far is non-empty. Example with ";":
		/// {"a","","c"} gives "a;;c", but {"","b"} gives "b".
		/// </summary>
		public string StringValue(string separator)
		{
			string returnValue = "";
			if(_Val != null)
			{
				foreach(string s in _Val)
				{
					if(returnValue.Length > 0)
					{
						returnValue += separator;
					}
					returnValue += s;
				}
			}
			return returnValue;
		}

		/// <summary>
		/// Only a subset of tags has a label; all others give "". The two start-interval tags share
		/// one label.
		/// </summary>
		public override string ToString()
		{
			string returnValue = "";
			switch(Tag)
			{
				case ConfigurationTags.CFG_SEARCH_CACHE:
					returnValue = "Cached searches";
					break;
				case ConfigurationTags.CFG_INDEX_OPTIMIZE_INTERVAL:
					returnValue = "Index optimize interval";
					break;
				case ConfigurationTags.CFG_SEARCHER_REFRESH_INTERVAL:
					returnValue = "Searcher refresh interval";
					break;
				case ConfigurationTags.CFG_MAILBOX_LOADOFF:
					returnValue = "MailBox items pr. cycle";
					break;
				case ConfigurationTags.CFG_MAILBOX_START_INTERVAL:
				case ConfigurationTags.CFG_JOURNALING_START_INTERVAL:
					returnValue = "Processing start interval";
					break;
				case ConfigurationTags.CFG_JOURNAL_JOURNALACCOUNTTHREADS:
					returnValue = "Journal accounts processing threads";
					break;
				case ConfigurationTags.CFG_JOURNAL_JOURNALACCOUNTSTART_INTERVAL:
					returnValue = "Journal accounts processing start interval";
					break;
				case ConfigurationTags.CFG_MERGE_MAXDOCS:
					returnValue = "Merge documents (max.)";
					break;
				case ConfigurationTags.CFG_MERGE_MINDOCS:
					returnValue = "Merge documents (min.)";
					break;
				case ConfigurationTags.CFG_MERGE_FACTOR:
					returnValue = "Merge factor";
					break;
				case ConfigurationTags.CFG_ORDERBY_ENABLED:
					returnValue = "Default sort on searches";
					break;
				case ConfigurationTags.CFG_LUC_COMPUNDFILES:
					returnValue = "Use Lucene compund files";
					break;
            }
			return returnValue;
		}
		
		/// <summary>
		/// Compares display labels; a null obj throws on the ToString call.
		/// </summary>
		public int CompareTo(object obj)
		{
			return this.ToString().CompareTo(obj.ToString());
		}
	}

	internal class PropertyCollection : IEnumerable
	{
		private BTConfiguration _Config;
		private Hashtable _List = new Hashtable();

		/// <summary>
		/// Stops at the first dirty property.
		/// </summary>
		public bool Dirty
		{
			get
			{
				bool returnValue = false;
				foreach(Property p in this)
				{
					if(p.Dirty)
					{
						returnValue = true;
						break;
					}
				}
				return returnValue;
			}
		}

		/// <summary>
		/// The getter loads from configuration when the key is missing or holds null. The setter
		/// only stores the value; it neither marks it dirty nor writes to configuration.
		/// </summary>
		public Property this[ConfigurationTags tag]
		{
			get
			{
				if(_List[tag] == null)
				{
					FetchProp(tag);
				}
				return _List[tag] as Property;
			}
			set
			{
				_List[tag] = value;
			}
		}

		public PropertyCollection()
		{
			// Each read and write commits by itself; a shared transaction was never committed.
			_Config = new BTConfiguration(true);
		}

		/// <summary>
		/// IsMultiValue decides from the tag's unsigned value. Single-value tags with a case here
		/// pass that default to GetTagValue; the rest are read with no default.
		/// </summary>
		private void FetchProp(ConfigurationTags tag)
		{
			if(!ToolBox.IsMultiValue(ToolBox.IntToUint((int)tag)))
			{
				switch (tag)
				{
					case ConfigurationTags.CFG_JOURNALING_THREADS:
						AddProp(tag, "3");
						break;
					case ConfigurationTags.CFG_JOURNALING_START_TIME:
					case ConfigurationTags.CFG_JOURNALING_END_TIME:
					case ConfigurationTags.CFG_JOURNALING_PAUSE_START_TIME:
					case ConfigurationTags.CFG_JOURNALING_PAUSE_END_TIME:
						AddProp(tag, "00:00");
						break;
					case ConfigurationTags.CFG_WEBSERVICE_PORT:
						AddProp(tag, "8085");
						break;
					case ConfigurationTags.CFG_MAILBOX_THREADS:
						AddProp(tag, "3");
						break;
					case ConfigurationTags.CFG_MAILBOX_START_TIME:
					case ConfigurationTags.CFG_MAILBOX_END_TIME:
					case ConfigurationTags.CFG_MAILBOX_PAUSE_START_TIME:
					case ConfigurationTags.CFG_MAILBOX_PAUSE_END_TIME:
						AddProp(tag, "00:00");
						break;
					case ConfigurationTags.CFG_SEARCH_CACHE:
						AddProp(tag, "2000");
						break;
					case ConfigurationTags.CFG_INDEX_OPTIMIZE_INTERVAL:
						AddProp(tag, "180");
						break;
					case ConfigurationTags.CFG_SEARCHER_REFRESH_INTERVAL:
						AddProp(tag, "1");
						break;
					case ConfigurationTags.CFG_MAILBOX_LOADOFF:
						AddProp(tag, "5000");
						break;
					case ConfigurationTags.CFG_MAILBOX_START_INTERVAL:
						AddProp(tag, "30");
						break;
					case ConfigurationTags.CFG_JOURNALING_START_INTERVAL:
						AddProp(tag, "15");
						break;
					case ConfigurationTags.CFG_JOURNAL_JOURNALACCOUNTSTART_INTERVAL:
						AddProp(tag, "5");
						break;
					case ConfigurationTags.CFG_JOURNAL_JOURNALACCOUNTTHREADS:
						AddProp(tag, "2");
						break;
					case ConfigurationTags.CFG_ORDERBY_ENABLED:
						// Convert.ToInt32 turns true into 1, so the stored default is "1"; false
						// below gives "0".
						AddProp(tag, Convert.ToInt32(true).ToString());
						break;
					case ConfigurationTags.CFG_LUC_COMPUNDFILES:
						AddProp(tag, Convert.ToInt32(false).ToString());
						break;
					case ConfigurationTags.CFG_MERGE_MAXDOCS:
						AddProp(tag, "100000");
						break;
					case ConfigurationTags.CFG_MERGE_FACTOR:
						AddProp(tag, "100");
						break;
					case ConfigurationTags.CFG_MERGE_MINDOCS:
						AddProp(tag, "100");
						break;
					default:
						AddProp(tag);
						break;
				}
			}
			else
			{
				AddPropColl(tag);
			}
		}

		private void AddProp(ConfigurationTags tag, string defaultVal)
		{
			string val = _Config.GetTagValue(tag, defaultVal);
			_List[tag] = new Property(tag, val);
		}

		private void AddPropColl(ConfigurationTags tag)
		{
			string[] val = _Config.GetTagValues(tag);
			_List[tag] = new Property(tag, val);
		}

		private void AddProp(ConfigurationTags tag)
		{
			string val = _Config.GetTagValue(tag);
			_List[tag] = new Property(tag, val);
		}

		/// <summary>
		/// The version tag is written as its first value only; every other tag is written as its
		/// whole array. The dirty flag is cleared only after the write returns, so it stays set if
		/// SetTagValue throws.
		/// </summary>
		public void Update(Property p)
		{
			switch(p.Tag)
			{
				case ConfigurationTags.CFG_COMFIG_VERSION:
					_Config.SetTagValue(p.Tag, p.FirstValue);
					break;
				default:
					_Config.SetTagValue(p.Tag, p.Values);
					break;
			}
			
			p.Dirty = false;
		}

		public void Update()
		{
			foreach(Property p in this)
			{
				if(p.Dirty)
				{
					Update(p);
				}
			}
		}

		/// <summary>
		/// Writes every loaded property whether or not it is dirty.
		/// </summary>
		public void UpdateAll()
		{
			foreach(Property p in this)
			{
				Update(p);
			}
		}

		/// <summary>
		/// Enumerates the loaded Property objects in Hashtable order, which is unspecified.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return _List.Values.GetEnumerator();
		}
	}
}
