namespace Vision.Tiers.Business
{
	using System;
	using System.Data;
	using System.Security.Principal;
	using System.Text;
	using Vision.Common;
	using Vision.Common.Identifiers;
	using Vision.Common.Storage;
	using Vision.Tiers.Data;

	/// <summary>
	/// Archived mailboxes (stores), the logins that reach them, their counters and logs.
	/// </summary>
	public class BTStore : BTTransactable
	{
		internal const int StoreException = 0;

		/// <summary>
		/// One access to a store by someone other than its owner, for the store's log.
		/// </summary>
		public class BTLogMetaData
		{
			public WindowsIdentity Login;
			public ItemPrimaryKey2 StoreID;
			public StoreLogEntryType Type;
			public object Data;
		}

		public BTStore()
		{
		}

		public BTStore(bool autoCommit)
			: base(autoCommit)
		{
		}

		private DTStore Data
		{
			get { return new DTStore(DataLayerTransaction, ConnectionString); }
		}

		public DataTable GetStore(Guid storeKey)
		{
			return Get(null, storeKey, null);
		}

		/// <summary>
		/// The store as reached by the login with the SID.
		/// </summary>
		public DataTable GetStore(Guid storeKey, byte[] sid)
		{
			DataTable table = new DataTable();
			Data.GetForLogin(table, storeKey, sid);
			return table;
		}

		public DataRow GetStore(ItemPrimaryKey2 storeID)
		{
			return FirstRow(Get(storeID, null, null));
		}

		public DataRow GetMainLogin(Guid storeKey)
		{
			DataRow row = FirstRow(Get(null, storeKey, null));
			return row == null || row["LoginID"] is DBNull ? null : row;
		}

		public DataTable GetAll()
		{
			DataTable table = new DataTable();
			Data.GetAll(table);
			return table;
		}

		public DataTable GetAssociatedStores(ItemPrimaryKey2 loginID, LoginAssociation association)
		{
			DataTable table = new DataTable();
			Data.GetAssociatedStores(table, loginID, (int)association);
			return table;
		}

		public DataTable GetAssociatedLogins(ItemPrimaryKey2 storeID, LoginAssociation association)
		{
			DataTable table = new DataTable();
			Data.GetAssociatedLogins(table, storeID, (int)association);
			return table;
		}

		public DataTable GetCounters(ItemPrimaryKey2 storeID)
		{
			DataTable table = new DataTable();
			Data.GetCounters(table, storeID);
			return table;
		}

		/// <summary>
		/// The store's root folder.
		/// </summary>
		public DataTable GetExchangeRoot(ItemPrimaryKey2 storeID)
		{
			DataTable table = new DataTable();
			new DTFolder(DataLayerTransaction, ConnectionString).GetSubFolders(table, null, storeID);
			return table;
		}

		public void GetStatics(ItemPrimaryKey2 storeID, out long messages, out long indexedMessages, out long attachments,
			out long indexedAttachments, out DateTime lastMessageImport, out DateTime lastMessageIndexed)
		{
			Data.GetStatistics(storeID, out messages, out indexedMessages, out attachments, out indexedAttachments,
				out lastMessageImport, out lastMessageIndexed);
		}

		/// <summary>
		/// Guid.Empty when no store has the record key.
		/// </summary>
		public Guid TranslateExchangeRecordKey(byte[] recordKey)
		{
			DataRow row = FirstRow(Get(null, null, recordKey));
			return row == null ? Guid.Empty : (Guid)row["StoreKey"];
		}

		public ItemPrimaryKey2 TranslateGuidKeyToIdentifier(Guid storeKey)
		{
			return new ItemPrimaryKey2((int)FirstRow(Get(null, storeKey, null))["Identifier"]);
		}

		public Guid TranslateIdentifierToGuidKey(ItemPrimaryKey2 storeID)
		{
			return (Guid)FirstRow(Get(storeID, null, null))["StoreKey"];
		}

		/// <summary>
		/// Adds an Exchange mailbox under its key (the mailbox GUID) with its owner as main login.
		/// </summary>
		public void AddExchangeStore(byte[] sid, LoginOrigin origin, string accountName, string displayName, byte[] mailBoxGUID,
			byte[] recordKey, byte[] ownerEntryID, StoreSource source, LoginAssociation association, out ItemPrimaryKey2 storeID)
		{
			ItemPrimaryKey2 loginID;
			new DTLogin(DataLayerTransaction, ConnectionString).Add(sid, (int)origin, accountName, displayName, out loginID);
			Data.Add(new Guid(mailBoxGUID), (int)source, recordKey, ownerEntryID, loginID, out storeID);
			Data.AddLogin(storeID, loginID, (int)association);
		}

