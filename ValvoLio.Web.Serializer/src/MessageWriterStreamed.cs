/*
 * Streams message records as flat XML: a constructor opens an <items> root, each Add or AddFull
 * appends sibling record elements for one message, and End closes the root and flushes. AddFull
 * spreads a message over several record kinds (message, mapimessage, exchangemessage, attachments,
 * embedded messages, parts and data), all written through the one shared XmlTextWriter. Every
 * record is opened through WriteStartElement, which adds caller-supplied Guid child elements for
 * matching element names. Nothing is held per message, so large result sets go straight to the
 * stream.
 */
using System;
using System.IO;
using System.Xml;
using Vision.Common;
using Vision.Common.Data;
using Vision.Common.Storage;
using Vision.Tiers.Presentation.Attachments;
using Vision.Tiers.Presentation.Messages;
using Vision.Tiers.Presentation.Stores;

namespace ValvoLio.Web.Serializer
{
	/// <summary>
	/// This class is used by the web interface to serialize data in a non indexed manner.  This allows for
	/// huge result sets to be streamed to the client.
	/// </summary>
	public class MessageWriterStreamed
	{
		/// <summary>
		/// A name/value pair written as a child element; WriteStartElement emits it only when Value
		/// is a boxed Guid and skips it otherwise.
		/// </summary>
		public class ExtraNode
		{
			public string Name = "";
			public object Value;

			public ExtraNode(string name, object value)
			{
				Name = name;
				Value = value;
			}
		}

		/// <summary>
		/// Binds extra nodes to one record element name; MainElement is compared by exact string
		/// equality with names such as "message" or "messagepart", and every matching collection
		/// contributes, in array order.
		/// </summary>
		public class ExtraNodeCollection
		{
			public ExtraNode[] ExtraNodes;
			public string      MainElement = "";

			public ExtraNodeCollection(string element, params ExtraNode[] extraNodes)
			{
				this.ExtraNodes = extraNodes;
				this.MainElement = element;
			}
		}

		/// <summary>
		/// The public two-argument constructor passes an empty array here; the foreach in
		/// WriteStartElement needs it non-null.
		/// </summary>
		ExtraNodeCollection[] _ExtraNodes;
		XmlTextWriter _Writer;
		Stream _Dest;

		/// <summary>
		/// Opens the &lt;items&gt; root at once, so End must follow all Adds to close it and flush
		/// the StreamWriter; until then buffered text may not reach dest. The xmlns attribute
		/// becomes the default namespace of every record.
		/// </summary>
		public MessageWriterStreamed(Stream dest, String ns, params ExtraNodeCollection[] extraNodes)
		{
			_Dest = dest;
			_ExtraNodes = extraNodes;
			_Writer = new XmlTextWriter(new StreamWriter(dest));
			_Writer.Formatting = Formatting.Indented;
			_Writer.WriteStartElement("items");
			_Writer.WriteAttributeString("xmlns", ns);
		}

		public MessageWriterStreamed(Stream dest) : this(dest, new MessageListDataSet().Namespace)
		{
			
		}

		public MessageWriterStreamed(Stream dest, String ns) : this(dest, ns, new ExtraNodeCollection[0])
		{	
		}

		/// <summary>
		/// Wraps a writer owned by the caller: no &lt;items&gt; root is opened and _Dest stays
		/// null, so records land inside whatever element the caller has open, and End here would
		/// close that element.
		/// </summary>
		internal MessageWriterStreamed(XmlTextWriter dest, params ExtraNodeCollection[] extraNodes)
		{
			_Writer = dest;
			_ExtraNodes = extraNodes;
		}

		public static void Add(XmlTextWriter writer, PTMAPIMessage message, string newPath, bool root, int index, string externalContainer)
		{
			MessageWriterStreamed temp = new MessageWriterStreamed(writer);
			temp.AddItem(message, newPath, root, index, externalContainer);
		}

