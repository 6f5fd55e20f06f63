using System;
using System.Data;
using System.IO;
using System.Text;
using System.Xml;
using Vision.Common.Data;
using Vision.Tiers.Presentation.Attachments;
using Vision.Tiers.Presentation.Envelope;
using Vision.Tiers.Presentation.Messages;

namespace ValvoLio.Web.Serializer
{
	/// <summary>
	/// Writes messages and their related rows as XML that MessageListDataSet can read. Each row
	/// element can carry extra child nodes.
	/// </summary>
	public class MessageWriter
	{
		/// <summary>
		/// Groups the extra nodes that are injected into every element named MainElement.
		/// </summary>
		public class ExtraNodeCollection
		{
			public ExtraNode[] ExtraNodes;
			public string MainElement = "";

			public ExtraNodeCollection(string element, params ExtraNode[] extraNodes)
			{
				ExtraNodes = extraNodes;
				MainElement = element;
			}
		}
		
		public class ExtraNode
		{
			/// <summary>
			/// Only Guid and long values are written. Values of any other type are silently skipped
			/// by WriteStartElement.
			/// </summary>
			public object Value;
			public string Name = "";

			public ExtraNode(string name, object value)
			{
				Name = name;
				Value = value;
			}
		}

			private ExtraNodeCollection[] _ExtraNodes;

			private XmlTextWriter _Writer;
			private Stream _Dest;
			/// <summary>
			/// About one million characters are reserved up front, because whole message lists are
			/// buffered before End.
			/// </summary>
			private StringBuilder _Builder = new StringBuilder(1000000);

			public MessageWriter(Stream dest, string ns, params ExtraNodeCollection[] extraNodes)
			{
				_Dest = dest;
			
				_ExtraNodes = extraNodes;
			
				StringWriter stringWriter = new StringWriter(_Builder);
				_Writer = new XmlTextWriter(stringWriter);
			
				_Writer.Formatting = Formatting.Indented;

				_Writer.WriteStartElement("items");
				_Writer.WriteAttributeString("xmlns", ns);
			}

			public MessageWriter(Stream dest) : this(dest, new MessageListDataSet().Namespace)
			{
			}
			/// <summary>
			/// This shares the caller's writer. With no extras, params yields an empty array, so
			/// the loop in WriteStartElement does nothing.
			/// </summary>
			internal MessageWriter(XmlTextWriter dest, params ExtraNodeCollection[] extraNodes)
			{
				_Writer = dest;
				_ExtraNodes = extraNodes;
			}
			/// <summary>
			/// Writes only the message row, with no attachments, parts or embedded messages, into
			/// an existing writer.
			/// </summary>
			public static void Add(XmlTextWriter writer, PTMessage message, string newPath, bool root, int index, string externalContainer)
			{
				MessageWriter mw = new MessageWriter(writer);
				mw.AddItem(message, newPath, root, index, externalContainer);

			}

			/// <summary>
			/// Extra nodes become the first children of the element, ahead of the regular fields.
			/// Matching is by exact element name, and every matching collection applies.
			/// </summary>
			private void WriteStartElement(string element)
			{
				_Writer.WriteStartElement(element);

				Serializer ser = new Serializer();
				
				foreach(ExtraNodeCollection c in _ExtraNodes)
				{
					if( c.MainElement == element )
					{
						foreach(ExtraNode node in c.ExtraNodes)
						{
							if( node.Value is Guid )
								ser.FillData(_Writer, node.Name, XmlConvert.ToString((Guid)node.Value));
							else if( node.Value is long )
								ser.FillData(_Writer, node.Name, XmlConvert.ToString((long)node.Value));
						}
					}
				}
			}

			internal void AddAttachments(PTMessage message, string newPath, string externalContainer)
			{
				// The attachment writer shares this writer, so attachment rows interleave with the
				// message rows in one document.
				AttachmentWriter awriter = new AttachmentWriter(_Writer);

				foreach(PTAttachment attachment in message.Attachments)
				{
					awriter.Add(
						attachment, 
						Convert.ToInt32(attachment.Identifier.Identifier), 
						newPath, 
						externalContainer);
				}
			}
			internal void AddEmbeddedMessages(PTMessage message, string newPath, string externalContainer)
			{
				Serializer ser = new Serializer();
				
				foreach(PTMessage emsg in message.EmbeddedMessages)
				{
					// AttachmentIdentifier and MessageIdentifier are just "identifiers",
					// they don't have a particular sequence.

					WriteStartElement("embeddedmessage");

					// For an embedded message, Identifier holds its index within the parent.
					// MessageID holds the parent's identifier, and EmbeddedMessageID holds its
					// own.
					ser.FillData(_Writer, "Identifier",			emsg.Index.ToString());
					ser.FillData(_Writer, "MessageID",			message.Identifier.Identifier.ToString());
					ser.FillData(_Writer, "StoreKey",			XmlConvert.ToString(emsg.StoreKey));
					ser.FillData(_Writer, "EmbeddedMessageID",	emsg.Identifier.Identifier.ToString());
				
					_Writer.WriteEndElement();

					// recursive "add"
					AddFull(emsg, newPath, false, emsg.Index, externalContainer);
				}
			}

