/*
 * Writes one receiver row per call: Add hands the address key, both halves of the message key and
 * the receiver type to Execute under the Receiver_Add procedure, using the transaction and
 * connection given to the base class.
 */
namespace Vision.Tiers.Data
{
    using System.Data;
    using System.Data.SqlClient;
    using Vision.Common;
    using Vision.Common.Storage;

    public class DTReceiver : DTBase
    {
        private const string StoredProcAdd = "Receiver_Add";

        public DTReceiver(DTTransaction transaction, string connectionString)
            : base(transaction, connectionString)
        {
        }

        public void Add(ItemPrimaryKey2 addressID, MessageEntryID messageID, RecieverType type)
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
