using Vision.MAPI.Wrap.Common;

namespace Vision.MAPI.CSharp.Client.Items
{
	/// <summary>
	/// A message attachment, either opened or a row of an attachment table.
	/// </summary>
	public class CSCAttachment : CSCProperties
	{
		internal CSCAttachment(SSRow row, CSCProperties parent, CSCMsgStore store, CSCSession session):
			base(row, parent, store, session)
		{
		}

		internal CSCAttachment(IIAttach attach, CSCProperties parent, CSCMsgStore store, CSCSession session):
			base(attach, parent, store, session)
		{
		}
	}
}
