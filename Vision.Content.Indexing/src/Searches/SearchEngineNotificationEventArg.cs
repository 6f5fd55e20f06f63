/*
 * Event data for search engine notifications: a kind taken from the nested enum, an optional
 * exception, and a Cancel flag that handlers can set.
 */
using System;

namespace Vision.Content.Indexing.Searches
{
	public class SearchEngineNotificationEventArg : EventArgs
	{
		// Fields
		private SearchEngineNotificationEventEnum _SearchEngineNotificationEventEnum;
		private Exception _Error;
		private bool _Cancel;


		// Method
		internal SearchEngineNotificationEventArg(Exception ex)
		{
			this._Error = ex;
			this._SearchEngineNotificationEventEnum = SearchEngineNotificationEventEnum.Error;
		}

		/// <summary>
		/// Used for plain state changes; Error stays null.
		/// </summary>
		internal SearchEngineNotificationEventArg(SearchEngineNotificationEventEnum type)
		{
			this._SearchEngineNotificationEventEnum = type;
		}


		// Properties
		public Exception Error
		{
			get
			{
				return this._Error;
			}
		}

		public SearchEngineNotificationEventEnum SearchEngineNotificationEvent
		{
			get
			{
				return this._SearchEngineNotificationEventEnum;
			}
		}

		public bool Cancel
		{
			get
			{
				return this._Cancel;
			}
			set
			{
				this._Cancel = value;
			}
		}


		// Nested Types
		public enum SearchEngineNotificationEventEnum
		{
			/// <summary>
			/// Values: Error is 0, ClientCall 1, InitNewSearcherStart 2, InitNewSearcherDone 3 and
			/// DisposedSearcher 4.
			/// </summary>
			Error,
			ClientCall,
			InitNewSearcherStart,
			InitNewSearcherDone,
			DisposedSearcher,
			/// <summary>
			/// These aliases reuse the values 2 and 3, so a check against NewSearcher also matches
			/// InitNewSearcherStart, and NewSearcherCreated matches InitNewSearcherDone.
			/// </summary>
			NewSearcher = InitNewSearcherStart,
			NewSearcherCreated = InitNewSearcherDone
		}
	}
}
