/*
 * Stores and reads archived Exchange folders: adding or renewing them, their synchronization
 * states and status, paging through sub-folders and messages, folder paths, and the folder entries
 * of the import exception log. Each call builds a fresh DTFolder through the Data property, bound
 * to the instance's current data-layer transaction. Lookups that yield one row go through the
 * private Get or GetSyncState and take the first row of the filled table.
 */
namespace Vision.Tiers.Business
{
	using System;
	using System.Data;
	using Vision.Common;
	using Vision.Common.Storage;
	using Vision.Tiers.Data;

	/// <summary>
	/// Archived Exchange folders, their synchronization state and their pages of messages.
	/// </summary>
	public class BTFolder : BTTransactable
	{
		/// <summary>
		/// Source code of folder entries in the shared exception log; BTStore uses 0 for stores and
		/// BTMessage 2 for messages.
		/// </summary>
		internal const int FolderException = 1;

		public BTFolder()
		{
		}

		public BTFolder(bool autoCommit)
			: base(autoCommit)
		{
		}

		private DTFolder Data
		{
			get { return new DTFolder(DataLayerTransaction, ConnectionString); }
		}

		/// <summary>
		/// Adds the folder, or renews the one with the same source key; its security descriptor is kept once per checksum.
		/// </summary>
		public void AddExchangeFolder(ItemPrimaryKey2 parentID, ItemPrimaryKey2 storeID, byte[] sourceKey, byte[] parentSourceKey,
			byte[] changeKey, string displayName, byte[] securityDescriptor, byte[] aclData, FolderFlags flags, string containerClass,
			out ItemPrimaryKey2 folderID)
		{
			// Kept as object so that a folder without a security descriptor passes null to the
			// data layer instead of a Guid.
			object checksum = null;
			if (securityDescriptor != null)
			{
				checksum = ToolBox.GetChecksum(securityDescriptor);
				// The descriptor is stored under its checksum, through the same DTMessage call
				// used for message descriptors, before the folder row refers to it.
				new DTMessage(DataLayerTransaction, ConnectionString).AddSecurityDescriptor((Guid)checksum, securityDescriptor);
			}
			Data.AddExchange(parentID, storeID, sourceKey, parentSourceKey, changeKey, displayName, checksum, aclData, (int)flags,
				containerClass, out folderID);
		}

		public DataRow GetExchangeFolderDateTimeSyncState(byte[] sourceKey, ItemPrimaryKey2 storeID)
		{
			// Reads the same sync-state row as GetExchangeFolderSyncState.
			return GetExchangeFolderSyncState(sourceKey, storeID);
		}

		public void SetExchangeFolderDateTimeSyncState(byte[] sourceKey, ItemPrimaryKey2 storeID, DateTime lastProcessed)
		{
			Data.SetDateTimeSyncState(sourceKey, storeID, lastProcessed);
		}

		/// <summary>
		/// Where the folder's hierarchy and content states lie, for IO.BTStream.
		/// </summary>
		public DataRow GetExchangeFolderSyncState(byte[] sourceKey, ItemPrimaryKey2 storeID)
		{
			DataTable table = new DataTable();
			Data.GetSyncState(table, sourceKey, storeID);
			return FirstRow(table);
		}

		public void EmptyExchangeFolderSyncState(byte[] sourceKey, ItemPrimaryKey2 storeID, bool hierachy)
		{
			Data.EmptySyncState(sourceKey, storeID, hierachy);
		}

		public void EmptyExchangeFolderSyncStates(ItemPrimaryKey2 storeID, bool hierachy)
		{
			// Passes no source key, so the call is not narrowed to one folder of the store.
			Data.EmptySyncState(null, storeID, hierachy);
		}

		public void SetExchangeFolderStatus(byte[] sourceKey, RowStatus status, ItemPrimaryKey2 storeID)
		{
			Data.SetStatus(sourceKey, (int)status, storeID);
		}

		public DataRow GetExchangeFolder(byte[] sourceKey, ItemPrimaryKey2 storeID)
		{
			// Only one of folderID and sourceKey is given to Get; the other stays null, which
			// picks the kind of lookup.
			return Get(null, sourceKey, storeID);
		}

		public DataRow GetExchangeFolder(ItemPrimaryKey2 folderID, ItemPrimaryKey2 storeID)
		{
			return Get(folderID, null, storeID);
		}

		public DataTable GetExchangeSubFolders(ItemPrimaryKey2 folderID, ItemPrimaryKey2 storeID)
		{
			DataTable table = new DataTable();
			Data.GetSubFolders(table, folderID, storeID);
			return table;
		}

		public void GetExchangeSubFolderCount(ItemPrimaryKey2 folderID, ItemPrimaryKey2 storeID, out ulong count)
		{
			Data.GetSubFolderCount(folderID, storeID, out count);
		}

		public DataTable GetExchangeMessageIdentifiers(ItemPrimaryKey2 folderID, ItemPrimaryKey2 storeID, ulong start, uint size)
		{
			DataTable table = new DataTable();
			Data.GetMessageIdentifiers(table, folderID, storeID, start, size);
			return table;
		}

		public void GetExchangeMessageCount(ItemPrimaryKey2 folderID, ItemPrimaryKey2 storeID, out ulong count)
		{
			Data.GetMessageCount(folderID, storeID, out count);
		}

		public DataTable GetExchangeMessageIdentifiersOnStore(ItemPrimaryKey2 storeID, ulong start, uint size)
		{
			// A null folder asks for the messages of the whole store, with the same paging
			// arguments.
			return GetExchangeMessageIdentifiers(null, storeID, start, size);
		}

		public void GetExchangeMessageCountOnStore(ItemPrimaryKey2 storeID, out ulong count)
		{
			Data.GetMessageCount(null, storeID, out count);
		}

		public DataTable GetFolderPath(ItemPrimaryKey2 folderID, ItemPrimaryKey2 storeID)
		{
			DataTable table = new DataTable();
			Data.GetPath(table, folderID, storeID);
			return table;
		}

		public static DataTable GetExceptionLog(ItemPrimaryKey2 storeID, StoreSource source)
		{
			// Static and opening its own store instance; it reads only the FolderException
			// entries.
			return BTStore.GetExceptionLog(storeID, FolderException);
		}

		private DataRow Get(ItemPrimaryKey2 folderID, byte[] sourceKey, ItemPrimaryKey2 storeID)
		{
			DataTable table = new DataTable();
			Data.Get(table, folderID, sourceKey, storeID);
			return FirstRow(table);
		}
	}
}
