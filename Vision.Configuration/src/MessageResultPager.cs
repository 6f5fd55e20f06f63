/*
 * Turns one page of search hits into message entry IDs by asking the result collection for a slice
 * of identifiers and pairing each message hit with its resolved store key.
 */
using System;
using System.Collections;
using Vision.Common;
using Vision.Common.Identifiers;
using Vision.Common.Storage;
using Vision.Content.Indexing.Searches;

namespace Vision.Configuration
{
    class MessageResultPager : SearchResultsPager
    {
        public MessageResultPager(SearchResultCollection results, StoreSource storeSource)
            : base(results, storeSource)
        {
        }

        public override EntryID[] CurrentPage()
        {
            ArrayList resultObjects = new ArrayList();

            // PageNumber is 1-based: page 3 with PageSize 20 starts at row 40.
            int firstRow = Convert.ToInt32((this.PageNumber - 1) * this.PageSize);
            ShortTermIdentifier[] identifiers = Results.Search(firstRow, Convert.ToInt32(this.PageSize));

            foreach (ShortTermIdentifier id in identifiers)
            {
                ItemPrimaryKey2 storeKey = this.GetStoreID(id.StoreKey);

                // Hits whose store can't be resolved, and hits that aren't messages, are dropped,
                // so a page can hold fewer than PageSize entries.
                if (storeKey != null)
                {
                    if (id is MessageShortTermIdentifier)
                    {
                        MessageShortTermIdentifier asMessage = (MessageShortTermIdentifier)id;
                        resultObjects.Add(new MessageEntryID(asMessage.MessageID, storeKey));
                    }
                }
            }

            return (MessageEntryID[])resultObjects.ToArray(typeof(MessageEntryID));
        }
    }

}
