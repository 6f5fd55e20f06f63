/*
 * Serializes attachments into an "items" XML list, and messages too through MessageWriter. The
 * public constructor buffers the XML in a StringBuilder. End then either copies that text to the
 * destination stream or reloads it into an AttachmentListDataSet to sort the attachment rows. The
 * internal constructor writes into a caller's XmlTextWriter instead, as
 * MessageWriter.AddAttachments does.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Xml;
using Vision.Common.Data;
using Vision.Tiers.Presentation.Messages;
using Vision.Tiers.Presentation.Attachments;

namespace ValvoLio.Web.Serializer
{
	
	// This class is used to write data for the Attachment collection.
	public class AttachmentWriter : IDisposable
	{
			private XmlTextWriter _Writer;
			private Stream _Dest;
			private StringBuilder _Builder = new StringBuilder();
			
			public AttachmentWriter(Stream dest)
			{
				_Dest = dest;
				
				StringWriter stringWriter = new StringWriter(_Builder);
				_Writer = new XmlTextWriter(stringWriter);
			
				_Writer.Formatting = Formatting.Indented;


				// An empty dataset is created only for its Namespace, so End can read the buffered
				// XML back into the same dataset type.
				AttachmentListDataSet messageData = new AttachmentListDataSet();
				_Writer.WriteStartElement("items");
				_Writer.WriteAttributeString("xmlns", messageData.Namespace);
			}
			/// <summary>
			/// This constructor opens no root and leaves _Dest null, so End is only meant for
			/// instances built from a Stream.
			/// </summary>
			internal AttachmentWriter(XmlTextWriter dest)
			{
				_Writer = dest;
			}

			public void Add(PTMessage message, string newPath, bool root, string externalContainer)
			{
				// Writes only the message element, plus its MAPI element for a MAPI message, at
				// index 0; the message's attachments are not written.
				MessageWriter.Add(_Writer, message, newPath, root, 0, externalContainer);
			}
			public void Add(PTMessage message, bool root, string externalContainer)
			{
				MessageWriter.Add(_Writer, message, "", root, 0, externalContainer);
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
				End("", false);
			}

			public void End(string reorderCol, bool ascending)
			{
				_Writer.WriteEndElement();
				_Writer.Flush();
			
				// A null or empty reorderCol copies the buffer unchanged. Otherwise a column such
				// as Size with ascending false becomes the sort "Size DESC".
				if( reorderCol != null && reorderCol != "" )
				{
					// create a stringreader to wrap it in a dataset
					StringReader reader = new StringReader(_Builder.ToString());

					// create a message dataset with the messages in the stream.
					AttachmentListDataSet ds = new AttachmentListDataSet();
					ds.ReadXml(reader);

					if(ascending)
						reorderCol += " ASC";
					else
						reorderCol += " DESC";

					DataRow[] rows = ds.Attachments.Select("", reorderCol);

					AttachmentListDataSet reorderedds = new AttachmentListDataSet();
					foreach(DataRow r in rows)
					{
						// Sorted rows are copied into a fresh dataset because Select only returns
						// an ordered array. The message tables are merged in unsorted.
						reorderedds.Attachments.Rows.Add(r.ItemArray);
					}

					reorderedds.Messages.Merge(ds.Messages);
					reorderedds.MAPIMessages.Merge(ds.MAPIMessages);
					reorderedds.ExchangeMessages.Merge(ds.ExchangeMessages);

					reorderedds.WriteXml(_Dest);

					reader.Close();
				}
				else
				{
					// The StreamWriter is flushed but not closed, so _Dest stays open for the
					// caller.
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
