/*
 * Records and looks up messages an external subscriber holds under a property tag and binary
 * value: Add ties a message, named by its store and message keys, to that subscriber, tag and
 * value, and Get fills a table with the matches after a counter.
 */
namespace Vision.Tiers.Data
{
    using System;
    using System.Data;
    using System.Data.SqlClient;

    public class DTExternalSubscriber : DTBase
    {
        private const string StoredProcGet = "ExternalSubscriber_Get";
        private const string StoredProcAdd = "ExternalSubscriber_Add";

        public DTExternalSubscriber(DTTransaction transaction, string connectionString)
            : base(transaction, connectionString)
        {
        }

        /// <summary>
        /// The messages a subscriber holds under the property value, after the given counter.
        /// </summary>
        public void Get(DataTable dataTable, Guid subscriberUID, int propertyTag, int counter, byte[] value)
        {
            SqlParameter[] parameters =
            {
                P("@SubscriberUID", SqlDbType.UniqueIdentifier, subscriberUID), P("@PropertyTag", SqlDbType.Int, propertyTag),
                P("@Counter", SqlDbType.Int, counter), P("@Value", SqlDbType.VarBinary, value)
            };
            Fill(dataTable, StoredProcGet, parameters);
        }

        public void Add(Guid subscriberUID, int propertyTag, byte[] value, Vision.Common.MessageEntryID messageID)
        {
            // The message is sent as two keys taken from the MessageEntryID, its MesssageID as
            // BigInt and its StoreID as Int, the same split DTMessage uses.
            SqlParameter[] parameters =
            {
                P("@SubscriberUID", SqlDbType.UniqueIdentifier, subscriberUID), P("@PropertyTag", SqlDbType.Int, propertyTag),
                P("@Value", SqlDbType.VarBinary, value), P("@MessageID", SqlDbType.BigInt, Key(messageID.MesssageID)),
                P("@StoreID", SqlDbType.Int, Key(messageID.StoreID))
            };
            Execute(StoredProcAdd, parameters);
        }
    }
}
