using System;
using Vision.Common.Enums;
using Vision.MAPI.Wrap.Common;
using Vision.MAPI.CSharp.Client.Tools;
using Vision.MAPI.CSharp.Client.Values;

namespace Vision.MAPI.CSharp.Client.Items
{
	/// <summary>
	/// The top folder of a mailbox's visible tree.
	/// </summary>
	public class CSCMailBox : CSCFolder
	{
		internal CSCMailBox(IIMAPIFolder folder, CSCProperties parent, CSCMsgStore store, CSCSession session):
			base(folder, parent, store, session)
		{
		}

		/// <summary>
		/// The folder the store receives mail in (its receive folder for IPM messages).
		/// </summary>
		public CSCFolder Inbox
		{
			get
			{
				EENTRYID entryID = null;
				string explicitClass = null;
				SCODE scode = ((IIMsgStore)this.Store.COMObject).GetReceiveFolder("IPM", 0, out entryID, out explicitClass);
				if(scode!=SCODE.S_OK)
				{
					ThrowException("Getting receive folder", scode);
				}
				ObjectType type;
				IIUnknown unk;
				scode = Helpers.OpenEntry(CSCEntryID.New(entryID.ID), Guid.Empty, (uint)MAPIDEF.MAPI_BEST_ACCESS, this.Store, out type, out unk);
				if(scode!=SCODE.S_OK)
				{
					ThrowException("Opening inbox", scode);
				}
				return new CSCFolder((IIMAPIFolder)unk, this, this.Store, this.CSCSession);
			}
		}
	}
}
