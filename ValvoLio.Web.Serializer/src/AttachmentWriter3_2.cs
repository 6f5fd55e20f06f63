/*
 * Builds the same buffered "items" XML as AttachmentWriter, but against AttachmentListDataSet3_2.
 * Each attachment is followed by a sibling "message" element that links it to its message by the
 * attachment checksum. End writes the buffer to the destination stream as it is, or after sorting
 * the attachment rows.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Xml;
using Vision.Common.Data;
using Vision.Tiers.Presentation.Attachments;

namespace ValvoLio.Web.Serializer
{
	
	// This class is used to write data for the Attachment collection.

public class AttachmentWriter3_2 : IDisposable
	{
			private XmlTextWriter _Writer;
			private Stream _Dest;
			private StringBuilder _Builder = new StringBuilder();
			
			

			public AttachmentWriter3_2(Stream dest)
			{
				_Dest = dest;
				
				StringWriter stringWriter = new StringWriter(_Builder);
				_Writer = new XmlTextWriter(stringWriter);
			
				_Writer.Formatting = Formatting.Indented;

				// The empty dataset only supplies the namespace, so End can read the buffer back
				// as an AttachmentListDataSet3_2.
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
				ser.FillData(_Writer, "Path",				"");
				ser.FillData(_Writer, "ExternalContainer",	externalContainer);
				ser.FillData(_Writer, "Checksum", XmlConvert.ToString(attachment.Checksum));
				// Path is written empty and HasExpanded false for every attachment. The checksum
				// is repeated below as RelatedAttachmentChecksum so the two elements can be
				// joined.
				ser.FillData(_Writer, "HasExpanded", XmlConvert.ToString(false));

				_Writer.WriteEndElement();

				// This element carries the attachment's message identifier and store key rather
				// than data read from a PTMessage.
				_Writer.WriteStartElement("message");
				ser.FillData(_Writer, "RelatedAttachmentChecksum", XmlConvert.ToString(attachment.Checksum));
				ser.FillData(_Writer, "Identifier",			attachment.MessageIdentifier.Identifier.ToString());
				ser.FillData(_Writer, "StoreKey",			XmlConvert.ToString(attachment.StoreKey));
				_Writer.WriteEndElement();

			}

			public void End()
			{
				End("", false);
			}

			public void End(string reorderCol, bool ascending)
			{
				_Writer.WriteEndElement();
				_Writer.Flush();
			
				// A null or empty reorderCol writes the buffer unchanged. Otherwise a column such
				// as Size with ascending true becomes the sort "Size ASC".
				if( reorderCol != null && reorderCol != "" )
				{
					// create a stringreader to wrap it in a dataset
					StringReader reader = new StringReader(_Builder.ToString());

					// create a message dataset with the messages in the stream.
					AttachmentListDataSet3_2 ds = new AttachmentListDataSet3_2();
					ds.ReadXml(reader);

					if(ascending)
						reorderCol += " ASC";
					else
						reorderCol += " DESC";

					DataRow[] rows = ds.Attachments.Select("", reorderCol);

					AttachmentListDataSet3_2 reorderedds = new AttachmentListDataSet3_2();
					foreach(DataRow r in rows)
					{
						reorderedds.Attachments.Rows.Add(r.ItemArray);
					}

					// Only the Messages table is merged, unsorted, next to the sorted Attachments
					// rows, which keeps the linking elements written by Add.
					reorderedds.Messages.Merge(ds.Messages);

					reorderedds.WriteXml(_Dest);

					reader.Close();
				}
				else
				{
					// The StreamWriter is flushed but not closed, so _Dest stays open.
					StreamWriter sw = new StreamWriter(_Dest);
					sw.Write( _Builder.ToString() );
					sw.Flush();
				}
			}

		public void Dispose()
		{
		}

	}
}
