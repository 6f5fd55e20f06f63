using System;
using System.Data;
using System.Collections;
using System.Text;
using System.IO;
using System.Reflection;

using Vision.Common;
using Vision.Common.Enums;
using Vision.Common.FileFormats;
using Vision.Common.Identifiers;
using Vision.Common.Storage;

using Vision.Tiers.Presentation.Messages;
using Vision.Tiers.Presentation.Folders;
using Vision.Tiers.Presentation.Stores;
using Vision.Tiers.Business;

namespace Vision.Tiers.Presentation.Attachments
{
	/// <summary>
	/// Base class for the attachment presentation tier
	/// </summary>
	public abstract class PTAttachment:PTRow,IDisposable,IAttachment
	{
		/// <summary>
		/// Shared lookup cache passed in by the creator; it may be null, and then Owner and
		/// FolderPath query the business tier on every read.
		/// </summary>
		private PTValueCache _ValueCache;
		/// <summary>
		/// Loaded lazily by RootData on first use and then kept for the life of this instance.
		/// </summary>
		private PTAttachmentDataRoot _Root;

		#region Identifier / implementation
		/// <summary>
		/// Filled lazily by Parent; once set, it is never reloaded.
		/// </summary>
		private PTMessage _Parent;					
		public virtual AttachmentShortTermIdentifier EntryID
		{
			// The attachment number is narrowed to int, and the store
			// is given by its Guid key rather than its numeric id.
			get{return AttachmentShortTermIdentifier.Construct((int)Identifier.Identifier,MessageIdentifier.Identifier,StoreKey);}
		}

		public virtual	AttachmentEntryID EntryID2
		{
			// Unlike EntryID, this keeps the numeric store id and needs no store row lookup.
			get{return new AttachmentEntryID(Identifier,MessageIdentifier,StoreIdentifier);}
		}
		#endregion

		#region Interface IAttachment Members


		/// <summary>
		/// The attachment Instances field
		/// This should always be 1 on message tree messages
		/// and may be greater then 1 on mail group/archive group attachments
		/// Related to Names_Instances DB table
		/// </summary>
		public int Instances
		{
			// watch out! not all attachment data attached to a message
			// must have a value in Names_Instances -> it was not there in the beginning
			get 
			{ 
				// Older rows may have no Names_Instances value, so DBNull is read as a single
				// instance.
				if(this.Row["Instances"] != System.DBNull.Value)
				{
					return Convert.ToInt32(this.Row["Instances"]);
				}
				return 1;
			}
		}

		public int IndexVersion
		{
			get
			{
				// A missing index version is reported as 0.
				if(this.Row["IndexVersion"] == System.DBNull.Value)
				{
					return 0;
				}
				return Convert.ToInt32(Row["IndexVersion"]);
			}
		}

		public bool Indexed
		{
			get
			{
				// DBNull counts as not indexed, so the conversion only runs on a real value.
				return this.Row["Indexed"] != DBNull.Value && Convert.ToBoolean(Row["Indexed"]);
			}
		}

		/// <summary>
		/// Indicates the way the attachment is stored  (inserted or file), (see ATTACH member)
		/// </summary>
		public virtual ATTACH Method
		{
			get
			{
				if(Row["Method"] != System.DBNull.Value)
				{
					// The column holds a signed int, so it goes through IntToUint before the cast
					// to the unsigned ATTACH enum.
					return (ATTACH)ToolBox.IntToUint(Convert.ToInt32(Row["Method"]));
				}
				// NO_ATTACHMENT is returned when the row has no method value.
				return ATTACH.NO_ATTACHMENT;
			}
		}

		/// <summary>
		/// Gets a value indicating the <see cref="Compression"/>
		/// of the saved attachment.
		/// </summary>
		public Compression Compressed
		{
			get
			{
				if(Row["Compression"] != System.DBNull.Value)
				{
					// A missing compression value means the data was saved uncompressed.
					return (Compression)System.Convert.ToUInt32(Row["Compression"]);
				}
				return Compression.NONE;
			}
		}

		/// <summary>
		/// Attachment content type
		/// </summary>
		public virtual string ContentType
		{
			get
			{
				if(Row["ContentType"] == System.DBNull.Value)
				{
					// An empty string, never null, is returned for a missing content type, so
					// callers can compare without a null check.
					return "";
				}
				
				return Row["ContentType"].ToString();
					
			}
		}
		
