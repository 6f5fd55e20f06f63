using System.Data;

namespace Vision.Common.Data
{
	/// <summary>
	/// A page of attachments with the messages they belong to. Messages are keyed by
	/// (Identifier, StoreKey), so an attachment row finds its message with Rows.Find(MessageID,
	/// StoreKey); the relations give the grids their detail levels.
	/// </summary>
	public class AttachmentListDataSet : DataSet
	{
		public AttachmentListDataSet()
		{
			ListTables.Init(this, "AttachmentListDataSet");
			DataTable attachments = ListTables.Attachments(this);
			DataTable messages = ListTables.Messages(this);
			DataTable mapiMessages = ListTables.MAPIMessages(this);
			DataTable exchangeMessages = ListTables.ExchangeMessages(this);
			messages.PrimaryKey = new DataColumn[] { messages.Columns["Identifier"], messages.Columns["StoreKey"] };

			Relations.Add(new DataRelation("AttachmentsMessages",
				new DataColumn[] { attachments.Columns["MessageID"], attachments.Columns["StoreKey"] },
				messages.PrimaryKey, false));
			Relations.Add(new DataRelation("MessagesExchangeMessages", messages.PrimaryKey,
				new DataColumn[] { exchangeMessages.Columns["Identifier"], exchangeMessages.Columns["StoreKey"] }, false));
			Relations.Add(new DataRelation("MessagesMAPIMessages", messages.PrimaryKey,
				new DataColumn[] { mapiMessages.Columns["Identifier"], mapiMessages.Columns["StoreKey"] }, false));
		}

		public DataTable Attachments { get { return Tables["attachment"]; } }
		public DataTable Messages { get { return Tables["message"]; } }
		public DataTable MAPIMessages { get { return Tables["mapimessage"]; } }
		public DataTable ExchangeMessages { get { return Tables["exchangemessage"]; } }
	}
}
