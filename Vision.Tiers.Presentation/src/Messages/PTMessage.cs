/*
 * Wraps one message's DataRow and exposes its columns as typed properties, giving a default (empty
 * string, zero, MinValue, NORMAL, Plain, Unknown) wherever a column holds DBNull. Folder path,
 * owner, versions and message parts come from business-tier objects that are created per call and
 * disposed inside using blocks. Folder paths and main-login rows are kept in a PTValueCache passed
 * in through the constructor. The static Initialize methods pick the concrete subclass from the
 * store's source and return null for any source they do not handle. Subclasses supply the subject
 * and text body readers; the base class returns empty or null for addresses, HTML body, streamed
 * properties and rendered images.
 */
#region Using Directives

using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.IO;

using Vision.Common;
using Vision.Common.Enums;
using Vision.Common.Identifiers;
using Vision.Common.Session;
using Vision.Common.Storage;
using Vision.Tiers.Business;
using Vision.Tiers.Presentation.Addresses;
using Vision.Tiers.Presentation.Attachments;
using Vision.Tiers.Presentation.Stores;

#endregion

namespace Vision.Tiers.Presentation.Messages
{
	public abstract class PTMessage : PTRow, IDisposable, IMessage
	{

		private PTMessageData[] _MessageData = null;

		/// <summary>
		/// Cache received from the constructor and passed on to version enumerators; it may be
		/// null, and every read or write checks for that first.
		/// </summary>
		private PTValueCache _ValueCache = null;

		/// <summary>
		/// The three address collections are created on first access and then reused, rewound, by
		/// every later access.
		/// </summary>
		private PTSenders _Senders = null;

		private PTRecipients _Recipients = null;

		private PTReceivers _Receivers = null;

        public abstract PTRow Parent
        {
            get;
        }

		/// <summary>
		/// Only the row and the cache are stored; every other value is read from the row or looked
		/// up again when a property is accessed.
		/// </summary>
		internal PTMessage(DataRow row, PTValueCache valueCache)
			: base(row)
		{
			_ValueCache = valueCache;
		}

		internal abstract TextReader GetTextBody();

		internal abstract TextReader GetSubject();

		

		/// <summary>
		/// Each access asks the business tier for all version entry IDs of this message in its
		/// store and wraps them with this message's cache and store source. The BTMessage is
		/// disposed before the enumerator is used, so the enumerator holds only the ID array.
		/// </summary>
		public PTMessageEnumerator Versions
		{
			get
			{
				using (BTMessage message = new BTMessage(true))
				{
					MessageEntryID[] messages = message.GetMessageVersions(new MessageEntryID(this.Identifier, this.StoreIdentifier), this.StoreOrigin);
					return new PTMessageEnumerator(messages, this._ValueCache, this.StoreOrigin);
				}
			}
		}

		public virtual TextReader OpenTextBody()
		{
			return this.GetTextBody();
		}

		public virtual TextReader OpenSubject()
		{
			return this.GetSubject();
		}

		public virtual TextReader OpenHtmlBody(string attachURL, string messageOpenCommand)
		{
			return null;
		}

        public virtual Stream GetStreamedProperty(uint tag)
        {
            return null;
        }

		public MessageShortTermIdentifier EntryID
		{
			get
			{
				// StoreKey looks up the store row by StoreIdentifier on every call.
				return MessageShortTermIdentifier.Construct(this.Identifier.Identifier, this.StoreKey);
			}
		}

		public MessageEntryID EntryID2
		{
			get
			{
				return new MessageEntryID(this.Identifier, this.StoreIdentifier);
			}
		}

		public virtual string To
		{
			get
			{
                return string.Empty;
			}
		}

		public virtual string CC
		{
			get
			{
                return string.Empty;
			}
		}

		public virtual string BCC
		{
			get
			{
                return string.Empty;
			}
		}

		public virtual string From
		{
			get
			{
				return String.Empty;
			}
		}

		public virtual bool HasAttachments
		{
			get
			{
				bool retval=false;
				// Flags is 0 when its column is DBNull, so both this test and IsDeleted are then
				// false.
				if((this.Flags & MessageFlags.HasAttachments) == MessageFlags.HasAttachments) 
				{
					retval=true;
				}
				return retval;
			}
		}

		public virtual bool IsDeleted
		{
			get
			{
				bool retval = false;
				if ((this.Flags & MessageFlags.IsDeleted) == MessageFlags.IsDeleted)
				{
					retval = true;
				}
				return retval;
			}
		}

		public virtual bool IsEmbedded
		{
			get
			{
                // Same test as Embedded: DBNull and false both give false.
                return (this.Row["Embedded"] != DBNull.Value && Convert.ToBoolean(this.Row["Embedded"]));
			}
		}

