/*
 * Stores and queries the folders of a store and their synchronization state, one stored procedure
 * per method. Folders are addressed either by an ItemPrimaryKey2 identifier together with the
 * store's identifier, or by a binary source key within the store. Methods that return a value
 * through an output parameter put it last in the parameter array, run Execute, then read that
 * slot's Value by index; the others fill a caller-supplied DataTable. Folder keys go as BigInt and
 * store keys as Int.
 */
namespace Vision.Tiers.Data
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using Vision.Common;

    public class DTFolder : DTBase
    {
        private const string StoredProcAddExchange = "Folder_AddExchange";
        private const string StoredProcGet = "Folder_Get";
        private const string StoredProcGetSubFolders = "Folder_GetSubFolders";
        private const string StoredProcGetSubFolderCount = "Folder_GetSubFolderCount";
        private const string StoredProcGetMessageIdentifiers = "Folder_GetMessageIdentifiers";
        private const string StoredProcGetMessageCount = "Folder_GetMessageCount";
        private const string StoredProcGetPath = "Folder_GetPath";
        private const string StoredProcSetStatus = "Folder_SetStatus";
        private const string StoredProcGetSyncState = "Folder_GetSyncState";
        private const string StoredProcSetDateTimeSyncState = "Folder_SetDateTimeSyncState";
        private const string StoredProcEmptySyncState = "Folder_EmptySyncState";

        public DTFolder(DTTransaction transaction, string connectionString)
            : base(transaction, connectionString)
        {
        }

        public void AddExchange(ItemPrimaryKey2 parentID, ItemPrimaryKey2 storeID, byte[] sourceKey, byte[] parentSourceKey,
            byte[] changeKey, string displayName, object securityDescriptorChecksum, byte[] aclData, int flags, string containerClass,
            out ItemPrimaryKey2 folderID)
        {
            // The SecurityDescriptorChecksum argument is typed object rather than Guid, so it can
            // hold something other than a Guid, such as null.
            SqlParameter[] parameters =
            {
                P("@ParentID", SqlDbType.BigInt, Key(parentID)), P("@StoreID", SqlDbType.Int, Key(storeID)),
                P("@SourceKey", SqlDbType.VarBinary, sourceKey), P("@ParentSourceKey", SqlDbType.VarBinary, parentSourceKey),
                P("@ChangeKey", SqlDbType.VarBinary, changeKey), P("@DisplayName", SqlDbType.NVarChar, displayName),
                P("@SecurityDescriptorChecksum", SqlDbType.UniqueIdentifier, securityDescriptorChecksum),
                P("@AclData", SqlDbType.Image, aclData), P("@Flags", SqlDbType.Int, flags),
                P("@ContainerClass", SqlDbType.NVarChar, containerClass), Out("@FolderID", SqlDbType.BigInt)
            };
            Execute(StoredProcAddExchange, parameters);
            // Index 10 is the Out parameter for @FolderID; adding or reordering parameters above
            // it shifts this index, and a DBNull output would make Convert.ToInt64 throw
            // InvalidCastException.
            folderID = new ItemPrimaryKey2(Convert.ToInt64(parameters[10].Value));
        }

        /// <summary>
        /// The folder of a store by identifier or by source key.
        /// </summary>
        public void Get(DataTable dataTable, ItemPrimaryKey2 folderID, byte[] sourceKey, ItemPrimaryKey2 storeID)
        {
            // Which of the identifier and the source key wins when both are given is decided by
            // the stored procedure, not here.
            SqlParameter[] parameters =
            {
                P("@FolderID", SqlDbType.BigInt, Key(folderID)), P("@SourceKey", SqlDbType.VarBinary, sourceKey),
                P("@StoreID", SqlDbType.Int, Key(storeID))
            };
            Fill(dataTable, StoredProcGet, parameters);
        }

        public void GetSubFolders(DataTable dataTable, ItemPrimaryKey2 folderID, ItemPrimaryKey2 storeID)
        {
            SqlParameter[] parameters = { P("@FolderID", SqlDbType.BigInt, Key(folderID)), P("@StoreID", SqlDbType.Int, Key(storeID)) };
            Fill(dataTable, StoredProcGetSubFolders, parameters);
        }

        public void GetSubFolderCount(ItemPrimaryKey2 folderID, ItemPrimaryKey2 storeID, out ulong count)
        {
            SqlParameter[] parameters =
            {
                P("@FolderID", SqlDbType.BigInt, Key(folderID)), P("@StoreID", SqlDbType.Int, Key(storeID)), Out("@FolderCount", SqlDbType.BigInt)
            };
            Execute(StoredProcGetSubFolderCount, parameters);
            // Index 2 is @FolderCount; Convert.ToUInt64 throws OverflowException on a negative
            // count and InvalidCastException on DBNull.
            count = Convert.ToUInt64(parameters[2].Value);
        }

        /// <summary>
        /// A page of the message identifiers of a folder, or of the whole store for a null folder.
        /// </summary>
        public void GetMessageIdentifiers(DataTable dataTable, ItemPrimaryKey2 folderID, ItemPrimaryKey2 storeID, ulong start, uint size)
        {
            // The unsigned paging values are cast without a check: unless the project compiles
            // checked arithmetic, a start above long.MaxValue turns negative, and a size of
            // 3,000,000,000 becomes -1,294,967,296.
            SqlParameter[] parameters =
            {
                P("@FolderID", SqlDbType.BigInt, Key(folderID)), P("@StoreID", SqlDbType.Int, Key(storeID)),
                P("@Start", SqlDbType.BigInt, (long)start), P("@Size", SqlDbType.Int, (int)size)
            };
            Fill(dataTable, StoredProcGetMessageIdentifiers, parameters);
        }

        public void GetMessageCount(ItemPrimaryKey2 folderID, ItemPrimaryKey2 storeID, out ulong count)
        {
            SqlParameter[] parameters =
            {
                P("@FolderID", SqlDbType.BigInt, Key(folderID)), P("@StoreID", SqlDbType.Int, Key(storeID)), Out("@MessageCount", SqlDbType.BigInt)
            };
            Execute(StoredProcGetMessageCount, parameters);
            // Same index rule as GetSubFolderCount: slot 2 is @MessageCount.
            count = Convert.ToUInt64(parameters[2].Value);
        }

        public void GetPath(DataTable dataTable, ItemPrimaryKey2 folderID, ItemPrimaryKey2 storeID)
        {
            SqlParameter[] parameters = { P("@FolderID", SqlDbType.BigInt, Key(folderID)), P("@StoreID", SqlDbType.Int, Key(storeID)) };
            Fill(dataTable, StoredProcGetPath, parameters);
        }

        public void SetStatus(byte[] sourceKey, int status, ItemPrimaryKey2 storeID)
        {
            // The folder is found by source key within the store rather than by its identifier;
            // the status is a plain int whose values the procedure defines.
            SqlParameter[] parameters =
            {
                P("@SourceKey", SqlDbType.VarBinary, sourceKey), P("@Status", SqlDbType.Int, status), P("@StoreID", SqlDbType.Int, Key(storeID))
            };
            Execute(StoredProcSetStatus, parameters);
        }

        public void GetSyncState(DataTable dataTable, byte[] sourceKey, ItemPrimaryKey2 storeID)
        {
            // Sync state is looked up by the same source key and store pair that
            // SetDateTimeSyncState and EmptySyncState write to.
            SqlParameter[] parameters = { P("@SourceKey", SqlDbType.VarBinary, sourceKey), P("@StoreID", SqlDbType.Int, Key(storeID)) };
            Fill(dataTable, StoredProcGetSyncState, parameters);
        }

        public void SetDateTimeSyncState(byte[] sourceKey, ItemPrimaryKey2 storeID, DateTime lastProcessed)
        {
            // lastProcessed goes as SQL Server datetime, whose range begins in 1753, so
            // DateTime.MinValue can't be stored.
            SqlParameter[] parameters =
            {
                P("@SourceKey", SqlDbType.VarBinary, sourceKey), P("@StoreID", SqlDbType.Int, Key(storeID)),
                P("@LastProcessed", SqlDbType.DateTime, lastProcessed)
            };
            Execute(StoredProcSetDateTimeSyncState, parameters);
        }

        /// <summary>
        /// Empties the hierarchy or the content state of one folder, or of every folder of the store for a null source key.
        /// </summary>
        public void EmptySyncState(byte[] sourceKey, ItemPrimaryKey2 storeID, bool hierachy)
        {
            // The flag's parameter is spelled @Hierachy; the stored procedure's parameter must
            // carry that same name, or the call fails.
            SqlParameter[] parameters =
            {
                P("@SourceKey", SqlDbType.VarBinary, sourceKey), P("@StoreID", SqlDbType.Int, Key(storeID)), P("@Hierachy", SqlDbType.Bit, hierachy)
            };
            Execute(StoredProcEmptySyncState, parameters);
        }
    }
}
