/*
 * Holds message and attachment counts for one store, indexed and total. All of them are loaded
 * once, in the constructor, by a single business-tier call. The non-indexed figures are derived on
 * each read, never stored.
 */
using System;

using Vision.Tiers.Business;


namespace Vision.Tiers.Presentation.Stores
{
    public class PTStoreStatistics
    {
        #region | Fields |
        private long _MessageCount;
        private long _MessageIndexedCount;
        private long _AttachmentCount;
        private long _AttachmentIndexedCount;
        private DateTime _LastMessageImport;
        private DateTime _LastMessageIndexed;
        #endregion

        #region | Properties |
        public long MessageCount
        {
            get { return _MessageCount; }
        }

        public long MessageIndexedCount
        {
            get { return _MessageIndexedCount; }
        }

        public long MessageNonIndexedCount
        {
            // Total minus indexed; for example, 100 messages with 60 indexed reports 40. The
            // result is negative if the indexed count ever exceeds the total.
            get { return MessageCount - MessageIndexedCount; }
        }

        public long AttachmentCount
        {
            get { return _AttachmentCount; }
        }

        public long AttachmentIndexedCount
        {
            get { return _AttachmentIndexedCount; }
        }

        public long AttachmentNonIndexedCount
        {
            get { return AttachmentCount - AttachmentIndexedCount; }
        }
        #endregion

        #region | Constructors |
        internal PTStoreStatistics(PTStore store)
        {
            // One GetStatics call fills all six fields through out parameters, and the BTStore is
            // disposed right after, so later reads never hit the business tier again.
            using (BTStore s = new BTStore(true))
            {
                s.GetStatics(store.StoreID, out _MessageCount, out _MessageIndexedCount, out _AttachmentCount, out _AttachmentIndexedCount,
                    out _LastMessageImport, out _LastMessageIndexed);
            }
        }
        #endregion
    }
}
