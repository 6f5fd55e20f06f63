using System;

using System.IO;
using System.Collections;

using Vision.Tiers.Presentation.Attachments;
using Vision.Tiers.Presentation.Messages;

namespace ValvoLio.Web.Serializer
{
	
	
	
	// This class is used so that we can open different messages simultaneously.
	// A session can hold multiple instances of the MessageKey class.
	public class MessageKey
		{
			private PTMessage _Message;
			/// <summary>
			/// These maps are keyed by AttachmentKey.Key, which is tied to the attachment, so each
			/// attachment can be open only once.
			/// </summary>
			private Hashtable _OpenAttacments = new Hashtable();
			private Hashtable _OpenData = new Hashtable();

			/// <summary>
			/// The attachments of the message that are open.
			/// </summary>
			public AttachmentKey[] OpenAttachments
			{
				get
				{
					AttachmentKey[] keys = new AttachmentKey[_OpenAttacments.Count];
					_OpenAttacments.Values.CopyTo(keys, 0);
					return keys;
				}
			}

			/// <summary>
			/// The data of the message that is open.
			/// </summary>
			public DataStreamKey[] OpenDataStreams
			{
				get
				{
					DataStreamKey[] keys = new DataStreamKey[_OpenData.Count];
					_OpenData.Values.CopyTo(keys, 0);
					return keys;
				}
			}

			/// <summary>
			/// The key of the message.
			/// </summary>
			public Guid Key
			{
				get { return _Message.HashCode(); }
			}

			public MessageKey(PTMessage message)
			{
				_Message = message;
			}

			/// <summary>
			/// Opens an attachment and tracks its key.
			/// </summary>
			/// <param name="identifier">The identifier of the attachment in the message.</param>
			/// <returns>AttachmentKey</returns>
			public AttachmentKey OpenAttachment(int identifier)
			{
				AttachmentKey key = null;
				foreach( PTAttachment attachment in _Message.Attachments )
				{
					// The unboxing needs the row value to be a boxed int. Any other stored type
					// throws.
					if( (int)attachment.Row["Identifier"] == identifier )
					{
						key = new AttachmentKey(_Message, attachment);
						break;
					}
				}
				if( key != null )
				{
					// Hashtable.Add throws if this attachment is already open.
					_OpenAttacments.Add(key.Key, key);
				}
				else
					throw new Exception("Not found.");
				return key;
			}

			/// <summary>
			/// Opens a data stream and tracks its key.
			/// </summary>
			/// <param name="tag">the tag of the property.</param>
			/// <returns>DataStreamKey</returns>
			public DataStreamKey OpenData(uint tag)
			{
				DataStreamKey key = null;
				// A null stream means the tag is absent, and that is reported as "Not found."
				Stream data = _Message.GetStreamedProperty(tag);
				if( data != null )
				{
					key = new DataStreamKey(_Message, data);
				}
				if( key != null )
				{
					// Keys are new Guids, so repeated opens of the same tag are all tracked
					// separately.
					_OpenData.Add(key.Key, key);
				}
				else
					throw new Exception("Not found.");
				return key;
			}
		}
	}
