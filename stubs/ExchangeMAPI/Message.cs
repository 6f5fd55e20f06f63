// Stand-in for Exchange and mapi32 (neither exists on this machine): messages with their recipients
// and attachments (by value, embedded message, OLE storage).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Vision.Common.COM;
using Vision.Common.Enums;
using Vision.Common.IID;
using Vision.MAPI.Wrap.Common;
using static ExchangeMAPI.Tags;

namespace ExchangeMAPI
{
	public class Message : MapiProp
	{
		private const uint MODRECIP_MODIFY = 4, MODRECIP_REMOVE = 8;

		/// <summary>The folder holding the message; null for an embedded or deleted message.</summary>
		internal Folder Folder;
		internal bool Saved;
		internal readonly List<MapiProp> Recipients = new List<MapiProp>();
		internal readonly List<Attachment> Attachments = new List<Attachment>();
		private int _RowID;
		private int _AttachNum;

		internal Message(Store store, Folder folder) : base(store)
		{
			Folder = folder;
			Folder.Identify(store, this, folder);
			this[PR_OBJECT_TYPE] = 5;
			this[PR_MESSAGE_CLASS_W] = "IPM.Note";
			this[PR_MESSAGE_FLAGS] = 8;
			this[PR_RTF_IN_SYNC] = true;
			this[PR_SEARCH_KEY] = store.NewKey();
		}

		/// <summary>
		/// A new message joins its folder; every save gives a new change key.
		/// </summary>
		public override SCODE SaveChanges(uint ulFlags)
		{
			this[PR_CHANGE_KEY] = Store.NewKey();
			this[PR_LAST_MODIFICATION_TIME] = DateTime.UtcNow;
			if (!Saved && Folder != null)
				Folder.Messages.Add(this);
			Saved = true;
			return Mapi32.Check();
		}

		public SCODE GetRecipientTable(uint ulFlags, out Table lppTable)
		{
			lppTable = new Table(Recipients.ToArray());
			return Mapi32.Check();
		}

		public SCODE GetAttachmentTable(uint ulFlags, out Table lppTable)
		{
			lppTable = new Table(Attachments.ToArray());
			return Mapi32.Check();
		}

		public SCODE OpenAttach(uint ulAttachmentNum, out Attachment lppAttach)
		{
			lppAttach = Attachments.FirstOrDefault(a => (int)a[PR_ATTACH_NUM] == (int)ulAttachmentNum);
			return Mapi32.NetworkDown ? SCODE.MAPI_E_NETWORK_ERROR : lppAttach == null ? SCODE.MAPI_E_NOT_FOUND : S_OK;
		}

		public SCODE CreateAttach(out uint lpulAttachmentNum, out Attachment lppAttach)
		{
			lppAttach = new Attachment(this, _AttachNum++);
			lpulAttachmentNum = (uint)(_AttachNum - 1);
			return S_OK;
		}

		/// <summary>
		/// Rows are added (MODRECIP_ADD), or replace (MODRECIP_MODIFY) or remove (MODRECIP_REMOVE) the row
		/// with their PR_ROWID; no flag replaces the whole list.
		/// </summary>
		public SCODE ModifyRecipients(uint ulFlags, AADRLIST lpMods)
		{
			if (ulFlags == 0)
				Recipients.Clear();
			foreach (AADRENTRY entry in lpMods.aEntries)
			{
				object rowID = entry.rgPropVals.Where(v => (uint)v.ulPropTag == PR_ROWID).Select(v => v.TagValue).FirstOrDefault();
				MapiProp old = (ulFlags & (MODRECIP_MODIFY | MODRECIP_REMOVE)) == 0 ? null : Recipients.FirstOrDefault(r => Equals(r[PR_ROWID], rowID));
				Recipients.Remove(old);
				if ((ulFlags & MODRECIP_REMOVE) != 0)
					continue;
				MapiProp row = AddRecipient(old == null ? null : rowID);
				foreach (SSPropValue value in entry.rgPropVals.Where(v => Type((uint)v.ulPropTag) != PT_ERROR && (uint)v.ulPropTag != PR_ROWID))
					row.Set((uint)value.ulPropTag, value.TagValue);
			}
			DisplayRecipients();
			return S_OK;
		}

		internal MapiProp AddRecipient(object rowID)
		{
			MapiProp row = new MapiProp(Store);
			row[PR_ROWID] = rowID ?? _RowID++;
			Recipients.Add(row);
			return row;
		}

		/// <summary>
		/// PR_DISPLAY_TO, _CC and _BCC list the recipients' display names of each type.
		/// </summary>
		internal void DisplayRecipients()
		{
			uint[] tags = { PR_DISPLAY_TO_W, PR_DISPLAY_CC_W, PR_DISPLAY_BCC_W };
			for (int type = 1; type <= 3; type++)
				this[tags[type - 1]] = string.Join("; ", Recipients.Where(r => Equals(r[PR_RECIPIENT_TYPE], type)).Select(r => r[PR_DISPLAY_NAME_W]));
		}
	}

	public class Attachment : MapiProp
	{
		internal Attachment(Message message, int number) : base(message.Store)
		{
			this[PR_ATTACH_NUM] = number;
			this[PR_OBJECT_TYPE] = 7;
			this[PR_RECORD_KEY] = Store.NewKey();
			this[PR_RENDERING_POSITION] = -1;
			message.Attachments.Add(this);
		}

		/// <summary>
		/// PR_ATTACH_DATA_OBJ opens as the embedded message (IID_IMessage) or as the OLE storage
		/// (IID_IStorage, over OLE's managed compound files); as IID_IStreamDocfile it is a plain stream.
		/// </summary>
		public override SCODE OpenProperty(uint ulPropTag, Guid lpiid, uint ulFlags, out object lppUnk)
		{
			object value = this[PR_ATTACH_DATA_OBJ];
			if (ulPropTag != PR_ATTACH_DATA_OBJ || lpiid != Identifiers.IID_IMessage && lpiid != Identifiers.IID_IStorage)
				return base.OpenProperty(ulPropTag, lpiid, ulFlags, out lppUnk);
			lppUnk = lpiid == Identifiers.IID_IMessage ? value as Message : null;
			if (lpiid == Identifiers.IID_IStorage && value is byte[])
			{
				IStorage storage;
				OLE.StgOpenStorageOnILockBytes(new LockBytes(new MemoryStream((byte[])value)), null, 0, IntPtr.Zero, 0, out storage);
				lppUnk = storage;
			}
			return lppUnk == null ? SCODE.MAPI_E_NOT_FOUND : S_OK;
		}
	}
}
