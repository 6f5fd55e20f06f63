using System;
using System.Collections.Generic;

using System.Web;
using System.Web.SessionState;

using Vision.Common;
using Vision.Content.Indexing;
using Vision.Content.Indexing.Search;
using Vision.Content.Indexing.Searches;

using Vision.Tiers;
using Vision.Tiers.Presentation;
using Vision.Tiers.Presentation.Attachments;
using Vision.Tiers.Presentation.Logins;
using Vision.Tiers.Presentation.Messages;
using Vision.Tiers.Presentation.Searches;

namespace ValvoLio.WebApplication
{
	/// <summary>
	/// Process a search (mail and attachment)
	/// </summary>
	public class Search
	{
		#region various constants
		protected const string sMessageSearch = "MessageSearch";
		protected const string sAttachmentSearch = "AttachmentSearch";
		protected const string sMessageSearchCount = "MessageSearchCount";
		protected const string sAttachmentSearchCount = "AttachmentSearchCount";
		#endregion

		/// <summary>
		/// Values match the sort dropdown's item indexes.
		/// </summary>
		public enum ddSortEnum : int
		{
			DateSentNewestFirst = 0,
			DateSentOldestFirst = 1
		};

		#region Constructor and Destructor
		public Search(HttpSessionState session)
		{
			_session = session;
		}
		/// <summary>
		/// Page size and chunk size of every search; 25 rows per page.
		/// </summary>
		public static uint PageSize
		{
			get { return 25; }
		}
		#endregion

		#region Methods

