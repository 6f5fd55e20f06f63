using Vision.MAPI.Wrap.Common;

namespace Vision.MAPI.CSharp.Client.Items
{
	/// <summary>
	/// An item holding other entries, which it can open by entry id; folders are containers.
	/// </summary>
	public class CSCContainer : CSCProperties
	{
		internal CSCContainer(SSRow row, CSCProperties parent, CSCMsgStore store, CSCSession session):
			base(row, parent, store, session)
		{
		}

		internal CSCContainer(IIMAPIContainer container, CSCProperties parent, CSCMsgStore store, CSCSession session):
			base(container, parent, store, session)
		{
		}
	}
}
