/*
 * Builds provider commands for the data-tier classes and runs stored procedures on them. The
 * constructor resolves the provider factory once and strips the provider keyword from the
 * connection string. Each call gets a command from NewCommand, and Run copies its SqlParameters
 * onto provider parameters. Run then executes the command or fills a table through a data adapter,
 * and copies output values back. A connection that Run finds closed is opened and disposed by Run.
 */
namespace Vision.Tiers.Data
{
    using System;
    using System.Data;
    using System.Data.Common;
    using System.Data.SqlClient;
    using MySqlConnector;

    /// <summary>
    /// Runs the stored procedures of the data tier. The provider is named by the connection
    /// string's Provider keyword (MySqlConnector, or System.Data.SqlClient when absent); the
    /// SqlParameters of a call are copied onto the provider's parameters and back.
    /// </summary>
    public abstract class DTBase
    {
        private const string ProviderKeyword = "Provider";
        private const string ProviderMySqlConnector = "MySqlConnector";

        private DTTransaction _Transaction;
        private DbProviderFactory _Factory;
        private string _ProviderConnectionString;

        protected DTBase(string connectionString)
            : this(null, connectionString)
        {
        }

        protected DTBase(DTTransaction transaction, string connectionString)
        {
            _Transaction = transaction;
            // The factory and the cleaned connection string are kept for every command this object
            // makes.
            _Factory = GetFactory(connectionString, out _ProviderConnectionString);
        }

        internal static DbProviderFactory GetFactory(string connectionString, out string providerConnectionString)
        {
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
            builder.ConnectionString = connectionString;
            object provider;
            builder.TryGetValue(ProviderKeyword, out provider);
            builder.Remove(ProviderKeyword);
            // The Provider keyword is removed, so the provider connection string holds only the
            // remaining keywords.
            providerConnectionString = builder.ConnectionString;

            // The comparison ignores case, so "mysqlconnector" also selects MySqlConnector; any
            // other value, or none, falls back to SqlClient.
            if (ProviderMySqlConnector.Equals(provider as string, StringComparison.OrdinalIgnoreCase))
                return MySqlConnectorFactory.Instance;
            return SqlClientFactory.Instance;
        }

        internal static DbConnection CreateConnection(string connectionString)
        {
            string providerConnectionString;
            DbConnection connection = GetFactory(connectionString, out providerConnectionString).CreateConnection();
            connection.ConnectionString = providerConnectionString;
            return connection;
        }

        /// <summary>
        /// A command on the transaction's connection, or on a connection of its own that is
        /// opened and closed around each call.
        /// </summary>
        protected DbCommand NewCommand()
        {
            if (_Transaction == null)
            {
                // Creates a fresh, unopened connection; Run finds it closed, opens it, and
                // disposes it after the call.
                DbConnection connection = _Factory.CreateConnection();
                connection.ConnectionString = _ProviderConnectionString;
                return connection.CreateCommand();
            }

            DbCommand command = _Transaction.Connection.CreateCommand();
            // The command is enlisted in the transaction so that it runs inside it.
            command.Transaction = _Transaction.Transaction;
            return command;
        }

        protected static SqlParameter P(string name, SqlDbType type, object value)
        {
            SqlParameter parameter = new SqlParameter(name, type);
            parameter.Value = value;
            return parameter;
        }

        protected static SqlParameter Out(string name, SqlDbType type)
        {
            SqlParameter parameter = new SqlParameter(name, type);
            // No value is set: Run sends the null as DBNull and afterwards overwrites Value with
            // the result.
            parameter.Direction = ParameterDirection.Output;
            return parameter;
        }

        /// <summary>
        /// The key's value, or DBNull for none.
        /// </summary>
        protected static object Key(Vision.Common.ItemPrimaryKey2 key)
        {
            return key == null ? (object)DBNull.Value : key.Identifier;
        }

        protected static SqlParameter[] Ids(Vision.Common.MessageEntryID messageID)
        {
            return new SqlParameter[]
            {
                P("@MessageID", SqlDbType.BigInt, Key(messageID.MesssageID)), P("@StoreID", SqlDbType.Int, Key(messageID.StoreID))
            };
        }

        protected void Execute(string storedProcedure, params SqlParameter[] parameters)
        {
            // The command is disposed here; if Run opened its connection, Run disposes that
            // connection.
            using (DbCommand command = NewCommand())
                Run(command, storedProcedure, parameters, null);
        }

        protected void Execute(DbCommand command, string storedProcedure, SqlParameter[] parameters)
        {
            // The caller's command is neither created nor disposed here.
            Run(command, storedProcedure, parameters, null);
        }

        protected void Fill(DataTable dataTable, string storedProcedure, params SqlParameter[] parameters)
        {
            using (DbCommand command = NewCommand())
                Run(command, storedProcedure, parameters, dataTable);
        }

        protected void Fill(DbCommand command, DataTable dataTable, string storedProcedure, SqlParameter[] parameters)
        {
            Run(command, storedProcedure, parameters, dataTable);
        }

        private void Run(DbCommand command, string storedProcedure, SqlParameter[] parameters, DataTable dataTable)
        {
            command.CommandText = storedProcedure;
            command.CommandType = CommandType.StoredProcedure;
            foreach (SqlParameter parameter in parameters)
            {
                DbParameter copy = command.CreateParameter();
                copy.ParameterName = parameter.ParameterName;
                // DbType is taken from the SqlParameter's mapping of its SqlDbType, so the
                // provider parameter gets a provider-neutral type.
                copy.DbType = parameter.DbType;
                copy.Direction = parameter.Direction;
                copy.Size = parameter.Size;
                object value = parameter.Value;
                // An enum value is sent as its underlying integer; for example, an enum backed by
                // short goes as a short.
                if (value is Enum)
                    value = Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType()));
                // A null value, including an Out parameter's, is sent as DBNull.
                copy.Value = value ?? DBNull.Value;
                command.Parameters.Add(copy);
            }

            // A connection that is already open is left open. A closed one is opened here and
            // disposed in the finally block.
            bool ownConnection = command.Connection.State != ConnectionState.Open;
            if (ownConnection)
                command.Connection.Open();
            try
            {
                if (dataTable == null)
                {
                    command.ExecuteNonQuery();
                }
                else
                {
                    // The adapter comes from the same factory, so it matches the command's
                    // provider.
                    DbDataAdapter adapter = _Factory.CreateDataAdapter();
                    adapter.SelectCommand = command;
                    adapter.Fill(dataTable);
                }

                // Output values are copied back by position, since the provider parameters were
                // added in the same order as the SqlParameters.
                for (int i = 0; i < parameters.Length; i++)
                {
                    if (parameters[i].Direction != ParameterDirection.Input)
                        parameters[i].Value = command.Parameters[i].Value;
                }
            }
            finally
            {
                // Disposal runs even when the call throws, so a connection opened here is not left
                // open.
                if (ownConnection)
                    command.Connection.Dispose();
            }
        }
    }
}
