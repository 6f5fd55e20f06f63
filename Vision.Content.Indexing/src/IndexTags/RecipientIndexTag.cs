/*
 * Indexes a message recipient under "to", "cc" or "bcc" by recipient type.
 */
using Vision.Common;
using Vision.Content.Indexing.Keys;
using Lucene.Net.Documents;

namespace Vision.Content.Indexing.IndexTags
{
	public class RecipientIndexTag : AddressIndexTag
	{
		public RecipientIndexTag(IRecipient address) : base(address)
		{
		}
	}
}
