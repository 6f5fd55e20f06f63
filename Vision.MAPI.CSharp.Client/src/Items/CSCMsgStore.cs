using System;
using Vision.Common.Enums;
using Vision.MAPI.Wrap.Common;
using Vision.MAPI.CSharp.Client.Tools;
using Vision.MAPI.CSharp.Client.Values;

namespace Vision.MAPI.CSharp.Client.Items
{
	/// <summary>
	/// A message store (a mailbox or the public store). Items opened from it have it as their store.
	/// </summary>
	public class CSCMsgStore : CSCProperties
	{
		/// <summary>
		/// A row of the session's stores table; the store itself is not opened.
		/// </summary>
		internal CSCMsgStore(SSRow row, CSCSession session):
			base(row, null, null, session)
		{
		}

		internal CSCMsgStore(IIMsgStore store, CSCSession session):
			base(store, null, null, session)
		{
		}

		/// <summary>
		/// The root folder of the store, opened with no entry id.
		/// </summary>
		public CSCRootContainer Root
		{
			get
			{
				ObjectType type;
				IIUnknown unk;
				SCODE scode = ((IIMsgStore)this.COMObject).OpenEntry(null, Guid.Empty, (uint)MAPIDEF.MAPI_BEST_ACCESS, out type, out unk);
				if(scode!=SCODE.S_OK)
				{
					ThrowException("Opening root folder", scode);
				}
				return new CSCRootContainer((IIMAPIFolder)unk, this, this, this.CSCSession);
			}
		}

		public CSCFolder OpenFolder(byte[] entryID)
		{
			CSCUnknown folder;
			SCODE scode = Helpers.OpenEntry(CSCEntryID.New(entryID), Guid.Empty, (uint)MAPIDEF.MAPI_BEST_ACCESS, this, out folder);
			if(scode!=SCODE.S_OK)
			{
				ThrowException("Opening folder", scode);
			}
			return (CSCFolder)folder;
		}

		public CSCMessage OpenMessage(byte[] entryID)
		{
			CSCUnknown message;
			SCODE scode = Helpers.OpenEntry(CSCEntryID.New(entryID), Guid.Empty, (uint)MAPIDEF.MAPI_BEST_ACCESS, this, out message);
			if(scode!=SCODE.S_OK)
			{
				ThrowException("Opening message", scode);
			}
			return (CSCMessage)message;
		}
	}
}
