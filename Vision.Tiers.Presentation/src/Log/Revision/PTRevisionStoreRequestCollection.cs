/*
 * Keeps pending revision requests in a DataTable shaped as a two-level tree: one Store row per
 * store, and under it one row per request type whose ParentIndex points at that store row. The
 * requests themselves live in in-memory lists keyed by the type row's Index. They come in through
 * the Add overloads, either one at a time or from store and message ID lists whose messages are
 * fetched in batches of up to 50, and Load rebuilds them from the persisted
 * BTRevisionRequestCollection. Each added request is wired to Req_Deleted, which takes it out of
 * its list and, once the list is empty, deletes the type row and also the store row if no other
 * type rows remain. Commit writes requests through BTRevisionRequest.Add, raises RequestComitted
 * after each one so listeners can stop the run, and can remove the requests as it goes.
 */
#region Using

using System;
using System.Data;
using System.Collections.Generic;
using System.ComponentModel;
using Vision.Common;
using Vision.Common.Text;
using Vision.Common.Storage;
using Vision.Common.MAPI;
using Vision.Tiers.Business;
using Vision.Tiers.Presentation;
using Vision.Tiers.Business.Stores;
using Vision.Tiers.Business.Messages.Query;
using Vision.Tiers.Business.Logs.Revision;
using Vision.Tiers.Presentation.Stores;
using Vision.Tiers.Presentation.Messages;
using Vision.Tiers.Presentation.Interface.Message;
using Vision.Tiers.Presentation.Interface.Item.Folder;
using Vision.Tiers.Presentation.Interface.Item.Store;

#endregion

namespace Vision.Tiers.Presentation.Log.Revision
{
    public class PTRevisionStoreRequestCollection : DataTable
    {
        #region Delegates

        /// <summary>
        /// Handlers receive one shared CancelEventArgs per Commit call; setting Cancel stops that
        /// call after the current request.
        /// </summary>
        public delegate void RequestComitted_EventHandler(CancelEventArgs e);
        /// <summary>
        /// Receives the count passed to Req_Deleted: the total at the start of a full commit, the
        /// list size for a list commit, or 1 for a single request.
        /// </summary>
        public delegate void RequestDelete_EventHandler(int items);

        public event RequestComitted_EventHandler RequestComitted;
        public event RequestDelete_EventHandler RequestDeleted;

        #endregion

        #region Fields

        /// <summary>
        /// Next row Index to hand out; it starts at 0 and is incremented once for each Store row
        /// and each type row created, so indexes are never reused.
        /// </summary>
        Int32 _Index = 0;
        /// <summary>
        /// Keyed by the entry ID's string form. It is filled only by the list-based Add path and
        /// guards that path against adding the same message twice.
        /// </summary>
        Dictionary<String, MessageEntryID> _MessageController = new Dictionary<String, MessageEntryID>();
        /// <summary>
        /// Maps every row Index to a request: a Store placeholder for store rows, or the first
        /// request that created a type row. The indexers and HasDeleteStoreRequest read from here.
        /// </summary>
        Dictionary<Int32, PTRevisionRequest> _StoreRequests = new Dictionary<Int32, PTRevisionRequest>();
        /// <summary>
        /// Keyed by type row Index; each list holds every request grouped under that row, and each
        /// request's Index is its position when appended.
        /// </summary>
        Dictionary<Int32, List<PTRevisionRequest>> _Requests = new Dictionary<Int32, List<PTRevisionRequest>>();

        #endregion

        #region Properties

        public Int32 Count
        {
            // Sums the sizes of the request lists rather than the table rows, so Store and type
            // rows themselves are not counted.
            get
            {
                Int32 num = 0;
                foreach (List<PTRevisionRequest> req in _Requests.Values)
                {
                    num += req.Count;
                }
                return num;
            }
        }

        /// <summary>
        /// Resolves a grid row to its request through the Index column; this returns null when the
        /// index has no entry in _StoreRequests.
        /// </summary>
        public PTRevisionRequest this[DataRow row]
        {
            get
            {
                return GetStoreRequest((Int32)row["Index"]);
            }
        }

        public PTRevisionRequest this[DataRowView row]
        {
            get
            {
                return GetStoreRequest((Int32)row["Index"]);
            }
        }

        #endregion

        #region Constructor

        public PTRevisionStoreRequestCollection()
            : base()
        {
            // Index is the primary key, so Rows.Find in DeleteMainRequest can locate a row by it.
            Columns.Add(new DataColumn("Index", typeof(Int32)));
            Columns.Add(new DataColumn("ParentIndex", typeof(Int32)));
            Columns.Add(new DataColumn("Type", typeof(Int16)));
            Columns.Add(new DataColumn("StoreID", typeof(Int32)));
            Columns.Add(new DataColumn("Text", typeof(String)));
            Columns.Add(new DataColumn("Chain", typeof(Guid)));
            this.PrimaryKey = new DataColumn[] { this.Columns[0] };
        }

