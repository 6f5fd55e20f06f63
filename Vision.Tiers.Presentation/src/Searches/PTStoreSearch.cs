/*
 * Pages full-text index hits for one store and turns them into presentation rows, optionally
 * filtering them by read permission and by whether their folder path is intact. A search object
 * runs the query in its constructor and hands the result collection to a pager. It then either
 * serves whole pages through CurrentPage, NextPage and PreviuosPage, or serves fixed-size chunks
 * through GetChunk, which refills an internal queue from the same pager one page at a time. The
 * attachment pager can also drop duplicate attachments, matching them by checksum and display name
 * across every page it has produced. The factory methods accept Exchange stores only.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Vision.Common;
using Vision.Common.Messages;
using Vision.Common.Identifiers;
using Vision.Common.Storage;
using Vision.Tiers.Business;
using Vision.Tiers.Presentation.Attachments;
using Vision.Tiers.Presentation.Log;
using Vision.Tiers.Presentation.Logins;
using Vision.Tiers.Presentation.Messages;
using Vision.Tiers.Presentation.Query;
using Vision.Tiers.Presentation.Stores;
using Vision.Content.Indexing;
using Vision.Content.Indexing.Searches;
using Vision.Tiers.Presentation.Folders;

namespace Vision.Tiers.Presentation.Searches
{
    /// <summary>
    /// Tracks a 1-based page number and page size over a search result collection and maps them to
    /// raw hit offsets. Subclasses decide how a page of hits becomes entry IDs.
    /// </summary>
    internal abstract class PTStoreSearchResultsPager : IPages
    {
        private Vision.Content.Indexing.Searches.SearchResultCollection _Results;
        /// <summary>
        /// Caches the pages built in unique mode, keyed by their start offset, so revisiting a page
        /// returns the same IDs instead of filtering again.
        /// </summary>
        private Dictionary<Int32, Vision.Common.EntryID[]> _UniqueList = new Dictionary<int, EntryID[]>();

        public abstract PagerType Type { get; }
        public abstract Vision.Common.EntryID[] CurrentPage();
        internal abstract Vision.Common.EntryID[] EmptyPage();

        internal Dictionary<Int32, Vision.Common.EntryID[]> UniqueList
        {
            get { return _UniqueList; }
        }

        internal Int32 CurrentStartIndex
        {
            // Offset of the first raw hit on the current page. For example, page 3 with a page
            // size of 50 gives (3 - 1) * 50 = 100.
            get
            {
                return Convert.ToInt32((_PageNumber - 1) * _PageSize);
            }
        }

        private StoreSource _StoreSource = ((StoreSource)(-1));
        private ItemPrimaryKey2 _StoreIdentifier;

        public Vision.Common.Storage.StoreSource StoreSource
        {
            get { return _StoreSource; }
        }
        
        internal Vision.Content.Indexing.Searches.SearchResultCollection Results
        {
            get{return _Results;}
        }


        internal Vision.Common.ItemPrimaryKey2 StoreID
        {
            get
            {
                return _StoreIdentifier;
            }
        }


        public PTStoreSearchResultsPager(Vision.Content.Indexing.Searches.SearchResultCollection results, Vision.Common.Storage.StoreSource storeSource, Vision.Common.ItemPrimaryKey2 storeID) :
            this(results, storeSource, storeID, false, false,  Vision.Content.Indexing.Searches.SortFieldEnum.None)
        {
        }

        private uint _PageNumber = 1;
        private uint _PageSize = 50;


        public PTStoreSearchResultsPager(Vision.Content.Indexing.Searches.SearchResultCollection results, Vision.Common.Storage.StoreSource storeSource, Vision.Common.ItemPrimaryKey2 storeID, bool sorted, bool acsending, Vision.Content.Indexing.Searches.SortFieldEnum sortField)
        {
            _Results = results;
            _StoreSource = storeSource;
            _StoreIdentifier = storeID;
            
            
        }
        #region IPages Members

        public uint PageSize
        {
            get
            {
                return _PageSize;
            }
            set
            {
                _PageSize = value;
            }
        }

        public uint PageCount
        {
            // Rounds up, so a partial last page still counts. For example, 101 hits with a page
            // size of 50 give ceil(2.02) = 3 pages.
            get
            {
                if (Count == 0)
                {
                    return 0;
                }
                double pages = Convert.ToDouble(Count) / Convert.ToDouble(PageSize);

                return Convert.ToUInt32(Math.Ceiling(pages));
            }
        }

        public uint PageNumber
        {
            get
            {
                return _PageNumber;
            }
            set
            {
                // Valid values run from 1 to PageCount. When there are no results, PageCount is 0
                // and every value throws.
                if (value > PageCount)
                {
                    throw new ArgumentOutOfRangeException();
                }
                else if (value < (1))
                {
                    throw new ArgumentOutOfRangeException();
                }
                _PageNumber = value;
            }
        }

        public void Reset()
        {
            _PageNumber = 1;
        }

        public ulong Count
        {
            get
            {
                return Convert.ToUInt64(_Results.Count);
            }
        }

        /// <summary>
        /// Moves forward only while a later page exists. On the last page, the page number is left
        /// as it is and an empty page is returned, which is how callers detect the end.
        /// </summary>
        public virtual Vision.Common.EntryID[] NextPage()
        {
            if (_PageNumber < PageCount)
            {
                _PageNumber++;
                return CurrentPage();
            }
            else
            {
                return this.EmptyPage();
            }
        }

        /// <summary>
        /// Mirrors NextPage: on page 1 it stays put and returns an empty page.
        /// </summary>
        public Vision.Common.EntryID[] PreviuosPage()
        {
            if (_PageNumber > 1)
            {
                _PageNumber--;
                return CurrentPage();
            }
            else
            {
                return this.EmptyPage();
            }
        }


        #endregion
    }

    /// <summary>
    /// Builds pages of attachment entry IDs from the index hits. In unique mode, it skips
    /// attachments whose checksum and display name pair has already been returned.
    /// </summary>
    internal class PTAttachmentResultPager : PTStoreSearchResultsPager
    {
        private Boolean _DetectUniques = false;
        /// <summary>
        /// A two-column table keyed on (Checksum, DisplayName). It exists only in unique mode and
        /// keeps every pair seen over the pager's lifetime, so a duplicate is excluded from later
        /// pages as well as from the current one.
        /// </summary>
        private DataTable _RedundacyCheck;

        //number of index hits returned by the last GetChunk call, before filtering
        private int _LastChunkHitCount;

        public override PagerType Type
        {
            get { return PagerType.Attachments; }
        }


        public PTAttachmentResultPager(Vision.Content.Indexing.Searches.SearchResultCollection results, Vision.Common.Storage.StoreSource storeSource, Vision.Common.ItemPrimaryKey2 storeID, Boolean detectUniques)
            : this(results, storeSource, storeID, detectUniques, false, false, Vision.Content.Indexing.Searches.SortFieldEnum.None)
        {


        }

        public PTAttachmentResultPager(Vision.Content.Indexing.Searches.SearchResultCollection results, Vision.Common.Storage.StoreSource storeSource, Vision.Common.ItemPrimaryKey2 storeID, Boolean detectUniques, Boolean sorted, Boolean acsending, Vision.Content.Indexing.Searches.SortFieldEnum sortField)
            : base(results, storeSource, storeID, sorted,  acsending,  sortField)
        {
            _DetectUniques = detectUniques;

            if (_DetectUniques)
            {
                _RedundacyCheck = new DataTable();
                _RedundacyCheck.Columns.Add("Checksum", (typeof(Guid)));
                _RedundacyCheck.Columns.Add("DisplayName", (typeof(String)));
                _RedundacyCheck.PrimaryKey = new DataColumn[] { _RedundacyCheck.Columns[0], _RedundacyCheck.Columns[1] };
            }
        }

        private Vision.Common.EntryID[] CurrentPageUnique()
        {
            // Each page is computed once. Later calls for the same start offset return the cached
            // array.
            if (UniqueList.ContainsKey(CurrentStartIndex) == false)
            {
                Int32 pageSize = Convert.ToInt32(PageSize);

                Int32 index = 0;
                Boolean pageFull = false;
                // The first chunk begins at the page's raw offset. Further chunks are read one
                // page size apart until enough unique attachments are collected.
                AttachmentEntryID[] chunk = GetChunk(CurrentStartIndex, Convert.ToInt32(PageSize));

                List<AttachmentEntryID> uniqueResults = new List<AttachmentEntryID>();

                while (chunk.Length > 0)
                {
                    using (BTAttachment bta = new BTAttachment(true))
                    {
                        // Looks up the checksums and display names of the chunk's attachments so
                        // that duplicates can be found by content and name rather than by ID.
                        DataTable attachments = bta.GetAttachmentsDataChecksums(chunk);

                        foreach (DataRow row in attachments.Rows)
                        {
                            Object[] rowIdentifier = new object[] { row["Checksum"], row["DisplayName"] };
                            // A pair not yet in the table is new: it is recorded, and its
                            // attachment is added to the page.
                            if (_RedundacyCheck.Rows.Find(rowIdentifier) == null)
                            {
                                //Add the row to the cache...
                                _RedundacyCheck.Rows.Add(rowIdentifier);
                                //...and add an unique result to the list.
                                uniqueResults.Add(new AttachmentEntryID(Convert.ToInt32(row["AttachmentID"]), Convert.ToInt32(row["MessageID"]), Convert.ToInt32(row["StoreID"])));
                            }
                            // Stops once the page holds exactly pageSize unique attachments. Rows
                            // after that point are not recorded in the table, so they can still
                            // appear on a later page.
                            if (uniqueResults.Count == pageSize)
                            {
                                pageFull = true;
                                break;
                            }
                        }

                    }
                    // Fewer index hits than a full page means the results are exhausted.
                    if ((_LastChunkHitCount < pageSize) || pageFull)
                    {
                        break;
                    }
                    index++;
                    // For example, with a page size of 50 on page 2, the chunks start at 50, then
                    // 100, then 150, and so on.
                    chunk = GetChunk(CurrentStartIndex + (pageSize * index), pageSize);
                }
                // Stored even when fewer than pageSize unique attachments were found, so a short
                // last page is also cached.
                this.UniqueList[this.CurrentStartIndex] = uniqueResults.ToArray();
            }
            return this.UniqueList[this.CurrentStartIndex];
        }


        /// <summary>
        /// Reads hits from the result collection and keeps only attachment hits. Each one is turned
        /// into an entry ID that carries this pager's store ID. Callers pass the page size as the
        /// second argument.
        /// </summary>
        private AttachmentEntryID[] GetChunk(Int32 start, Int32 stop)
        {
            List<AttachmentEntryID> entryIDs = new List<AttachmentEntryID>();
            ShortTermIdentifier[] results = Results.Search(start, stop);
            // Recorded before filtering, because the end-of-results test in CurrentPageUnique
            // needs the raw hit count.
            _LastChunkHitCount = results.Length;
            foreach (Vision.Common.Identifiers.ShortTermIdentifier temp in results)
            {
                if (temp is AttachmentShortTermIdentifier)
                {
                    AttachmentShortTermIdentifier attachmentTemp = (AttachmentShortTermIdentifier)temp;
                    entryIDs.Add(new AttachmentEntryID(attachmentTemp.AttachmentID, attachmentTemp.MessageID, StoreID));
                }
            }
            return entryIDs.ToArray();
        }

        /// <summary>
        /// In non-unique mode a page is simply the attachment hits in the page's raw range, so a
        /// page can hold fewer than PageSize IDs when some hits are not attachments.
        /// </summary>
        private AttachmentEntryID[] CurrentPageNonUnique()
        {
            return GetChunk(CurrentStartIndex, Convert.ToInt32(PageSize));
        }

        public override Vision.Common.EntryID[] CurrentPage()
        {
            if (_DetectUniques == false)
            {
                return CurrentPageNonUnique();
            }
            else
            {
                return CurrentPageUnique();
            }
        }

        /// <summary>
        /// Returns an empty page.
        /// </summary>
        internal override Vision.Common.EntryID[] EmptyPage()
        {
            return new AttachmentEntryID[0];
        }
    }
    

    /// <summary>
    /// Common base for store searches. It holds the store, the session and the result pager, and it
    /// applies the optional security filtering used by GetChunk.
    /// </summary>
    public abstract class PTStoreSearch
    {
        private TextSearch _SearchDef;
        private PTStore _Store;
        private Boolean _Owner = false;
        private PTStoreSearchResultsPager _ResultPager;
        /// <summary>
        /// Queue of rows already loaded from the pager but not yet handed out by GetChunk.
        /// </summary>
        private Queue _Cache = new Queue();
        private PTSession _Session;

        private uint _ChunkSize = 50;
        /// <summary>
        /// Makes the first refill read the pager's current page and each later refill read the next
        /// page.
        /// </summary>
        private bool _FirstChunk = true;

        private Boolean _CheckSecurity = true;
        private Guid _StoreKey;
        private ItemPrimaryKey2 _StoreIdentifier;

        /// <summary>
        /// Memoizes PathIntact results per folder. The key is the hex string of the folder entry ID
        /// bytes, so each folder's path is checked at most once per search.
        /// </summary>
        Hashtable _CheckedFolders = new Hashtable();

        private PTValueCache _ValueCache = new PTValueCache();

        public abstract StoreSource StoreSource { get; }

        internal abstract void FillCache(EntryID[] pageIDs, System.Collections.Queue cache);

        public TextSearch SearchDef
        {
            get { return _SearchDef; }
        }

        public uint ChunkSize
        {
            get
            {
                return _ChunkSize;
            }
            set
            {
                _ChunkSize = value;
            }
        }

        public Boolean StoreOwner
        {
            get
            {
                return _Owner;
            }
        }

        public PTStore Store
        {
            get { return _Store; }
        }

        public Boolean CheckSecurity
        {
            get
            {
                return _CheckSecurity;
            }
        }

        public ulong Count
        {
            get
            {
                // Callers that are subject to the security check but do not own the store see a
                // count of 0, because their hits are filtered row by row and cannot be counted
                // ahead of time.
                if (CheckSecurity == false)
                {
                    return Convert.ToUInt64(_ResultPager.Count);
                }
                else if ((CheckSecurity == true) && (StoreOwner == true))
                {
                    return Convert.ToUInt64(_ResultPager.Count);
                }
                else
                {
                    return 0;
                }
            }
        }
        
        internal PTStoreSearchResultsPager ResultPager
        {
            get { return _ResultPager; }
            set { _ResultPager = value; }
        }

        internal PTValueCache ValueCache
        {
            get
            {
                return _ValueCache;
            }
        }

        internal PTStoreSearch(Guid storeKey, TextSearch search, PTSession session, Boolean checkSecurity) : this(storeKey, search, session, checkSecurity, false, false, Vision.Content.Indexing.Searches.SortFieldEnum.None)
        {
        }

        internal PTSession Session
        {
            get { return _Session; }
        }

        public ItemPrimaryKey2 StoreID
        {
            get { return _StoreIdentifier; }
        }
        public PTStoreStatistics StoreStatistics
        {
            get
            {
                PTStoreStatistics stats = null;
                // Statistics are offered only to the store owner. Any failure while opening the
                // store is swallowed and gives null.
                if (StoreOwner == true)
                {
                    try
                    {
                        PTStore store = _Session.OpenStore(_StoreKey);
                        stats = store.Statistics;
                    }
                    catch { }
                }

                return stats;
            }
        }

        public Guid StoreKey
        {
            get
            {
                return _StoreKey;
            }
        }

        public PTClientVersion ClientVersion
        {
            get
            {
                return new PTClientVersion(_SearchDef.CallerVersion);
            }
        }


        internal PTStoreSearch(Guid storeKey, TextSearch search, PTSession session, Boolean checkSecurity, Boolean sorted, Boolean acsending, Vision.Content.Indexing.Searches.SortFieldEnum sortField)
        {
            _StoreKey = storeKey;
            _CheckSecurity = checkSecurity;

            _SearchDef = search;

            using (BTStore btStore = new BTStore(true))
            {
                // Resolves both the store's identifier and its row from the key. If no row is
                // found, the constructor throws, and neither the session nor the owner flag is
                // set.
                _StoreIdentifier = btStore.TranslateGuidKeyToIdentifier(storeKey);
                DataTable store = btStore.GetStore(storeKey);
                
                if (store.Rows.Count > 0)
                {
                    _Store = PTStore.Initialize(session, store.Rows[0]);
                    _Session = session;
                    // Worked out once here. Count, GetChunk and StoreStatistics all rely on this
                    // cached value.
                    _Owner = session.IsStoreOwner(storeKey);
                }
                else
                {
                    throw new Exception("Store not found");
                }
            }
        }

        /// <summary>
        /// Collects up to chunkSize rows by draining the queue and refilling it from the pager
        /// whenever it runs dry. The loop ends as soon as a refill leaves the queue empty, which
        /// happens once the pager returns an empty page past the last page.
        /// </summary>
        public virtual PTRow[] GetChunk(uint chunkSize)
        {
            ArrayList rows = new ArrayList();

            while (rows.Count < chunkSize)
            {
                if (_Cache.Count > 0) // If the cache count is != 0, there are indeed entries in the queue...
                {
                    PTRow row = (PTRow)_Cache.Dequeue();
                    if (_CheckSecurity == false)
                    {
                        rows.Add(row);
                    }
                    else if (StoreOwner == true)
                    {
                        rows.Add(row);
                    }
                    else
                    {
                        Boolean canRead = false;
                        // Only Exchange sources are checked by CanRead. For any other source
                        // canRead stays false, so a non-owner under security checking gets no
                        // rows.
                        switch (StoreSource)
                        {
                            case StoreSource.Exchange:
                                {
                                    canRead = CanRead(row);
                                    break;
                                }
                        }
                        // A readable row must also have an intact path to its root folder.
                        // Otherwise it is dropped, and the loop keeps pulling rows until the chunk
                        // is full.
                        if ((canRead == true) && (PathIntact(row) == true))
                        {
                            rows.Add(row);
                        }


                    }
                }
                if (_Cache.Count == 0)
                {
                    FillCache();
                }
                if (_Cache.Count == 0)
                {
                    break;
                }
            }
            return (PTRow[])rows.ToArray(typeof(PTRow));
        }

        /// <summary>
        /// Only attachments and messages can pass. Any other row type gives false.
        /// </summary>
        private bool PathIntact(PTRow row)
        {
            Boolean ret = false;
            if (row is PTAttachment)
            {
                ret = PathIntact(row as PTAttachment);
            }
            if (row is PTMessage)
            {
                ret = PathIntact(row as PTMessage);
            }
            return ret;
        }

        private bool PathIntact(PTAttachment attachment)
        {
            // An attachment's path is intact exactly when its parent message's path is intact.
            return PathIntact(attachment.Parent);
        }

        private bool PathIntact(PTMessage message)
        {
            Boolean ret = false;
            // A deleted message fails immediately. Otherwise the cached result for its folder is
            // used if present, or its parent is checked: the containing message when the message
            // is embedded, or the folder otherwise.
            if (message.IsDeleted == false)
            {
                FolderEntryID folderEntryID = new FolderEntryID(message.FolderIdentifier, message.StoreIdentifier);
                String hashKeyBuilder = BitConverter.ToString(folderEntryID.ToByteArray());
                if (_CheckedFolders.Contains(hashKeyBuilder) == false)
                {
                    if (message.Embedded == true)
                    {
                        PTRow parent = message.Parent;
                        ret = PathIntact(parent as PTMessage);
                    }
                    else
                    {
                        PTRow parent = message.Parent;
                        ret = PathIntact(parent as PTFolder);
                    }
                }
                else
                {
                    ret = (Boolean)_CheckedFolders[hashKeyBuilder];
                }
            }
            return ret;
        }

        /// <summary>
        /// Walks up the folder chain: a null or deleted folder fails, a folder flagged as Root
        /// passes, and a folder without a parent also passes. Each result is stored in
        /// _CheckedFolders before it is returned.
        /// </summary>
        private bool PathIntact(PTFolder folder)
        {
            Boolean ret = false;
            if (folder != null)
            {
                FolderEntryID folderEntryID = new FolderEntryID(folder.Key, folder.StoreKey);
                String hashKeyBuilder = BitConverter.ToString(folderEntryID.ToByteArray());
                if (_CheckedFolders.Contains(hashKeyBuilder) == false)
                {
                    if (folder.IsDeleted == true)
                    {
                        ret = false;
                    }
                    else if ((folder.Flags & ExchangeNativeFolderFlags.Root) == ExchangeNativeFolderFlags.Root)
                    {
                        ret = true;
                    }
                    else
                    {
                        PTFolder parent = folder.Parent;
                        if (parent != null)
                        {
                            ret = PathIntact(parent);
                        }
                        else
                        {
                            ret = true;
                        }
                    }
                    // The result is stored for every folder on the walk, so sibling messages in
                    // the same folder or its ancestors do not repeat the walk.
                    _CheckedFolders.Add(hashKeyBuilder, ret);
                }
                else
                {
                    ret = (Boolean)_CheckedFolders[hashKeyBuilder];
                }
            }
            return ret;
        }

        private void FillCache()
        {
            EntryID[] pageIDs = null;
            if (_FirstChunk == true)
            {
                _FirstChunk = false;
                pageIDs = _ResultPager.CurrentPage();
            }
            else
            {
                pageIDs = _ResultPager.NextPage();
            }

            // The subclass turns the page's entry IDs into rows and queues them. An empty page
            // queues nothing, which ends GetChunk.
            FillCache(pageIDs, _Cache);
        }

        public uint PageCount
        {
            get
            {
                return _ResultPager.PageCount;
            }
        }

        public uint PageNumber
        {
            get
            {
                return _ResultPager.PageNumber;
            }
            set
            {
                // Moving the page here also moves the position that GetChunk refills from, because
                // both use the same pager.
                _ResultPager.PageNumber = value;
            }
        }

        public abstract PTRow[] CurrentPage();
        public abstract PTRow[] NextPage();
        public abstract PTRow[] PreviuosPage();

        internal abstract bool CanRead(PTRow row);




    }

    public abstract class PTAttachmentSearch : PTStoreSearch
    {
        public PTAttachmentSearch(Guid storeKey, AttachmentSearch search, PTSession session, Boolean checkSecurity, uint pageSize):
            this(storeKey, search, session, checkSecurity, pageSize, false, false, Vision.Content.Indexing.Searches.SortFieldEnum.None)
        {
        }

        public PTAttachmentSearch(Guid storeKey, AttachmentSearch search, PTSession session, Boolean checkSecurity, uint pageSize, Boolean sorted, Boolean acsending, Vision.Content.Indexing.Searches.SortFieldEnum sortField)
            : base(storeKey, search, session, checkSecurity, sorted, acsending,sortField)
        {
            // The base constructor has already run at this point, so StoreID and ClientVersion are
            // available for the log entry and for the pager.
            using (SearchEngine engine = new SearchEngine())
            {
                // A search log entry is written only when security is checked and the caller has a
                // Windows identity.
                if (checkSecurity == true)
                {
                    if (session.Identity is PTWindowsIdentifier)
                    {
                        PTStore.WriteLog(StoreLogEntryType.Search, search.Query, session.Identity as PTWindowsIdentifier, this.StoreID);
                    }
                }
                SearchResultCollection results = engine.QueryAttachments(search, storeKey, new PTConfiguration(), sorted, acsending, sortField);
 
                // StoreSource is the overriding property of the concrete class, so it can be read
                // here before the subclass constructor body runs. The client's IsClientPre3_2 flag
                // is what switches on duplicate detection.
                ResultPager = new PTAttachmentResultPager(results, StoreSource, StoreID, ClientVersion.IsClientPre3_2, sorted, acsending, sortField);
            
                // Set after construction; until then the pager uses its default page size of 50.
                ResultPager.PageSize = pageSize;
            }
        }

        
        internal override void FillCache(Vision.Common.EntryID[] pageIDs, Queue cache)
        {
            PTAttachment[] pageRows = GetAttachmentList(pageIDs);
            foreach (PTAttachment item in pageRows)
            {
                cache.Enqueue(item);
            }
        }


        /// <summary>
        /// Creates a search from a raw record key. Only Exchange sources are accepted, and the key
        /// is translated into the store's Guid first.
        /// </summary>
        public static PTAttachmentSearch Initialize(Byte[] id, StoreSource storeSource, AttachmentSearch search, PTSession session, Boolean checkSecurity, uint pageSize)
        {
            PTAttachmentSearch ret = null;

            Guid ID;
            switch(storeSource)
            {
                case StoreSource.Exchange:
                    {
                        ID = PTExchangeStore.TranslateRecordKey(id);
                        ret = new PTExchangeAttachmentSearch(ID, search, session, checkSecurity, pageSize);
                        break;
                    }
                default:
                    {
                        throw new NotSupportedException("Store type not supported");
                    }
            }

            return ret;

        }

        public static PTAttachmentSearch Initialize(ItemPrimaryKey2 id, AttachmentSearch search, PTSession session, Boolean checkSecurity, uint pageSize)
        {
            return Initialize(id, search, session, checkSecurity, pageSize, false, false, Vision.Content.Indexing.Searches.SortFieldEnum.None);
        }

        /// <summary>
        /// Looks up the store row by identifier, then picks the search class from the store's
        /// source and uses the row's Key column as the Guid. A missing store and a non-Exchange
        /// store both throw NotSupportedException.
        /// </summary>
        public static PTAttachmentSearch Initialize(ItemPrimaryKey2 id, AttachmentSearch search, PTSession session, Boolean checkSecurity, uint pageSize, Boolean sorted, Boolean acsending, Vision.Content.Indexing.Searches.SortFieldEnum sortField)
        {
            PTAttachmentSearch ret = null;

            Guid IDKey;
            DataRow store = PTStore.StoreRow(id);
            if (store != null)
            {
                IDKey = (Guid)store["Key"];
                PTStore pts = PTStore.Initialize(session, store);
                switch (pts.Source)
                {
                    case StoreSource.Exchange:
                        {
                            ret = new PTExchangeAttachmentSearch(IDKey, search, session, checkSecurity, pageSize, sorted, acsending, sortField);
                            break;
                        }
                    default:
                        {
                            throw new NotSupportedException("Store type not supported");
                        }
                }
            }
            else
            {
                throw new NotSupportedException("Store not found");
            }
            return ret;
        }

        /// <summary>
        /// These page methods return rows straight from the pager, without the read and path checks
        /// that GetChunk applies. They also move the same pager that GetChunk uses.
        /// </summary>
        public override PTRow[] CurrentPage()
        {
            EntryID[] idList = ResultPager.CurrentPage();
            return GetAttachmentList(idList);
        }

        public override PTRow[] NextPage()
        {
            EntryID[] idList = ResultPager.NextPage();
            return GetAttachmentList(idList);
        }

        public override PTRow[] PreviuosPage()
        {
            EntryID[] idList = ResultPager.PreviuosPage();
            return GetAttachmentList(idList);
        }

        /// <summary>
        /// A null list gives an empty array. The cast succeeds because this pager only ever
        /// produces AttachmentEntryID arrays, including its empty page.
        /// </summary>
        private PTAttachment[] GetAttachmentList(Vision.Common.EntryID[] idList)
        {
            List<PTAttachment> Retlist = new List<PTAttachment>();
            if (idList != null)
            {
                PTAttachmentEnumerator enumerator = new PTAttachmentEnumerator((AttachmentEntryID[])idList, ValueCache, StoreSource);
                foreach (PTAttachment item in enumerator)
                {
                    Retlist.Add(item);
                }
            }

            return Retlist.ToArray();
        }
    }

    /// <summary>
    /// Exchange attachment search whose per-row read checks go through a security descriptor cache
    /// built for the caller's Windows identity.
    /// </summary>
    public class PTExchangeAttachmentSearch : PTAttachmentSearch
    {
        private PTSDSecurityCheckCache _SecurityCheckCache;
        public override StoreSource StoreSource
        {
            get { return StoreSource.Exchange; }
        }
        internal PTExchangeAttachmentSearch(Guid storeKey, AttachmentSearch search, PTSession session, Boolean checkSecurity, uint pageSize):
            this(storeKey, search, session, checkSecurity, pageSize, false, false, Vision.Content.Indexing.Searches.SortFieldEnum.None)
        {
        }

        internal PTExchangeAttachmentSearch(Guid storeKey, AttachmentSearch search, PTSession session, Boolean checkSecurity, uint pageSize, Boolean sorted, Boolean acsending, Vision.Content.Indexing.Searches.SortFieldEnum sortField)
            : base(storeKey, search, session, checkSecurity, pageSize, sorted, acsending, sortField)
        {
            // The cast requires a Windows identity when checkSecurity is true.
            if ((checkSecurity == true) || (Session.Identity is PTWindowsIdentifier))
            {
                _SecurityCheckCache = new PTSDSecurityCheckCache((PTWindowsIdentifier)(Session.Identity));
            }
        }

        /// <summary>
        /// Called only from GetChunk, and only when security is checked and the caller is not the
        /// store owner, which is exactly when the constructor created the cache.
        /// </summary>
        internal override bool CanRead(PTRow row)
        {
            return _SecurityCheckCache.CanRead(row);
        }

    }

}
