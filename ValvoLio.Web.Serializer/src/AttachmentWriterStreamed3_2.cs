/*
 * Streams the 3.2 attachment layout directly to the destination. Each attachment element, with its
 * checksum and HasExpanded fields, is followed by a "message" element that ties it to its message
 * by that checksum. With no buffer there is no sorting; End closes the "items" root and flushes.
 */
using System;
using System.IO;
using System.Xml;
using Vision.Common.Data;
using Vision.Tiers.Presentation.Messages;
using Vision.Tiers.Presentation.Attachments;

namespace ValvoLio.Web.Serializer
{
	// This class is used to write data for the Attachment collection.

	public class AttachmentWriterStreamed3_2 : IDisposable
	{
			private XmlTextWriter _Writer;
			private Stream _Dest;
			
			public AttachmentWriterStreamed3_2(Stream dest)
			{
				_Dest = dest;
				
				// The StreamWriter uses UTF-8 by default and is never closed, so dest stays open
				// for the caller.
				StreamWriter sw = new StreamWriter(dest);
				_Writer = new XmlTextWriter(sw);
			
				_Writer.Formatting = Formatting.Indented;

				AttachmentListDataSet3_2 messageData = new AttachmentListDataSet3_2();
				_Writer.WriteStartElement("items");
				_Writer.WriteAttributeString("xmlns", messageData.Namespace);
			}
			
			public void Add(
				PTAttachment attachment,
				int index,
				string externalContainer)
			{
				Serializer ser = new Serializer();
				_Writer.WriteStartElement("attachment");

				// AttachmentIdentifier and MessageIdentifier are just "identifiers",
				// they don't have a particular sequence.
				ser.FillData(_Writer, "Identifier",			attachment.Identifier.Identifier.ToString());
				ser.FillData(_Writer, "MessageID",			attachment.MessageIdentifier.Identifier.ToString());
				ser.FillData(_Writer, "StoreKey",			XmlConvert.ToString(attachment.StoreKey));

				ser.FillData(_Writer, "Method",				XmlConvert.ToString((uint)attachment.Method));
				ser.FillData(_Writer, "DisplayName",		attachment.DisplayName);
				ser.FillData(_Writer, "Extension",			attachment.Extension);
				ser.FillData(_Writer, "Size",				XmlConvert.ToString(attachment.Size));
				ser.FillData(_Writer, "Index",				XmlConvert.ToString(index) );
				// Path is always written empty and HasExpanded always false, the same as in
				// AttachmentWriter3_2.
				ser.FillData(_Writer, "Path", "");
				ser.FillData(_Writer, "ExternalContainer",	externalContainer);
				ser.FillData(_Writer, "Checksum",			XmlConvert.ToString(attachment.Checksum));
				ser.FillData(_Writer, "HasExpanded",		XmlConvert.ToString(false));

				_Writer.WriteEndElement();

				// This linking element repeats the checksum as RelatedAttachmentChecksum, together
				// with the attachment's message identifier and store key.
				_Writer.WriteStartElement("message");
				ser.FillData(_Writer, "RelatedAttachmentChecksum", XmlConvert.ToString(attachment.Checksum));
				ser.FillData(_Writer, "Identifier",			attachment.MessageIdentifier.Identifier.ToString());
				ser.FillData(_Writer, "StoreKey",			XmlConvert.ToString(attachment.StoreKey));
				_Writer.WriteEndElement();
			}

			public void End()
			{
				// Buffered text may not reach dest until this Flush, so End must be called before
				// dest is used.
				_Writer.WriteEndElement();
				_Writer.Flush();
			}

		public void Dispose()
		{
		}

	}
}