        #endregion

        #region Public Methods

        public void Load()
        {
            List<BTRevisionRequest> requestList = new List<BTRevisionRequest>();
            List<MessageEntryID> messageList = new List<MessageEntryID>();
            Dictionary<EntryID, Int32> controllerList = new Dictionary<EntryID, Int32>();

            foreach (BTRevisionRequest request in new BTRevisionRequestCollection())
            {
                // Only DeleteMessage requests get a message ID and only DeleteStore requests get a
                // store ID; requests of other types are kept in requestList but never added.
                MessageEntryID messageId = request.Type == RevisionStoreRequest.DeleteMessage ? new MessageEntryID(request.MessageID, request.StoreID) : null;
                StoreEntryID storeId = request.Type == RevisionStoreRequest.DeleteStore ? new StoreEntryID(request.StoreID) : null;

                requestList.Add(request);

                if (messageId != null)
                {
                    // Records the request's position so each message returned by the enumerator
                    // can be matched back to its stored request through EntryID2.
                    controllerList.Add(messageId, requestList.Count - 1);
                    messageList.Add(messageId);
                }
                else if (storeId != null)
                {
                    // The public Add runs with check on, so loaded requests bypass the
                    // _MessageController duplicate registry.
                    Add(new PTRevisionRequest(request));
                }
            }

            // Messages are read in batches of up to 50 from the local store, and only messages the
            // enumerator returns produce requests.
            foreach (List<MessageEntryID> enumList in GetChinkList(messageList))
            {
                PTMessageEnumerator enumerator = new PTMessageEnumerator(enumList.ToArray(), new PTValueCache(), StoreSource.Local);

                foreach (PTMessage message in enumerator)
                {
                    Int32 requestPos = controllerList[message.EntryID2];
                    BTRevisionRequest request = requestList[requestPos];

                    if (request.Type == RevisionStoreRequest.DeleteMessage)
                    {
                        Add(new PTRevisionMessageRequest(message, request));
                    }
                    else
                    {
                        Add(new PTRevisionRequest(request));
                    }
                }
            }
        }

        #region Delete Request Methods

        /// <summary>
        /// Runs for every request added to this collection and is also called directly by the
        /// Commit methods when they remove requests.
        /// </summary>
        public void Req_Deleted(PTRevisionRequest sender, Int32 count, CancelEventArgs e)
        {
            if (sender != null)
            {
                // The request's Parent must still be a key in _Requests, which is true while the
                // request sits in its list.
                _Requests[sender.Parent].Remove(sender);

                if (RequestDeleted != null)
                {
                    RequestDeleted(count);
                }

                if (sender.Type == RevisionStoreRequest.DeleteMessage)
                {
                    // Frees the duplicate key so the same message can be queued again later.
                    String fid = sender.EntryID.ToString();
                    _MessageController.Remove(fid);
                }
                else if (sender.Type == RevisionStoreRequest.DeleteStore)
                {

                    // Looks for a DeleteStore entry for the same store among the row-level
                    // requests. Index 0 always belongs to the first Store row, so a match is
                    // always 1 or higher.
                    Int32 index = Int32.MinValue;
                    foreach (Int32 id in _StoreRequests.Keys)
                    {
                        PTRevisionRequest req = _StoreRequests[id];
                        if (req.Type == RevisionStoreRequest.DeleteStore && req.StoreID.Identifier.Equals(sender.StoreID.Identifier))
                        {
                            index = id;
                            break;
                        }
                    }

                    if (index >= 1)
                    {
                        _StoreRequests.Remove(index);
                    }
                }

                // The last request under a type row has gone, so its row is deleted and its list
                // dropped.
                if (_Requests.ContainsKey(sender.Parent) && _Requests[sender.Parent].Count == 0)
                {
                    DeleteMainRequest(sender.Parent);
                    _Requests.Remove(sender.Parent);
                }
            }
        }

        private bool HasMoreSubRequests(Int32 controller)
        {
            // The store row matches this filter too, because its ParentIndex equals its own Index.
            // With store row 0 and type rows 1 and 2 there are 3 matches, which gives true; with
            // only row 1 there are 2, which gives false.
            string searchExpr = String.Format("ParentIndex = '{0}'", controller);
            DataRow[] foundRows = Select(searchExpr);

            // Select skips rows already deleted, so rows removed earlier are not counted.
            return foundRows != null && foundRows.Length > 2;
        }

