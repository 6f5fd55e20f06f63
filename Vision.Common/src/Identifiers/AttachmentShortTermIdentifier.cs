/*
 * Extends the message short-term id with an int attachment id. ToByteArray lays the 24 message
 * bytes first and the attachment id at bytes 24–27. The byte constructor reads it back from the
 * same offset, and the string constructor first turns the string into those bytes.
 */
using System;

namespace Vision.Common.Identifiers
{
	[Serializable]
	public class AttachmentShortTermIdentifier : MessageShortTermIdentifier
	{
		private int _AttachmentID;

		protected AttachmentShortTermIdentifier(int attachmentID, long messageID, Guid storeKey) : base(messageID, storeKey)
		{
			_AttachmentID = attachmentID;
		}

		/// <summary>
		/// Reads the byte form (see ShortTermIdentifier).
		/// </summary>
		public AttachmentShortTermIdentifier(byte[] data) : base(data)
		{
			// data must hold at least 28 bytes, or ToInt32 throws.
			_AttachmentID = BitConverter.ToInt32(data, 24);
		}

		/// <summary>
		/// Reads the string form given by ToString.
		/// </summary>
		public AttachmentShortTermIdentifier(string value) : this(ToolBox.ByteArrayFromByteString(value))
		{
		}

		public static AttachmentShortTermIdentifier Construct(int attachmentID, long messageID, Guid storeKey)
		{
			return new AttachmentShortTermIdentifier(attachmentID, messageID, storeKey);
		}

		public ItemPrimaryKey2 AttachmentID
		{
			// Widens the stored int into a key on each call.
			get { return new ItemPrimaryKey2(_AttachmentID); }
		}

		public override byte[] ToByteArray()
		{
			// 28 bytes is 24 for the message part plus 4 for the int. For example, attachment 3
			// adds 03 00 00 00 on a little-endian machine.
			byte[] data = new byte[28];
			base.ToByteArray().CopyTo(data, 0);
			BitConverter.GetBytes(_AttachmentID).CopyTo(data, 24);
			return data;
		}
	}
}