		public MessageFlags Flags
		{
			get
			{
				if (this.Row["Flags"] != DBNull.Value)
				{
					return (MessageFlags)Convert.ToInt32(this.Row["Flags"]);
				}
				else
				{
					return 0;
				}
			}
		}

		public virtual IMPORTANCE Importance
		{
			get
			{
				if (this.Row["Importance"] != DBNull.Value)
				{
					// The stored integer is cast straight to the enum, so a value with no named
					// member passes through unchanged.
					return (IMPORTANCE)Convert.ToInt32(this.Row["Importance"]);
				}
				else
				{
					return IMPORTANCE.NORMAL;
				}
			}
		}

		public bool Journaled
		{
			get
			{
				return (this.Row["Journaled"] != DBNull.Value && Convert.ToBoolean(this.Row["Journaled"]));
			}
		}

		public virtual String Subject
		{
			get
			{
				// Messages flagged Abstract always show "Deleted" whatever the column holds;
				// InternalSubject returns the stored text in all cases, and ToString uses this
				// masked value.
				if ((Flags & MessageFlags.Abstract) == MessageFlags.Abstract)
				{
					return "Deleted";
				}
				else
				{
					if (this.Row["Subject"] != DBNull.Value)
					{
						return this.Row["Subject"].ToString();
					}
					else
					{
						return "";
					}
				}
			}
		}

		public string InternalSubject
		{
			get
			{
				if (this.Row["Subject"] != DBNull.Value)
				{
					return this.Row["Subject"].ToString();
				}
				else
				{
					return "";
				}
			}
		}

		public string FolderPath
		{
			get
			{
				string retval = String.Empty;
				// The cache key is the checksum of the folder's entry ID, so messages in the same
				// folder share one cached path.
				FolderEntryID id = new FolderEntryID(this.FolderIdentifier, this.StoreIdentifier);

				if (this._ValueCache != null)
					retval = (string)this._ValueCache.GetValue("FolderPath", id.CheckSum, "");

				// An empty string counts as a cache miss, so a folder whose path resolves to empty
				// is queried again on every access.
				if (retval == "")
				{
					using (BTFolder btFolder = new BTFolder(true))
					{
						DataTable table = btFolder.GetFolderPath(this.FolderIdentifier, this.StoreIdentifier);
						if (table.Rows.Count > 0)
						{
							if (table.Rows[0]["Path"] != DBNull.Value)
							{
								retval = table.Rows[0]["Path"].ToString();
							}
						}
					}
				}
				// The result is written back even when empty, which overwrites any earlier entry
				// under the same checksum.
				if (this._ValueCache != null)
					this._ValueCache.SetValue("FolderPath", id.CheckSum, retval);
				return retval;
			}
		}

		public string Owner
		{
			get
			{
				string retval = string.Empty;
				DataRow row = null;

				// Cached per store key, so all messages in one store share a single main-login
				// lookup.
				if(this._ValueCache != null)
					row = (DataRow)this._ValueCache.GetValue("MainLoginRow", this.EntryID.StoreKey, null);

				if (row == null)
				{
					using (BTStore btStore = new BTStore(true))
					{
						row = btStore.GetMainLogin(this.EntryID.StoreKey);
					}
					// A null row is cached too, but a null read from the cache also counts as a
					// miss, so stores without a main login are queried each time.
					if (this._ValueCache != null)
						this._ValueCache.SetValue("MainLoginRow", this.EntryID.StoreKey, row);
				}
				if (row != null)
				{
					retval = row["DisplayName"].ToString();
				}

				return retval;
			}
		}

		public virtual DateTime DateSent
		{
			get
			{
                if (this.Row["DateSent"] != DBNull.Value)
                {
                    // ToLocalTime treats a value whose Kind is Unspecified as UTC, so stored
                    // values are taken to be UTC.
                    return ((DateTime)this.Row["DateSent"]).ToLocalTime();
                }
                else
                {
                    return DateTime.MinValue;
                }
			}
		}

		public virtual DateTime DateCreated
		{
			get
			{
                if (this.Row["DateCreated"] != DBNull.Value)
                {
                    return ((DateTime)this.Row["DateCreated"]).ToLocalTime();
                }
                else
                {
                    return DateTime.MinValue;
                }
			}
		}

		public virtual DateTime DateReceived
		{
			get
			{
                if (this.Row["DateReceived"] != DBNull.Value)
                {
                    return ((DateTime)this.Row["DateReceived"]).ToLocalTime();
                }
                else
                {
                    return DateTime.MinValue;
                }
			}

		}

