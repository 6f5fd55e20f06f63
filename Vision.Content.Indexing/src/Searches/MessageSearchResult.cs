/*
 * Search result for mail items; SearchResult.Initialize creates it for Mail and MailExchange keys,
 * and it adds nothing to the base.
 */
using System.Collections;
using Vision.Common;
using Vision.Common.Identifiers;
using Vision.Common.Storage;
using Vision.Content.Indexing.Keys;

namespace Vision.Content.Indexing.Searches
{
	public class MessageSearchResult : SearchResult
	{
		// Method
		internal MessageSearchResult(byte[] key, IDictionary extraFields) : base(key, extraFields)
		{
		}
	}
}
