using System;

namespace ValvoLio.Web.Serializer
{
	
	
	
	// This class is used so that we can open different attachments 
	// from the same message simultaneously. One message can hold 
	// multiple instances of the AttachmentKey class.
	public class AttachmentKey
		{
			/// <summary>
			/// A message can hold several of these, one per opened attachment. The key comes from
			/// the attachment itself, so opening the same attachment twice gives the same key.
			/// </summary>
			private Vision.Tiers.Presentation.Attachments.PTAttachment _Attachment;
			private Vision.Tiers.Presentation.Messages.PTMessage _Message;


			/// <summary>
			/// The key of the attachment.
			/// </summary>
			public Guid Key
			{
				// The value depends only on the attachment, not on the message. MessageKey uses it
				// as a Hashtable key, so a second open of the same attachment fails there.
				get { return _Attachment.HashCode(); }
			}

			/// <summary>
			/// The attachment.
			/// </summary>
			public Vision.Tiers.Presentation.Attachments.PTAttachment Attachment
			{
				get { return _Attachment; }
			}

			/// <summary>
			/// The attached message in this attachment.
			/// </summary>
			public Vision.Tiers.Presentation.Messages.PTMessage Message
			{
				get { return _Message; }
			}

			/// <summary>
			/// Neither argument is checked. A null attachment only fails later, when Key is read.
			/// </summary>
			public AttachmentKey(
				Vision.Tiers.Presentation.Messages.PTMessage message,
				Vision.Tiers.Presentation.Attachments.PTAttachment attachment)
			{
				_Attachment = attachment;
				_Message = message;
			}
		}
	}