		/// <summary>
		/// Attachment Content ID
		/// <par>The Content-Location MIME header id located in the MIME mail related body part.</par>
		/// </summary>
		public virtual string ContentID
		{
			get
			{
				if(Row["ContentID"] == System.DBNull.Value)
				{
					return "";
				}
				// The content id is stored as raw bytes and decoded as UTF-8; an empty string
				// stands for a missing value.
				return Encoding.UTF8.GetString((byte[])Row["ContentID"]);
			}
		}
		
		/// <summary>
		/// Attachment Content Location
		/// <par>The Content-Location MIME header located in the MIME mail related body part.</par>
		/// </summary>
		public virtual string ContentLocation
		{
			get
			{
				if(Row["ContentLocation"] == System.DBNull.Value)
				{
					return "";
				}
				// Stored as bytes like ContentID and decoded as UTF-8.
				return Encoding.UTF8.GetString((byte[])Row["ContentLocation"]);
			}
		}
		#endregion

		#region Related to Names_AttachmentData table		
		/// <summary>
		/// The identifier of the attachment data table
		/// </summary>
		public ItemPrimaryKey2 AttachmentDataID
		{
			// The cast needs the column to be boxed as long; a DBNull or an int value throws
			// InvalidCastException.
			get{return new ItemPrimaryKey2((long)Row["AttachmentDataID"]);}
		}

		/// <summary>
		/// Gets the Identifier
		/// </summary>
		public virtual ItemPrimaryKey2 Identifier
		{
			// The cast needs an int column; other numeric types throw.
			get{return new ItemPrimaryKey2((int)Row["Identifier"]);}
		}

		/// <summary>
		/// Gets the MessageIdentifier
		/// </summary>
		public ItemPrimaryKey2 MessageIdentifier
		{
			// Convert is used here, so any numeric column type is accepted, unlike the direct
			// casts around it.
			get{return new ItemPrimaryKey2(Convert.ToInt64(Row["MessageID"]));}
		}

		/// <summary>
		/// Gets the StoreIdentifier
		/// </summary>
		public ItemPrimaryKey2 StoreIdentifier
		{
			get{return new ItemPrimaryKey2((int)Row["StoreID"]);}
		}

		/// <summary>
		/// Gets the StoreKey
		/// </summary>
		public Guid StoreKey
		{
			get
			{ 				
				// Every read looks up the store row again; nothing is cached on this instance.
				return (Guid)PTStore.StoreRow(StoreIdentifier)["Key"];
			}
		}

		public Guid Checksum
		{
			// Throws if the column is DBNull.
			get{return (Guid)Row["Checksum"];}
		}
		
		/// <summary>
		/// The attachment data SQL::Image BLOB field
		/// This value may be null
		/// </summary>
		public byte[] Data
		{
			// Throws InvalidCastException on DBNull, even though the summary says the value may be
			// null.
			get{return (byte[])Row["Data"];}
		}
	
		/// <summary>
		/// Indicates the attachment rendering position (MAPI), 0 for any part of the rendering else the y coordinate
		/// </summary>
		public virtual int RenderingPosition
		{
			// Throws on DBNull; 0 means any part of the rendering.
			get{return (int)Row["RenderingPosition"];}
		}

		#endregion

		#region Root and location
		private PTAttachmentDataRoot RootData
		{
			get
			{
				// First access runs one GetRoot call; later reads reuse _Root.
				if(_Root == null)
				{
					using(BTAttachment att = new BTAttachment(true))
					{
						AttachmentEntryID ae = new AttachmentEntryID(Identifier,MessageIdentifier,StoreIdentifier);				
						DataRow root = att.GetRoot(ae);
		
						this._Root = new PTAttachmentDataRoot(root,_ValueCache);
					}
				}
				return _Root;
			}
		}

		/// <summary>
		/// Indicates the attachment root location
		/// Example:		 c:\Vision\Platform\Files\Attachments\
		/// </summary>
		[Obfuscation(Exclude=true)]
		public string Root
		{
			// The root path is joined to the relative path in Data with no separator added, so it
			// must end in a separator.
			get{return RootData.Root;}
		}

