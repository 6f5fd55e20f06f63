/*
 * Writes attachment XML straight to the destination stream as it is produced, with no buffer and
 * so no option to reorder. The public constructor opens an "items" root in the
 * AttachmentListDataSet namespace, and End closes and flushes it. The internal constructor writes
 * into a caller's XmlTextWriter without a root. The message overloads hand MAPI messages to
 * MessageWriterStreamed.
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

public class AttachmentWriterStreamed : IDisposable
	{
			private XmlTextWriter _Writer;
			private Stream _Dest;
			
			public AttachmentWriterStreamed(Stream dest)
			{
				_Dest = dest;

				// The StreamWriter uses UTF-8 by default. It is flushed through the XmlTextWriter
				// in End but never closed, so dest stays open.
				StreamWriter sw = new StreamWriter(dest);
				_Writer = new XmlTextWriter(sw);
			
				_Writer.Formatting = Formatting.Indented;

				AttachmentListDataSet messageData = new AttachmentListDataSet();
				_Writer.WriteStartElement("items");
				_Writer.WriteAttributeString("xmlns", messageData.Namespace);
			}
			/// <summary>
			/// No root is opened here, so calling End would close an element that the caller owns.
			/// </summary>
			internal AttachmentWriterStreamed(XmlTextWriter dest)
			{
				_Writer = dest;
			}

			public void Add(PTMAPIMessage message, string newPath, bool root, string externalContainer)
			{
				MessageWriterStreamed.Add(_Writer, message, newPath, root, 0, externalContainer);
			}
			public void Add(PTMAPIMessage message, bool root, string externalContainer)
			{
				MessageWriterStreamed.Add(_Writer, message, "", root, 0, externalContainer);
			}

			public void Add(
				PTAttachment attachment,
				int index,
				string newPath,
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
				ser.FillData(_Writer, "Path",				newPath);
				ser.FillData(_Writer, "ExternalContainer",	externalContainer);

				_Writer.WriteEndElement();
			}

			public void End()
			{
				// Output can stay in the StreamWriter's buffer until this Flush, so End must run
				// before dest is read or closed.
				_Writer.WriteEndElement();
				_Writer.Flush();
			}

		public void Dispose()
		{
		}

	}
}