		public virtual int Index
		{
			get
			{

                // Returns -1 when there is no index; AllAttachments uses this value as an embedded
                // message's sort key.
                if (this.Row["Index"] != DBNull.Value)
				{
					return Convert.ToInt32(this.Row["Index"]);
				}
				else
				{
					return -1;
				}
			}
		}

		public bool Embedded
		{
			get
			{
				return (this.Row["Embedded"] != DBNull.Value && Convert.ToBoolean(this.Row["Embedded"]));
			}
		}

		public EDITORFORMAT EditorFormat
		{
			get
			{
				if (this.Row["EditorFormat"] != DBNull.Value)
				{
					return (EDITORFORMAT)Convert.ToInt32(this.Row["EditorFormat"]);
				}
				else
				{
					return EDITORFORMAT.Plain;
				}
			}
		}

		public StoreSource StoreOrigin
		{
			get
			{
				// Looks up the store row on every call; Versions calls this twice per access.
				DataRow row = PTStore.StoreRow(this.StoreIdentifier);
				if (row["StoreSource"] != DBNull.Value)
				{
					return (StoreSource)Convert.ToInt32(row["StoreSource"]);
				}
				else
				{
					return StoreSource.Unknown;
				}
			}
		}

		public int Size
		{
			get
			{
                if (this.Row["Size"] != DBNull.Value)
				{
                    return Convert.ToInt32(this.Row["Size"]);
				}
				else
				{
					return 0;
				}
			}
		}

		public int IndexVersion
		{
			get
			{
                if (this.Row["IndexVersion"] == DBNull.Value)
                {
                    return 0;
                }
                else
                {
                    return Convert.ToInt32(this.Row["IndexVersion"]);
                }
			}
		}

		public int Version
		{
			get
			{
                if (this.Row["Version"] == DBNull.Value)
					return 0;
				else
                    return Convert.ToInt32(this.Row["Version"]);
			}
		}

		public bool HasVersions
		{
			get
			{
                if (this.Row["HasVersions"] == DBNull.Value)
                {
                    return false;
                }
                else
                {
                    return Convert.ToBoolean(this.Row["HasVersions"]);
                }
			}
		}

		public String MessageClass
		{
			get
			{
                if (this.Row["MessageClass"] == DBNull.Value)
                {
					return "";
				}
				else
				{
					return (string)this.Row["MessageClass"];
				}
			}
		}

		public ItemPrimaryKey2 Identifier
		{
			get
			{
                return new ItemPrimaryKey2(Convert.ToInt64(this.Row["Identifier"]));
			}
		}

		public ItemPrimaryKey2 FolderIdentifier
		{
			get
			{
                return new ItemPrimaryKey2(Convert.ToInt64(this.Row["FolderID"]));
			}
		}

		public ItemPrimaryKey2 StoreIdentifier
		{
			get
			{
                // Store IDs are read as Int32, while message and folder IDs are read as Int64.
                return new ItemPrimaryKey2(Convert.ToInt32(this.Row["StoreID"]));
			}
		}

		public Guid StoreKey
		{
			get
			{
				return (Guid)PTStore.StoreRow(this.StoreIdentifier)["Key"];
			}
		}

		/// <summary>
		/// Merges embedded messages, keyed by Index, and attachments, keyed by their identifier,
		/// into one SortedList and returns the values in key order. For example, embedded indexes 1
		/// and 3 with an attachment identifier of 2 give the order 1, 2, 3. SortedList.Add throws
		/// ArgumentException when two entries share a key.
		/// </summary>
		public virtual IEnumerable AllAttachments
		{
			get
			{
				SortedList attachmentList = new SortedList();
				foreach (PTMessage embeddedMessage in this.EmbeddedMessages)
				{
					attachmentList.Add(embeddedMessage.Index, embeddedMessage);
				}
				foreach (PTAttachment attachment in this.Attachments)
				{
					attachmentList.Add(attachment.Identifier.Identifier, attachment);
				}
                PTRow[] retval = new PTRow[attachmentList.Count];
                attachmentList.GetValueList().CopyTo(retval, 0);
                return retval;
            }
		}

		public virtual Vision.Tiers.Presentation.Messages.PTMessageData[] MessageData
		{
			get
			{
				return null;
			}
		}

		#region IMessage Members
		
		public virtual IEnumerable EmbeddedMessages
		{
			get
			{
				return new PTEmbeddedMessages(this);
			}
		}

		public virtual IEnumerable Attachments
		{
			get
			{
				return new PTAttachments(this);
			}
		}

		public virtual IEnumerable Recipients
		{
			get
			{
				// Because the same instance is reset on each access, two enumerations running at
				// once share one position.
				if (_Recipients == null)
				{
					_Recipients = new PTRecipients(this);
				}
				_Recipients.Reset();
				return _Recipients;
			}
		}