		/// <summary>
		/// Gets the attachment location
		/// </summary>
		public string FileLocation
		{
			get
			{
				string result = "";
				// Only file-system data has a location; every other type gives an empty string.
				switch((DataLocation)this.Type)
				{
					case DataLocation.FILESYSTEM:
						// Data holds the path relative to Root as UTF-8 bytes; for example a root
						// of "c:\x\Attachments\" and data "a\b.bin" give
						// "c:\x\Attachments\a\b.bin".
						result = Root + Encoding.UTF8.GetString(Data);
						break;
				}
				return result;
			}
		}

		/// <summary>
		/// Indicates attachment location
		/// 
		/// See AttachmentLocations enum.
		/// </summary>
		public int Type
		{
			// Read from the root row; -1 means the row has no data location.
			get{return RootData.Type;}
		}
		#endregion

		/// <summary>
		/// Attachment file extension
		/// </summary>
		public virtual string Extension
		{
			get
			{
				string result = "";
				if(Row["Extension"] != System.DBNull.Value)
				{
					result = Row["Extension"].ToString();
				}
				// If no extension is stored, it is taken from DisplayName; a name that FileInfo
				// rejects leaves an empty result.
				if(result.Length == 0)
				{
					if(this.DisplayName.Length > 0)
					{
						try
						{
							System.IO.FileInfo fi = new FileInfo(DisplayName);
							result = fi.Extension;
						}
						catch{}
					}
				}
				else
				{
					try
					{
						// The stored value is put behind a dummy file name so FileInfo normalises
						// it; both "pdf" and ".pdf" become ".pdf".
						System.IO.FileInfo fi =new FileInfo("0."+result.TrimStart(".".ToCharArray()));
						result = fi.Extension;
					}
					catch{}
				}
				return result;
			}
		}
		
		/// <summary>
		/// Attachment name
		/// <par>The attachment DisplayName MIME parameter is used as a MAPI.StoreOrigin.None</par>
		/// </summary>
		public virtual string DisplayName
		{
			get
			{ 
				if(Row["DisplayName"] != System.DBNull.Value)
				{
					return Row["DisplayName"].ToString();
				}
				return "";
			}
		}

		/// <summary>
		/// User (login) the message (mailbox) belongs to.
		/// </summary>		
		public string Owner
		{
			get
			{
				string result = "";

				System.Data.DataRow row = null;

				if(_ValueCache != null)
				{
					// Keyed by store Guid, so every attachment in the same store shares a single
					// login row.
					row = (System.Data.DataRow)_ValueCache.GetValue("MainLoginRow",EntryID.StoreKey,null);
				}
				if(row == null)
				{
					// A null row from the service is cached as null too, so the next read queries
					// again.
					using(BTStore store = new BTStore(true))
					{
						row = store.GetMainLogin(EntryID.StoreKey);
					}
					if(_ValueCache != null)
					{
						_ValueCache.SetValue("MainLoginRow",EntryID.StoreKey,row);
					}
				}
				if(row != null)
				{
					// An empty string is returned when the store has no main login.
					result = row["DisplayName"].ToString();
				}
				return result;
			}
		}

		/// <summary>
		/// Indicates the attachment origin see <see cref=" StoreOrigin"/>
		/// The origin indicates what message interface to use (unless backup)
		/// </summary>
		public virtual StoreSource StoreOrigin
		{
			get
			{
				DataRow storerow = PTStore.StoreRow(StoreIdentifier);
				if(storerow["StoreSource"] != DBNull.Value)
				{
					// A store row without a StoreSource value maps to Unknown.
					return (StoreSource)Convert.ToInt32(storerow["StoreSource"]);
				}
				return StoreSource.Unknown;
			}
		}

		/// <summary>
		/// Gets the parent of the attachment
		/// </summary>
		/// <remarks>This currently introduces a problem, entryid of a message that has uncommited attachments has an invalid MessageIdentifier
		/// in the form of a GUID number.</remarks>
		public virtual PTMessage Parent	
		{
			get
			{
				if(_Parent == null)
				{
					BTMessage service = new BTMessage(true);
					// Throws IndexOutOfRangeException if the message table comes back empty.
					DataTable table = service.GetMessage(new MessageEntryID(MessageIdentifier,StoreIdentifier),StoreOrigin);
					_Parent = PTMessage.Initialize(table.Rows[0]);
				}
				return _Parent;
			}
		}

