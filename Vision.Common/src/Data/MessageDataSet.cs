/*
 * Builds the schema for one full message. The shared message table gets MAPIMessagePart and Flags
 * columns, and ListTables supplies the MAPI, Exchange and attachment tables. Three tables are
 * added here for embedded messages, stored parts and tagged data; each has Identifier and StoreKey
 * columns.
 */
using System;
using System.Data;

namespace Vision.Common.Data
{
	/// <summary>
	/// One full message: its row, MAPI and Exchange rows, attachments, embedded messages, stored
	/// parts and data.
	/// </summary>
	public class MessageDataSet : DataSet
	{
		public MessageDataSet()
		{
			ListTables.Init(this, "MessageDataSet");
			ListTables.AddColumns(ListTables.Messages(this), "MAPIMessagePart", typeof(byte[]), "Flags", typeof(int));
			ListTables.MAPIMessages(this);
			ListTables.ExchangeMessages(this);
			ListTables.Attachments(this);
			ListTables.Add(this, "embeddedmessage",
				"Identifier", typeof(int), "MessageID", typeof(long), "StoreKey", typeof(Guid), "EmbeddedMessageID", typeof(long));
			ListTables.Add(this, "messagepart",
				"Identifier", typeof(long), "StoreKey", typeof(Guid), "compression", typeof(int), "type", typeof(byte), "part", typeof(byte[]));
			ListTables.Add(this, "messagedata",
				"Identifier", typeof(long), "StoreKey", typeof(Guid), "compression", typeof(int), "tag", typeof(string), "data", typeof(byte[]));
		}

		/// <summary>
		/// Only the embedded message table has an accessor here. This name must match the one given
		/// to ListTables.Add above, or the indexer returns null.
		/// </summary>
		public DataTable EmbeddedMessages { get { return Tables["embeddedmessage"]; } }
	}
}
