/*
 * Turns one page of search results into attachment entry IDs, taking the page window from the base
 * pager's PageNumber and PageSize. Only hits that are attachment identifiers and whose store key
 * resolves to a store are kept.
 */
using System;
using System.Collections;
using Vision.Common;
using Vision.Common.Identifiers;
using Vision.Common.Search;
using Vision.Common.Storage;
using Vision.Content.Indexing.Searches;

namespace Vision.Configuration
{
	internal class AttachmentResultPager : SearchResultsPager
	{
		public AttachmentResultPager(SearchResultCollection results, StoreSource storeSource)
			: base(results, storeSource)
		{
		}

		#region SearchResultsPager Members

		public override EntryID[] CurrentPage()
		{
			var ids = new ArrayList();
			// PageNumber is one-based, so page 3 with PageSize 20 starts at entry 40.
			int firstEntry = Convert.ToInt32((PageNumber - 1) * PageSize);

			ShortTermIdentifier[] shortTermIDs = Results.Search(firstEntry, Convert.ToInt32(PageSize));

			foreach (ShortTermIdentifier shortTermID in shortTermIDs) 
			{
				ItemPrimaryKey2 store = GetStoreID(shortTermID.StoreKey);
				
				// Other identifier kinds and hits with unresolved stores are dropped, so a page
				// can return fewer than PageSize entries.
				if (store != null && shortTermID is AttachmentShortTermIdentifier)
				{
					AttachmentShortTermIdentifier attachment = (AttachmentShortTermIdentifier)shortTermID;

					ids.Add(new AttachmentEntryID(attachment.AttachmentID, attachment.MessageID, store));
				}
			} // foreach

			return (AttachmentEntryID[])ids.ToArray(typeof(AttachmentEntryID));
		}

		#endregion
	}
}
