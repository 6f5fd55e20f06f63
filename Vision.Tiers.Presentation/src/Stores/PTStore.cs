/*
 * Represents one mail store backed by a database row. Each store kind supplies the abstract
 * message, folder and opening members, and static helpers cover store lookup, logging, index
 * status and key translation. Initialize picks the concrete class from the row's StoreSource, so
 * only Exchange rows produce an object. StoreRow keeps a per-thread cache of store rows and
 * fetches from the business tier on a miss. Log entries are written on separate threads, and any
 * failure there is ignored.
 */
using System;
using System.Collections;
using System.Threading;
using System.Windows.Forms;
using System.Data;

using Vision.Common;
using Vision.Common.Storage;
using Vision.Tiers.Business;
using Vision.Tiers.Presentation;
using Vision.Tiers.Presentation.Logins;
using Vision.Tiers.Presentation.Events;
using Vision.Tiers.Presentation.Messages;
using Vision.Tiers.Presentation.Folders;
using Vision.Tiers.Presentation.Attachments;


namespace Vision.Tiers.Presentation.Stores
{
	public abstract class PTStore : PTRow
	{
		#region Const / Data

		/// <summary>
		/// The session that loaded this store. It is set only by the protected constructor and
		/// stays null after the parameterless one.
		/// </summary>
		private PTSession _Login = null;

		#endregion

		#region Properties

		public abstract PTMessages Messages
		{
			get;	
		}

		public abstract PTFolder Root
		{
			get;	
		}

		#endregion

		#region Meta Methods

		internal abstract PTMessage OpenMessage( MessageEntryID entryID);

		internal abstract PTAttachment OpenAttachment(AttachmentEntryID entryID);

		#endregion

		#region Expose Properties

		public PTStoreStatistics Statistics
		{
			get
			{
				// Each read builds a new statistics object for this store.
				return new PTStoreStatistics(this);
			}
		}

		private StoreIndexFlags IndexFlags
		{
			set
			{
				this.Row["IndexFlags"] = value;
			}
			get
			{
				// A database null maps to Unknown. Any other value must be a boxed int, or the
				// unboxing cast throws InvalidCastException.
				if(this.Row["IndexFlags"] != System.DBNull.Value)
				{
					return (StoreIndexFlags)(int)this.Row["IndexFlags"];
				}
				return StoreIndexFlags.Unknown;
			}
		}		

		public PTNonIndexedMessages NonIndexedMessages
		{
			get
			{
				return new PTNonIndexedMessages(StoreID);
			}
		}

		public StoreSource Source
		{
			get
			{
				// The column must hold a boxed Int16; unboxing any other type throws
				// InvalidCastException.
				return (StoreSource)(short)this.Row["StoreSource"];
			}
		}

		public LoginAssociation LoginAssociation
		{
			get
			{
				// Same Int16 requirement as Source.
				return (LoginAssociation)(short)this.Row["Association"];
			}
		}

		public ItemPrimaryKey2 StoreID
		{
			get{return new ItemPrimaryKey2((int)this.Row["StoreIdentifier"]);}
		}

		public Guid Key
		{
			get{return (Guid)this.Row["StoreKey"];}
		}

		public string LoginDisplayName
		{
            get
            {
                // Checks that each column exists before reading it, since DataRow throws for an
                // unknown column name. DisplayName wins when it holds a value, LoginDisplayName
                // comes next, and otherwise the result is an empty string.
                if ((this.Row.Table.Columns.Contains("DisplayName")) && (this.Row["DisplayName"] != DBNull.Value))
                    return this.Row["DisplayName"].ToString();
                else if ((this.Row.Table.Columns.Contains("LoginDisplayName")) && (this.Row["LoginDisplayName"] != DBNull.Value))
                    return this.Row["LoginDisplayName"].ToString();
                return "";
            }
		}

		public string LoginAccountName
		{
            get
            {
                // Same order as LoginDisplayName: AccountName, then LoginAccountName, then an
                // empty string.
                if ((this.Row.Table.Columns.Contains("AccountName")) && (this.Row["AccountName"] != DBNull.Value))
                    return this.Row["AccountName"].ToString();
                else if ((this.Row.Table.Columns.Contains("LoginAccountName")) && (this.Row["LoginAccountName"] != DBNull.Value))
                    return this.Row["LoginAccountName"].ToString();
                return "";
            }
		}


		#endregion
		
		#region Construction
		
		public PTStore()
		{
		}

		protected internal PTStore( PTSession login, DataRow row) : base(row)
		{
			this._Login = login;
		}

		internal static StoreSource GetStoreSource(int storeID)
		{
			return GetStoreSource(new ItemPrimaryKey2(storeID));
		}

		internal static StoreSource GetStoreSource(ItemPrimaryKey2 storeID)
		{
			// Returns -1 cast to StoreSource when the row's StoreSource is a database null.
			// Convert.ToInt32 accepts any numeric column type, unlike the Int16 cast in Source.
			StoreSource src = (StoreSource)(-1);
			DataRow row = StoreRow(storeID);
			if (row["StoreSource"] != DBNull.Value)
			{
				src = (StoreSource)Convert.ToInt32(row["StoreSource"]);
			}

			return src;
		}

		/// <summary>
		/// A ThreadStatic initializer runs only on the first thread that touches the class, so
		/// other threads see null here until StoreRow creates their own cache. Each thread
		/// therefore holds its own row table.
		/// </summary>
		[ThreadStatic] private static ObjectCache _StoreRowsCache = new ObjectCache(new Hashtable(), new TimeSpan(0));

