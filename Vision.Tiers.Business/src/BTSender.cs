/*
 * Records a message sender by passing the address, message ID and sender type to the data tier.
 */
namespace Vision.Tiers.Business
{
	using Vision.Common.Storage;
	using Vision.Common;
	using Vision.Tiers.Data;

	public class BTSender : BTTransactable
	{
		public BTSender() 
		{
		}
		public BTSender(BTTransactable parent) : base(parent)
		{}

		#region Members
		public void Add(ItemPrimaryKey2 addressID, MessageEntryID messageID, SenderType type)
		{
			// Uses the inherited transaction and connection string.
			DTSender sender = new DTSender(DataLayerTransaction, ConnectionString);
			sender.Add(addressID,messageID,type);
		}
		#endregion
	}
}
