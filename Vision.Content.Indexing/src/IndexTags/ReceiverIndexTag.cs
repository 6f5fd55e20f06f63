/*
 * Marks an address as an SMTP transport receiver, so its fields go under "receiver".
 */
using Vision.Common;
using Vision.Content.Indexing.Searches;
using Vision.Content.Indexing.Keys;
using Lucene.Net.Documents;

namespace Vision.Content.Indexing.IndexTags
{
	public class ReceiverIndexTag : AddressIndexTag
	{
		public ReceiverIndexTag(IAddress address) : base(address, AddressSource.TcpSMTP)
		{
		}
	}
}
