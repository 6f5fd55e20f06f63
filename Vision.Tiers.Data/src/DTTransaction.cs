/*
 * Wraps one connection and its transaction. The constructor opens the connection and begins the
 * transaction, and data classes in the assembly reach both through the internal properties. Commit
 * followed by Dispose keeps the work, while Dispose without Commit rolls it back.
 */
namespace Vision.Tiers.Data
{
    using System;
    using System.Data.Common;

    /// <summary>
    /// One database transaction on a connection of its own; rolled back on Dispose unless
    /// committed.
    /// </summary>
    public class DTTransaction : IDisposable
    {
        private DbConnection _Connection;
        private DbTransaction _Transaction;
        private bool _Committed;

        public DTTransaction(string connectionString)
        {
            _Connection = DTBase.CreateConnection(connectionString);
            _Connection.Open();
            _Transaction = _Connection.BeginTransaction();
        }

        internal DbConnection Connection
        {
            get { return _Connection; }
        }

        internal DbTransaction Transaction
        {
            get { return _Transaction; }
        }

        public void Commit()
        {
            _Transaction.Commit();
            // Set only after Commit returns, so if the commit throws, Dispose still calls
            // Rollback.
            _Committed = true;
        }

        public void Dispose()
        {
            if (_Connection != null)
            {
                if (!_Committed)
                    _Transaction.Rollback();
                _Connection.Dispose();
                // Clearing the field makes any further Dispose call do nothing.
                _Connection = null;
            }
        }
    }
}
