using System;

namespace ValvoLio.Exchange.Archive
{
	/// <summary>
	/// The items of one mailbox folder that a user asks to have archived: the mailbox by its
	/// legacyExchangeDN, the folder and the items by their source keys.
	/// </summary>
	[Serializable]
	public class ExchangeMailBoxAdHocImport
	{
		public string MailBox;
		public byte[] FolderSourceKey;
		public ExchangeItemAdHocImport[] Items;
	}

	[Serializable]
	public class ExchangeItemAdHocImport
	{
		public byte[] SourceKey;
	}
}
