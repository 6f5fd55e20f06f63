namespace Vision.Tiers.Business
{
	using System;
	using System.Data;
	using System.Security.Principal;
	using Vision.Common;
	using Vision.Common.Storage;
	using Vision.Tiers.Data;

	/// <summary>
	/// Logins (accounts with their SID, or for internal accounts their protected password) and
	/// the stores they reach. Each write commits by itself.
	/// </summary>
	public class BTLogin : BTBase
	{
		public DataRow Get(ItemPrimaryKey2 loginID)
		{
			DataTable table = new DataTable();
			new DTLogin(null, ConnectionString).Get(table, loginID);
			return BTTransactable.FirstRow(table);
		}

		public DataRow Get(Identifier identifier)
		{
			DataTable table = new DataTable();
			new DTLogin(null, ConnectionString).Get(table, identifier.Data, (int)identifier.Origin);
			return BTTransactable.FirstRow(table);
		}

		/// <summary>
		/// The logins that take part in a store.
		/// </summary>
		public DataTable Get(Guid storeKey)
		{
			DataTable table = new DataTable();
			new DTLogin(null, ConnectionString).GetStoreLogins(table, storeKey);
			return table;
		}

		public DataTable GetAll()
		{
			DataTable table = new DataTable();
			new DTLogin(null, ConnectionString).GetAll(table);
			return table;
		}

		public DataTable GetAllStores()
		{
			return GetStores(null, null, null);
		}

		public DataTable GetStores(ItemPrimaryKey2 loginID)
		{
			return GetStores(loginID, null, null);
		}

		public DataRow GetStore(ItemPrimaryKey2 loginID, Guid storeKey)
		{
			return BTTransactable.FirstRow(GetStores(loginID, storeKey, null));
		}

		public DataRow GetExchangeStore(ItemPrimaryKey2 loginID, byte[] recordKey)
		{
			return BTTransactable.FirstRow(GetStores(loginID, null, recordKey));
		}

		/// <summary>
		/// The internal login of the account; its Data is the protected password, which the caller checks.
		/// </summary>
		public DataRow GetInternal(string accountName, string password)
		{
			DataTable table = new DataTable();
			new DTLogin(null, ConnectionString).GetInternal(table, accountName);
			return BTTransactable.FirstRow(table);
		}

		public ItemPrimaryKey2 Add(byte[] data, LoginOrigin origin, string accountName, string displayName)
		{
			ItemPrimaryKey2 loginID;
			using (DTTransaction tran = new DTTransaction(ConnectionString))
			{
				new DTLogin(tran, ConnectionString).Add(data, (int)origin, accountName, displayName, out loginID);
				tran.Commit();
			}
			return loginID;
		}

		/// <summary>
		/// True when the SID is the store's main login.
		/// </summary>
		public bool IsPrimaryStoreOwner(SecurityIdentifier sid, ItemPrimaryKey2 storeID)
		{
			byte[] data = new byte[sid.BinaryLength];
			sid.GetBinaryForm(data, 0);
			DataTable table = new DataTable();
			new DTLogin(null, ConnectionString).GetPrimaryStoreOwner(table, data, storeID);
			return table.Rows.Count > 0;
		}

		private DataTable GetStores(ItemPrimaryKey2 loginID, object storeKey, byte[] recordKey)
		{
			DataTable table = new DataTable();
			new DTLogin(null, ConnectionString).GetStores(table, loginID, storeKey, recordKey);
			return table;
		}
	}
}