			internal void AddParts(PTMessage message)
			{
				Serializer ser = new Serializer();
				
				foreach(PTMessagePart part in message.MessageParts)
				{
					WriteStartElement("messagepart");

					ser.FillData(_Writer, "Identifier",			message.Identifier.Identifier.ToString());
					ser.FillData(_Writer, "StoreKey",			XmlConvert.ToString(message.StoreKey));

					ser.FillData(_Writer, "compression",		((int)part.Compression).ToString());
					ser.FillData(_Writer, "type",				Convert.ToByte(part.Type).ToString());
					// Binary part data is Base64 text. For example, 3 bytes become 4 characters.
					ser.FillData(_Writer, "part",				Convert.ToBase64String(part.Data));
					
					_Writer.WriteEndElement();
				}
			}
			
			internal void AddData(PTMessage message)
			{
				Serializer ser = new Serializer();
				
				foreach(PTMessageData data in message.MessageData)
				{
					WriteStartElement("messagedata");

					ser.FillData(_Writer, "Identifier",			message.Identifier.Identifier.ToString());
					ser.FillData(_Writer, "StoreKey",			XmlConvert.ToString(message.StoreKey));

					ser.FillData(_Writer, "compression",		((int)data.CompressionType).ToString());
					ser.FillData(_Writer, "tag",				data.Tag.ToString());
					ser.FillData(_Writer, "data",				"");
					
					_Writer.WriteEndElement();
				}
			}

			internal void AddExchangeData(PTExchangeMessage message)
			{
				Serializer ser = new Serializer();

				WriteStartElement("exchangemessage");

				ser.FillData(_Writer, "Identifier",			message.Identifier.Identifier.ToString());
				ser.FillData(_Writer, "StoreKey",			XmlConvert.ToString(message.StoreKey));

				ser.FillData(_Writer, "SourceKey",			Convert.ToBase64String(message.SourceKey));
				ser.FillData(_Writer, "ChangeKey",			Convert.ToBase64String(message.ChangeKey));

				_Writer.WriteEndElement();
			}
			
			internal void AddMAPIData(PTMAPIMessage message)
		{
				Serializer ser = new Serializer();

				WriteStartElement("mapimessage");

				ser.FillData(_Writer, "Identifier",			message.Identifier.Identifier.ToString());
				ser.FillData(_Writer, "StoreKey",			message.StoreKey.ToString());

				ser.FillData(_Writer, "MessageClass",		message.MessageClass);

				_Writer.WriteEndElement();
			}

			internal void AddItem(PTMessage message, string newPath, bool root, int index, string externalContainer)
			{
				Serializer ser = new Serializer();
				
				WriteStartElement("message");

				ser.FillData(_Writer, "Identifier",			message.Identifier.Identifier.ToString());
				ser.FillData(_Writer, "StoreKey",			XmlConvert.ToString(message.StoreKey));
				ser.FillData(_Writer, "Importance",			XmlConvert.ToString((int)message.Importance) );
				ser.FillData(_Writer, "HasAttachments",		XmlConvert.ToString(message.HasAttachments) );
				ser.FillData(_Writer, "Subject",			message.InternalSubject);
				ser.FillData(_Writer, "From",				message.From.ToString());
				// The value is UTC ticks in 100 ns units. For example, one second later gives a
				// value 10,000,000 higher.
				ser.FillData(_Writer, "SentUTCTicks",		XmlConvert.ToString(message.DateSent.ToUniversalTime().Ticks));
				ser.FillData(_Writer, "ReceivedUTCTicks",	XmlConvert.ToString(message.DateReceived.ToUniversalTime().Ticks));

				ser.FillData(_Writer, "Version",			XmlConvert.ToString(message.Version));
				ser.FillData(_Writer, "Owner",				message.Owner);
				ser.FillData(_Writer, "Path",				newPath);
				ser.FillData(_Writer, "Size",				XmlConvert.ToString(message.Size) );
				ser.FillData(_Writer, "Root",				XmlConvert.ToString(root));
				ser.FillData(_Writer, "Index",				XmlConvert.ToString(index) );
				ser.FillData(_Writer, "ExternalContainer",	externalContainer);

				ser.FillData(_Writer, "MessageClass", message.MessageClass);
				ser.FillData(_Writer, "HasVersions",		XmlConvert.ToString(message.HasVersions));
				ser.FillData(_Writer, "To",					message.To);
				
				_Writer.WriteEndElement();

				// The MAPI row follows the message row, so both carry the same Identifier and
				// StoreKey.
				if( message is PTMAPIMessage)
					AddMAPIData(message as PTMAPIMessage);
	}