        public void DeleteMainRequest(Int32 index)
        {
            // The sentinel stays when no row has this index, which leaves only the row's own
            // filter.
            Int32 controller = Int32.MinValue;
            DataRow row = Rows.Find(index);
            if (row != null)
            {
                controller = (Int32)row["ParentIndex"];
            }

            string searchExpr = String.Format("Index = '{0}'", index);

            // For a type row (index differs from ParentIndex) that is the last one under its
            // store, the store row is deleted along with it. A Store row's index equals its
            // controller, so its parent is never added.
            if (index != controller && controller > Int32.MinValue && !HasMoreSubRequests(controller))
            {
                searchExpr = String.Format("{0} OR Index = '{1}'", searchExpr, controller);
            }

            foreach (DataRow rowObj in Select(searchExpr))
            {
                rowObj.Delete();
            }
        }

        public bool HasDeleteStoreRequest(PTRevisionRequest req)
        {
            foreach (PTRevisionRequest x in _StoreRequests.Values)
            {
                if (x.StoreID.Identifier.Equals(req.StoreID.Identifier) && x.Type == RevisionStoreRequest.DeleteStore)
                {
                    return true;
                }
            }

            return false;
        }

        #endregion

        #region Get Methods

        /// <summary>
        /// Returns the Store placeholder or the request that created the type row, or null for an
        /// unknown index.
        /// </summary>
        public PTRevisionRequest GetStoreRequest(Int32 index)
        {
            if (!_StoreRequests.ContainsKey(index))
            {
                return null;
            }

            return _StoreRequests[index];
        }

        public List<PTRevisionRequest> GetRequests(Int32 index)
        {
            if (!_Requests.ContainsKey(index))
            {
                return null;
            }

            return _Requests[index];
        }

        #endregion

        #region Add Methods

        public void Add(List<StoreEntryID> list)
        {
            foreach (StoreEntryID entryid in list)
            {
                // Passes check off, though the message registry step only applies to DeleteMessage
                // requests.
                Add(new PTRevisionRequest(entryid.StoreID), false);
            }
        }

        public void Add(List<MessageEntryID> list)
        {
            // Already registered messages are filtered out while the batches are built, and Add
            // then checks _MessageController again as each request arrives.
            List<List<MessageEntryID>> listOfChinks = GetChinkList(list);

            foreach (List<MessageEntryID> chink in listOfChinks)
            {
                PTMessageEnumerator enumerator = new PTMessageEnumerator(chink.ToArray(), new PTValueCache(), StoreSource.Local);
                foreach (PTMessage msg in enumerator)
                {
                    Add(new PTRevisionMessageRequest(msg), false);
                }
            }
        }

        /// <summary>
        /// Gets the Chinklist of the messages (50 per package)
        /// </summary>
        /// <param name="list">The list</param>
        /// <returns>The list with package lists</returns>
        private List<List<MessageEntryID>> GetChinkList(List<MessageEntryID> list)
        {
            // The first batch is always present, so an empty or fully filtered input yields one
            // empty list. For example, 120 new IDs yield batches of 50, 50 and 20.
            List<List<MessageEntryID>> chinkList = new List<List<MessageEntryID>>();
            List<MessageEntryID> current = new List<MessageEntryID>();
            chinkList.Add(current);

            foreach (MessageEntryID entryid in list)
            {
                // The size check runs before the next ID is considered, so a new batch opens only
                // when a further ID arrives and no empty batch trails a full one.
                if (current.Count >= 50)
                {
                    current = new List<MessageEntryID>();
                    chinkList.Add(current);
                }

                String fid = entryid.ToString();
                if (!_MessageController.ContainsKey(fid))
                {
                    current.Add(entryid);
                }
            }
            return chinkList;
        }

        /// <summary>
        /// Adds a new request
        /// </summary>
        /// <param name="req">The new Request</param>
        public void Add(PTRevisionRequest req)
        {
            // Check on skips the duplicate registry, so a single request is always added.
            Add(req, true);
        }

