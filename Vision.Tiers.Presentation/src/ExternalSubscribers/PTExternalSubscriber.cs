/*
 * Runs one business-tier query at construction for a subscriber, property tag, counter and value.
 * It stores the returned rows as message entry identifiers and keeps the counter from the rows.
 * Nothing is fetched later, so both properties reflect the moment the object was built.
 */
namespace Vision.Tiers.Presentation.ExternalSubscribers
{
	using System;
	using Vision.Tiers.Business.Subscriptions;
	using Vision.Common;

	public class PTExternalSubscriber
	{
		private MessageEntryID[] _IDs;
		public MessageEntryID[] Identifiers
		{
			get { return _IDs; }
		}

		private Guid _SubscriberUID;
		private int _PropertyTag;
		private int _Counter;
		public int Counter
		{
			get { return _Counter; }
		}

		private byte[] _Val;

		public PTExternalSubscriber(Guid subscriberUID, int propertyTag, int counter, byte[] val)
		{
			_PropertyTag = propertyTag;
			_SubscriberUID = subscriberUID;
			_Counter = counter;
			_Val = val;

			_IDs = new MessageEntryID[] {};

			using (BTExternalSubscriber bt = new BTExternalSubscriber())
			{
				System.Data.DataTable data = bt.GetSubscribtions(_SubscriberUID, _PropertyTag, _Counter, _Val);

				_IDs = new MessageEntryID[data.Rows.Count];
				for (int nIndex =0; nIndex < data.Rows.Count; nIndex++)
				{
					// Each row must hold a boxed long MessageID and a boxed int StoreID; any other
					// type makes the cast throw.
					_IDs[nIndex] = new MessageEntryID((long) data.Rows[nIndex]["MessageID"],(int) data.Rows[nIndex]["StoreID"]);
					// Overwritten on each row, so Counter ends as the last row's value; with no
					// rows it keeps the value passed in.
					_Counter = (int) data.Rows[nIndex]["Counter"];
				}
			}
		}
	}
}
