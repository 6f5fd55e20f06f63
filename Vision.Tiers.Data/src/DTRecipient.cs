/*
 * Writes one recipient row per call: Add passes the number, both halves of the message key, the
 * recipient type, a display type and a Guid address key to Execute under Recipient_Add.
 */
namespace Vision.Tiers.Data
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using Vision.Common;
    using Vision.Common.Enums;

    public class DTRecipient : DTBase
    {
        private const string StoredProcAdd = "Recipient_Add";

        public DTRecipient(DTTransaction transaction, string connectionString)
            : base(transaction, connectionString)
        {
        }

        public void Add(int number, MessageEntryID messageID, RECIPIENT type, int displayType, Guid addressID)
        {
            // The RECIPIENT enum is cast to int to match @Type's Int column type, and the address
            // goes as a UniqueIdentifier rather than through Key.
            SqlParameter[] parameters =
            {
                P("@Number", SqlDbType.Int, number), P("@MessageID", SqlDbType.BigInt, Key(messageID.MesssageID)),
                P("@StoreID", SqlDbType.Int, Key(messageID.StoreID)), P("@Type", SqlDbType.Int, (int)type),
                P("@DisplayType", SqlDbType.Int, displayType), P("@AddressKey", SqlDbType.UniqueIdentifier, addressID)
            };
            Execute(StoredProcAdd, parameters);
        }
    }
}
