/*
 * Adds a long message id to the store part written by ShortTermIdentifier, at bytes 16–23 of a
 * 24-byte form. The byte constructor reads it back from the same offset. The string constructor
 * converts the string with ToolBox first, and Construct builds the id from values.
 */
using System;

namespace Vision.Common.Identifiers
{
	[Serializable]
	public class MessageShortTermIdentifier : ShortTermIdentifier
	{
		private long _MessageID;

		protected MessageShortTermIdentifier(long messageID, Guid storeKey) : base(storeKey)
		{
			_MessageID = messageID;
		}

		/// <summary>
		/// Reads the byte form (see ShortTermIdentifier).
		/// </summary>
		public MessageShortTermIdentifier(byte[] data) : base(data)
		{
			// data must hold at least 24 bytes, or ToInt64 throws.
			_MessageID = BitConverter.ToInt64(data, 16);
		}

		/// <summary>
		/// Reads the string form given by ToString.
		/// </summary>
		public MessageShortTermIdentifier(string value) : this(ToolBox.ByteArrayFromByteString(value))
		{
		}

		public static MessageShortTermIdentifier Construct(long messageID, Guid storeKey)
		{
			return new MessageShortTermIdentifier(messageID, storeKey);
		}

		public ItemPrimaryKey2 MessageID
		{
			get { return new ItemPrimaryKey2(_MessageID); }
		}

		public override byte[] ToByteArray()
		{
			// The base bytes go first, and anything past index 15 is overwritten by the message
			// id.
			byte[] data = new byte[24];
			base.ToByteArray().CopyTo(data, 0);
			BitConverter.GetBytes(_MessageID).CopyTo(data, 16);
			return data;
		}
	}
}