        /// <summary>
        /// Adds a new request
        /// </summary>
        /// <param name="req">The new Request</param>
        private void Add(PTRevisionRequest req, Boolean check)
        {
            bool add = true;
            // Only unchecked DeleteMessage requests are registered, and a message already
            // registered is dropped silently.
            if (!check && req.Type == RevisionStoreRequest.DeleteMessage)
            {
                MessageEntryID entryid = new MessageEntryID(req.MessageID, req.StoreID);
                String fid = entryid.ToString();
                if (!_MessageController.ContainsKey(fid))
                {
                    _MessageController.Add(fid, entryid);
                }
                else
                {
                    add = false;
                }
            }

            if (add)                
            {
                Int32 index = 0;
                Guid chain = Guid.Empty;

                // The Store row for the request's store is created on first use, and its
                // ParentIndex points to itself, which marks it as a top-level row.
                DataRow[] c_rows = Select(String.Format("StoreID = '{0}' AND Type = '{1}'", req.StoreID.Identifier, (Int16)RevisionStoreRequest.Store));
                DataRow c_row = c_rows.Length > 0 ? c_rows[0] : null;

                if (c_row == null)
                {
                    index = _Index++;
                    c_row = NewRow();
                    c_row["Type"] = RevisionStoreRequest.Store;
                    c_row["Index"] = index;
                    c_row["ParentIndex"] = c_row["Index"];
                    c_row["StoreID"] = req.StoreID.Identifier;

                    _StoreRequests.Add(index, new PTRevisionRequest(RevisionStoreRequest.Store, req.StoreID));
                    Rows.Add(c_row);
                }

                // There is one type row per store and request type. On an empty table, a first
                // DeleteMessage for a store creates Store row 0 and type row 1 under it, and a
                // second request of that kind reuses row 1.
                DataRow[] s_rows = Select(String.Format("StoreID = '{0}' AND Type = '{1}'", req.StoreID.Identifier, (Int16)req.Type));
                DataRow s_row = s_rows.Length > 0 ? s_rows[0] : null;

                if (s_row == null)
                {
                    index = _Index++;
                    s_row = NewRow();
                    s_row["Type"] = req.Type;
                    s_row["Index"] = index;
                    s_row["ParentIndex"] = c_row["Index"];
                    s_row["StoreID"] = req.StoreID.Identifier;
                    // A new chain Guid is made when the request has none; every later request of
                    // this type for the store takes the row's chain through SetChain.
                    s_row["Chain"] = (req.Chain.Equals(Guid.Empty)) ? Guid.NewGuid() : req.Chain;

                    _StoreRequests.Add(index, req);
                    _Requests.Add(index, new List<PTRevisionRequest>());

                    Rows.Add(s_row);
                }
                else
                {
                    index = (int)s_row["Index"];
                }

                chain = (Guid)s_row["Chain"];
                req.Deleted += new PTRevisionRequest.DeletedEventHandler(Req_Deleted);
                // Index is the request's position in its list, and Parent is the type row index
                // that Req_Deleted uses to find that list.
                req.Index = _Requests[index].Count;
                req.Parent = index;
                req.SetChain(chain);

                _Requests[index].Add(req);
            }
        }

        #endregion

        #region Comit Methods

        public void Commit(String description, Boolean remove)
        {
            CancelEventArgs ce = new CancelEventArgs();
            CancelEventArgs ce2 = new CancelEventArgs(false);
            // Both the outer list and each inner list are copied, because Req_Deleted removes
            // requests and lists while the loops run.
            List<List<PTRevisionRequest>> l = new List<List<PTRevisionRequest>>(_Requests.Values);

            // The total is taken once, so every RequestDeleted in this run reports the count from
            // the start of the commit.
            Int32 count = Count;
            foreach (List<PTRevisionRequest> list in l)
            {
                foreach (PTRevisionRequest req in list.ToArray())
                {
                    BTRevisionRequest brRequest = BTRevisionRequest.Add(req.Chain, req.StoreID, req.MessageID, req.AttachmentID, description);
                    req.Init(brRequest);

                    if (RequestComitted != null)
                    {
                        RequestComitted(ce);
                    }
                    if (remove)
                    {
                        Req_Deleted(req, count, ce2);
                    }
                    // Cancel is checked only after the current request has been written and
                    // removed, so that request is always finished.
                    if (ce.Cancel)
                    {
                        return;
                    }
                }
            }
        }

        public void Commit(String description, List<PTRevisionRequest> list, Boolean remove)
        {
            CancelEventArgs ce = new CancelEventArgs();
            CancelEventArgs ce2 = new CancelEventArgs(false);
            
            // The list is copied because Req_Deleted removes each request from its collection
            // list, which may be the same list that was passed in.
            List<PTRevisionRequest> l = new List<PTRevisionRequest>(list);
            foreach (PTRevisionRequest req in l)
            {
                BTRevisionRequest brRequest = BTRevisionRequest.Add(req.Chain, req.StoreID, req.MessageID, req.AttachmentID, description);

                req.Init(brRequest);

                if (RequestComitted != null)
                {
                    RequestComitted(ce);
                }
                if (remove)
                {
                    Req_Deleted(req, l.Count, ce2);
                }
                if (ce.Cancel)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Commits one request and reports a count of 1 when it is removed; there are no further
        /// requests for a cancel to stop.
        /// </summary>
        private void Commit(String description, PTRevisionRequest req, Boolean remove)
        {
            CancelEventArgs ce = new CancelEventArgs();
            CancelEventArgs ce2 = new CancelEventArgs(false);

            BTRevisionRequest brRequest = BTRevisionRequest.Add(req.Chain, req.StoreID, req.MessageID, req.AttachmentID, description);

            req.Init(brRequest);

            if (RequestComitted != null)
            {
                RequestComitted(ce);
            }
            if (remove)
            {
                Req_Deleted(req, 1, ce2);
            }
        }

        #endregion

        #endregion
    }
}
