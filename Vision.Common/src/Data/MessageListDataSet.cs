using System.Data;

namespace Vision.Common.Data
{
	/// <summary>
	/// A page of messages: message rows with their MAPI and Exchange rows.
	/// </summary>
	public class MessageListDataSet : DataSet
	{
		public MessageListDataSet()
		{
			ListTables.Init(this, "MessageListDataSet");
			ListTables.Messages(this);
			ListTables.MAPIMessages(this);
			ListTables.ExchangeMessages(this);
		}

		public DataTable Messages { get { return Tables["message"]; } }
		public DataTable MAPIMessages { get { return Tables["mapimessage"]; } }
		public DataTable ExchangeMessages { get { return Tables["exchangemessage"]; } }
	}
}
