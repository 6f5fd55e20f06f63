/*
 * Indexes a message sender's address under the "from" field.
 */
using Vision.Common;
using Vision.Content.Indexing.Searches;
using Vision.Content.Indexing.Keys;
using Lucene.Net.Documents;

namespace Vision.Content.Indexing.IndexTags
{
	public class SenderIndexTag : AddressIndexTag
	{
		public SenderIndexTag(IAddress address) : base(address, AddressSource.MAPI_FROM)
		{
		}
	}
}
