/*
 * Exposes an Exchange-stored message on top of the MAPI message layer, adding its parent lookup,
 * its security descriptor and the Exchange source and change keys. The keys and the descriptor
 * come from a PTExchangeMessageDataCollection passed in at construction and shared by the messages
 * of one request, so the first property read loads data for the whole batch. Parent and
 * GetMessageID query the business tier on every call. WriteToExportTable copies the identifier,
 * store key and both Exchange keys into an export table.
 */
namespace Vision.Tiers.Presentation.Messages
{
    using System;
    using System.Collections;
    using System.Data;
    using Vision.Common;
    using Vision.Common.Data;
    using Vision.Common.Identifiers;
    using Vision.Tiers.Business;
    using Vision.Tiers.Presentation.Folders;

    /// <summary>
    /// The wrapped row must carry Identifier and StoreID columns, because the shared collection
    /// uses them as its lookup key for this message.
    /// </summary>
    public sealed class PTExchangeMessage : PTMAPIMessage
    {
        /// <summary>
        /// Shared with the other messages of the same request. When it is null, every Exchange
        /// property falls back to an empty value.
        /// </summary>
        private PTExchangeMessageDataCollection _ExchangeData;
        private ArrayList _AllAttachments;

        internal PTExchangeMessageData ExchangeData
        {
            get
            {
                // When a collection is present its indexer never returns null. A message with no
                // stored keys gets a blank detached row, so callers see empty arrays rather than
                // null.
                return _ExchangeData != null ? _ExchangeData[this] : null;
            }
        }

        public override PTRow Parent
        {
            get
            {
                PTRow row = null;
                // A top-level message resolves to its folder and an embedded one to the message
                // that contains it. Either path yields null when nothing is found.
                if (!Embedded)
                {
                    BTFolder folder = new BTFolder(true);
                    DataRow exchangeFolder = folder.GetExchangeFolder(FolderIdentifier, StoreIdentifier);
                    if (exchangeFolder != null)
                    {
                        row = new PTExchangeFolder(exchangeFolder);
                    }
                    return row;
                }
                BTMessage message = new BTMessage(true);
                // The parent is queried by this message's entry ID and store origin, and only the
                // first returned row is used.
                DataTable embeddedParentMessage = message.GetEmbeddedParentMessage(new MessageEntryID(Identifier, StoreIdentifier), StoreOrigin);
                if (embeddedParentMessage.Rows.Count > 0)
                {
                    row = Initialize(embeddedParentMessage.Rows[0]);
                }
                return row;
            }
        }

        public byte[] SecurityDescriptor
        {
            get
            {
                if (_ExchangeData != null)
                {
                    return _ExchangeData.GetSecurityDescriptor(this);
                }
                // Without a shared collection the descriptor is an empty array and its checksum is
                // Guid.Empty.
                return new byte[0];
            }
        }

        public Guid SecurityDescriptorChecksum
        {
            get
            {
                if (_ExchangeData != null)
                {
                    return _ExchangeData.GetSecurityDescriptorChecksum(this);
                }
                return Guid.Empty;
            }
        }

        public byte[] SourceKey
        {
            get
            {
                // Missing keys come back as empty arrays, both here and from the blank row that
                // the collection supplies.
                if (ExchangeData != null)
                {
                    return ExchangeData.SourceKey;
                }
                return new byte[0];
            }
        }

        public byte[] ChangeKey
        {
            get
            {
                if (ExchangeData != null)
                {
                    return ExchangeData.ChangeKey;
                }
                return new byte[0];
            }
        }

        internal PTExchangeMessage(DataRow row, PTExchangeMessageDataCollection requestRelatedExchangeData, PTMAPIComponentsCollection requestRelatedMAPIData, PTValueCache valueCache)
            : base(row, requestRelatedMAPIData, valueCache)
        {
            _ExchangeData = requestRelatedExchangeData;
            if (!base.HasAttachments)
            {
                _AllAttachments = new ArrayList();
            }
        }

        /// <summary>
        /// Maps an Exchange store record key plus source and change keys back to an internal entry
        /// ID, or returns null when no matching message row exists.
        /// </summary>
        public static MessageEntryID GetMessageID(byte[] storeRecordKey, byte[] sourceKey, byte[] changeKey)
        {
            BTMessage message = new BTMessage(true);
            DataRow exchangeMessage = message.GetExchangeMessage(storeRecordKey, sourceKey, changeKey);
            if (exchangeMessage != null)
            {
                // Both columns go through Convert, so any numeric column type is accepted.
                return new MessageEntryID(Convert.ToInt64(exchangeMessage["Identifier"]), Convert.ToInt32(exchangeMessage["StoreID"]));
            }
            return null;
        }

        /// <summary>
        /// A message without stored keys writes empty arrays for SourceKey and ChangeKey.
        /// </summary>
        public DataRow WriteToExportTable(ExchangeMessageTable exchangeTable)
        {
            return exchangeTable.AddRow(Identifier.Identifier, StoreKey, SourceKey, ChangeKey);
        }
    }
}
