/*
 * Writes one sender row per call: Add passes the address key, both halves of the message key and
 * the sender type to Execute under Sender_Add, within the base class's transaction; it matches
 * DTReceiver except for the type and procedure.
 */
namespace Vision.Tiers.Data
{
    using System.Data;
    using System.Data.SqlClient;
    using Vision.Common;
    using Vision.Common.Storage;

    public class DTSender : DTBase
    {
        private const string StoredProcAdd = "Sender_Add";

        public DTSender(DTTransaction transaction, string connectionString)
            : base(transaction, connectionString)
        {
        }

        public void Add(ItemPrimaryKey2 addressID, MessageEntryID messageID, SenderType type)
        {
            SqlParameter[] parameters =
            {
                P("@AddressID", SqlDbType.BigInt, Key(addressID)), P("@MessageID", SqlDbType.BigInt, Key(messageID.MesssageID)),
                P("@StoreID", SqlDbType.Int, Key(messageID.StoreID)), P("@Type", SqlDbType.SmallInt, type)
            };
            Execute(StoredProcAdd, parameters);
        }
    }
}
