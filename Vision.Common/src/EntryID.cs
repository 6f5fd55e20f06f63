/*
 * Entry ids turn a chain of ItemPrimaryKey2 values into bytes. StoreEntryID writes the store's
 * Identifier, and each subclass appends its own key after base.ToByteArray() through Join, so an
 * attachment id reads store, message, attachment. Equality and hashing both use the hex string
 * from ToString, and CheckSum passes the same bytes to ToolBox.GetChecksum. Ids built from equal
 * keys therefore compare, hash and checksum alike.
 */
using System;
using System.Collections.Generic;

namespace Vision.Common
{
	/// <summary>
	/// Locates an archived item by its database keys. Two entry ids are equal when they are of
	/// the same kind and hold the same key values, so they serve as dictionary keys.
	/// </summary>
	[Serializable]
	public abstract class EntryID
	{
		/// <summary>
		/// The key values, each as 8 bytes, store first.
		/// </summary>
		public abstract byte[] ToByteArray();

		public Guid CheckSum
		{
			get { return ToolBox.GetChecksum(ToByteArray()); }
		}

		public override bool Equals(object obj)
		{
			EntryID other = obj as EntryID;
			// The type test keeps ids of different kinds apart when their bytes match, such as a
			// FolderEntryID and a MessageEntryID with the same store and key.
			return other != null && other.GetType() == GetType() && other.ToString() == ToString();
		}

		public override int GetHashCode()
		{
			// Hashes the same string that Equals compares, so equal ids hash alike.
			return ToString().GetHashCode();
		}

		/// <summary>
		/// The byte form as hex digits.
		/// </summary>
		public override string ToString()
		{
			return BitConverter.ToString(ToByteArray()).Replace("-", "");
		}

		internal static byte[] Join(byte[] head, ItemPrimaryKey2 key)
		{
			// Copies head into a new list before appending the key's bytes, so the caller's array
			// is left unchanged.
			List<byte> bytes = new List<byte>(head);
			bytes.AddRange(BitConverter.GetBytes(key.Identifier));
			return bytes.ToArray();
		}
	}

	[Serializable]
	public class StoreEntryID : EntryID
	{
		private ItemPrimaryKey2 _StoreID;

		public StoreEntryID(ItemPrimaryKey2 storeID)
		{
			_StoreID = storeID;
		}

		public ItemPrimaryKey2 StoreID
		{
			get { return _StoreID; }
		}

		public override byte[] ToByteArray()
		{
			return BitConverter.GetBytes(_StoreID.Identifier);
		}
	}

	[Serializable]
	public class FolderEntryID : StoreEntryID
	{
		private ItemPrimaryKey2 _FolderID;

		public FolderEntryID(ItemPrimaryKey2 folderID, ItemPrimaryKey2 storeID) : base(storeID)
		{
			_FolderID = folderID;
		}

		public override byte[] ToByteArray()
		{
			// The folder key goes after the store bytes.
			return Join(base.ToByteArray(), _FolderID);
		}
	}

	[Serializable]
	public class MessageEntryID : StoreEntryID
	{
		private ItemPrimaryKey2 _MessageID;

		public MessageEntryID(ItemPrimaryKey2 messageID, ItemPrimaryKey2 storeID) : base(storeID)
		{
			_MessageID = messageID;
		}

		public MessageEntryID(long messageID, int storeID) : this(new ItemPrimaryKey2(messageID), new ItemPrimaryKey2(storeID))
		{
		}

		public ItemPrimaryKey2 MesssageID
		{
			get { return _MessageID; }
		}

		public override byte[] ToByteArray()
		{
			// The message key follows the store bytes, and AttachmentEntryID appends its key after
			// these.
			return Join(base.ToByteArray(), _MessageID);
		}
	}

	[Serializable]
	public class AttachmentEntryID : MessageEntryID
	{
		private ItemPrimaryKey2 _AttachmentID;

		public AttachmentEntryID(ItemPrimaryKey2 attachmentID, ItemPrimaryKey2 messageID, ItemPrimaryKey2 storeID) : base(messageID, storeID)
		{
			_AttachmentID = attachmentID;
		}

		public AttachmentEntryID(int attachmentID, long messageID, int storeID) : this(new ItemPrimaryKey2(attachmentID), new ItemPrimaryKey2(messageID), new ItemPrimaryKey2(storeID))
		{
		}

		public ItemPrimaryKey2 AttachmentID
		{
			get { return _AttachmentID; }
		}

		public override byte[] ToByteArray()
		{
			return Join(base.ToByteArray(), _AttachmentID);
		}
	}
}