		public virtual IEnumerable Receivers
		{
			get
			{
				if (_Receivers == null)
				{
					_Receivers = new PTReceivers(this);
				}
				_Receivers.Reset();
				return _Receivers;
			}
		}

		public virtual IEnumerable Senders
		{
			get
			{
				if (_Senders == null)
				{
					_Senders = new PTSenders(this);
				}
				_Senders.Reset();
				return _Senders;
			}
		}

		public virtual PTMessagePart[] MessageParts
		{
			get
			{
				// Builds one PTMessagePart per returned row, in the order the table gives; no rows
				// yield an empty array.
				using (BTMessage messagePart = new BTMessage(true))
				{
					DataTable table = messagePart.GetMessageParts(new MessageEntryID(this.Identifier, this.StoreIdentifier));
					PTMessagePart[] retval = new PTMessagePart[table.Rows.Count];
					for (int index = 0; index < table.Rows.Count; index++)
					{
						retval[index] = new PTMessagePart(table.Rows[index]);
					}
					return retval;
				}
			}
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Concatenates the identifier's bytes with the 16 GUID bytes and checksums the result into
		/// a GUID, so the same identifier and key always give the same value.
		/// </summary>
		public static Guid HashCode(ItemPrimaryKey2 identifier, Guid key)
		{
			byte[] identifierHash = identifier.GetBytes();
			byte[] keyHash = key.ToByteArray();
			byte[] hash = new byte[identifierHash.Length + keyHash.Length];
			Array.Copy(identifierHash, hash, identifierHash.Length);
			Array.Copy(keyHash, 0, hash, identifierHash.Length, keyHash.Length);
			return ToolBox.GetChecksum(hash);
		}

		public Guid HashCode()
		{
			return PTMessage.HashCode(this.Identifier, this.StoreKey);
		}

		/// <summary>
		/// Loads the row with StoreSource.Unknown and returns null when no row matches or when the
		/// row's store source is not handled.
		/// </summary>
		public static PTMessage Initialize(MessageShortTermIdentifier id)
		{
			PTMessage retval = null;
			using (BTMessage btMessage = new BTMessage(true))
			{
				DataTable table = btMessage.GetMessage(id, StoreSource.Unknown);
				if (table.Rows.Count > 0)
				{
					retval = PTMessage.Initialize(table.Rows[0]);
				}
			}
			return retval;
		}

		internal static PTMessage Initialize(DataRow row)
		{
			PTMessage retval = null;
            // Only Exchange stores produce a message; every other source leaves the result null.
            MessageEntryID id = new MessageEntryID(Convert.ToInt64(row["Identifier"]), Convert.ToInt32(row["StoreID"]));
			StoreSource source = PTStore.GetStoreSource(id.StoreID);
            switch (source)
            {
                case StoreSource.Exchange:
                    // The data and MAPI component collections are built for this single entry ID,
                    // and each message gets its own new cache that no other message shares.
                    PTExchangeMessageDataCollection messageDataCollection = new PTExchangeMessageDataCollection(new MessageEntryID[] {id});
                    PTMAPIComponentsCollection components = new PTMAPIComponentsCollection(new MessageEntryID[] {id});
                    retval = new PTExchangeMessage(row, messageDataCollection, components, new PTValueCache());
                    break;
            }
			return retval;
		}

		public virtual string RenderingImage(Stream dest, AttachmentShortTermIdentifier id)
		{
			// Converts the store GUID key into its numeric identifier so that subclasses only need
			// to override the AttachmentEntryID overload.
			ItemPrimaryKey2 storeId = PTStore.TranslateGuidKeyToIdentifier(id.StoreKey); 
			AttachmentEntryID aid = new AttachmentEntryID(id.AttachmentID, id.MessageID, storeId);
			return this.RenderingImage(dest, aid);
		}

		public virtual string RenderingImage(Stream dest, AttachmentEntryID id)
		{
			return string.Empty;
		}

		public virtual void Dispose()
		{
		}

		#endregion

		#region Object Overrides

		public override string ToString()
		{
			return this.Subject;
		}

		public override bool Equals(object obj)
		{
			if(obj is PTMessage)
			{
				PTMessage foo = obj as PTMessage;
				// Two messages are equal when their short-term entry IDs print the same text; any
				// other object falls back to base equality.
				return this.EntryID.ToString().Equals(foo.EntryID.ToString());
			}
			return base.Equals (obj);
		}
		#endregion

		public MessageShortTermIdentifier ShortTermIdentifier
		{
			get
			{
				// Built the same way as EntryID, from the numeric identifier and the store's GUID
				// key.
				return MessageShortTermIdentifier.Construct(Convert.ToInt64(this.Identifier.Identifier), this.StoreKey);
			}
		}
		
	}
}
