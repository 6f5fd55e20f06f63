/*
 * Maps logins to rows and to the stores they can open: Add creates or reuses a login and returns
 * its key, the Get overloads find one by key or by binary data and origin, GetInternal by account
 * name, and the remaining methods list all logins, a store's logins, a login's stores or the
 * primary store owner. Login keys go as Int, unlike the BigInt folder and message keys.
 */
namespace Vision.Tiers.Data
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using Vision.Common;

    public class DTLogin : DTBase
    {
        private const string StoredProcAdd = "Login_Add";
        private const string StoredProcGet = "Login_Get";
        private const string StoredProcGetFromData = "Login_GetFromData";
        private const string StoredProcGetInternal = "Login_GetInternal";
        private const string StoredProcGetAll = "Login_GetAll";
        private const string StoredProcGetStoreLogins = "Login_GetStoreLogins";
        private const string StoredProcGetStores = "Login_GetStores";
        private const string StoredProcGetPrimaryStoreOwner = "Login_GetPrimaryStoreOwner";

        public DTLogin(DTTransaction transaction, string connectionString)
            : base(transaction, connectionString)
        {
        }

        /// <summary>
        /// Adds the login, or finds the one with the same data and origin and renews its names.
        /// </summary>
        public void Add(byte[] data, int origin, string accountName, string displayName, out ItemPrimaryKey2 loginID)
        {
            // origin is an int but goes as SmallInt, so it has to lie between -32,768 and 32,767.
            SqlParameter[] parameters =
            {
                P("@LoginData", SqlDbType.VarBinary, data), P("@LoginOrigin", SqlDbType.SmallInt, origin),
                P("@Account", SqlDbType.NVarChar, accountName), P("@Display", SqlDbType.NVarChar, displayName),
                Out("@LoginID", SqlDbType.Int)
            };
            Execute(StoredProcAdd, parameters);
            // Slot 4 is @LoginID; as an Int output it is read with Convert.ToInt32, and
            // ItemPrimaryKey2 is built from that int.
            loginID = new ItemPrimaryKey2(Convert.ToInt32(parameters[4].Value));
        }

        public void Get(DataTable dataTable, ItemPrimaryKey2 loginID)
        {
            Fill(dataTable, StoredProcGet, P("@LoginID", SqlDbType.Int, Key(loginID)));
        }

        public void Get(DataTable dataTable, byte[] data, int origin)
        {
            // A separate procedure from the key lookup; the data and origin pair is the one Add
            // matches on.
            SqlParameter[] parameters = { P("@LoginData", SqlDbType.VarBinary, data), P("@LoginOrigin", SqlDbType.SmallInt, origin) };
            Fill(dataTable, StoredProcGetFromData, parameters);
        }

        public void GetInternal(DataTable dataTable, string accountName)
        {
            Fill(dataTable, StoredProcGetInternal, P("@Account", SqlDbType.NVarChar, accountName));
        }

        public void GetAll(DataTable dataTable)
        {
            Fill(dataTable, StoredProcGetAll);
        }

        public void GetStoreLogins(DataTable dataTable, Guid storeKey)
        {
            Fill(dataTable, StoredProcGetStoreLogins, P("@StoreKey", SqlDbType.UniqueIdentifier, storeKey));
        }

        /// <summary>
        /// The stores of a login (all logins for null), narrowed by key or record key when given.
        /// </summary>
        public void GetStores(DataTable dataTable, ItemPrimaryKey2 loginID, object storeKey, byte[] recordKey)
        {
            // storeKey is object rather than Guid so it can be left null.
            SqlParameter[] parameters =
            {
                P("@LoginID", SqlDbType.Int, Key(loginID)), P("@StoreKey", SqlDbType.UniqueIdentifier, storeKey),
                P("@RecordKey", SqlDbType.VarBinary, recordKey)
            };
            Fill(dataTable, StoredProcGetStores, parameters);
        }

        public void GetPrimaryStoreOwner(DataTable dataTable, byte[] data, ItemPrimaryKey2 storeID)
        {
            // The login is named here by its binary data, not by its key.
            SqlParameter[] parameters = { P("@LoginData", SqlDbType.VarBinary, data), P("@StoreID", SqlDbType.Int, Key(storeID)) };
            Fill(dataTable, StoredProcGetPrimaryStoreOwner, parameters);
        }
    }
}
