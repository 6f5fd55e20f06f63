/*
 * Reads and writes the revision log and revision requests. AddEntry creates a log entry and
 * returns both the entry ID and the session it falls in. AddItemEntry then ties messages to that
 * entry ID, and AddStoreEntry ties stores to it. One GetEntries overload reads a single entry's
 * items, and the other lists the entries of a login and session within a time range. Requests are
 * added under a Guid identifier and chain, listed per chain, and deleted either one at a time or
 * per store.
 */
namespace Vision.Tiers.Data
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using Vision.Common;
    using Vision.Common.Storage;

    public class DTRevision : DTBase
    {
        private const string StoredProcAddEntry = "Revision_AddEntry";
        private const string StoredProcAddItemEntry = "Revision_AddItemEntry";
        private const string StoredProcAddStoreEntry = "Revision_AddStoreEntry";
        private const string StoredProcGetEntryItems = "Revision_GetEntryItems";
        private const string StoredProcGetEntries = "Revision_GetEntries";
        private const string StoredProcGetRequests = "Revision_GetRequests";
        private const string StoredProcAddRequest = "Revision_AddRequest";
        private const string StoredProcDeleteRequest = "Revision_DeleteRequest";
        private const string StoredProcDeleteStoreRequests = "Revision_DeleteStoreRequests";

        public DTRevision(DTTransaction transaction, string connectionString)
            : base(transaction, connectionString)
        {
        }

        /// <summary>
        /// Adds an entry to the session; a null session starts a new one, named by this entry.
        /// </summary>
        public void AddEntry(ItemPrimaryKey2 loginID, RevisionLogEntry type, string description, ref ItemPrimaryKey2 sessionID,
            out ItemPrimaryKey2 entryID)
        {
            SqlParameter[] parameters =
            {
                P("@LoginID", SqlDbType.Int, Key(loginID)), P("@Type", SqlDbType.SmallInt, type),
                P("@Description", SqlDbType.NVarChar, description), P("@SessionID", SqlDbType.Int, Key(sessionID)),
                Out("@EntryID", SqlDbType.Int)
            };
            // @SessionID is index 3 of the array, so it is switched to InputOutput here to carry
            // the caller's session in and the procedure's session back; reordering the initializer
            // would break this line and the two reads below.
            parameters[3].Direction = ParameterDirection.InputOutput;
            Execute(StoredProcAddEntry, parameters);
            // Both reads use Convert.ToInt32, so each output must come back as a number; the
            // caller's sessionID is replaced by whatever the procedure wrote, whether or not a
            // session was passed in.
            sessionID = new ItemPrimaryKey2(Convert.ToInt32(parameters[3].Value));
            entryID = new ItemPrimaryKey2(Convert.ToInt32(parameters[4].Value));
        }

        public void AddItemEntry(ItemPrimaryKey2 entryID, MessageEntryID message)
        {
            SqlParameter[] parameters =
            {
                P("@EntryID", SqlDbType.Int, Key(entryID)), P("@MessageID", SqlDbType.BigInt, Key(message.MesssageID)),
                P("@StoreID", SqlDbType.Int, Key(message.StoreID))
            };
            Execute(StoredProcAddItemEntry, parameters);
        }

        public void AddStoreEntry(ItemPrimaryKey2 entryID, ItemPrimaryKey2 storeID)
        {
            SqlParameter[] parameters = { P("@EntryID", SqlDbType.Int, Key(entryID)), P("@StoreID", SqlDbType.Int, Key(storeID)) };
            Execute(StoredProcAddStoreEntry, parameters);
        }

        /// <summary>
        /// The messages and stores recorded with an entry.
        /// </summary>
        public void GetEntries(DataTable dataTable, ItemPrimaryKey2 entryID)
        {
            // Though it shares its name with the overload below, this one runs
            // Revision_GetEntryItems and reads the items of one entry, not a list of entries.
            Fill(dataTable, StoredProcGetEntryItems, P("@EntryID", SqlDbType.Int, Key(entryID)));
        }

        /// <summary>
        /// Filters by login, session and the start to stop range; all four values are sent as
        /// given, so the procedure decides how each one is matched.
        /// </summary>
        public void GetEntries(DataTable dataTable, ItemPrimaryKey2 loginID, ItemPrimaryKey2 sessionID, DateTime start, DateTime stop)
        {
            SqlParameter[] parameters =
            {
                P("@LoginID", SqlDbType.Int, Key(loginID)), P("@SessionID", SqlDbType.Int, Key(sessionID)),
                P("@Start", SqlDbType.DateTime, start), P("@Stop", SqlDbType.DateTime, stop)
            };
            Fill(dataTable, StoredProcGetEntries, parameters);
        }

        /// <summary>
        /// The open requests of a chain, or all for Guid.Empty.
        /// </summary>
        public void GetRequests(DataTable dataTable, Guid chain)
        {
            // The cast to object gives the conditional a common type; the empty Guid itself is
            // never sent, it becomes null.
            Fill(dataTable, StoredProcGetRequests, P("@Chain", SqlDbType.UniqueIdentifier, chain == Guid.Empty ? null : (object)chain));
        }

        public void AddRequest(Guid identifier, Guid chain, ItemPrimaryKey2 storeID, ItemPrimaryKey2 messageID, ItemPrimaryKey2 attachmentID,
            RevisionStoreRequest type, string description)
        {
            // The message key goes as BigInt while the store and attachment keys go as Int, the
            // same widths the entry methods above use.
            SqlParameter[] parameters =
            {
                P("@Identifier", SqlDbType.UniqueIdentifier, identifier), P("@Chain", SqlDbType.UniqueIdentifier, chain),
                P("@StoreID", SqlDbType.Int, Key(storeID)), P("@MessageID", SqlDbType.BigInt, Key(messageID)),
                P("@AttachmentID", SqlDbType.Int, Key(attachmentID)), P("@Type", SqlDbType.SmallInt, type),
                P("@Description", SqlDbType.NVarChar, description)
            };
            Execute(StoredProcAddRequest, parameters);
        }

        public void DeleteRequest(Guid identifier)
        {
            Execute(StoredProcDeleteRequest, P("@Identifier", SqlDbType.UniqueIdentifier, identifier));
        }

        public void DeleteStoreRequests(ItemPrimaryKey2 storeID)
        {
            // Takes only the store key, unlike DeleteRequest, which removes one request by its
            // Guid.
            Execute(StoredProcDeleteStoreRequests, P("@StoreID", SqlDbType.Int, Key(storeID)));
        }
    }
}
