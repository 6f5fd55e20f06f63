/*
 * Maps the status queries and the log shrink onto stored procedures without parameters, either
 * filling the caller's table or executing through DTBase.
 */
namespace Vision.Tiers.Data
{
    using System.Data;

    public class DTApplication : DTBase
    {
        private const string StoredProcGetStatus = "Application_GetStatus";
        private const string StoredProcGetDatabaseStatus = "Application_GetDatabaseStatus";
        private const string StoredProcGetMailboxStatus = "Application_GetMailboxStatus";
        private const string StoredProcShrinkTransactionLog = "Application_ShrinkTransactionLog";

        /// <summary>
        /// With a null transaction each call opens and closes its own connection; otherwise it runs
        /// on the transaction's connection.
        /// </summary>
        public DTApplication(DTTransaction transaction, string connectionString)
            : base(transaction, connectionString)
        {
        }

        public void GetStatus(DataTable dataTable)
        {
            // Whatever columns the procedure returns become columns of the caller's table.
            Fill(dataTable, StoredProcGetStatus);
        }

        public void GetDatabaseStatus(DataTable dataTable)
        {
            Fill(dataTable, StoredProcGetDatabaseStatus);
        }

        public void GetMailboxStatus(DataTable dataTable)
        {
            Fill(dataTable, StoredProcGetMailboxStatus);
        }

        public void ShrinkTransactionLog()
        {
            // Executes the procedure without reading any rows back.
            Execute(StoredProcShrinkTransactionLog);
        }
    }
}
