using System;
using Vision.Common.Enums;
using Vision.MAPI.Wrap.Common;
using Vision.MAPI.CSharp.Client.Tools;
using Vision.MAPI.CSharp.Client.Values;

namespace Vision.MAPI.CSharp.Client.Items
{
	/// <summary>
	/// The root folder of a store.
	/// </summary>
	public class CSCRootContainer : CSCFolder
	{
		internal CSCRootContainer(IIMAPIFolder folder, CSCProperties parent, CSCMsgStore store, CSCSession session):
			base(folder, parent, store, session)
		{
		}

		/// <summary>
		/// The top of the mailbox's folder tree, named by the store's PR_IPM_SUBTREE_ENTRYID.
		/// </summary>
		public CSCMailBox MailBox
		{
			get
			{
				ObjectType type;
				IIUnknown unk;
				SCODE scode = Helpers.OpenEntry((CSCBinaryValue)this.Store[PropTag.PR_IPM_SUBTREE_ENTRYID], Guid.Empty, (uint)MAPIDEF.MAPI_BEST_ACCESS, this.Store, out type, out unk);
				if(scode!=SCODE.S_OK)
				{
					ThrowException("Opening mailbox", scode);
				}
				return new CSCMailBox((IIMAPIFolder)unk, this, this.Store, this.CSCSession);
			}
		}
	}
}
