using Vision.Common.Enums;
using Vision.MAPI.Wrap.Common;
using Vision.MAPI.CSharp.Client.Collections;

namespace Vision.MAPI.CSharp.Client.Items
{
	/// <summary>
	/// A MAPI message, either opened or a row of a contents table.
	/// </summary>
	public class CSCMessage : CSCProperties
	{
		internal CSCMessage(SSRow row, CSCProperties parent, CSCMsgStore store, CSCSession session):
			base(row, parent, store, session)
		{
		}

		internal CSCMessage(IIMessage message, CSCProperties parent, CSCMsgStore store, CSCSession session):
			base(message, parent, store, session)
		{
		}

		/// <summary>
		/// The recipient table of the opened message.
		/// </summary>
		public CSCRecipientCollection Recipients(uint flags)
		{
			IIMAPITable table = null;
			SCODE scode = ((IIMessage)this.COMObject).GetRecipientTable(flags, out table);
			if(scode!=SCODE.S_OK)
			{
				ThrowException("Getting recipient table", scode);
			}
			return new CSCRecipientCollection(table, this, this.Store, this.CSCSession);
		}

		/// <summary>
		/// The attachment table of the opened message; CSCAttachmentCollection.Open opens an attachment.
		/// </summary>
		public CSCAttachmentCollection Attachments(uint flags)
		{
			IIMAPITable table = null;
			SCODE scode = ((IIMessage)this.COMObject).GetAttachmentTable(flags, out table);
			if(scode!=SCODE.S_OK)
			{
				ThrowException("Getting attachment table", scode);
			}
			return new CSCAttachmentCollection(table, this, this.Store, this.CSCSession);
		}
	}
}
