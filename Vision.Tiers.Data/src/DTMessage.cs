/*
 * Writes and reads messages and their pieces through stored procedures, one per method. A message
 * is created with Add, which returns its key; streamed data and MAPI parts are stored with AddData
 * and AddPart, each returning a key, and LinkMAPIComponents then ties those keys to the message,
 * so those stores have to run first. Exchange keys, security descriptors by checksum, embedded
 * messages, indexing, status and folder changes hang off the same message key. Most calls name a
 * message by a MessageEntryID, sending its message key as BigInt and its store key as Int.
 */
namespace Vision.Tiers.Data
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using Vision.Common;

    public class DTMessage : DTBase
    {
        private const string StoredProcAdd = "Message_Add";
        private const string StoredProcAddData = "Message_AddData";
        private const string StoredProcGetData = "Message_GetData";
        private const string StoredProcAddPart = "Message_AddPart";
        private const string StoredProcLinkMAPIComponents = "Message_LinkMAPIComponents";
        private const string StoredProcGetComponents = "Message_GetComponents";
        private const string StoredProcGetParts = "Message_GetParts";
        private const string StoredProcAddExchangeData = "Message_AddExchangeData";
        private const string StoredProcAddEmbedded = "Message_AddEmbedded";
        private const string StoredProcRemove = "Message_Remove";
        private const string StoredProcComplianceAdjust = "Message_ComplianceAdjust";
        private const string StoredProcGet = "Message_Get";
        private const string StoredProcGetIDs = "Message_GetIDs";
        private const string StoredProcGetVersions = "Message_GetVersions";
        private const string StoredProcGetEmbedded = "Message_GetEmbedded";
        private const string StoredProcGetEmbeddedParent = "Message_GetEmbeddedParent";
        private const string StoredProcGetEmbeddedIdentifiers = "Message_GetEmbeddedIdentifiers";
        private const string StoredProcGetNonIndexed = "Message_GetNonIndexed";
        private const string StoredProcSetIndexed = "Message_SetIndexed";
        private const string StoredProcGetRecipients = "Message_GetRecipients";
        private const string StoredProcGetAttachments = "Message_GetAttachments";
        private const string StoredProcGetExchangeKeys = "Message_GetExchangeKeys";
        private const string StoredProcGetExchange = "Message_GetExchange";
        private const string StoredProcSetFolder = "Message_SetFolder";
        private const string StoredProcSetStatus = "Message_SetStatus";
        private const string StoredProcExchangeMove = "Message_ExchangeMove";
        private const string StoredProcAddToExcludedList = "Message_AddToExcludedList";
        private const string StoredProcAddSecurityDescriptor = "SecurityDescriptor_Add";
        private const string StoredProcGetSecurityDescriptor = "SecurityDescriptor_Get";

        public DTMessage(DTTransaction transaction, string connectionString)
            : base(transaction, connectionString)
        {
        }

        public void Add(ItemPrimaryKey2 storeID, ItemPrimaryKey2 folderID, DateTime sent, DateTime received, DateTime created,
            string subject, int importance, bool journaled, int editorFormat, bool embedded, bool rtfInSync, int size,
            string fromDisplayName, string messageClass, out ItemPrimaryKey2 messageID)
        {
            // The three dates go as SQL Server datetime, so values before 1753, such as a default
            // DateTime, fall out of range; folderID goes as BigInt and storeID as Int.
            SqlParameter[] parameters =
            {
                P("@StoreID", SqlDbType.Int, Key(storeID)), P("@FolderID", SqlDbType.BigInt, Key(folderID)),
                P("@DateSent", SqlDbType.DateTime, sent), P("@DateReceived", SqlDbType.DateTime, received),
                P("@DateCreated", SqlDbType.DateTime, created), P("@Subject", SqlDbType.NVarChar, subject),
                P("@Importance", SqlDbType.Int, importance), P("@Journaled", SqlDbType.Bit, journaled),
                P("@EditorFormat", SqlDbType.Int, editorFormat), P("@Embedded", SqlDbType.Bit, embedded),
                P("@RtfInSync", SqlDbType.Bit, rtfInSync), P("@Size", SqlDbType.Int, size),
                P("@FromDisplayName", SqlDbType.NVarChar, fromDisplayName), P("@MessageClass", SqlDbType.NVarChar, messageClass),
                Out("@MessageID", SqlDbType.BigInt)
            };
            Execute(StoredProcAdd, parameters);
            // Slot 14 is the @MessageID output after the fourteen inputs; inserting a parameter
            // before it shifts this index, and a DBNull there makes Convert.ToInt64 throw.
            messageID = new ItemPrimaryKey2(Convert.ToInt64(parameters[14].Value));
        }

        /// <summary>
        /// Stores streamed data once per checksum; a known checksum gives the stored row.
        /// </summary>
        public void AddData(Guid checksum, int tag, int compression, byte[] data, out ItemPrimaryKey2 dataID)
        {
            // compression goes as TinyInt, so only 0 to 255 fit; the data goes as Image.
            SqlParameter[] parameters =
            {
                P("@Checksum", SqlDbType.UniqueIdentifier, checksum), P("@Tag", SqlDbType.Int, tag),
                P("@Compression", SqlDbType.TinyInt, compression), P("@Data", SqlDbType.Image, data), Out("@DataID", SqlDbType.BigInt)
            };
            Execute(StoredProcAddData, parameters);
            // Slot 4 holds @DataID whether the row was new or found by checksum, so equal content
            // yields one key.
            dataID = new ItemPrimaryKey2(Convert.ToInt64(parameters[4].Value));
        }

        public void GetData(DataTable dataTable, ItemPrimaryKey2 dataID)
        {
            // Takes a key as AddData returns it.
            Fill(dataTable, StoredProcGetData, P("@DataID", SqlDbType.BigInt, Key(dataID)));
        }

        public void AddPart(int type, Guid checksum, int compression, byte[] data, out ItemPrimaryKey2 partID)
        {
            // type and compression both go as TinyInt, limiting each to 0 to 255; slot 4 is the
            // @PartID output read below.
            SqlParameter[] parameters =
            {
                P("@Type", SqlDbType.TinyInt, type), P("@Checksum", SqlDbType.UniqueIdentifier, checksum),
                P("@Compression", SqlDbType.TinyInt, compression), P("@Data", SqlDbType.Image, data), Out("@PartID", SqlDbType.BigInt)
            };
            Execute(StoredProcAddPart, parameters);
            // Unlike AddData, no tag is sent; the part's kind travels in type.
            partID = new ItemPrimaryKey2(Convert.ToInt64(parameters[4].Value));
        }

        /// <summary>
        /// Gives the message its eight MAPI parts and its streamed body, RTF and transport header data.
        /// </summary>
        public void LinkMAPIComponents(MessageEntryID messageID, byte[] searchKey, ItemPrimaryKey2[] parts, ItemPrimaryKey2 body,
            int bodyDataType, ItemPrimaryKey2 transportHeader, int transportHeaderDataType, ItemPrimaryKey2 rtf)
        {
            // Sixteen slots: message key, store key and search key at 0 to 2, eight part keys at 3
            // to 10, then body, body data type, transport header, its data type and RTF at 11 to
            // 15.
            SqlParameter[] parameters = new SqlParameter[16];
            parameters[0] = P("@MessageID", SqlDbType.BigInt, Key(messageID.MesssageID));
            parameters[1] = P("@StoreID", SqlDbType.Int, Key(messageID.StoreID));
            parameters[2] = P("@SearchKey", SqlDbType.VarBinary, searchKey);
            // parts must hold at least eight keys or parts[i] throws IndexOutOfRangeException, and
            // entries past the eighth are ignored; for i = 0 the key lands in slot 3 as @Part1,
            // for i = 7 in slot 10 as @Part8.
            for (int i = 0; i < 8; i++)
                parameters[3 + i] = P("@Part" + (i + 1), SqlDbType.BigInt, Key(parts[i]));
            // Body and transport header each carry a data type beside their key; RTF does not.
            parameters[11] = P("@Body", SqlDbType.BigInt, Key(body));
            parameters[12] = P("@BodyDataType", SqlDbType.Int, bodyDataType);
            parameters[13] = P("@TransportHeader", SqlDbType.BigInt, Key(transportHeader));
            parameters[14] = P("@TransportHeaderDataType", SqlDbType.Int, transportHeaderDataType);
            parameters[15] = P("@Rtf", SqlDbType.BigInt, Key(rtf));
            Execute(StoredProcLinkMAPIComponents, parameters);
        }

        public void GetComponents(DataTable dataTable, MessageEntryID messageID)
        {
            // Ids(messageID) supplies the parameters here as in Remove, GetVersions and the other
            // single-message calls, so they all share one parameter shape.
            Fill(dataTable, StoredProcGetComponents, Ids(messageID));
        }

        /// <summary>
        /// The parts of a message, or the one part with the given key.
        /// </summary>
        public void GetParts(DataTable dataTable, MessageEntryID messageID, ItemPrimaryKey2 partID)
        {
            // When messageID is null both the message and store parameters are set to null, so a
            // part can be asked for by its key alone; methods that read messageID's properties
            // directly need a non-null one.
            SqlParameter[] parameters =
            {
                P("@MessageID", SqlDbType.BigInt, messageID == null ? null : Key(messageID.MesssageID)),
                P("@StoreID", SqlDbType.Int, messageID == null ? null : Key(messageID.StoreID)), P("@PartID", SqlDbType.BigInt, Key(partID))
            };
            Fill(dataTable, StoredProcGetParts, parameters);
        }

        public void AddExchangeData(MessageEntryID messageID, byte[] sourceKey, byte[] changeKey, DateTime lastModified,
            object securityDescriptorChecksum)
        {
            // securityDescriptorChecksum is object, not Guid, so it can be left empty; when set,
            // it is the checksum AddSecurityDescriptor stores a descriptor under.
            SqlParameter[] parameters =
            {
                P("@MessageID", SqlDbType.BigInt, Key(messageID.MesssageID)), P("@StoreID", SqlDbType.Int, Key(messageID.StoreID)),
                P("@SourceKey", SqlDbType.VarBinary, sourceKey), P("@ChangeKey", SqlDbType.VarBinary, changeKey),
                P("@LastModified", SqlDbType.DateTime, lastModified),
                P("@SecurityDescriptorChecksum", SqlDbType.UniqueIdentifier, securityDescriptorChecksum)
            };
            Execute(StoredProcAddExchangeData, parameters);
        }

        public void AddSecurityDescriptor(Guid checksum, byte[] securityDescriptor)
        {
            // The descriptor is keyed by its checksum, the same value AddExchangeData and
            // DTFolder.AddExchange pass, and GetSecurityDescriptor reads it back with that value.
            SqlParameter[] parameters =
            {
                P("@Checksum", SqlDbType.UniqueIdentifier, checksum), P("@SecurityDescriptor", SqlDbType.VarBinary, securityDescriptor)
            };
            Execute(StoredProcAddSecurityDescriptor, parameters);
        }

        public void GetSecurityDescriptor(DataTable dataTable, Guid checksum)
        {
            Fill(dataTable, StoredProcGetSecurityDescriptor, P("@Checksum", SqlDbType.UniqueIdentifier, checksum));
        }

        public void AddEmbedded(AttachmentEntryID attachmentID, ItemPrimaryKey2 embeddedMessageID, string displayName, int renderingPosition)
        {
            // The attachment is named by three keys from AttachmentEntryID, store as Int, message
            // as BigInt and attachment as Int; embeddedMessageID is a message key of the kind Add
            // returns.
            SqlParameter[] parameters =
            {
                P("@StoreID", SqlDbType.Int, Key(attachmentID.StoreID)), P("@MessageID", SqlDbType.BigInt, Key(attachmentID.MesssageID)),
                P("@AttachmentID", SqlDbType.Int, Key(attachmentID.AttachmentID)),
                P("@EmbeddedMessageID", SqlDbType.BigInt, Key(embeddedMessageID)), P("@DisplayName", SqlDbType.NVarChar, displayName),
                P("@RenderingPosition", SqlDbType.Int, renderingPosition)
            };
            Execute(StoredProcAddEmbedded, parameters);
        }

        public void Remove(MessageEntryID messageID)
        {
            Execute(StoredProcRemove, Ids(messageID));
        }

        /// <summary>
        /// Removes the content of the message, keeping who did it and why; false when it was removed before.
        /// </summary>
        public bool ComplianceAdjust(MessageEntryID messageID, byte[] sid, string description)
        {
            SqlParameter[] parameters =
            {
                P("@MessageID", SqlDbType.BigInt, Key(messageID.MesssageID)), P("@StoreID", SqlDbType.Int, Key(messageID.StoreID)),
                P("@ComplianceSID", SqlDbType.VarBinary, sid), P("@ComplianceDescription", SqlDbType.NVarChar, description),
                Out("@Adjusted", SqlDbType.Bit)
            };
            // Slot 4 is the @Adjusted bit output; Convert.ToBoolean gives the result, and DBNull
            // there would throw InvalidCastException.
            Execute(StoredProcComplianceAdjust, parameters);
            return Convert.ToBoolean(parameters[4].Value);
        }

        /// <summary>
        /// A message row by its identifier and its store's identifier or key.
        /// </summary>
        public void Get(DataTable dataTable, ItemPrimaryKey2 messageID, ItemPrimaryKey2 storeID, object storeKey)
        {
            // storeKey is object rather than Guid so it can be left null when storeID names the
            // store.
            SqlParameter[] parameters =
            {
                P("@MessageID", SqlDbType.BigInt, Key(messageID)), P("@StoreID", SqlDbType.Int, Key(storeID)),
                P("@StoreKey", SqlDbType.UniqueIdentifier, storeKey)
            };
            Fill(dataTable, StoredProcGet, parameters);
        }

        public void GetIDs(DataTable dataTable, ItemPrimaryKey2 after, ItemPrimaryKey2 storeID, int max)
        {
            // @AfterID and @MaxCount bound one page of identifiers; the order of rows is set by
            // the procedure.
            SqlParameter[] parameters =
            {
                P("@AfterID", SqlDbType.BigInt, Key(after)), P("@StoreID", SqlDbType.Int, Key(storeID)), P("@MaxCount", SqlDbType.Int, max)
            };
            Fill(dataTable, StoredProcGetIDs, parameters);
        }

        public void GetVersions(DataTable dataTable, MessageEntryID messageID)
        {
            Fill(dataTable, StoredProcGetVersions, Ids(messageID));
        }

        public void GetEmbedded(DataTable dataTable, MessageEntryID messageID)
        {
            Fill(dataTable, StoredProcGetEmbedded, Ids(messageID));
        }

        public void GetEmbeddedParent(DataTable dataTable, MessageEntryID messageID)
        {
            Fill(dataTable, StoredProcGetEmbeddedParent, Ids(messageID));
        }

        /// <summary>
        /// The embedded messages of a message, or of the one attachment given.
        /// </summary>
        public void GetEmbeddedIdentifiers(DataTable dataTable, MessageEntryID messageID, ItemPrimaryKey2 attachmentID)
        {
            SqlParameter[] parameters =
            {
                P("@MessageID", SqlDbType.BigInt, Key(messageID.MesssageID)), P("@StoreID", SqlDbType.Int, Key(messageID.StoreID)),
                P("@AttachmentID", SqlDbType.Int, Key(attachmentID))
            };
            Fill(dataTable, StoredProcGetEmbeddedIdentifiers, parameters);
        }

        /// <summary>
        /// Messages not indexed at the current index version, after the given one, of a store or of all.
        /// </summary>
        public void GetNonIndexed(DataTable dataTable, ItemPrimaryKey2 after, ItemPrimaryKey2 storeID, int max)
        {
            SqlParameter[] parameters =
            {
                P("@AfterID", SqlDbType.BigInt, Key(after)), P("@StoreID", SqlDbType.Int, Key(storeID)), P("@MaxCount", SqlDbType.Int, max)
            };
            Fill(dataTable, StoredProcGetNonIndexed, parameters);
        }

        /// <summary>
        /// Marks the message indexed at the current index version.
        /// </summary>
        public void SetIndexed(MessageEntryID messageID)
        {
            Execute(StoredProcSetIndexed, Ids(messageID));
        }

        public void GetRecipients(DataTable dataTable, MessageEntryID messageID)
        {
            Fill(dataTable, StoredProcGetRecipients, Ids(messageID));
        }

        public void GetAttachments(DataTable dataTable, MessageEntryID messageID)
        {
            Fill(dataTable, StoredProcGetAttachments, Ids(messageID));
        }

        public void GetExchangeKeys(DataTable dataTable, MessageEntryID messageID)
        {
            Fill(dataTable, StoredProcGetExchangeKeys, Ids(messageID));
        }

        /// <summary>
        /// Versions of an Exchange message, newest first, by store identifier or store record key;
        /// any change key for null.
        /// </summary>
        public void GetExchange(DataTable dataTable, ItemPrimaryKey2 storeID, byte[] recordKey, byte[] sourceKey, byte[] changeKey)
        {
            // recordKey is the same kind of store record key that DTLogin.GetStores filters on.
            SqlParameter[] parameters =
            {
                P("@StoreID", SqlDbType.Int, Key(storeID)), P("@RecordKey", SqlDbType.VarBinary, recordKey),
                P("@SourceKey", SqlDbType.VarBinary, sourceKey), P("@ChangeKey", SqlDbType.VarBinary, changeKey)
            };
            Fill(dataTable, StoredProcGetExchange, parameters);
        }

        public void SetFolder(ItemPrimaryKey2 messageID, ItemPrimaryKey2 storeID, ItemPrimaryKey2 folderID)
        {
            // Keys go as in DTFolder: message as BigInt, store as Int and the new folder as
            // BigInt.
            SqlParameter[] parameters =
            {
                P("@MessageID", SqlDbType.BigInt, Key(messageID)), P("@StoreID", SqlDbType.Int, Key(storeID)),
                P("@FolderID", SqlDbType.BigInt, Key(folderID))
            };
            Execute(StoredProcSetFolder, parameters);
        }

        public void SetStatus(byte[] sourceKey, int status, ItemPrimaryKey2 storeID)
        {
            // Like DTFolder.SetStatus, the message is found by source key within the store rather
            // than by its key.
            SqlParameter[] parameters =
            {
                P("@SourceKey", SqlDbType.VarBinary, sourceKey), P("@Status", SqlDbType.Int, status), P("@StoreID", SqlDbType.Int, Key(storeID))
            };
            Execute(StoredProcSetStatus, parameters);
        }

        public void ExchangeMove(byte[] sourceKey, byte[] destinationSourceKey, ItemPrimaryKey2 storeID)
        {
            // Both source keys are resolved within the single storeID passed.
            SqlParameter[] parameters =
            {
                P("@SourceKey", SqlDbType.VarBinary, sourceKey), P("@DestinationSourceKey", SqlDbType.VarBinary, destinationSourceKey),
                P("@StoreID", SqlDbType.Int, Key(storeID))
            };
            Execute(StoredProcExchangeMove, parameters);
        }

        public void AddToExcludedList(ItemPrimaryKey2 storeID, byte[] sourceKey, string messageClass, DateTime created)
        {
            // Takes no message key, only the store, source key, message class and creation date;
            // created goes as SQL Server datetime with its 1753 lower bound.
            SqlParameter[] parameters =
            {
                P("@StoreID", SqlDbType.Int, Key(storeID)), P("@SourceKey", SqlDbType.VarBinary, sourceKey),
                P("@MessageClass", SqlDbType.NVarChar, messageClass), P("@DateCreated", SqlDbType.DateTime, created)
            };
            Execute(StoredProcAddToExcludedList, parameters);
        }
    }
}
