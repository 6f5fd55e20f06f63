using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using Vision.Common;
using Vision.Common.Identifiers;
using Vision.Common.Storage;
using Vision.Content.Indexing.Keys;

namespace Vision.Content.Indexing.Searches
{
	public class SearchResultCollection
	{
		// Fields
		private string[] _LoadExtraFields;
		private int _HitCount;
		private SortFieldEnum _SortField;
		private string _Query;
		private IConfiguration _Conf;
		private bool _Dummy;
		private bool _Sorted;
		private bool _Acsending;

		// Methods
		internal SearchResultCollection()
		{
			this._SortField = SortFieldEnum.None;
			this._Dummy = true;
		}

		/// <summary>
		/// Uses the configured default sort operator as the sorted flag, with descending order and
		/// no sort field.
		/// </summary>
		internal SearchResultCollection(string query, IConfiguration conf) : this(query, conf, new Setup(conf).DefaultSortOperator, false, SortFieldEnum.None)
		{
		}

		internal SearchResultCollection(string query, IConfiguration conf, bool sorted, bool acsending, SortFieldEnum sortField)
		{
			this._SortField = SortFieldEnum.None;
			this._Conf = conf;
			this._Query = query;
			this._Acsending = acsending;
			this._Sorted = sorted;
			this._SortField = sortField;
		}

		public SearchResult[] GetSearchResults(int index, int length)
		{
			if (!this._Dummy)
			{
				// The instance is shared, so this collection's configuration is assigned right
				// before each query.
				SimpleIndexSearcherCollection.Instance.Config = this._Conf;
				// GetSearchResults always searches in process; only Search consults
				// UseSearchService.
				return SimpleIndexSearcherCollection.Instance.GetSearchResults(this._Query, index, length, this._Sorted, this._Acsending, this._SortField, out this._HitCount, this.LoadExtraFields);
			}
			return new SearchResult[0];
		}

		public Vision.Common.Identifiers.ShortTermIdentifier[] Search(int index, int length)
		{
			if (!this._Dummy)
			{
				if (UseSearchService)
				{
					return this.SearchWithRemoting(index, length);
				}
				SimpleIndexSearcherCollection.Instance.Config = this._Conf;
				return SimpleIndexSearcherCollection.Instance.GetSearchIdentifiers(this._Query, index, length, this._Sorted, this._Acsending, this._SortField, out this._HitCount, this.LoadExtraFields);
			}
			return new ShortTermIdentifier[0];
		}

		// Method
		private ShortTermIdentifier[] SearchWithRemoting(int index, int length)
		{
			if (!this._Dummy)
			{
				string uri = string.Format("tcp://{0}:{1}/{2}", this.RemotingServer, this.RemotingPort, this.RemotingAppName);
				// Activator.GetObject only builds a proxy; the server is contacted by the Search
				// call, which also returns the hit count through the out parameter.
				ISimpleSearcher searcher = (ISimpleSearcher) Activator.GetObject(typeof(ISimpleSearcher), uri);
				return searcher.Search(this._Query, index, length, this._Sorted, this._Acsending, this._SortField, out this._HitCount, this.LoadExtraFields);
			}
			return new ShortTermIdentifier[0];
		}

		// Properties
		public string[] LoadExtraFields
		{
			get
			{
				if (this._LoadExtraFields == null)
				{
					// Callers always get an array, even though the setter may store null.
					return new string[0];
				}
				return this._LoadExtraFields;
			}
			set
			{
				this._LoadExtraFields = value;
			}
		}

		public int Count
		{
			get
			{
				return this._HitCount;
			}
		}

		private bool UseSearchService
		{
			get
			{
				// Defaults to true, so a missing or unreadable tag sends searches to the service.
				// The tag is parsed as an integer: "0" gives false, and any non-zero value such as
				// "1" or "2" gives true.
				bool useService = true;
				try
				{
					useService = Convert.ToBoolean(Convert.ToInt32(this._Conf.GetTagValue(ConfigurationTags.SearchUseSearchService)));
				}
				catch
				{
				}
				return useService;
			}
		}

		private int RemotingPort
		{
			get
			{
				// Kept only when reading or parsing the tag throws.
				int port = 8084;
				try
				{
					port = Convert.ToInt32(this._Conf.GetTagValue(ConfigurationTags.audev1_cfgtag_searchcontentindexing_remotingport));
				}
				catch
				{
				}
				return port;
			}
		}

		private string RemotingServer
		{
			get
			{
				// Only an exception keeps the local machine name; any value the tag returns is
				// used as is.
				string machineName = System.Environment.MachineName;
				try
				{
					machineName = this._Conf.GetTagValue(ConfigurationTags.audev1_cfgtag_searchcontentindexing_remotingserver);
				}
				catch
				{
				}
				return machineName;
			}
		}

		private string RemotingAppName
		{
			get
			{
				// Kept only when reading the tag throws.
				string appName = "ValvoLioSearchService";
				try
				{
					appName = this._Conf.GetTagValue(ConfigurationTags.audev1_cfgtag_searchcontentindexing_remotingappname);
				}
				catch
				{
				}
				return appName;
			}
		}
	}
}
