/*
 * Collects the address fields of a message, all recipients first and then all senders. Each
 * address is wrapped in RecipientIndexTag or SenderIndexTag. The list is rebuilt on every read of
 * IndexDocFields.
 */
using Vision.Common;

using Lucene.Net.Index;
using Lucene.Net.Documents;

using Vision.Content.Indexing.Keys;

namespace Vision.Content.Indexing.IndexTags
{
	internal class AddressIndextagCollection
	{
		private IMessage _Message;

		internal IndexDocFieldCollection IndexDocFields {
			get {
				IndexDocFieldCollection ret = new IndexDocFieldCollection ();

				foreach (IRecipient recipient in _Message.Recipients) {
					RecipientIndexTag address = new RecipientIndexTag (recipient);
					ret.AddRange (address.IndexDocFields);
				}

				foreach (IAddress sender in _Message.Senders) {
					SenderIndexTag address = new SenderIndexTag (sender);
					ret.AddRange (address.IndexDocFields);
				}
	
				return ret;
			}
		}

		public AddressIndextagCollection (IMessage message)
		{
			_Message = message;
		}
	}
}
