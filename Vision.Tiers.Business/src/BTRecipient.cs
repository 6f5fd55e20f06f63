/*
 * Records a numbered message recipient, with its kind, display type and address GUID, through the
 * data tier.
 */
namespace Vision.Tiers.Business
{
	using Vision.Tiers.Data;
	using Vision.Common.Enums;
	using Vision.Common;

	public class BTRecipient : BTTransactable
	{
		public BTRecipient()
		{}
		public BTRecipient(BTTransactable parent) : base(parent)
		{}

		#region Members
		public void Add(int number, MessageEntryID messageID, RECIPIENT recipientType, int displayType
			, System.Guid addressID)
		{
			// Created on each call with the inherited transaction and connection string.
			DTRecipient sender = new DTRecipient(DataLayerTransaction, ConnectionString);
			sender.Add(number, messageID, recipientType, displayType, addressID);
		}
		#endregion
	}
}
