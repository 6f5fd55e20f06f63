/*
 * Reads and writes the record of an Exchange server keyed by legacyDN, each method building its
 * parameters and calling one stored procedure through the inherited Fill or Execute.
 */
namespace Vision.Tiers.Data
{
    using System.Data;
    using System.Data.SqlClient;

    public class DTExchangeServer : DTBase
    {
        private const string StoredProcGet = "ExchangeServer_Get";
        private const string StoredProcSet = "ExchangeServer_Set";

        public DTExchangeServer(DTTransaction transaction, string connectionString)
            : base(transaction, connectionString)
        {
        }

        public void Get(DataTable dataTable, string legacyDN)
        {
            Fill(dataTable, StoredProcGet, P("@LegacyDN", SqlDbType.NVarChar, legacyDN));
        }

        public void Set(string legacyDN, string name, bool enabled, int logOnType)
        {
            // logOnType is sent as a plain int; what its values mean is left to the stored
            // procedure.
            SqlParameter[] parameters =
            {
                P("@LegacyDN", SqlDbType.NVarChar, legacyDN), P("@Name", SqlDbType.NVarChar, name), P("@Enabled", SqlDbType.Bit, enabled),
                P("@LogOnType", SqlDbType.Int, logOnType)
            };
            Execute(StoredProcSet, parameters);
        }
    }
}
