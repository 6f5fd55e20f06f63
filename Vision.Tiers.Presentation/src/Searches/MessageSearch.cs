using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Vision.Common;
using Vision.Common.Identifiers;
using Vision.Common.Storage;
using Vision.Content.Indexing;
using Vision.Content.Indexing.Searches;
using Vision.Tiers.Business;
using Vision.Tiers.Presentation.Attachments;
using Vision.Tiers.Presentation.Logins;
using Vision.Tiers.Presentation.Messages;
using Vision.Tiers.Presentation.Stores;

namespace Vision.Tiers.Presentation.Searches
{
	/// <remarks>A message store can only return security checked message entries. This class will 
	/// disregard any un-security check search results but the pager assumes that the results 
	/// it will recieve will all be security checked.</remarks>
	public abstract class PTMessageSearch : PTStoreSearch
	{

		internal PTMessageSearch(Guid storeKey, MessageSearch search, PTSession session, bool checkSecurity, uint pageSize)
			:
			this(
			storeKey,
			search,
			session,
			checkSecurity,
			pageSize,
			false,
			false,
			SortFieldEnum.UNDEFINED
			)
		{
		}

		internal PTMessageSearch(
			Guid storeKey,
			MessageSearch search,
			PTSession session,
			bool checkSecurity,
			uint pageSize,
			bool sorted,
			bool acsending,
			SortFieldEnum sortField)
			: base(storeKey, search, session, checkSecurity, sorted, acsending, sortField)
		{
			// The engine is disposed at the end of this block, so the result collection handed to
			// the pager must not depend on it staying open.
			using (SearchEngine engine = new SearchEngine())
			{

				// A search is logged only when security is checked and the session identity is a
				// Windows identity; other searches leave no log entry.
				if (checkSecurity && (session.Identity is PTWindowsIdentifier))
				{
					PTStore.WriteLog(StoreLogEntryType.Search, search.Query, session.Identity as PTWindowsIdentifier, this.StoreID);
				}

				// Unique detection is switched on only for pre-3.2 clients, so only their pages
				// are de-duplicated by source key and store.
				this.ResultPager = new PTMessageResultPager(engine.QueryMessages(search, storeKey, new PTConfiguration(), sorted, acsending, sortField),
					this.StoreSource,
					this.StoreID,
					this.ClientVersion.IsClientPre3_2);

				// Page size is set after the pager is built, so the pager must not fetch a page
				// inside its constructor.
				this.ResultPager.PageSize = pageSize;
			} //eng using
		}

		public static PTMessageSearch Initialize(byte[] id, StoreSource storeSource, MessageSearch search, PTSession session, bool checkSecurity, uint pageSize)
		{
			PTMessageSearch searched = null;

			Guid storeKey;
			switch (storeSource)
			{
				case StoreSource.Exchange:

					//translate instance to key
					storeKey = PTExchangeStore.TranslateRecordKey(id);

					// An empty key means the record key did not translate to a known store.
					if (!(storeKey.Equals(Guid.Empty)))
					{
						searched = new PTExchangeMessageSearch(storeKey, search, session, checkSecurity, pageSize);
					}
					else
					{
						throw new NotSupportedException("Store not found");
					}
					break;

				default:
					throw new NotSupportedException("Store type not supported");
			} //switch

			// Only the Exchange branch assigns a value; every other path throws, so null is never
			// returned.
			return searched;
		}

		public static PTMessageSearch Initialize(ItemPrimaryKey2 id, MessageSearch search, PTSession session, bool checkSecurity, uint pageSize, bool sorted, bool acsending, SortFieldEnum sortField)
		{
			PTMessageSearch searched = null;
			DataRow row = PTStore.StoreRow(id);
			// A missing store row is reported with the same exception type as an unsupported store
			// type, so callers cannot tell the two apart by type.
			if (row != null)
			{
				Guid storeKey = (Guid)row["Key"];
				PTStore store = PTStore.Initialize(session, row);
				StoreSource storeSource = store.Source;
				switch (storeSource)
				{
					case StoreSource.Exchange:
						searched = new PTExchangeMessageSearch(storeKey, search, session, checkSecurity, pageSize, sorted, acsending, sortField);
						break;

					default:
						throw new NotSupportedException("Store type not supported");

				} //switch
			}
			else
			{
				throw new NotSupportedException("Store not found");
			}
			return searched;
		}


		public static PTMessageSearch Initialize(ItemPrimaryKey2 id, MessageSearch search, PTSession session, bool checkSecurity, uint pageSize)
		{
			return Initialize(id, search, session, checkSecurity, pageSize, false, false, SortFieldEnum.UNDEFINED);
		}

