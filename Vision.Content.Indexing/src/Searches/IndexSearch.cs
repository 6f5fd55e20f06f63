/*
 * Runs Lucene full-text searches against the first main index through a process-wide singleton
 * that keeps a queue of searchers. SimpleIndexSearcherCollection.Instance uses the searcher at the
 * head of that queue, and an IndexWarmer creates one when the queue is empty. A 30-second timer
 * checks whether the searcher has expired and, if the warmer is idle, starts the warmer to build a
 * replacement. When the warmer reports back, older searchers are dropped once their in-flight
 * searches finish. Each successful query is recorded in a bounded QueryCache that is loaded from
 * and saved to configuration and replayed by Ping.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Security.Principal;

using Vision.Common;
using Vision.Common.Timers;
using Vision.Common.Storage;
using Vision.Common.Identifiers;

using Vision.Content;
using Vision.Content.Indexing.Keys;

using Lucene.Net.Analysis;
using Lucene.Net.Documents;
using Lucene.Net.Index;
using Lucene.Net.QueryParsers.Classic;
using Lucene.Net.Search;
using Lucene.Net.Store;
using Lucene.Net.Util;

namespace Vision.Content.Indexing.Searches
{
	#region QueryCache

	/// <summary>
	/// Keeps the most recent distinct query strings, up to LuceneCachedSearchCount. The dictionary
	/// answers duplicate checks and the queue keeps insertion order. The cache is seeded from a
	/// configuration tag and written back to it on Dispose.
	/// </summary>
	class QueryCache : IDisposable
	{
		#region vars
		private Queue<String> _CachedSearches;
		private Dictionary<String, String> _CachedSearchesController;
		private int _CacheCount;
		private IConfiguration _Config;
		#endregion

		#region properties
		/// <summary>
		/// Takes a snapshot under the lock and reverses it, so the newest entry comes first. After
		/// adding a, b and c, the queue is a,b,c and this returns c,b,a.
		/// </summary>
		internal String[] Queries
		{
			get
			{
				String[] temp;
				lock( _CachedSearches )
				{
					temp = _CachedSearches.ToArray();
				}
				Array.Reverse(temp);
				return temp;
			}
		}
		#endregion

		#region Constructor/Destructor
		public QueryCache( IConfiguration config )
		{
			_Config = config;

			Setup setup = new Setup( config );
			_CacheCount = setup.LuceneCachedSearchCount;

			// The count is only the starting capacity; the bound is enforced by AddToCache, not by
			// the queue.
			_CachedSearches = new Queue<String>( _CacheCount );
			_CachedSearchesController = new Dictionary<String, String>();

			// Seeding goes through AddToCache, so stored queries get the same duplicate and size
			// rules as live ones.
			String[] queries = config.GetTagValues( ConfigurationTags.IndexMainWatch_QueryCount );
			foreach( String query in queries )
			{
				this.AddToCache( query );
			}
		}
		~QueryCache()
		{
			this.Dispose();
		}
		#endregion

		/// <summary>
		/// A duplicate key leaves the queue unchanged and does not move the key to the newest
		/// position.
		/// </summary>
		internal void AddToCache( String key )
		{
			lock( _CachedSearches )
			{
				if( _CachedSearchesController.ContainsKey( key ) == false )
				{
					_CachedSearchesController[ key ] = key;
					_CachedSearches.Enqueue( key );
				}
				// The queue is trimmed one entry per call. With a count of 2 and a,b cached,
				// adding c gives a,b,c; then a is dequeued and dropped from the dictionary.
				if( _CachedSearches.Count > _CacheCount )
				{
					String deQuedKey = _CachedSearches.Dequeue();
					if( deQuedKey != null && _CachedSearchesController.ContainsKey( deQuedKey ) == true )
					{
						_CachedSearchesController.Remove( deQuedKey );
					}
				}
			}
		}
		/// <summary>
		/// Removes the key from the dictionary only. The key stays in the queue and in Queries
		/// until it is evicted, and a later AddToCache of the same key enqueues it again.
		/// </summary>
		internal void Remove( String key )
		{
			lock( _CachedSearches )
			{
				_CachedSearchesController.Remove( key );
			}
		}

		/// <summary>
		/// Persists Queries newest first and ignores any error from the configuration. The
		/// finalizer also calls this.
		/// </summary>
		public void Dispose()
		{
			GC.SuppressFinalize( this );
			try
			{
				_Config.SetTagValue( ConfigurationTags.IndexMainWatch_QueryCount, this.Queries );
			}
			catch
			{; }
		}
	}

	#endregion
	#region SimpleIndexSearcher

	/// <summary>
	/// Wraps one Lucene IndexSearcher over the first main index. It also holds a reference count
	/// and an Expired flag that the collection uses to decide when to replace and dispose it.
	/// </summary>
	class SimpleIndexSearcher : IDisposable
	{
		#region Vars
		private CustomTimer _Timer;
		private IndexSearcher _Searcher;
		private Guid _ID = Guid.NewGuid();

		private bool _Expired = false;

		private Setup _Setup;
		#endregion

		#region Preperties
		public Guid ID
		{
			get
			{
				return _ID;
			}
		}
		public bool Expired
		{
			get 
			{
				return _Expired;
			}
		}

		/// <summary>
		/// Starts at 1 as the queue's own hold. Each in-flight search adds one.
		/// IndexStarter_ThreadWorkerDone removes the initial hold and waits for the count to reach
		/// zero.
		/// </summary>
		private int _RefCount = 1;
		public int RefCount
		{
			get
			{
				lock( this )
				{
					return _RefCount;
				}
			}
			set
			{
				lock( this )
				{
					_RefCount = value;
				}
			}
		}
		#endregion

		internal SimpleIndexSearcher( Setup setup, QueryCache cache )
        {
			_Setup = setup;

			// If there is no main index or no index exists at the path, _Searcher stays null and
			// Search never runs the collector.
			MainIndexCollection indexHolder = new MainIndexCollection( setup, true );
			if( indexHolder.MainIndexes.Length > 0 )
			{
				String indexPath = indexHolder.MainIndexes[ 0 ];
				if( DirectoryReader.IndexExists( FSDirectory.Open( indexPath ) ) == true )
				{
					_Searcher = new IndexSearcher( DirectoryReader.Open( FSDirectory.Open( indexPath ) ) );
				}
			}
		}

		internal void Start()
		{
			// The refresh interval is read as minutes. Expired can only become true after Start
			// has set the timer.
			TimeSpan ts = new TimeSpan( 0, _Setup.LuceneSearcherRefreshInterval, 0 );
			_Timer = new CustomTimer( ts );
			_Timer.TimeReached += new SpecialTimer.TimeReachedEventHandler( Timer_TimeReached );
			_Timer.AutoStart = false;
			_Timer.Set();
		}
		private void Timer_TimeReached( DateTime Time )
		{
			_Expired = true;
		}

		~SimpleIndexSearcher()
		{
			Dispose();
		}

        public SearchResult[] Search( Lucene.Net.Search.Query q, int index, int count, bool sorted, bool acsending, SortFieldEnum sortField, out int hits, params string[] extraFields )
		{
			try
			{
				hits = 0;
				// MaxClauseCount is a static Lucene setting, so this call changes it for every
				// searcher in the process.
				Lucene.Net.Search.BooleanQuery.MaxClauseCount = _Setup.LuceneMaxClauseCount;
				SearchResultHitCollector shts = new SearchResultHitCollector( _Searcher, index, count, sorted, acsending, sortField, extraFields );
				if( _Searcher != null )
				{
					_Searcher.Search( q, shts );
				}
				hits = shts.Hits;
				return shts.Results;
			}
			catch( Lucene.Net.Search.BooleanQuery.TooManyClausesException ex )
			{
				System.GC.Collect();
				throw new ToManyResultsException( ex );
			}
			catch( OutOfMemoryException outEx )
			{
				System.GC.Collect();
				throw new ToManyResultsException( outEx );
			}
			catch( System.Exception )
			{
				System.GC.Collect();
				throw;
			}

		}

		/// <summary>
		/// Nulls each field after releasing it, so a second call finds nothing left to release.
		/// Errors from closing the reader are ignored.
		/// </summary>
		public void Dispose()
		{
			GC.SuppressFinalize( this );

			if( _Timer != null )
			{
				_Timer.Dispose();
				_Timer = null;
			}

			if( _Searcher != null )
			{
				try
				{
					_Searcher.IndexReader.Dispose();
				}
				catch
				{; }
				_Searcher = null;
			}
			
			System.Console.WriteLine( String.Format( "Disposed Searcher...\t ID = {0}", this.ID ) );
			System.GC.Collect();
		}
	}

	#endregion
	#region SimpleIndexSearcherCollection

	/// <summary>
	/// Process-wide entry point for searches. It owns the searcher queue, the warmer, the query
	/// cache and the expiry timer.
	/// </summary>
	public class SimpleIndexSearcherCollection : IDisposable
	{
		#region vars
		private static object LockCheck = new object();
		private IConfiguration _Config = null;

		private static SimpleIndexSearcherCollection _Instance = null;
		#endregion

		#region Global properties
		/// <summary>
		/// Returns the head of the queue without removing it. Under LockCheck it asks the warmer
		/// for a searcher when the queue is empty.
		/// </summary>
		private SimpleIndexSearcher ActiveSearcher
		{
			get
			{
				SimpleIndexSearcher retval;
				lock( LockCheck )
				{
					if( _SearcherQueues.Count == 0 )
					{
						_SearcherQueues.Enqueue( this.IndexWarmer.InitSearcher( false ) );
					}
					retval = _SearcherQueues.Peek();
				}
				return retval;
			}
		}
		public IConfiguration Config
		{
			get
			{
				return _Config;
			}
			// Only the first assignment is kept when _Config is still null; later sets are
			// ignored.
			set
			{
				if( _Config == null )
				{
					_Config = value;
				}
			}
		}
		#endregion

		#region Gets Only properties
		private Timer _Timer;
		private TimeSpan _TimerTS = new TimeSpan( 0, 0, 30 );
		private Queue<SimpleIndexSearcher> _SearcherQueues = new Queue<SimpleIndexSearcher>();
		private IndexWarmer _IndexWarmera = null;

		/// <summary>
		/// The lock ensures only one instance is created even when several threads ask at once.
		/// </summary>
		public static SimpleIndexSearcherCollection Instance
		{
			get
			{
				SimpleIndexSearcherCollection retval;

				lock( LockCheck )
				{
					if( _Instance == null )
					{
						_Instance = new SimpleIndexSearcherCollection();
					}
					retval = _Instance;
				}

				return retval;
			}
		}

		private QueryCache _QueryCached;

		#endregion

		#region Static Event/Excptions Dispatcher
		SearchEngineNotification_EventHandler SearchEngineNotification_Event;
		public event SearchEngineNotification_EventHandler SearchEngineNotification
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				SearchEngineNotification_Event += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				SearchEngineNotification_Event -= value;
			}
		}
		#endregion

		#region Constructors
		private SimpleIndexSearcherCollection()
		{
			// Fires GCCollect every 30 seconds. Despite its name, that callback checks searcher
			// expiry.
			_Timer = new Timer( GCCollect );
			_Timer.Change( _TimerTS, _TimerTS );
		}
		#endregion

		#region private methods

		private IndexWarmer IndexWarmer
		{
			get
			{
				if( _IndexWarmera == null )
				{
					_IndexWarmera = new IndexWarmer( Thread.CurrentThread.ApartmentState, new Setup( this._Config ), this.QueryCache );
					_IndexWarmera.ThreadWorkerDone += new IndexWarmer.IndexStarter_EventHandler( this.IndexStarter_ThreadWorkerDone );
					_IndexWarmera.SearchEngineNotification += new SearchEngineNotification_EventHandler( IndexWarmer_SearchEngineNotification );
				}
				return _IndexWarmera;
			}
		}
		private QueryCache QueryCache
		{
			get
			{
				if( _QueryCached == null )
				{
					_QueryCached = new QueryCache( this._Config );
				}
				return _QueryCached;
			}
		}

		/// <summary>
		/// Stops the timer first so callbacks cannot overlap. When the warmer is started, the timer
		/// stays stopped until IndexStarter_ThreadWorkerDone re-arms it; otherwise it is re-armed
		/// here.
		/// </summary>
		private void GCCollect( Object state )
		{
			try
			{
				_Timer.Change( -1, -1 );

				SimpleIndexSearcher searcher = this.ActiveSearcher;
				if( searcher.Expired == true && this.IndexWarmer.IsBusy == false )
				{
					this.IndexWarmer.StartThreaded();
				}
				else
				{
					_Timer.Change( _TimerTS, _TimerTS );
				}
			}
			catch( Exception eX )
			{
				// After a failure the check backs off to ten minutes. The exception is written to
				// the console when nobody is subscribed.
				_Timer.Change( new TimeSpan( 0, 10, 0 ), new TimeSpan( 0, 10, 0 ) );
				if(SearchEngineNotification_Event != null )
				{
					SearchEngineNotification_Event( new SearchEngineNotificationEventArg( eX ) );
				}
				else
				{
					System.Console.WriteLine( eX.ToString() );
				}
			}
		}

		/// <summary>
		/// An error clears the queue only when someone is subscribed, so the next ActiveSearcher
		/// builds a fresh searcher. Otherwise the new searcher is queued and all older ones are
		/// retired.
		/// </summary>
		private void IndexStarter_ThreadWorkerDone( IndexWarmer.ThreadWorkerEventArgs e )
		{
			if( e.Error != null && SearchEngineNotification_Event != null )
			{
				_SearcherQueues.Clear();

				SearchEngineNotification_Event( new SearchEngineNotificationEventArg( e.Error ) );
			} 
			else
			{
				_SearcherQueues.Enqueue( e.Searcher );
				while( _SearcherQueues.Count > 1 )
				{
					SimpleIndexSearcher oldSearcher = _SearcherQueues.Dequeue();

					lock( oldSearcher )
					{
						// Drops the queue's hold. For example, with two searches in flight the
						// count goes from 3 to 2, and the loop below waits until both finally
						// blocks bring it to 0 before disposing.
						oldSearcher.RefCount -= 1;
					}

                    while( oldSearcher.RefCount > 0 )
                    { /*wait!*/ }

					try
					{
                        oldSearcher.Dispose();
					}
					catch( Exception )
					{ }
				}
			}
			// The timer is re-armed on every path, including the error path.
			_Timer.Change( _TimerTS, _TimerTS );
		}

		private void IndexWarmer_SearchEngineNotification( SearchEngineNotificationEventArg e )
		{
			if( SearchEngineNotification_Event != null )
			{
				SearchEngineNotification_Event( e );
			}
		}

		/// <summary>
		/// A new parser is built on every call, and a ParseException escapes before the reference
		/// count is touched. Raising the count keeps a concurrent swap from disposing the searcher
		/// mid-search. The cache stores the parsed form q.ToString() rather than the raw text, and
		/// only after a successful search.
		/// </summary>
		private SearchResult[] GetSearchResults( SimpleIndexSearcher searcher, String query, int index, int length, bool sorted, bool acsending, SortFieldEnum sortField, out int hits, params String[] extraFields )
		{
			Query q = GetQueryParser(_Config).Parse( query );

			SearchResult[] retval = new SearchResult[ 0 ];
			try
			{
				lock( searcher )
				{
					searcher.RefCount++;
				}

				retval = searcher.Search( q, index, length, sorted, acsending, sortField, out hits, extraFields );

				this.QueryCache.AddToCache( q.ToString() );
			}
			catch
			{
				throw;
			}
			finally
			{
				lock( searcher )
				{
					searcher.RefCount--;
				}
			}

            return retval;
		}
		#endregion

		#region public methods
		public SearchResult[] GetSearchResults( String query, int index, int length, bool sorted, bool acsending, SortFieldEnum sortField, out int hits, params String[] extraFields )
		{
			hits = 0;

			SimpleIndexSearcher searcher = this.ActiveSearcher;
			// The searcher is taken once, so a swap during the search does not switch it
			// underneath the call.
			SearchResult[] retval = GetSearchResults( searcher, query, index, length, sorted, acsending, sortField, out hits, extraFields );

			return retval;
		}

		/// <summary>
		/// First raises a ClientCall notification. If a subscriber sets Cancel, the method returns
		/// an empty array with hits 0. Email and deleted-email results become message identifiers,
		/// attachment results become attachment identifiers, and other sources are skipped, so the
		/// array can be shorter than length. Errors are reported to subscribers and then rethrown.
		/// </summary>
		public ShortTermIdentifier[] GetSearchIdentifiers( String query, int index, int length, bool sorted, bool acsending, SortFieldEnum sortField, out int hits, params String[] extraFields )
		{
			hits = 0;

			SearchEngineNotificationEventArg eventArg = new SearchEngineNotificationEventArg( SearchEngineNotificationEventArg.SearchEngineNotificationEventEnum.ClientCall );
			if( SearchEngineNotification_Event != null )
			{
				SearchEngineNotification_Event( eventArg );
			}

			List<ShortTermIdentifier> ids = new List<ShortTermIdentifier>();
			if( eventArg.Cancel == false )
			{
				try
				{
					foreach( SearchResult sr in GetSearchResults( query, index, length, sorted, acsending, sortField, out hits, extraFields ) )
					{
						if( sr != null )
						{
							if( sr.ItemKey.Source == IndexMainSource.Email || sr.ItemKey.Source == IndexMainSource.EmailDeleted )
							{
								long id = Convert.ToInt64( ( ( MessageKey ) sr.ItemKey ).MessageID.Identifier );
								ids.Add( MessageShortTermIdentifier.Construct( id, sr.ItemKey.StoreGuid ) );
							}
							else if( sr.ItemKey.Source == IndexMainSource.Attachment )
							{
								int attachmentKey = Convert.ToInt32( ( ( AttachmentKey ) sr.ItemKey ).AttachmentID.Identifier );
								long id = Convert.ToInt64( ( ( MessageKey ) sr.ItemKey ).MessageID.Identifier );
								ids.Add( AttachmentShortTermIdentifier.Construct( attachmentKey, id, sr.ItemKey.StoreGuid ) );
							}
						}
					}
				}
				catch( Exception ex )
				{
					eventArg = new SearchEngineNotificationEventArg( ex );
					if( SearchEngineNotification_Event != null )
					{
						SearchEngineNotification_Event( eventArg );
					}
					throw;
				}
			}

			return ids.ToArray();
		}

		#endregion

		#region IDisposable Members

		~SimpleIndexSearcherCollection()
		{
			Dispose();
		}
		/// <summary>
		/// Saves the query cache to configuration; the timer, warmer and searchers are not touched
		/// here.
		/// </summary>
		public void Dispose()
		{
			if( _QueryCached != null )
			{
				_QueryCached.Dispose();
				_QueryCached = null;
			}
			GC.SuppressFinalize( this );
		}
		#endregion

		#region Others
		/// <summary>
		/// Replays cached queries newest first, fetching the first 500 results of each. Queries is
		/// a snapshot, so removing entries during the loop is allowed. A query that fails to parse
		/// is removed, while any other error ends the loop and is reported instead of thrown.
		/// </summary>
		public void Ping()
		{
			String lastQuery = "";
			try
			{
				foreach( String query in this.QueryCache.Queries )
				{
					try
					{
						lastQuery = query;
		        
                        int hits;
                        GetSearchResults( query, 0, 500, false, false, SortFieldEnum.None, out hits );
					}
					catch( ParseException )
					{
						QueryCache.Remove( lastQuery );
					}
				}
			}
			catch(Exception ex)
			{
				if( SearchEngineNotification_Event != null )
				{
					SearchEngineNotification_Event( new SearchEngineNotificationEventArg( ex ) );
				}
			}
		}
		#endregion

		/// <summary>
		/// Uses "source" as the default field with the standard analyzer. Terms are OR-ed unless
		/// the setup selects AND; with AND, "foo bar" requires both words.
		/// </summary>
		internal static QueryParser GetQueryParser( IConfiguration config )
		{
			Setup installReg = new Setup( config );

			QueryParser qp = new QueryParser( LuceneVersion.LUCENE_48, "source", new Lucene.Net.Analysis.Standard.StandardAnalyzer( LuceneVersion.LUCENE_48 ) );
			if( installReg.DefaultSearchOperator == FullTextSearchOperator.And )
			{
				qp.DefaultOperator = QueryParser.AND_OPERATOR;
			}

			return qp;
		}
	}

	#endregion
}