		/// <summary>
		/// Gets the attached data size
		/// </summary>
		public long Size
		{
			get
			{
				if(Row["Size"] != System.DBNull.Value)
				{
					return Convert.ToInt64(Row["Size"]);
				}
				return 0;
			}
		}
		#region FolderParent
		public ItemPrimaryKey2 FolderIdentifier
		{
			get{return new ItemPrimaryKey2((long)Row["FolderID"]);}
		}

		public string FolderPath
		{
			get
			{
				string result = "";
				FolderEntryID feid = new FolderEntryID(FolderIdentifier,StoreIdentifier);
				

				if(_ValueCache != null)
				{
					// The cache key is the folder entry id checksum, so folders are shared across
					// attachments of the same store.
					result = (string)_ValueCache.GetValue("FolderPath",feid.CheckSum,"");
				}
				// An empty cached path is treated as a miss, so folders with no path are looked up
				// on every read.
				if(result == "")
				{

					BTFolder service = new BTFolder(true);
					DataTable table = service.GetFolderPath(FolderIdentifier,StoreIdentifier);
					if(table.Rows.Count > 0 && table.Rows[0]["Path"] != DBNull.Value)
					{
						result = table.Rows[0]["Path"].ToString();
					}
				}
				if(_ValueCache != null)
				{
					// Written back even when it came from the cache, which refreshes the same
					// value.
					_ValueCache.SetValue("FolderPath",feid.CheckSum,result);
				}
				return result;
			}
		}
		#endregion

		internal PTValueCache ValueCache
		{
			get{return _ValueCache;}
		}

		/// <summary>
		/// Gets a value indicating if the attachment is accessable
		/// </summary>
		/// <remarks>A servie restart migh be nessesery as an attachment object may be cached</remarks>
		public virtual bool ObjectAvialable
		{
			get{return true;}
		}

		internal PTAttachment(DataRow row, PTValueCache valueCache):base(row)
		{			
			this._ValueCache = valueCache;
		}

		public void Dispose()
		{
		}
		/// <summary>
		/// Constructs a new <see cref="Guid"/> based on the <see cref="Identifier"/>,<see cref="MessageIdentifier"/> 
		/// and <see cref="PTStore"/>.Key
		/// </summary>
		/// <returns>A new hashcode in the form of a <see cref="Guid"/></returns>
		public Guid HashCode()
		{
			// The bytes are ordered as attachment id, then message id, then store key, so changing
			// the order changes every hash.
			ArrayList list = new ArrayList();
			list.AddRange(Identifier.GetBytes());
			list.AddRange(MessageIdentifier.GetBytes());
			list.AddRange(StoreKey.ToByteArray());

			// A new hash comes from the combined bytes; it carries no random part, so the same ids
			// always give the same value.
			return Vision.Common.ToolBox.GetChecksum((byte[])list.ToArray(typeof(byte)));
		}
		/// <summary>
		/// Takes only id and store key, so its result differs from the instance HashCode for the
		/// same attachment.
		/// </summary>
		public static Guid HashCode(ItemPrimaryKey2 identifier, Guid key)
		{
			byte[] id = identifier.GetBytes();
			byte[] sk = key.ToByteArray();

			// The buffer is the id bytes followed by the 16 key bytes.
			byte[] buffer = new byte[id.Length+sk.Length];
			Array.Copy(id,buffer,id.Length);
			Array.Copy(sk,0,buffer,id.Length,sk.Length);

			return Vision.Common.ToolBox.GetChecksum(buffer);
		}
		public void ConvertToPDF(Stream dest)
		{
            /* To convert you will need a license file */
			if(Extension.ToLower().EndsWith(".pdf") == false)
			{
				// Files that already end in .pdf are skipped and nothing is written to dest.
				Aspose.Words.License license = new Aspose.Words.License();
				// The license is an embedded resource; a wrong resource name makes this stream
				// null and the next line throws.
				Stream asposeLicense = Assembly.GetExecutingAssembly().GetManifestResourceStream("Vision.Tiers.Presentation.Aspose.Words.lic");
				asposeLicense.Position = 0;
				license.SetLicense(asposeLicense);

				// The source stream is closed here; dest stays open and belongs to the caller.
				using(Stream source = this.OpenStream())
				{
					Aspose.Words.Document aspDoc = new Aspose.Words.Document(source);
					aspDoc.Save(dest,Aspose.Words.SaveFormat.Pdf);
				}
			}
		}
		/// <summary>
		/// Opens a System::Stream object from the datalocation, multiple streams may be pressent
		/// </summary>
		/// <returns>one of the following: System::FileStream, SQL:Stream, Web::Stream</returns>
		/// <exception cref="NotImplementedException">An unknow datalocation has been encounterd</exception>
		public Stream OpenStream()
		{
			Stream result = null;
			switch((DataLocation)Type)
			{
				case DataLocation.FILESYSTEM:
					// FileShare.Read lets several readers open the same file at once, as the
					// summary notes.
					result = new FileStream(FileLocation,FileMode.Open,FileAccess.Read,FileShare.Read);
					break;
				// Any location other than the file system throws NotImplementedException carrying
				// the numeric type.
				default:
					throw new NotImplementedException(Type.ToString());					
			}

			return result;
		}

