/*
 * Presents one Exchange mailbox store on top of the shared MAPI store base, and turns its lookups
 * into business-tier queries. Every member creates a fresh business-tier object and builds its
 * result from the first returned row. The store's StoreID and Source scope each query. Static
 * Initialize builds the store from the session's LoginID and a record key; the instance members
 * then open its root folder, messages and attachments. Misses return null when the caller asks for
 * no error; otherwise they throw.
 */
using System;
using System.Data;
using System.Windows.Forms;

using Vision.Common;
using Vision.Common.Storage;
using Vision.Content.Indexing;
using Vision.Content.Indexing.Search;
using Vision.Tiers.Business;
using Vision.Tiers.Presentation.Attachments;
using Vision.Tiers.Presentation.Folders;
using Vision.Tiers.Presentation.Logins;
using Vision.Tiers.Presentation.Messages;


namespace Vision.Tiers.Presentation.Stores
{
    public class PTExchangeStore : PTMAPIStore 
    {
        #region | Constructors |
        internal PTExchangeStore(PTSession login, DataRow row) : base(login, row)
        {
        }
        #endregion

        #region | Properties |
        public override PTMessages Messages
        {
            // A new PTExchangeStoreMessages wrapper is built on each read, so callers holding two
            // references get separate objects.
            get { return new PTExchangeStoreMessages(this); }
        }
        
        public override PTFolder Root
        {
            get
            {
                // Only the first returned row becomes the root; an empty result yields null rather
                // than an exception.
                BTStore store = new BTStore(true);
                DataTable table = store.GetExchangeRoot(StoreID);

                return table.Rows.Count > 0 ? new PTExchangeFolder(table.Rows[0]) : null;
            }
        }
        #endregion

        #region | Methods |
        internal override PTAttachment OpenAttachment(AttachmentEntryID entryID)
        {
            PTAttachment attachment = null;
            
            BTAttachment b = new BTAttachment(true);
            // The lookup is scoped by both the entry ID and this store's Source.
            DataTable t = b.GetAttachment(entryID, Source);

            // Each opened attachment gets its own new PTValueCache, so no cache is shared between
            // attachments.
            if (t.Rows.Count > 0)
                attachment = PTAttachment.Initialize(t.Rows[0], new PTValueCache());
            else
                throw new Exception("Attachment not found.");

            return attachment;
        }

        /// <summary>
        /// Resolves an Exchange source key and change key pair to the internal message identifier,
        /// then opens the message through the single-argument OpenMessage.
        /// </summary>
        public PTMessage OpenMessage(byte[] sourceKey, byte[] changeKey, bool throwError)
        {
            PTMessage message = null;

            BTMessage b = new BTMessage(true);
            // A null row means no message matched the key pair within this store.
            DataRow row = b.GetExchangeMessageIDs(StoreID, sourceKey, changeKey);

            if (row != null)
            {
                // Identifier is widened with Convert.ToInt64, while StoreID is unboxed directly,
                // so that column must hold a boxed int or the cast throws InvalidCastException.
                MessageEntryID id = new MessageEntryID(Convert.ToInt64(row["Identifier"]), (int)row["StoreID"]);
                message = OpenMessage(id);
            }
            else if (throwError)
            {
                throw new Exception("Message not found.");
            }
            
            return message;
        }

        internal PTMessage OpenMessage(MessageEntryID entryID, bool throwError)
        {
            PTMessage message = null;

            BTMessage b = new BTMessage(true);
            DataTable t = b.GetMessage(entryID, Source);

            if (t.Rows.Count > 0)
                message = new PTExchangeMessage(t.Rows[0], new PTExchangeMessageDataCollection(new MessageEntryID[]{entryID}), new PTMAPIComponentsCollection(new MessageEntryID[]{entryID}), new PTValueCache());
            else if (throwError)
                throw new Exception("Message not found.");

            return message;
        }

        /// <summary>
        /// The override always passes true, so a missing message throws instead of returning null.
        /// </summary>
        internal override PTMessage OpenMessage(MessageEntryID entryID)
        {
            return OpenMessage(entryID, true);
        }
        #endregion

        #region | Shared |
        #region | Initialize |

        public static PTExchangeStore Initialize(PTSession login, byte[] recordKey, bool throwError)
        {
            PTExchangeStore store = null;

            BTLogin l = new BTLogin();
            // The store row is looked up by the session's LoginID together with the record key.
            DataRow row = l.GetExchangeStore(login.LoginID, recordKey);

            if (row != null)
                store = new PTExchangeStore(login, row);
            else if (throwError)
                throw new Exception("Store not found.");

            return store;
        }

        public static PTExchangeStore Initialize(PTSession login, byte[] recordKey)
        {
            return Initialize(login, recordKey, true);
        }
        #endregion

        #region | TranslateRecordKey |
        /// <summary>
        /// Converts a raw record key to a Guid through the business tier, without needing a session
        /// or store instance.
        /// </summary>
        public static Guid TranslateRecordKey(byte[] recordKey)
        {
            BTStore store = new BTStore(true);
            return store.TranslateExchangeRecordKey(recordKey);
        }
        #endregion
        #endregion
    }
}
