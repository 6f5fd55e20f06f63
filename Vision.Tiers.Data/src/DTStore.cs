/*
 * Reads and writes store records and the data attached to them: the logins associated with a
 * store, its log entries, its message and attachment counters, and the exception log written
 * during import. Each method builds a SqlParameter array and passes it, with a procedure name
 * constant, to one of two helpers. Fill loads rows into a DataTable the caller supplies. Execute
 * runs the procedure, and output parameters are then read back by their position in the array. Add
 * returns the store ID that most other methods take, so a new store must be added before any of
 * its logins, counters or log entries.
 */
namespace Vision.Tiers.Data
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.Text;
    using Vision.Common;

    public class DTStore : DTBase
    {
        private const string StoredProcGet = "Store_Get";
        private const string StoredProcGetForLogin = "Store_GetForLogin";
        private const string StoredProcGetAll = "Store_GetAll";
        private const string StoredProcGetAssociatedStores = "Store_GetAssociatedStores";
        private const string StoredProcGetAssociatedLogins = "Store_GetAssociatedLogins";
        private const string StoredProcGetCounters = "Store_GetCounters";
        private const string StoredProcGetStatistics = "Store_GetStatistics";
        private const string StoredProcAdd = "Store_Add";
        private const string StoredProcAddLogin = "Store_AddLogin";
        private const string StoredProcRemoveLogin = "Store_RemoveLogin";
        private const string StoredProcAddLogEntry = "Store_AddLogEntry";
        private const string StoredProcGetLogEntries = "Store_GetLogEntries";
        private const string StoredProcIncrementCounters = "Store_IncrementCounters";
        private const string StoredProcSyncIndexCounters = "Store_SyncIndexCounters";
        /// <summary>
        /// The exception log uses its own ExceptionLog_ procedures, yet its methods still take a
        /// store ID like the rest.
        /// </summary>
        private const string StoredProcAddException = "ExceptionLog_Add";
        private const string StoredProcGetExceptions = "ExceptionLog_Get";
        private const string StoredProcClearExceptions = "ExceptionLog_Clear";
        private const string StoredProcRemoveException = "ExceptionLog_Remove";

        public DTStore(DTTransaction transaction, string connectionString)
            : base(transaction, connectionString)
        {
        }

        /// <summary>
        /// Store rows with their main login, by identifier, key or record key (null for any).
        /// </summary>
        public void Get(DataTable dataTable, ItemPrimaryKey2 storeID, object storeKey, byte[] recordKey)
        {
            // storeKey is typed object, not Guid, so either a boxed Guid or null fits the
            // UniqueIdentifier parameter; recordKey is sent as raw VarBinary.
            SqlParameter[] parameters =
            {
                P("@StoreID", SqlDbType.Int, Key(storeID)), P("@StoreKey", SqlDbType.UniqueIdentifier, storeKey),
                P("@RecordKey", SqlDbType.VarBinary, recordKey)
            };
            Fill(dataTable, StoredProcGet, parameters);
        }

        public void GetForLogin(DataTable dataTable, Guid storeKey, byte[] loginData)
        {
            // Here the store key is a plain Guid, so it is always sent, together with the login
            // data as VarBinary.
            SqlParameter[] parameters = { P("@StoreKey", SqlDbType.UniqueIdentifier, storeKey), P("@LoginData", SqlDbType.VarBinary, loginData) };
            Fill(dataTable, StoredProcGetForLogin, parameters);
        }

        public void GetAll(DataTable dataTable)
        {
            Fill(dataTable, StoredProcGetAll);
        }

        public void GetAssociatedStores(DataTable dataTable, ItemPrimaryKey2 loginID, int association)
        {
            // Association is sent as SmallInt and must fit -32768 to 32767; the same code names
            // the link in AddLogin and RemoveLogin.
            SqlParameter[] parameters = { P("@LoginID", SqlDbType.Int, Key(loginID)), P("@Association", SqlDbType.SmallInt, association) };
            Fill(dataTable, StoredProcGetAssociatedStores, parameters);
        }

        public void GetAssociatedLogins(DataTable dataTable, ItemPrimaryKey2 storeID, int association)
        {
            // The reverse of GetAssociatedStores: from one store to its logins under the same
            // association code.
            SqlParameter[] parameters = { P("@StoreID", SqlDbType.Int, Key(storeID)), P("@Association", SqlDbType.SmallInt, association) };
            Fill(dataTable, StoredProcGetAssociatedLogins, parameters);
        }

        public void GetCounters(DataTable dataTable, ItemPrimaryKey2 storeID)
        {
            Fill(dataTable, StoredProcGetCounters, P("@StoreID", SqlDbType.Int, Key(storeID)));
        }

        public void GetStatistics(ItemPrimaryKey2 storeID, out long messages, out long indexedMessages, out long attachments,
            out long indexedAttachments, out DateTime lastMessageImport, out DateTime lastMessageIndexed)
        {
            // Index 0 is the only input; outputs 1 to 6 are read back below by position, so the
            // order of the initializer decides which out value each one fills.
            SqlParameter[] parameters =
            {
                P("@StoreID", SqlDbType.Int, Key(storeID)), Out("@MessageCount", SqlDbType.BigInt), Out("@IndexedMessageCount", SqlDbType.BigInt),
                Out("@AttachmentCount", SqlDbType.BigInt), Out("@IndexedAttachmentCount", SqlDbType.BigInt),
                Out("@LastMessageImport", SqlDbType.DateTime), Out("@LastMessageIndexed", SqlDbType.DateTime)
            };
            Execute(StoredProcGetStatistics, parameters);
            // A null output becomes 0 for a count or DateTime.MinValue for a time; for example, a
            // store with no recorded last import reports MinValue, which callers can test for
            // instead of DBNull.
            messages = parameters[1].Value is DBNull ? 0 : Convert.ToInt64(parameters[1].Value);
            indexedMessages = parameters[2].Value is DBNull ? 0 : Convert.ToInt64(parameters[2].Value);
            attachments = parameters[3].Value is DBNull ? 0 : Convert.ToInt64(parameters[3].Value);
            indexedAttachments = parameters[4].Value is DBNull ? 0 : Convert.ToInt64(parameters[4].Value);
            lastMessageImport = parameters[5].Value is DBNull ? DateTime.MinValue : Convert.ToDateTime(parameters[5].Value);
            lastMessageIndexed = parameters[6].Value is DBNull ? DateTime.MinValue : Convert.ToDateTime(parameters[6].Value);
        }

        /// <summary>
        /// Adds the store with its main login, or finds the one with the same key and renews it.
        /// </summary>
        public void Add(Guid storeKey, int storeSource, byte[] recordKey, byte[] ownerEntryID, ItemPrimaryKey2 loginID, out ItemPrimaryKey2 storeID)
        {
            SqlParameter[] parameters =
            {
                P("@StoreKey", SqlDbType.UniqueIdentifier, storeKey), P("@StoreSource", SqlDbType.SmallInt, storeSource),
                P("@RecordKey", SqlDbType.VarBinary, recordKey), P("@OwnerEntryID", SqlDbType.VarBinary, ownerEntryID),
                P("@LoginID", SqlDbType.Int, Key(loginID)), Out("@StoreID", SqlDbType.Int)
            };
            Execute(StoredProcAdd, parameters);
            // @StoreID sits at index 5 and goes through Convert.ToInt32 with no DBNull check, so
            // the procedure must return an ID both when it adds a store and when it finds an
            // existing one.
            storeID = new ItemPrimaryKey2(Convert.ToInt32(parameters[5].Value));
        }

        /// <summary>
        /// Links a login to a store under an association code; RemoveLogin is the counterpart.
        /// </summary>
        public void AddLogin(ItemPrimaryKey2 storeID, ItemPrimaryKey2 loginID, int association)
        {
            SqlParameter[] parameters =
            {
                P("@StoreID", SqlDbType.Int, Key(storeID)), P("@LoginID", SqlDbType.Int, Key(loginID)),
                P("@Association", SqlDbType.SmallInt, association)
            };
            Execute(StoredProcAddLogin, parameters);
        }

        /// <summary>
        /// Removes the login with the given data from the store, or every login of the association for null.
        /// </summary>
        public void RemoveLogin(ItemPrimaryKey2 storeID, byte[] loginData, int association)
        {
            // Here a login is picked by its data bytes, whereas AddLogin takes a login ID.
            SqlParameter[] parameters =
            {
                P("@StoreID", SqlDbType.Int, Key(storeID)), P("@LoginData", SqlDbType.VarBinary, loginData),
                P("@Association", SqlDbType.SmallInt, association)
            };
            Execute(StoredProcRemoveLogin, parameters);
        }

        public void AddLogEntry(ItemPrimaryKey2 storeID, ItemPrimaryKey2 loginID, int type, byte[] data)
        {
            // type goes as TinyInt, so it must lie between 0 and 255; data is sent as raw bytes.
            SqlParameter[] parameters =
            {
                P("@StoreID", SqlDbType.Int, Key(storeID)), P("@LoginID", SqlDbType.Int, Key(loginID)),
                P("@Type", SqlDbType.TinyInt, type), P("@Data", SqlDbType.VarBinary, data)
            };
            Execute(StoredProcAddLogEntry, parameters);
        }

        public void GetLogEntries(DataTable dataTable, ItemPrimaryKey2 storeID)
        {
            Fill(dataTable, StoredProcGetLogEntries, P("@StoreID", SqlDbType.Int, Key(storeID)));
        }

        public void IncrementCounters(ItemPrimaryKey2 storeID, int messages, int attachments, bool journaled)
        {
            // Both counts travel in one call, with the journaled flag sent as a Bit; GetStatistics
            // later reads the counts back as BigInt outputs.
            SqlParameter[] parameters =
            {
                P("@StoreID", SqlDbType.Int, Key(storeID)), P("@Messages", SqlDbType.Int, messages),
                P("@Attachments", SqlDbType.Int, attachments), P("@Journaled", SqlDbType.Bit, journaled)
            };
            Execute(StoredProcIncrementCounters, parameters);
        }

        public void SyncIndexCounters()
        {
            // No store ID is passed, so no single store is named; the procedure alone decides
            // which rows it touches.
            Execute(StoredProcSyncIndexCounters);
        }

        /// <summary>
        /// Logs an import error of a store (source 0), folder (1) or message (2): its message, and the
        /// whole exception as UTF-8 text in StackTrace, which the console shows under the log.
        /// </summary>
        public void AddException(ItemPrimaryKey2 storeID, object storeKey, int source, Exception exception, string folderPath,
            string subject, byte[] sourceKey, byte[] folderSourceKey)
        {
            // exception must not be null, since GetType, Message and ToString are all called on
            // it. ToString adds the type, message, stack trace and any inner exceptions, and that
            // text is stored as UTF-8 bytes; for example, 40 ASCII characters become 40 bytes.
            SqlParameter[] parameters =
            {
                P("@StoreID", SqlDbType.Int, Key(storeID)), P("@StoreKey", SqlDbType.UniqueIdentifier, storeKey),
                P("@Source", SqlDbType.SmallInt, source), P("@Type", SqlDbType.NVarChar, exception.GetType().FullName),
                P("@Message", SqlDbType.NText, exception.Message), P("@FolderPath", SqlDbType.NVarChar, folderPath),
                P("@Subject", SqlDbType.NVarChar, subject), P("@SourceKey", SqlDbType.VarBinary, sourceKey),
                P("@FolderSourceKey", SqlDbType.VarBinary, folderSourceKey),
                P("@StackTrace", SqlDbType.VarBinary, Encoding.UTF8.GetBytes(exception.ToString()))
            };
            Execute(StoredProcAddException, parameters);
        }

        public void GetExceptions(DataTable dataTable, ItemPrimaryKey2 storeID, int source)
        {
            // source takes the same codes as AddException, so the log can be read per store and
            // per kind of item.
            SqlParameter[] parameters = { P("@StoreID", SqlDbType.Int, Key(storeID)), P("@Source", SqlDbType.SmallInt, source) };
            Fill(dataTable, StoredProcGetExceptions, parameters);
        }

        public void ClearExceptions(ItemPrimaryKey2 storeID)
        {
            // Clears by store alone, whereas RemoveException below also needs the item's source
            // key.
            Execute(StoredProcClearExceptions, P("@StoreID", SqlDbType.Int, Key(storeID)));
        }

        public void RemoveException(ItemPrimaryKey2 storeID, byte[] sourceKey)
        {
            // The source key picks out one logged item; it is the same bytes AddException stored
            // as @SourceKey.
            SqlParameter[] parameters = { P("@StoreID", SqlDbType.Int, Key(storeID)), P("@SourceKey", SqlDbType.VarBinary, sourceKey) };
            Execute(StoredProcRemoveException, parameters);
        }
    }
}
