/*
 * Search result for stored documents. MessageID decodes the item key as an attachment key and
 * returns the message key it holds, or null when the item key is null.
 */
using System.Collections;
using Vision.Common;
using Vision.Content.Indexing.Keys;

namespace Vision.Content.Indexing.Searches
{
	public class FileIndexSearchResult : SearchResult
	{
		// Method
		internal FileIndexSearchResult(byte[] key, IDictionary extraFields) : base(key, extraFields)
		{
		}


		// Properties
		public ItemPrimaryKey2 MessageID
		{
			get
			{
				if (this.ItemKey != null)
				{
					// SearchResult.ItemKey builds an AttachmentKey for Storedocument keys, and
					// Initialize creates this type only for that source, so the cast matches.
					return ((AttachmentKey) this.ItemKey).MessageID;
				}
				return null;
			}
		}
	}
}