		internal override void FillCache(EntryID[] pageIDs, Queue cache)
		{
			foreach (PTMessage message in GetMessageList(pageIDs))
			{
				cache.Enqueue(message);
			}
		}

		public override PTRow[] CurrentPage()
		{
			EntryID[] pageIDs = this.ResultPager.CurrentPage();

			return GetMessageList(pageIDs);
		}

		public override PTRow[] NextPage()
		{
			EntryID[] pageIDs = this.ResultPager.NextPage();
			return GetMessageList(pageIDs);
		}

		public override PTRow[] PreviuosPage()
		{
			EntryID[] pageIDs = this.ResultPager.PreviuosPage();
			return GetMessageList(pageIDs);
		}

		private PTMessage[] GetMessageList(EntryID[] idList)
		{
			List<PTMessage> folderList = new List<PTMessage>();

			// Ids that are not message ids, or a null page, give an empty array rather than an
			// error.
			if (idList != null && idList is MessageEntryID[])
			{
				PTMessageEnumerator msgEnumerator = new PTMessageEnumerator((MessageEntryID[])idList, ValueCache, StoreSource);
				foreach (PTMessage msg in msgEnumerator)
				{
					folderList.Add(msg);
				}
			}

			return folderList.ToArray();
		}
	}

	/// <remarks>A message store can only return security checked message entries. This class will 
	/// disregard any un-security check search results but the pager assumes that the results 
	/// it will recieve will all be security checked.</remarks>
	public class PTExchangeMessageSearch : PTMessageSearch
	{
		private PTSDSecurityCheckCache _SecurityCheckCache;

		#region Properties

		public override Vision.Common.Storage.StoreSource StoreSource
		{
			get { return Vision.Common.Storage.StoreSource.Exchange; }
		}

		#endregion

		internal PTExchangeMessageSearch(Guid storeKey, MessageSearch search, PTSession session, bool checkSecurity, uint pageSize)
			:
			this(
			storeKey,
			search,
			session,
			checkSecurity,
			pageSize,
			false,
			false,
			SortFieldEnum.UNDEFINED
			)
		{
		}

		internal PTExchangeMessageSearch(
			Guid storeKey,
			MessageSearch search,
			PTSession session,
			bool checkSecurity,
			uint pageSize,
			bool sorted,
			bool acsending,
			SortFieldEnum sortField)
			: base(storeKey, search, session, checkSecurity, pageSize, sorted, acsending, sortField)
		{

			// The cache exists only for Windows sessions; CanRead dereferences it without a null
			// check.
			if (this.Session is PTWindowsSession)
			{
				_SecurityCheckCache = new PTSDSecurityCheckCache((PTWindowsIdentifier)this.Session.Identity);
			}
		}

		internal override bool CanRead(PTRow row)
		{
			return _SecurityCheckCache.CanRead(row);
		}
	}

	/// <summary>
	/// This class name is no mistake, the index search result pager distincts messages from 
	/// attachments by the container class of their distinguised names. When searching for 
	/// exchange attachments the messages show up as containing exchange attachments and 
	/// also being exchange messages. The distinguished container class makes it impossible 
	/// to do a search for messages but not attachments. The result is that this search will 
	/// bring back attachments and messages but that any messages that shows up will actually 
	/// have a message attachment as well.
	/// </summary>
	public class PTExchangeSearch
	{
	}

	/// <remarks>The store search results page returned by the index searcher does not issue 
	/// security check, but assumes that all result entries are security checked.</remarks>
	internal class PTMessageResultPager : PTStoreSearchResultsPager
	{

		//used to detect attachment results
		private bool _DetectUniques;

		//used to filter redundancy
		private DataTable _RedundacyCheck;

		//number of index hits returned by the last GetChunk call, before filtering
		private int _LastChunkHitCount;

		public override PagerType Type
		{
			get
			{
				return PagerType.Messages;
			}

		}

		public PTMessageResultPager(SearchResultCollection results, StoreSource storeSource, ItemPrimaryKey2 storeID, bool detectUniques)
			 : this(results, storeSource, storeID, detectUniques, false, false, SortFieldEnum.UNDEFINED)
		{
		}