			/// <summary>
			/// STEP 1
			/// Adds a message to the XML Stream.
			/// </summary>
			/// <param name="message">The message that is to be converted into xml.</param> 
			/// <param name="newPath">gets the value for the path that should be stored in the datbase for the message.</param> 
			/// <param name="root">Is root message?</param> 
			/// <param name="index">index of the message, when copied as embedded message.</param> 
			/// <param name="externalContainer">Location of the external container where a full backup of the item is stored.</param> 

			public void Add(
				PTMessage message,
				string newPath,
				bool root,
				int index,
				string externalContainer)
			{
				AddItem( message, newPath, root, index, externalContainer);
			}

			/// <summary>
			/// STEP 2
			/// Adds entire Message to the XML Stream with all attachments Related to It.
			/// </summary>
			/// <param name="message">The message that is to be converted into xml.</param> 
			/// <param name="newPath">gets the value for the path that should be stored in the datbase for the message.</param> 
			/// <param name="root">Is root message?</param> 
			/// <param name="index">index of the message, when copied as embedded message.</param> 
			/// <param name="externalContainer">Location of the external container where a full backup of the item is stored.</param> 
			public void AddFull(
				PTMessage message,
				string newPath,
				bool root,
				int index,
				string externalContainer)
			{
				// The message row is written first. Exchange data, attachments, embedded messages,
				// parts and data follow and refer back to it by Identifier.
				AddItem( message, newPath, root, index, externalContainer);
				
				if( message is PTExchangeMessage )
					AddExchangeData(message as PTExchangeMessage);

				AddAttachments(message, newPath, externalContainer);
				AddEmbeddedMessages(message, newPath, externalContainer);
				AddParts(message);
				AddData(message);
			}

			/// <summary>
			/// STEP 3
			/// Creates the message dataset with all the messages added to the stream in a datafile format that MessageListBase can understand
			/// </summary>
			public void End()
			{
				End("", false);
			}

			/// <summary>
			/// Creates the message dataset with all the messages added to the stream in a datafile format that MessageListBase can understand
			/// </summary>
			public void End(string reorderCol, bool ascending)
			{
				_Writer.WriteEndElement();
				_Writer.Flush();
			
				if(reorderCol != null && reorderCol != "")
				{
					// create a stringreader to wrap it in a dataset
					StringReader reader = new StringReader(_Builder.ToString());

					// create a message dataset with the messages in the stream.
					MessageListDataSet ds = new MessageListDataSet();
					ds.ReadXml(reader);

					// reorder it.
					if(ascending)
						reorderCol += " ASC";
					else
						reorderCol += " DESC";


					// The sort string is "<column> ASC" or "<column> DESC". An unknown column
					// makes Select throw.
					DataRow[] rows = ds.Messages.Select("", reorderCol);

					MessageListDataSet reorderedds = new MessageListDataSet();
					foreach(DataRow r in rows)
					{
						// Rows are copied by value, so the output follows the sorted order.
						// MAPIMessages and ExchangeMessages are merged unsorted.
						reorderedds.Messages.Rows.Add(r.ItemArray);
					}

					reorderedds.MAPIMessages.Merge(ds.MAPIMessages);
					reorderedds.ExchangeMessages.Merge(ds.ExchangeMessages);

					// write the data to the stream.
					reorderedds.WriteXml(_Dest);
					reader.Close();
				}
				else
				{
					// The StreamWriter is left open, so the caller still owns _Dest.
					StreamWriter sw = new StreamWriter(_Dest);
					sw.Write( _Builder.ToString() );
					sw.Flush();
				}
			}


	}
}
