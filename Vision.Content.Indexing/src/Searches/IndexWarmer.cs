/*
 * Builds a new SimpleIndexSearcher, warms it by replaying every cached query, and reports the
 * outcome through ThreadWorkerDone. The work runs on the caller's thread through Start, or on a
 * new thread through StartThreaded. Creation is retried with one-second pauses, and the last
 * attempt skips warming. SearchEngineNotification brackets each construction with start and done
 * events. Any failure that escapes arrives as event args whose Error is set and whose Searcher is
 * null.
 */
using System;
using System.Threading;
using Lucene.Net.QueryParsers.Classic;
using Lucene.Net.Search;
using Vision.Content.Indexing;

namespace Vision.Content.Indexing.Searches
{
	internal class IndexWarmer
	{
		// Events
		public event SearchEngineNotification_EventHandler SearchEngineNotification;
		/// <summary>
		/// Raised once per Start run. It carries either the new searcher or the exception that
		/// stopped the run.
		/// </summary>
		internal event IndexStarter_EventHandler ThreadWorkerDone;


		// Fields
		private Thread _Thread;
		private ApartmentState _State;
		private Setup _Setup;
		private QueryCache _QueryCache;


		// Method
		internal IndexWarmer(ApartmentState state, Setup setup, QueryCache queryCache)
		{
			this._State = state;
			this._Setup = setup;
			this._QueryCache = queryCache;
			// Left unstarted, so IsBusy reports false until StartThreaded runs.
			this._Thread = new Thread(new ThreadStart(this.Start));
		}

		// Properties
		internal bool IsBusy
		{
			get
			{
				if (!this._Thread.IsAlive)
				{
					return false;
				}
				// Waits at most 5 ms. True means the thread is still running after that wait.
				return !this._Thread.Join(5);
			}
		}

		// Method
		internal void Start()
		{
			try
			{
				SimpleIndexSearcher searcher = this.WarmUpNewSearcher();
				if (this.ThreadWorkerDone != null)
				{
					// When started through StartThreaded, handlers run on the worker thread.
					this.ThreadWorkerDone(new ThreadWorkerEventArgs(null, searcher));
				}
			}
			catch (Exception e)
			{
				if (this.ThreadWorkerDone != null)
				{
					this.ThreadWorkerDone(new ThreadWorkerEventArgs(e, null));
				}
			}
		}

		// Method
		public void StartThreaded()
		{
			// A Thread can be started only once, so each run gets a fresh one. The apartment state
			// must be set before Start.
			this._Thread = new Thread(new ThreadStart(this.Start));
			this._Thread.SetApartmentState(this._State);
			this._Thread.Start();
		}

		// Method
		private SimpleIndexSearcher WarmUpNewSearcher()
		{
			// Trace: attempts 1 to 9 fail and sleep, leaving 1. Attempt 10 fails and drops the
			// count to 0, which triggers one final unwarmed attempt; the loop then exits.
			int attemptsLeft = 10;
			SimpleIndexSearcher searcher = null;
			while (attemptsLeft > 0)
			{
				try
				{
					searcher = this.InitSearcher();
				}
				catch
				{
					attemptsLeft--;
					if (attemptsLeft <= 0)
					{
						// This attempt is outside the try, so its exception reaches Start and is
						// reported through ThreadWorkerDone.
						searcher = this.InitSearcher(false);
					}
					else
					{
						Thread.Sleep(0x3e8);
					}
					continue;
				}
				// Any successful InitSearcher ends the retries.
				break;
			}
			return searcher;
		}

		// Method
		internal SimpleIndexSearcher InitSearcher(bool warmUp)
		{
			SearchEngineNotificationEventArg e = new SearchEngineNotificationEventArg(SearchEngineNotificationEventArg.SearchEngineNotificationEventEnum.InitNewSearcherStart);
			if (this.SearchEngineNotification != null)
			{
				this.SearchEngineNotification(e);
			}
			SimpleIndexSearcher search = new SimpleIndexSearcher(this._Setup, this._QueryCache);
			if (warmUp)
			{
				// Skipped on the final retry, so a searcher can still be produced when warming
				// keeps failing.
				this.Ping(search);
			}
			e = new SearchEngineNotificationEventArg(SearchEngineNotificationEventArg.SearchEngineNotificationEventEnum.InitNewSearcherDone);
			if (this.SearchEngineNotification != null)
			{
				this.SearchEngineNotification(e);
			}
			// Runs after the done notification, so handlers see Done before the searcher is
			// started.
			search.Start();
			return search;
		}

		// Method
		internal SimpleIndexSearcher InitSearcher()
		{
			return this.InitSearcher(true);
		}

		// Method
		private void Ping(SimpleIndexSearcher search)
		{
			// Any failure other than a parse error ends the warm-up silently, and InitSearcher
			// carries on with the searcher as is.
			try
			{
				int hitCount;
				SimpleIndexSearcherCollection.GetQueryParser(this._Setup.Config);
				foreach (string query in this._QueryCache.Queries)
				{
					try
					{
						// Each query runs once and its results and hit count are discarded; only
						// the warming effect is used.
						search.Search(SimpleIndexSearcherCollection.GetQueryParser(this._Setup.Config).Parse(query), 0, 500, false, false, SortFieldEnum.None, out hitCount, new string[0]);
					}
					catch (ParseException)
					{
						// A cached query that no longer parses is dropped, so later warm-ups skip
						// it.
						this._QueryCache.Remove(query);
					}
				}
			}
			catch
			{
			}
		}


		// Nested Types
		internal class ThreadWorkerEventArgs : EventArgs
		{
			// Fields
			private Exception _Error;
			private SimpleIndexSearcher _SimpleIndexSearcher;


			// Method
			internal ThreadWorkerEventArgs(Exception error, SimpleIndexSearcher searcher)
			{
				// Start sets the searcher on success and the error on failure, never both.
				this._Error = error;
				this._SimpleIndexSearcher = searcher;
			}


			// Properties
			internal Exception Error
			{
				get
				{
					return this._Error;
				}
			}

			internal SimpleIndexSearcher Searcher
			{
				get
				{
					return this._SimpleIndexSearcher;
				}
			}
		}

		/// <summary>
		/// Handler signature for ThreadWorkerDone, receiving the outcome of one warm-up run.
		/// </summary>
		internal delegate void IndexStarter_EventHandler(ThreadWorkerEventArgs e);
	}
}
