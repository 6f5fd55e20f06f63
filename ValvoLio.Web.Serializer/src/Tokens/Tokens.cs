/*
 * Serializable tokens that name a message by ID and store key, or an attachment by adding its ID,
 * each with a Checksum built from those values.
 */
using System;
using System.Xml.Serialization;
using Vision.Common;

namespace ValvoLio.Web.Serializer.Tokens
{
	/// <summary>
	/// Summary description for MessageToken.
	/// </summary>
	[XmlRoot(IsNullable=false), XmlInclude(typeof(AttachmentToken))]
	public class MessageToken
	{
		[XmlElement]
		public Int64 MessageID;
		[XmlElement]
		public Guid  StoreKey;
		
		/// <summary>
		/// Not serialized; recomputed on every read from the string forms of the fields, so it
		/// follows any change to them.
		/// </summary>
		[XmlIgnore]
		public virtual Guid Checksum
		{
			get
			{
				return ToolBox.GetChecksum(this.MessageID.ToString(), this.StoreKey.ToString());
			}
		}

		public MessageToken()
		{
		}

		public MessageToken(Int64 messageID, Guid storeKey)
		{
			this.StoreKey = storeKey;
			this.MessageID = messageID;
		}
	}

	[XmlRoot(IsNullable=false)]
	public class AttachmentToken : MessageToken
	{
		[XmlElement]
		public Int32 AttachmentID;

		/// <summary>
		/// Puts AttachmentID ahead of the inherited MessageID and StoreKey inputs.
		/// </summary>
		[XmlIgnore]
		public override Guid Checksum
		{
			get
			{
				return ToolBox.GetChecksum(this.AttachmentID.ToString(), this.MessageID.ToString(), this.StoreKey.ToString());
			}
		}

		public AttachmentToken()
		{
		}

		public AttachmentToken(Int32 attachmentID, Int64 messageID, Guid storeKey)
			: base(messageID, storeKey)
		{
			this.AttachmentID = attachmentID;
		}
	}
}
