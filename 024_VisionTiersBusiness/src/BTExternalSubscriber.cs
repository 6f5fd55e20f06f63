namespace Vision.Tiers.Business.Subscriptions
{
	using System;
	using System.Data;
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
	}
}