		/// <summary>
		/// Unknown indexes fall back to no sort field.
		/// </summary>
		private static void TranslateSortEnum(int ddSortIndex, out bool SortAsc, out SortFieldEnum SortField)
		{
			switch ((ddSortEnum)ddSortIndex)
			{
				// Ascending is passed for "newest first"; the search layer's meaning of the flag
				// decides the actual order.
				case ddSortEnum.DateSentNewestFirst:
					SortAsc = true;
					SortField = SortFieldEnum.DateSend;
					break;
				case ddSortEnum.DateSentOldestFirst:
					SortAsc = false;
					SortField = SortFieldEnum.DateSend;
					break;
				default:
					SortAsc = true;
					SortField = SortFieldEnum.None;
					break;
			}
		}
		/// <summary>
		/// Create a message search and return the first page results
		/// </summary>
		/// <param name="StoreID">Store ID</param>
		/// <param name="UserSession">User Session</param>
		/// <param name="sSearchText">Search Text (free text)</param>
		/// <param name="idxSearchIn">Index where to search in (body, subject, both)</param>
		/// <param name="sTo">To address</param>
		/// <param name="sFrom">From address</param>
		/// <param name="SentAfterChecked">Is "sent after" checked?</param>
		/// <param name="dtSentAfter">"Sent after" date</param>
		/// <param name="SentBeforeChecked">Is "sent before" checked?</param>
		/// <param name="dtSentBefore">"Sent before" date</param>
		/// <param name="ddSortIndex">Sort order</param>
		public List<MyPTMessage> SearchMessages(ItemPrimaryKey2 StoreID, PTSession UserSession, 
			string sSearchText, int idxSearchIn, string sTo, string sFrom, 
			bool SentAfterChecked, DateTime? dtSentAfter,
			bool SentBeforeChecked,DateTime? dtSentBefore, int ddSortIndex)
		{
			// Cleared first so a failed or empty search never leaves an earlier result reachable
			// for paging.
			_session[sMessageSearch] = null;
			_session[sMessageSearchCount] = null;

			MessageSearch mSearch = new MessageSearch();
			// A null store returns an empty list after the session state has already been cleared.
			if (StoreID == null) return new List<MyPTMessage>();
			// 0 searches subject and body, 1 subject only, 2 body only; any other value returns no
			// results.
			if (idxSearchIn == 0)
			{
				mSearch.SearchSubjectText = sSearchText;
				mSearch.SearchBodyText = sSearchText;
			} 
			else if (idxSearchIn == 1)	mSearch.SearchSubjectText = sSearchText;
			else if (idxSearchIn == 2)	mSearch.SearchBodyText = sSearchText;
			else
				return new List<MyPTMessage>();

			mSearch.Addresses = new AddressesSearch();
			mSearch.Addresses.To = new AddressSearch();
			mSearch.Addresses.To.SearchString = sTo;
			mSearch.Addresses.From = new AddressSearch();
			mSearch.Addresses.From.SearchString = sFrom;

			// The date filter object exists only when a box is checked; a checked box with no date
			// leaves that bound unset.
			if (SentAfterChecked || SentBeforeChecked ) 
				mSearch.DateSend = new DateSendSearch();
			if (SentAfterChecked && dtSentAfter.HasValue)
				mSearch.DateSend.DateAfterUTCTicks = dtSentAfter.Value.Ticks;
			if (SentBeforeChecked && dtSentBefore.HasValue)
				mSearch.DateSend.DateBeforeUTCTicks = dtSentBefore.Value.Ticks;
			mSearch.ClientVersion = "3.2";

			// Sort search result
			bool SortAsc;
			SortFieldEnum SortField;
			TranslateSortEnum(ddSortIndex, out SortAsc, out SortField);

			// Search!
			PTMessageSearch pts = PTMessageSearch.Initialize(StoreID, mSearch, UserSession, true, PageSize, true, SortAsc, SortField);
			pts.ChunkSize = PageSize;
			// The search object stays in session so later page requests continue the same result
			// set.
			_session[sMessageSearch] = pts;
			List<MyPTMessage> messages = new List<MyPTMessage>();
			PTMessage msg;
			// current page
			foreach (PTRow r in pts.CurrentPage())
			{
				msg = (PTMessage)r;
				messages.Add(new MyPTMessage(msg));
			}
			// Stored as the value returned by Count, which the count properties read back as
			// ulong.
			_session[sMessageSearchCount] = pts.Count;
			return messages;
		}
		/// <summary>
		/// Search attachments
		/// </summary>
		/// <param name="StoreID">Store ID</param>
		/// <param name="UserSession">User Session</param>
		/// <param name="sSearchText">Search Text</param>
		/// <param name="sTo">To address</param>
		/// <param name="sFrom">From address</param>
		/// <param name="SentAfterChecked">Is "sent after" checked?</param>
		/// <param name="dtSentAfter">"sent after" date</param>
		/// <param name="SentBeforeChecked">"sent before" checked?</param>
		/// <param name="dtSentBefore">"sent before" date</param>
		/// <param name="ddSortIndex">Sort order</param>
		public List<MyPTAttachment> SearchAttachments(ItemPrimaryKey2 StoreID, PTSession UserSession, 
			string sSearchText, string sExstension, string sTo, string sFrom, 
			bool SentAfterChecked, DateTime? dtSentAfter, 
			bool SentBeforeChecked, DateTime? dtSentBefore, int ddSortIndex)
		{
			_session[sAttachmentSearch] = null;
			_session[sAttachmentSearchCount] = null;

			AttachmentSearch aSearch = new AttachmentSearch();
			// Same null-store rule as message search, after the stored search was cleared.
			if (StoreID == null) return new List<MyPTAttachment>();
			aSearch.SearchString = sSearchText;
			aSearch.Extension = sExstension;
			aSearch.Addresses = new AddressesSearch();
			aSearch.Addresses.To = new AddressSearch();
			aSearch.Addresses.To.SearchString = sTo;
			aSearch.Addresses.From = new AddressSearch();
			aSearch.Addresses.From.SearchString = sFrom;

			if (SentAfterChecked || SentBeforeChecked) 
				aSearch.DateSend = new DateSendSearch();
			if (SentAfterChecked && dtSentAfter.HasValue)
				aSearch.DateSend.DateAfterUTCTicks = dtSentAfter.Value.Ticks;
			if (SentBeforeChecked && dtSentBefore.HasValue)
				aSearch.DateSend.DateBeforeUTCTicks = dtSentBefore.Value.Ticks;

			aSearch.ClientVersion = "3.2";

			// Sort search result
			bool SortAsc;
			SortFieldEnum SortField;
			TranslateSortEnum(ddSortIndex, out SortAsc, out SortField);

			// Search!
			PTAttachmentSearch pta = PTAttachmentSearch.Initialize(StoreID, aSearch, UserSession, true, PageSize, true, SortAsc, SortField);
			pta.ChunkSize = PageSize;
			_session[sAttachmentSearch] = pta;
			List<MyPTAttachment> attachments = new List<MyPTAttachment>();
			PTAttachment att;
			// get first/current page
			foreach (PTRow r in pta.CurrentPage())
			{
				att = (PTAttachment)r;
				attachments.Add(new MyPTAttachment(att));
			}
			_session[sAttachmentSearchCount] = pta.Count;
			return attachments;
		}
		/// <summary>
		/// Return next page of results.
		/// Returns NULL if no search previously performed!
		/// </summary>
		public List<MyPTMessage> GetNextMessageSearchPage()
		{
			// Null means no search was run in this session, which differs from an empty page.
			if (_session[sMessageSearch] == null)
				return null;

			PTMessageSearch pts = _session[sMessageSearch] as PTMessageSearch;
			List<MyPTMessage> messages = new List<MyPTMessage>();
			PTMessage msg;
			foreach (PTRow r in pts.NextPage())
			{
				msg = (PTMessage)r;
				messages.Add(new MyPTMessage(msg));
			}
			return messages;
		}
		/// <summary>
		/// Return previous page of results.
		/// Returns NULL if no search previously performed!
		/// </summary>
		public List<MyPTMessage> GetPreviousMessageSearchPage()
		{
			if (_session[sMessageSearch] == null)
				return null;

			PTMessageSearch pts = _session[sMessageSearch] as PTMessageSearch;
			List<MyPTMessage> messages = new List<MyPTMessage>();
			PTMessage msg;
			// Moves the stored search's cursor, so the next call continues from this page.
			foreach (PTRow r in pts.PreviuosPage())
			{
				msg = (PTMessage)r;
				messages.Add(new MyPTMessage(msg));
			}
			return messages;
		}
		/// <summary>
		/// Return next page of results.
		/// Returns NULL if no search previously performed!
		/// </summary>
		public List<MyPTAttachment> GetNextAttachmentSearchPage()
		{
			if (_session[sAttachmentSearch] == null)
				return null;

			PTAttachmentSearch pta = _session[sAttachmentSearch] as PTAttachmentSearch;
			List<MyPTAttachment> attachments = new List<MyPTAttachment>();
			PTAttachment att;
			foreach (PTRow r in pta.NextPage())
			{
				att = (PTAttachment)r;
				attachments.Add(new MyPTAttachment(att));
			}
			return attachments;
		}
		/// <summary>
		/// Return previous page of results.
		/// Returns NULL if no search previously performed!
		/// </summary>
		public List<MyPTAttachment> GetPreviousAttachmentSearchPage()
		{
			if (_session[sAttachmentSearch] == null)
				return null;

			PTAttachmentSearch pta = _session[sAttachmentSearch] as PTAttachmentSearch;
			List<MyPTAttachment> attachments = new List<MyPTAttachment>();
			PTAttachment att;
			foreach (PTRow r in pta.PreviuosPage())
			{
				att = (PTAttachment)r;
				attachments.Add(new MyPTAttachment(att));
			}
			return attachments;
		}
		#endregion

		#region Properties
		/// <summary>
		/// Return the number of Search Results for messages.
		/// </summary>
		public ulong TotalMessageSearchCount
		{
			get
			{
				if (_session[sMessageSearchCount] != null)
					return (ulong)_session[sMessageSearchCount];
				return 0;
			}
		}
		/// <summary>
		/// Return the number of Search Results for attachments.
		/// </summary>
		public ulong TotalAttachmentSearchCount
		{
			get
			{
				if (_session[sAttachmentSearchCount] != null)
					return (ulong)_session[sAttachmentSearchCount];
				return 0;
			}
		}
		#endregion

		#region protected members
		protected HttpSessionState _session;
		#endregion
	}
}
