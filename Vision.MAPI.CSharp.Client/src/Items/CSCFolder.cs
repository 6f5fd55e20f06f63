using System;
using Vision.Common.Enums;
using Vision.MAPI.Wrap.Common;
using Vision.MAPI.CSharp.Client.Collections;
using Vision.MAPI.CSharp.Client.Tools;
using Vision.MAPI.CSharp.Client.Values;

namespace Vision.MAPI.CSharp.Client.Items
{
	/// <summary>
	/// A MAPI folder, either opened or a row of a hierarchy table until Open is called.
	/// </summary>
	public class CSCFolder : CSCContainer
	{
		private const uint MESSAGE_MOVE = 0x1;

		internal CSCFolder(SSRow row, CSCProperties parent, CSCMsgStore store, CSCSession session):
			base(row, parent, store, session)
		{
		}

		internal CSCFolder(IIMAPIFolder folder, CSCProperties parent, CSCMsgStore store, CSCSession session):
			base(folder, parent, store, session)
		{
		}

		/// <summary>
		/// The subfolders (the hierarchy table).
		/// </summary>
		public CSCFolderCollection Folders(HIERARCHYTABLE flags)
		{
			IIMAPITable table = null;
			SCODE scode = ((IIMAPIFolder)this.COMObject).GetHierarchyTable(flags, out table);
			if(scode!=SCODE.S_OK)
			{
				ThrowException("Getting hierarchy table", scode);
			}
			return new CSCFolderCollection(table, this, this.Store, this.CSCSession);
		}

		/// <summary>
		/// The messages (the contents table); the flags are also used to create messages in it.
		/// </summary>
		public CSCMessageCollection Messages(uint flags)
		{
			IIMAPITable table = null;
			SCODE scode = ((IIMAPIFolder)this.COMObject).GetContentsTable(flags, out table);
			if(scode!=SCODE.S_OK)
			{
				ThrowException("Getting contents table", scode);
			}
			return new CSCMessageCollection(flags, table, this, this.Store, this.CSCSession);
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

		public void MoveMessages(EENTRYID[] messages, CSCFolder destination)
		{
			SCODE scode = ((IIMAPIFolder)this.COMObject).CopyMessages(BinaryArray(messages), Guid.Empty, destination.COMObject, 0, null, MESSAGE_MOVE);
			if(scode!=SCODE.S_OK)
			{
				ThrowException("Moving messages", scode);
			}
		}

		public void DeleteMessages(EENTRYID[] messages)
		{
			SCODE scode = ((IIMAPIFolder)this.COMObject).DeleteMessages(BinaryArray(messages), 0, null, 0);
			if(scode!=SCODE.S_OK)
			{
				ThrowException("Deleting messages", scode);
			}
		}

		private static SSBinaryArray BinaryArray(EENTRYID[] entryIDs)
		{
			SSBinary[] list = new SSBinary[entryIDs.Length];
			for(int i = 0; i < entryIDs.Length; i++)
			{
				list[i] = new SSBinary(entryIDs[i].ID);
			}
			return new SSBinaryArray(list);
		}

		/// <summary>
		/// Opens a folder known by its row through its PR_ENTRYID; an opened folder stays as it is.
		/// </summary>
		public override void Open()
		{
			if(!this.Alive)
			{
				ObjectType type;
				IIUnknown unk;
				SCODE scode = Helpers.OpenEntry((CSCBinaryValue)this[PropTag.PR_ENTRYID], Guid.Empty, (uint)MAPIDEF.MAPI_BEST_ACCESS, this, out type, out unk);
				if(scode!=SCODE.S_OK)
				{
					ThrowException("Opening folder", scode);
				}
				Revitalize(unk);
			}
		}
	}
}