		internal static DataRow StoreRow(ItemPrimaryKey2 storeID)
		{
			DataRow row = null;

			if(_StoreRowsCache == null)
			{
				_StoreRowsCache = new ObjectCache(new Hashtable(), new TimeSpan(0));
			}

			lock(_StoreRowsCache)
			{
				Hashtable stores = null;

				// While the cache is live, its table is reused. Once it reports TimedOut, a fresh
				// empty table with a five-minute span replaces it, and every row is fetched again
				// on demand.
				if(_StoreRowsCache != null && !_StoreRowsCache.TimedOut)
				{
					// Get live cache.
					stores = _StoreRowsCache.Val as Hashtable;
				}
				else
				{
					// Create non-live cache.
					_StoreRowsCache = new ObjectCache(new Hashtable(), new TimeSpan(0,5,0));
					stores = _StoreRowsCache.Val as Hashtable;
				}

				// Check for live reference.
				row = stores[storeID.Identifier] as DataRow;

				// A miss, including a key whose stored value is null, goes to the business tier,
				// and the result is stored under the store's identifier.
				if(row == null)
				{
					using(BTStore server = new BTStore(true))
					{
						row = server.GetStore(storeID);
						stores[storeID.Identifier] = row;
					}
				}
			}

			return row;
		}

		internal static PTStore Initialize(PTSession login, DataRow row)
		{
			PTStore ret = null;

			// Exchange rows get a PTExchangeStore, while Internet and unknown sources return null.
			// Callers such as PTStores.Current pass that null on.
			switch((StoreSource)Convert.ToInt32(row["StoreSource"]))
			{
				case StoreSource.Exchange:
					ret = new PTExchangeStore(login, row);
					break;
				case StoreSource.Internet:
					break;
				default:
					break;
			}
			return ret;
		}
		
		internal static PTStore Initialize(PTSession login, Guid storeKey)
		{
			PTStore ret = null;

			BTLogin l = new BTLogin();
			// Looks up the store by key among those of this session's login. It throws when none
			// is found, instead of returning null as the row overload can.
			DataRow row = l.GetStore(login.LoginID, storeKey);

			if(row != null)
				ret = Initialize(login, row);
			else			
				throw (new Exception("Store not found."));

			return ret;
		}

		#endregion 
		
		#region Static Methods
		
		#region Store Creation / Connecting / Others

		public override string ToString()
		{
			return String.Format("Mailbox-" + LoginDisplayName);
		}

		#endregion

		#region Meta Methods

		public PTMessage OpenMessage( Int64 identifier)
		{
			// Builds an entry ID scoped to this store's identifier and hands it to the
			// store-specific overload.
			return OpenMessage(new MessageEntryID(new ItemPrimaryKey2(identifier), StoreID));
		}

		public PTAttachment OpenAttachment(int identifier, Int64 messageID)
		{
			return OpenAttachment(new AttachmentEntryID(new ItemPrimaryKey2(identifier), new ItemPrimaryKey2(messageID), StoreID));
		}

		#endregion

		#region General Methods

		internal static void WriteLog(StoreLogEntryType type, object data, PTWindowsIdentifier login, ItemPrimaryKey2 storeID)
		{
			BTStore.BTLogMetaData metaData = new BTStore.BTLogMetaData();
			metaData.Login = login.WindowsID;
			metaData.StoreID = storeID;
			metaData.Type = type;
			metaData.Data = data;

			// Each entry gets its own thread and the caller does not wait. Entries may therefore
			// be written out of order, and failures never reach the caller.
			Thread logThread = new Thread(new ParameterizedThreadStart(WriteLogLog));
			logThread.Start(metaData);
		}

		private static void WriteLogLog(object data)
		{
			try
			{
				BTStore.BTLogMetaData metaData = (BTStore.BTLogMetaData)data;

				// It's been discussed that we don't want to log owner activity.
				BTLogin login = new BTLogin();
				// Entries are written only when the login is not the primary owner of the store.
				// Every exception, including one from the owner check, is swallowed by the empty
				// catch.
				if(!login.IsPrimaryStoreOwner(WindowsSignIn.SignIn.User(metaData.Login.Token), metaData.StoreID))
				{
					using(BTStore server = new BTStore())
					{
						server.AddLogEntry(metaData);

						server.Commit();
					}
				}
			}
			catch{}
		}

		#endregion

		#region Indexing

		public static void SyncIndexCounters()
		{
			using(BTStore server = new BTStore())
			{
				server.SyncIndexCounters();
				server.Commit();
			}
		}

		public static void SetItemIndexedStatus(MessageEntryID[] messageList, FileIndexIndexStatus[] fileIndexIndexStatusList)
		{
			using(BTStore server = new BTStore())
			{
				// The status update and the counter resync share one BTStore and are committed
				// together by the single Commit.
				server.SetItemIndexedStatus(messageList, fileIndexIndexStatusList);
				server.SyncIndexCounters();
				server.Commit();
			}
		}

		#endregion

		#region Identifier Shifts

		public static Guid TranslateIdentifierToGuidKey(ItemPrimaryKey2 id)
		{
			using(BTStore store = new BTStore(true))
			{
				return store.TranslateIdentifierToGuidKey(id);
			}
		}

		public static ItemPrimaryKey2 TranslateGuidKeyToIdentifier(Guid key)
		{
			using(BTStore store = new Vision.Tiers.Business.BTStore(true))
			{
				return store.TranslateGuidKeyToIdentifier(key);
			}
		}

		#endregion

		#endregion
	}
}
