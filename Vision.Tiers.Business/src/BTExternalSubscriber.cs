namespace Vision.Tiers.Business.Subscriptions
{
	using System;
	using System.Data;
	using Vision.Common;
	using Vision.Tiers.Data;

	/// <summary>
	/// Messages that an outside subscriber holds under a property value.
	/// </summary>
	public class BTExternalSubscriber : BTTransactable
	{
		public BTExternalSubscriber()
			: base(true)
		{
		}

		/// <summary>
		/// The subscriber's messages with the value of the property, after the given counter.
		/// </summary>
		public DataTable GetSubscribtions(Guid subscriberUID, int propertyTag, int counter, byte[] value)
		{
			DataTable table = new DataTable();
			new DTExternalSubscriber(DataLayerTransaction, ConnectionString).Get(table, subscriberUID, propertyTag, counter, value);
			return table;
		}

		/// <summary>
		/// Records the message for the subscriber under the property value, with the subscriber's next counter.
		/// </summary>
		public void Add(Guid subscriberUID, int propertyTag, byte[] value, MessageEntryID messageID)
		{
			new DTExternalSubscriber(DataLayerTransaction, ConnectionString).Add(subscriberUID, propertyTag, value, messageID);
		}
	}
}