		/// <summary>
		/// Opens a record element and writes the matching Guid extra nodes first, in XmlConvert
		/// form; callers then add their fields and close the element themselves.
		/// </summary>
		void WriteStartElement(string element)
		{
			_Writer.WriteStartElement(element);

			Serializer aSerializer = new Serializer();

			foreach (ExtraNodeCollection temp in _ExtraNodes)
			{
				if (temp.MainElement == element)
				{
					foreach (ExtraNode eNode in temp.ExtraNodes)
					{
						if (eNode.Value is Guid)
						{
							aSerializer.FillData(_Writer, eNode.Name, XmlConvert.ToString((Guid) eNode.Value));
						}
					}
				}
			}
		}

		/// <summary>
		/// Convert.ToInt32 throws if an attachment identifier does not fit in an int.
		/// </summary>
		internal void AddAttachments(PTMessage message, string newPath, string externalContainer)
		{
			AttachmentWriter aWriter = new AttachmentWriter(_Writer);
			foreach (PTAttachment aAttachment in message.Attachments)
			{
				aWriter.Add(aAttachment, Convert.ToInt32(aAttachment.Identifier.Identifier), newPath, externalContainer);    
			}
		}

		/// <summary>
		/// Each embedded message gets a link record (MessageID is the parent's, EmbeddedMessageID
		/// its own), then a recursive AddFull with root false and its own Index, so nesting is
		/// written depth-first as flat siblings.
		/// </summary>
		internal void AddEmbeddedMessages(PTMAPIMessage message, string newPath, string externalContainer)
		{
			Serializer aSerializer = new Serializer();
			foreach (PTMAPIMessage temp in message.EmbeddedMessages)
			{
				WriteStartElement("embeddedmessage");
				aSerializer.FillData(_Writer, "Identifier", temp.Index.ToString());
				aSerializer.FillData(_Writer, "MessageID", message.Identifier.Identifier.ToString());
				aSerializer.FillData(_Writer, "StoreKey", XmlConvert.ToString(temp.StoreKey));
				aSerializer.FillData(_Writer, "EmbeddedMessageID", temp.Identifier.Identifier.ToString());
				_Writer.WriteEndElement();

				AddFull(temp, newPath, false, temp.Index, externalContainer);
			}
		}

		internal void AddParts(PTMessage message)
		{
			foreach (PTMessagePart aPart in message.MessageParts)
			{
				AddPart(aPart,message);
			}

		}
		internal void AddPart(PTMessagePart part, PTMessage message)
		{
			Serializer aSerializer = new Serializer();
			WriteStartElement("messagepart");
			aSerializer.FillData(_Writer, "Identifier", message.Identifier.Identifier.ToString());
			aSerializer.FillData(_Writer, "StoreKey", XmlConvert.ToString(message.StoreKey));
			aSerializer.FillData(_Writer, "compression", ((int)part.Compression).ToString());
			aSerializer.FillData(_Writer, "type", Convert.ToByte(part.Type).ToString());
			aSerializer.FillData(_Writer, "part", Convert.ToBase64String(part.Data));
			_Writer.WriteEndElement(); // message
		}

		internal void AddData(PTMessage message)
		{
			Serializer aSerializer = new Serializer();
			foreach (PTMessageData aData in message.MessageData)
			{
				WriteStartElement("messagedata");
				aSerializer.FillData(_Writer, "Identifier", message.Identifier.Identifier.ToString());
				aSerializer.FillData(_Writer, "StoreKey", XmlConvert.ToString(message.StoreKey));
				aSerializer.FillData(_Writer, "compression", ((int)aData.CompressionType).ToString());
				aSerializer.FillData(_Writer, "tag", aData.Tag.ToString());
				aSerializer.FillData(_Writer, "data", "");
				_Writer.WriteEndElement(); // message

			}
		}

		internal void AddExchangeData(PTExchangeMessage message)
		{
			Serializer aSerializer = new Serializer();
			WriteStartElement("exchangemessage");
			aSerializer.FillData(_Writer, "Identifier", message.Identifier.Identifier.ToString());
			aSerializer.FillData(_Writer, "StoreKey", XmlConvert.ToString(message.StoreKey));
			aSerializer.FillData(_Writer, "SourceKey", Convert.ToBase64String(message.SourceKey));
			aSerializer.FillData(_Writer, "ChangeKey", Convert.ToBase64String(message.ChangeKey));
			_Writer.WriteEndElement(); // message
		}

