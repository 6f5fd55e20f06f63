using System;
using System.Data;

namespace Vision.Common.Data
{
	/// <summary>
	/// The 3.2 message page: each message row also names the attachment (by checksum) that it was
	/// listed for.
	/// </summary>
	public class MessageListDataSet3_2 : DataSet
	{
		public MessageListDataSet3_2()
		{
			ListTables.Init(this, "MessageListDataSet3_2");
			ListTables.AddColumns(ListTables.Messages(this), "RelatedAttachmentChecksum", typeof(Guid));
			ListTables.MAPIMessages(this);
			ListTables.ExchangeMessages(this);
		}

		public DataTable Messages { get { return Tables["message"]; } }
	}
}
