/*
 * Writes one message element into an existing XML writer, and marks it with the ID of a related
 * attachment's data.
 */
using System.Xml;
using Vision.Tiers.Presentation.Messages;

namespace ValvoLio.Web.Serializer
{
	public class AttachmentRelatedMessagesWriter : MessageWriter
	{

		public AttachmentRelatedMessagesWriter(XmlTextWriter dest) : base(dest)
		{
		}

		public static void Add(XmlTextWriter writer, PTMessage message, string newPath, bool root, int index, string externalContainer, long relatedAttachmentDataID)
		{
			// The extra AttachmentDataID node is added only to elements named "message", and its
			// value is written as a long.
			MessageWriter mw = new MessageWriter(writer, new ExtraNodeCollection("message", new ExtraNode("AttachmentDataID", relatedAttachmentDataID)));
			mw.AddItem(message, newPath, root, index, externalContainer);
		}
	}
}
