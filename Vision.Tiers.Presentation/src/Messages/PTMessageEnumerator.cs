/*
 * Enumerates messages as presentation objects over a table of message rows. Each constructor
 * stores the value cache and store source, then loads rows through a FillBuffer overload.
 * Short-term identifiers are first resolved to entry IDs. Entry IDs are fetched from the business
 * tier and optionally sorted. The resulting table becomes the row cursor in _Cache, and for
 * Exchange stores its IDs also seed the Exchange data and MAPI collections shared by every message
 * produced. MoveNext advances that cursor, and Current wraps the current row in a new message
 * object.
 */
using System;
using System.Data;
using System.Collections;
using System.Windows.Forms;

using Vision.Common;
using Vision.Tiers.Business;
using Vision.Common.Storage;
using Vision.Common.Identifiers;

namespace Vision.Tiers.Presentation.Messages
{	
	public class PTMessageEnumerator : IEnumerable, IEnumerator
	{
        #region Private Fields
        private SortOrder _SortOrder;
        
        private PTTableEnumurator _Cache;

        internal PTTableEnumurator Cache
        {
            get { return _Cache; }
            set { _Cache = value; }
        }

        private string _SortColumn = "";

        private PTExchangeMessageDataCollection _ExchangeMessageData;

        private PTMAPIComponentsCollection _MAPIData;

        private DataRow _Current;

        PTValueCache _ValueCache;

		StoreSource _StoreSource = StoreSource.Unknown;
        #endregion

        #region Constructors
        /// <summary>
        /// This constructor loads nothing and leaves _Cache null; MoveNext needs it set, so a
        /// subclass must call FillBuffer itself.
        /// </summary>
        protected internal PTMessageEnumerator(PTValueCache valueCache, StoreSource storeSource)
        {
            _ValueCache = valueCache;
            _StoreSource = storeSource;
        }

        public PTMessageEnumerator(MessageEntryID[] prims, PTValueCache valueCache, StoreSource storeSource,
            string sortcolumn, SortOrder order)
        {
            _ValueCache = valueCache;
            _StoreSource = storeSource;
            _SortColumn = sortcolumn;
            _SortOrder = order;
            FillBuffer(prims);
        }

        public PTMessageEnumerator(MessageEntryID[] prims, PTValueCache valueCache, StoreSource storeSource)
            : this(prims, valueCache, storeSource, "", SortOrder.None) { }

        public PTMessageEnumerator(MessageShortTermIdentifier[] identifiers, PTValueCache valueCache, StoreSource storeSource,
            string sortcolumn, SortOrder order)
        {
            _ValueCache = valueCache;
            _StoreSource = storeSource;
            _SortColumn = sortcolumn;
            _SortOrder = order;
            FillBuffer(identifiers);
        }

        public PTMessageEnumerator(MessageShortTermIdentifier[] identifiers, PTValueCache valueCache, StoreSource storeSource)
            : this(identifiers, valueCache, storeSource, "", SortOrder.None) { }
        #endregion

        #region Methods
        internal void FillBuffer(DataTable table)
        {
            _Cache = new PTTableEnumurator(table);

            System.Collections.ArrayList al = new ArrayList();
            // Rows need Identifier and StoreID columns, which become the entry IDs handed to both
            // Exchange collections.
            if (table.Rows.Count > 0)
            {
                foreach (DataRow dr in table.Rows)
                {
                    al.Add(new MessageEntryID(
                        Convert.ToInt64(dr["Identifier"]),
                        Convert.ToInt32(dr["StoreID"])));
                }

                _ExchangeMessageData = null;
                _MAPIData = null;

                // Other store sources leave both collections null, matching Current, which builds
                // only Exchange messages.
                if (_StoreSource == StoreSource.Exchange)
                {
                    _ExchangeMessageData = new PTExchangeMessageDataCollection((MessageEntryID[])al.ToArray(typeof(MessageEntryID)));
                    _MAPIData = new PTMAPIComponentsCollection((MessageEntryID[])al.ToArray(typeof(MessageEntryID)));
                }
            }
        }

        internal virtual void FillBuffer(MessageEntryID[] prims)
        {
            if (prims == null)
            {
                // A null array is treated as empty and yields an empty table, so the cursor exists
                // but has no rows.
                prims = new MessageEntryID[0];
            }

            if (prims.Length > 0)
            {
                BTMessage bt = new BTMessage(true);
                DataTable dt = bt.GetMessages(prims, _StoreSource);
                DataTable ndt = SortedTable(dt);

                FillBuffer(ndt);
            }
            else
            {
                FillBuffer(new DataTable());
            }
        }

        private DataTable SortedTable(DataTable table)
        {
            DataTable ndt = table;

            // Sorting applies only for ASC or DESC and only when the column exists in the fetched
            // table; otherwise the table is returned as fetched.
            if (_SortOrder == SortOrder.ASC || _SortOrder == SortOrder.DESC)
            {
                if (table.Columns.Contains(_SortColumn))
                {
                    // The sort expression joins the column with the enum name, so a column named
                    // Size with ASC gives "Size ASC".
                    DataRow[] rows = table.Select("", string.Format("{0} {1}", _SortColumn, _SortOrder));

                    // Clone copies only the schema. Rows are re-added in sorted order and the
                    // unsorted source is disposed, so callers must use the returned table.
                    ndt = table.Clone();

                    foreach (DataRow dr in rows)
                    {
                        ndt.Rows.Add(dr.ItemArray);
                    }

                    table.Dispose();
                }
            }

            return ndt;
        }

        internal virtual void FillBuffer(MessageShortTermIdentifier[] prims)
        {
            if (prims == null)
            {
                prims = new MessageShortTermIdentifier[0];
            }

            System.Collections.ArrayList al = new ArrayList();
            if (prims.Length > 0)
            {
                BTMessage bt = new BTMessage(true);
                DataTable dt = bt.GetMessages(prims, _StoreSource);
                DataTable ndt = SortedTable(dt);

                foreach (DataRow dr in ndt.Rows)
                {
                    al.Add(new MessageEntryID(
                        Convert.ToInt64(dr["Identifier"]),
                        Convert.ToInt32(dr["StoreID"])));
                }
            }

            // These entry IDs, in sorted order, go through the MessageEntryID overload, which
            // fetches and sorts them again into the final table; empty input passes an empty
            // array.
            FillBuffer((MessageEntryID[])al.ToArray(typeof(MessageEntryID)));
        }
        #endregion

        #region IEnumerable, IEnumerator Members
        public IEnumerator GetEnumerator()
        {
            // The instance is its own enumerator, so every foreach over it shares one cursor; a
            // later pass continues from the last position unless Reset is called first.
            return this;
        }

        public void Reset()
        {
            // Reset moves the row cursor back to the first row so enumeration restarts.
            _Current = null;
            if (_Cache != null)
            {
                _Cache.Reset();
            }
        }

        public virtual object Current
        {
            get
            {
                PTMessage pre = null;

                // Before the first MoveNext, or after it returns false, this returns null; every
                // read builds a new message object.
                if (_Current != null)
                {
                    switch (_StoreSource)
                    {
                        case StoreSource.Exchange:
                            pre = new PTExchangeMessage(_Current, _ExchangeMessageData, _MAPIData, _ValueCache);
                            break;
                    }
                }

                return pre;
            }
        }

        public bool MoveNext()
        {
            // This is cleared first so that Current returns null once the cursor is exhausted.
            _Current = null;
            bool next = _Cache.MoveNext();
            
            if (next)
            {
                _Current = (DataRow)_Cache.Current;
            }

            return next;
        }
        #endregion
    }
}