		public PTMessageResultPager(
			SearchResultCollection results,
			StoreSource storeSource,
			ItemPrimaryKey2 storeID,
			bool detectUniques,
			bool sorted,
			bool acsending,
			SortFieldEnum sortField)
			: base(results, storeSource, storeID, sorted, acsending, sortField)
		{

			_DetectUniques = detectUniques;

			// The redundancy table is created only when unique detection is on, and
			// CurrentPageUnique relies on that.
			if (_DetectUniques)
			{
				_RedundacyCheck = new DataTable();
				_RedundacyCheck.Columns.Add("SourceKey", typeof(byte[]));
				_RedundacyCheck.Columns.Add("StoreID", typeof(int));
				// The key is source key plus store id, so the same message seen through several
				// index hits, such as a message and its attachment, is kept once.
				_RedundacyCheck.PrimaryKey = new DataColumn[] {_RedundacyCheck.Columns[0], _RedundacyCheck.Columns[1]};
			}
		}

		private EntryID[] CurrentPageUnique()
		{
			// Unique pages are cached by start index, because building one consumes a variable
			// number of index hits and cannot be rebuilt cheaply.
			if (!this.UniqueList.ContainsKey(this.CurrentStartIndex))
			{
				int pageSize = Convert.ToInt32(this.PageSize);
				List<MessageEntryID> identifiers;
				int fetchIteration;
				bool cancelLoop;
				MessageEntryID[] chunk;

				switch (this.StoreSource)
				{
					case StoreSource.Exchange:
						#region Fetch Message Keys for results and filter redundants

						identifiers = new List<MessageEntryID>();
						//attch container may need to fetch a whole bunch of indexed identifiers to create a full page of results
						fetchIteration = 0;
						cancelLoop = false;
						// A unique page may need several chunks, since duplicates are dropped;
						// each further chunk starts pageSize hits later. With page size 10, chunks
						// start at index, index+10, index+20 and so on.
						chunk = GetChunk(this.CurrentStartIndex, pageSize);

						while (chunk.Length > 0)
						{
							using (BTMessage mapiMessage = new BTMessage(true))
							{
								DataTable messages = mapiMessage.GetExchangeMessageKeys(chunk);

								//do unique detection, the currect start index + page size shouldnt mark the end of the chunk.
								foreach (DataRow row in messages.Rows)
								{
									object[] primaryKey = new object[] {row["SourceKey"], row["StoreID"]};

									if (_RedundacyCheck.Rows.Find(primaryKey) == null)
									{
										_RedundacyCheck.Rows.Add(primaryKey);
										identifiers.Add(new MessageEntryID(Convert.ToInt64(row["Identifier"]), Convert.ToInt32(row["StoreID"])));
									} //if no redundancy
										
									// Rows left in the chunk after the page fills are not recorded
									// in the redundancy table, so they can still appear on a later
									// page.
									if (identifiers.Count == pageSize)
									{
										cancelLoop = true;
										break;
									}
								}
							}

							//break from while chunk.lenght > 0 
							if (_LastChunkHitCount < pageSize || cancelLoop)
							{
								// Fewer index hits than the page size means the results are used
								// up.
								break;
							}

							fetchIteration++;
							chunk = GetChunk(this.CurrentStartIndex + (pageSize * fetchIteration), pageSize);
						}

						this.UniqueList[this.CurrentStartIndex] = identifiers.ToArray();
						#endregion
						break;
				}
			}
			return this.UniqueList[this.CurrentStartIndex];
		}

		/// <summary>
		/// The second argument is passed to Search as a count, not an end index.
		/// </summary>
		private MessageEntryID[] GetChunk(int start, int stop)
		{
			List<MessageEntryID> identifiers = new List<MessageEntryID>();

			ShortTermIdentifier[] chunk = this.Results.Search(start, stop);
			_LastChunkHitCount = chunk.Length;
			foreach (ShortTermIdentifier id in chunk)
			{
				// Hits that are not message identifiers are dropped, so a chunk can be shorter
				// than requested before the results end.
				if (id is MessageShortTermIdentifier)
				{

					MessageShortTermIdentifier messageId = (MessageShortTermIdentifier)id;
					//MessageEntryID PTMessageEnumerator uses store IDs in all other cases
					identifiers.Add(new MessageEntryID(messageId.MessageID, this.StoreID));
				}
			} //foreach

			return identifiers.ToArray();
		}

		private EntryID[] CurrentPageNonUnique()
		{
			return GetChunk(this.CurrentStartIndex, Convert.ToInt32(this.PageSize));
		}

		public override EntryID[] CurrentPage()
		{
			if (!_DetectUniques)
			{
				return CurrentPageNonUnique();
			}
			else
			{
				return CurrentPageUnique();
			}
		}

		internal override EntryID[] EmptyPage()
		{
			return new MessageEntryID[0];
		}

	}

}
