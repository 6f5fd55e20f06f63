/*
 * Reads and replaces the ordered string values kept under an integer tag by calling three stored
 * procedures through the Fill and Execute members inherited from DTBase; the constructor only
 * forwards the transaction and connection string to that base.
 */
namespace Vision.Tiers.Data
{
    using System.Data;
    using System.Data.SqlClient;

    public class DTConfiguration : DTBase
    {
        private const string StoredProcGetTagValues = "Configuration_GetTagValues";
        private const string StoredProcClearTag = "Configuration_ClearTag";
        private const string StoredProcAddTagValue = "Configuration_AddTagValue";

        public DTConfiguration(DTTransaction transaction, string connectionString)
            : base(transaction, connectionString)
        {
        }

        public void GetTagValues(DataTable dataTable, int tag)
        {
            SqlParameter[] parameters = { P("@TagID", SqlDbType.Int, tag) };
            Fill(dataTable, StoredProcGetTagValues, parameters);
        }

        /// <summary>
        /// Replaces the tag's values with the given ones, in their order.
        /// </summary>
        public void SetTagValues(int tag, string[] values)
        {
            // The tag is cleared before any value is added, so an empty array leaves it with no
            // values, and a null array throws in the foreach only after the clear has already run.
            Execute(StoredProcClearTag, P("@TagID", SqlDbType.Int, tag));
            foreach (string value in values)
            {
                SqlParameter[] parameters = { P("@TagID", SqlDbType.Int, tag), P("@Value", SqlDbType.NVarChar, value) };
                Execute(StoredProcAddTagValue, parameters);
            }
        }
    }
}
