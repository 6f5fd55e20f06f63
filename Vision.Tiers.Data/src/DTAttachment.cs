/*
 * Passes attachment records and data to stored procedures, building each call's SqlParameter array
 * and leaving provider handling to DTBase. Keys go through Key, so a null key reaches the
 * procedure as DBNull. AddData is the one call that reads values back, taking them from its output
 * parameters after Execute returns. The other calls either execute a procedure or fill the
 * caller's table.
 */
namespace Vision.Tiers.Data
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using Vision.Common;

    public class DTAttachment : DTBase
    {
        private const string StoredProcAdd = "Attachment_Add";
        private const string StoredProcAddData = "Attachment_AddData";
        private const string StoredProcGet = "Attachment_Get";
        private const string StoredProcSetIndexed = "Attachment_SetIndexed";
        private const string StoredProcGetRoot = "Attachment_GetRoot";
        private const string StoredProcGetRelatedMessages = "Attachment_GetRelatedMessages";

        /// <summary>
        /// A null transaction gives each call a connection of its own.
        /// </summary>
        public DTAttachment(DTTransaction transaction, string connectionString)
            : base(transaction, connectionString)
        {
        }

        public void Add(AttachmentEntryID attachmentID, ItemPrimaryKey2 attachmentDataID, string displayName, string extension, uint method,
            string contentType, byte[] contentID, byte[] contentLocation, int renderingPosition, int flags)
        {
            // The store, message and attachment keys come from the entry ID. Method is cast from
            // uint to int to match its Int parameter type, and contentID and contentLocation are
            // sent as raw bytes.
            SqlParameter[] parameters =
            {
                P("@StoreID", SqlDbType.Int, Key(attachmentID.StoreID)), P("@MessageID", SqlDbType.BigInt, Key(attachmentID.MesssageID)),
                P("@AttachmentID", SqlDbType.Int, Key(attachmentID.AttachmentID)), P("@AttachmentDataID", SqlDbType.BigInt, Key(attachmentDataID)),
                P("@DisplayName", SqlDbType.NVarChar, displayName), P("@Extension", SqlDbType.NVarChar, extension),
                P("@Method", SqlDbType.Int, (int)method), P("@ContentType", SqlDbType.NVarChar, contentType),
                P("@ContentID", SqlDbType.VarBinary, contentID), P("@ContentLocation", SqlDbType.VarBinary, contentLocation),
                P("@RenderingPosition", SqlDbType.Int, renderingPosition), P("@Flags", SqlDbType.Int, flags)
            };
            // Nothing is read back; an exception from the procedure comes out of Execute, since
            // Run does not catch it.
            Execute(StoredProcAdd, parameters);
        }

        /// <summary>
        /// Records attachment data once per checksum; instances is 1 when the checksum was new.
        /// </summary>
        public void AddData(Guid checksum, long size, int dataLocation, byte[] data, out ItemPrimaryKey2 attachmentDataID, out int instances)
        {
            // The two Out parameters sit at positions 4 and 5, and the reads below depend on this;
            // reordering the array would read the wrong values.
            SqlParameter[] parameters =
            {
                P("@Checksum", SqlDbType.UniqueIdentifier, checksum), P("@Size", SqlDbType.BigInt, size),
                P("@DataLocation", SqlDbType.Int, dataLocation), P("@Data", SqlDbType.VarBinary, data),
                Out("@AttachmentDataID", SqlDbType.BigInt), Out("@Instances", SqlDbType.Int)
            };
            Execute(StoredProcAddData, parameters);
            // DTBase copies the output values back into these same SqlParameter objects after the
            // call, so they are read from the array here.
            attachmentDataID = new ItemPrimaryKey2(Convert.ToInt64(parameters[4].Value));
            instances = Convert.ToInt32(parameters[5].Value);
        }

        /// <summary>
        /// An attachment row by its keys, the store given by identifier or by key.
        /// </summary>
        public void Get(DataTable dataTable, ItemPrimaryKey2 attachmentID, ItemPrimaryKey2 messageID, ItemPrimaryKey2 storeID, object storeKey)
        {
            // storeKey is typed object so that null can be passed; DTBase sends a null value as
            // DBNull, just as Key does for the other keys.
            SqlParameter[] parameters =
            {
                P("@AttachmentID", SqlDbType.Int, Key(attachmentID)), P("@MessageID", SqlDbType.BigInt, Key(messageID)),
                P("@StoreID", SqlDbType.Int, Key(storeID)), P("@StoreKey", SqlDbType.UniqueIdentifier, storeKey)
            };
            Fill(dataTable, StoredProcGet, parameters);
        }

        /// <summary>
        /// Records the indexing outcome of the attachment's data at the current index version.
        /// </summary>
        public void SetIndexed(AttachmentEntryID attachmentID, bool indexed)
        {
            // Takes the same three keys as GetRoot, with the outcome sent as a Bit.
            SqlParameter[] parameters =
            {
                P("@AttachmentID", SqlDbType.Int, Key(attachmentID.AttachmentID)), P("@MessageID", SqlDbType.BigInt, Key(attachmentID.MesssageID)),
                P("@StoreID", SqlDbType.Int, Key(attachmentID.StoreID)), P("@Indexed", SqlDbType.Bit, indexed)
            };
            Execute(StoredProcSetIndexed, parameters);
        }

        public void GetRoot(DataTable dataTable, AttachmentEntryID attachmentID)
        {
            SqlParameter[] parameters =
            {
                P("@AttachmentID", SqlDbType.Int, Key(attachmentID.AttachmentID)), P("@MessageID", SqlDbType.BigInt, Key(attachmentID.MesssageID)),
                P("@StoreID", SqlDbType.Int, Key(attachmentID.StoreID))
            };
            Fill(dataTable, StoredProcGetRoot, parameters);
        }

        public void GetRelatedMessages(DataTable dataTable, ItemPrimaryKey2 attachmentDataID, ItemPrimaryKey2 storeID)
        {
            // Both keys may be null, and each is then passed as DBNull.
            SqlParameter[] parameters = { P("@AttachmentDataID", SqlDbType.BigInt, Key(attachmentDataID)), P("@StoreID", SqlDbType.Int, Key(storeID)) };
            Fill(dataTable, StoredProcGetRelatedMessages, parameters);
        }
    }
}
