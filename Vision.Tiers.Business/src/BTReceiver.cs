/*
 * Records a message receiver by passing the address, message ID and type to the data tier.
 */
namespace Vision.Tiers.Business
{
	using Vision.Common.Storage;
	using Vision.Common;
	using Vision.Tiers.Data;

	public class BTReceiver : BTTransactable
	{
		public BTReceiver()
		{}
		public BTReceiver(BTTransactable parent) : base(parent)
		{}

		#region Members
		public void Add(ItemPrimaryKey2 addressID, MessageEntryID messageID, RecieverType type)
		{
			// Built on each call from the inherited transaction and connection string.
			DTReceiver receiver = new DTReceiver(DataLayerTransaction, ConnectionString);
			receiver.Add(addressID, messageID, type);
		}
		#endregion
	}
}
