/*
 * Enumerates messages that are not yet indexed, fetching them from the business tier in chunks of
 * up to CacheSize rows and turning each current row into a PTMessage.
 */
using System.Data;

using Vision.Tiers.Presentation.Messages;
using Vision.Tiers.Business;

namespace Vision.Tiers.Presentation.Messages
{
    public class PTAllNonIndexedMessages : PTPagingRowEnumerator
    {
        public int CacheSize
        {
            get
            {
                return 500;
            }
        }

        public int Count
        {
            get
            {
                // Counts only the rows in the chunk currently buffered, not all non-indexed
                // messages.
                return Cache.Table.Rows.Count;
            }
        }

        private PTValueCache _ValuesCache = new PTValueCache();

        public PTAllNonIndexedMessages()
            :base(true)
        {
        }

        /// <summary>
        /// Replaces the buffer with the next chunk of at most 500 rows; the BTMessage is disposed
        /// after the fetch.
        /// </summary>
        internal override void FillBuffer()
        {
            _ValuesCache = new PTValueCache();
            using(BTMessage _BTMessage = new BTMessage(true))
            {
                DataTable dt = _BTMessage.GetNonIndexedRowChunk(CacheSize);

                Cache = new PTTableEnumurator(dt);
            }
        }

        public override object Current
        {
            get
            {
                // A new PTMessage is built on every read of Current.
                return PTMessage.Initialize(CurrentRow);
            }
        }
    }
}