		public void AddLogin(ItemPrimaryKey2 storeID, byte[] sid, LoginOrigin origin, string accountName, string displayName,
			LoginAssociation association)
		{
			ItemPrimaryKey2 loginID;
			new DTLogin(DataLayerTransaction, ConnectionString).Add(sid, (int)origin, accountName, displayName, out loginID);
			Data.AddLogin(storeID, loginID, (int)association);
		}

		public void RemoveLogin(SecurityIdentifier sid, ItemPrimaryKey2 storeID, LoginAssociation association)
		{
			byte[] data = new byte[sid.BinaryLength];
			sid.GetBinaryForm(data, 0);
			Data.RemoveLogin(storeID, data, (int)association);
		}

		public void RemoveLogin(ItemPrimaryKey2 storeID, LoginAssociation association)
		{
			Data.RemoveLogin(storeID, null, (int)association);
		}

		/// <summary>
		/// Logs the access with its data: the short-term identifier of the item opened, or the query text (UTF-8).
		/// </summary>
		public void AddLogEntry(BTLogMetaData metaData)
		{
			WindowsIdentifier user = new WindowsIdentifier(metaData.Login);
			// A login the archive holds keeps its names; an account new to it is added under its account name.
			DTLogin logins = new DTLogin(DataLayerTransaction, ConnectionString);
			DataTable login = new DataTable();
			logins.Get(login, user.Data, (int)user.Origin);
			ItemPrimaryKey2 loginID;
			if (login.Rows.Count > 0)
				loginID = new ItemPrimaryKey2((int)login.Rows[0]["Identifier"]);
			else
			{
				string name = user.AccountName;
				logins.Add(user.Data, (int)user.Origin, name, name, out loginID);
			}
			ShortTermIdentifier item = metaData.Data as ShortTermIdentifier;
			byte[] data = item != null ? item.ToByteArray() : Encoding.UTF8.GetBytes(Convert.ToString(metaData.Data));
			Data.AddLogEntry(metaData.StoreID, loginID, (int)metaData.Type, data);
		}

		public DataTable GetLogEntries(ItemPrimaryKey2 storeID)
		{
			DataTable table = new DataTable();
			Data.GetLogEntries(table, storeID);
			return table;
		}

		public void SyncIndexCounters()
		{
			Data.SyncIndexCounters();
		}

		/// <summary>
		/// Marks the messages indexed and records the outcome for their attachments.
		/// </summary>
		public void SetItemIndexedStatus(MessageEntryID[] messages, FileIndexIndexStatus[] attachments)
		{
			DTMessage message = new DTMessage(DataLayerTransaction, ConnectionString);
			foreach (MessageEntryID entryID in messages)
				message.SetIndexed(entryID);
			DTAttachment attachment = new DTAttachment(DataLayerTransaction, ConnectionString);
			foreach (FileIndexIndexStatus status in attachments)
				attachment.SetIndexed(status.EntryID, status.Status == (int)FileIndexStatusFlag.ok);
		}

		/// <summary>
		/// A null store clears the log of every store.
		/// </summary>
		public void ClearExceptionLogs(ItemPrimaryKey2 storeID)
		{
			Data.ClearExceptions(storeID);
		}

		public static DataTable GetExceptionLog(ItemPrimaryKey2 storeID, StoreSource source)
		{
			return GetExceptionLog(storeID, StoreException);
		}

		/// <summary>
		/// The entries of the source (store, folder or message) with their StoreID; a null store reads
		/// those of every store.
		/// </summary>
		internal static DataTable GetExceptionLog(ItemPrimaryKey2 storeID, int exceptionSource)
		{
			using (BTStore store = new BTStore(true))
			{
				DataTable table = new DataTable();
				store.Data.GetExceptions(table, storeID, exceptionSource);
				return table;
			}
		}

		private DataTable Get(ItemPrimaryKey2 storeID, object storeKey, byte[] recordKey)
		{
			DataTable table = new DataTable();
			Data.Get(table, storeID, storeKey, recordKey);
			return table;
		}
	}
}