		// Static methods
		internal static PTAttachment Initialize(DataRow row, PTValueCache valueCache)
		{
			PTAttachment result = null;
			StoreSource origin = StoreSource.Unknown;
			// The store row decides which concrete attachment class is built.
			DataRow storerow = PTStore.StoreRow(new ItemPrimaryKey2((int)row["StoreID"]));;
			if(storerow["StoreSource"] != DBNull.Value)
			{
				
				origin = (StoreSource)Convert.ToInt32(storerow["StoreSource"]);
			}				

			// Only Exchange stores produce an instance; Backup, Vision and Unknown origins return
			// null.
			switch(origin)
			{
				case StoreSource.Backup:				
					break;
				case StoreSource.Exchange:
					result =  new PTExchangeAttachment(row,valueCache);					
					break;
				case StoreSource.Vision:			
					break;
			}

			return result;
		}
		public static PTAttachment Initialize(AttachmentShortTermIdentifier id)
		{
			PTAttachment result = null;
			using(BTAttachment service = new BTAttachment(true))
			{
				// Looked up as an Exchange attachment; null is returned when no row matches.
				DataTable attachment = service.GetAttachment(id,StoreSource.Exchange);
				if(attachment.Rows.Count > 0)
				{
					// Each call gets its own new cache, so nothing is shared with other lookups.
					result = PTAttachment.Initialize(attachment.Rows[0],new PTValueCache());
				}			
			}
			return result;
		}

		public override string ToString()
		{
			return DisplayName;
		}

		/// <summary>
		/// The <see cref="AttachmentShortTermIdentifier"/> of this attachment.
		/// </summary>
		public AttachmentShortTermIdentifier ShortTermIdentifier
		{
			get
			{
				// Gives the same result as EntryID, but through Convert instead of direct casts.
				return AttachmentShortTermIdentifier.Construct(System.Convert.ToInt32(Identifier.Identifier),
					Convert.ToInt64(MessageIdentifier.Identifier),this.StoreKey);
			}
		}
	}

	/// <summary>
	/// This class wraps the attachment data root
	/// </summary>
	public class PTAttachmentDataRoot:PTRow
	{
		#region Values
		/// <summary>
		/// Root of the attachment data
		/// c:\Vision\BlaBla\Attachments
		/// </summary>
		[Obfuscation(Exclude=true)]
		public string Root
		{
			get
			{
				if(Row["Root"] != System.DBNull.Value)
				{
					string result = Row["Root"].ToString();
					// The check ignores case; a root that does not end in "attachments" gets
					// "\Attachments\" appended, so a root that does keeps no trailing separator.
					if(!result.ToLower().EndsWith("attachments"))
					{
						result += "\\Attachments\\";
					}
					return result;
				}
				return "";
			}
		}
		/// <summary>
		/// Rooty type
		/// 
		/// note the related finctions and methods in the DLL!!! Not for normal user usage
		/// </summary>
		[Obfuscation(Exclude=true)]
		public int Type
		{
			get
			{
				if(Row["DataLocation"] != System.DBNull.Value)
				{
					return Convert.ToInt32(Row["DataLocation"]);
				}
				// -1 marks a missing data location and matches no DataLocation case in the
				// callers.
				return -1;
			}
		}
		#endregion

		#region Constructors
		internal PTAttachmentDataRoot(DataRow row, PTValueCache valueCache):base(row)
		{}		
		#endregion
	}
}