		internal void AddMAPIData(PTMAPIMessage message)
		{
			Serializer aSerializer = new Serializer();
			WriteStartElement("mapimessage");
			aSerializer.FillData(_Writer, "Identifier", message.Identifier.Identifier.ToString());
			aSerializer.FillData(_Writer, "StoreKey", message.StoreKey.ToString());
			aSerializer.FillData(_Writer, "MessageClass", message.MessageClass);
			_Writer.WriteEndElement(); // message
		}

		/// <summary>
		/// The message record is followed by a mapimessage record, since message is already a
		/// PTMAPIMessage.
		/// </summary>
		internal void AddItem(PTMAPIMessage message, string newPath, bool root, int index, string externalContainer)
		{			
			Serializer aSerializer = new Serializer();
			WriteStartElement("message");
			aSerializer.FillData(_Writer, "Identifier", message.Identifier.Identifier.ToString());
			aSerializer.FillData(_Writer, "StoreKey", XmlConvert.ToString(message.StoreKey));
			aSerializer.FillData(_Writer, "HasAttachments", XmlConvert.ToString(message.HasAttachments));
			aSerializer.FillData(_Writer, "From", message.From.ToString());
			// Converting to UTC before taking Ticks (100-nanosecond units) gives the reader a
			// time-zone-independent integer.
			aSerializer.FillData(_Writer, "SentUTCTicks", XmlConvert.ToString(message.DateSent.ToUniversalTime().Ticks));
			aSerializer.FillData(_Writer, "ReceivedUTCTicks", XmlConvert.ToString(message.DateReceived.ToUniversalTime().Ticks));
			aSerializer.FillData(_Writer, "Version", XmlConvert.ToString(message.Version));
			aSerializer.FillData(_Writer, "Owner", message.Owner);
			aSerializer.FillData(_Writer, "Path", newPath);
			aSerializer.FillData(_Writer, "Size", XmlConvert.ToString(message.Size));
			aSerializer.FillData(_Writer, "Root", XmlConvert.ToString(root));
			aSerializer.FillData(_Writer, "Index", XmlConvert.ToString(index));
			aSerializer.FillData(_Writer, "ExternalContainer", externalContainer);
			aSerializer.FillData(_Writer, "HasVersions", XmlConvert.ToString(message.HasVersions));
			// Raw MessageProps bytes go through the byte[] FillData overload as Base64.
			aSerializer.FillData(_Writer, "MAPIMessagePart", message.MAPIMessageComponents.GetRawMessagePart(MessagePart.MessageProps).Data);
			aSerializer.FillData(_Writer, "Flags", XmlConvert.ToString((int)message.Flags));
			_Writer.WriteEndElement(); // message
			
			if (message is PTMAPIMessage)
			{
				this.AddMAPIData(message as PTMAPIMessage);
			}
		}

		public void Add(PTMAPIMessage message, string newPath, bool root, int index, string externalContainer)
		{
			AddItem(message, newPath, root, index, externalContainer);
		}

		/// <summary>
		/// Record order is message, mapimessage, exchangemessage (Exchange messages only),
		/// attachments, each embedded message with its full subtree, parts, data; so an embedded
		/// subtree precedes the outer message's parts.
		/// </summary>
		public void AddFull(PTMAPIMessage message, string newPath, bool root, int index, string externalContainer)
		{
			AddItem(message, newPath, root, index, externalContainer);
			
			if (message is PTExchangeMessage)
			{
				AddExchangeData(message as PTExchangeMessage);
			}

			AddAttachments(message, newPath, externalContainer);

			AddEmbeddedMessages(message, newPath, externalContainer);
			
			AddParts(message);
			 
			AddData(message);
		}

		/// <summary>
		/// Closes the &lt;items&gt; root and flushes the writer and its StreamWriter to dest,
		/// without closing dest.
		/// </summary>
		public void End()
		{
			_Writer.WriteEndElement(); // items
			_Writer.Flush();
		}
	}
}
