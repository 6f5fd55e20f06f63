using System.Data;
using Vision.Common.Storage;

namespace Vision.Common.Data
{
	/// <summary>
	/// The stores a user may open: one Stores row per store.
	/// </summary>
	public class StoreListDataSet : DataSet
	{
		public StoreListDataSet()
		{
			ListTables.Init(this, "StoreListDataSet");
			Tables.Add(new StoresDataTable());
		}

		public StoresDataTable Stores { get { return (StoresDataTable)Tables["Stores"]; } }

		public class StoresDataTable : DataTable
		{
			public StoresDataTable() : base("Stores")
			{
				Columns.Add("StoreID", typeof(int));
				Columns.Add("Type", typeof(int));
				Columns.Add("LoginDisplayName", typeof(string));
			}

			/// <summary>
			/// Type holds the LoginAssociation value.
			/// </summary>
			public DataRow AddRow(int storeID, LoginAssociation type, string loginDisplayName)
			{
				return Rows.Add(storeID, (int)type, loginDisplayName);
			}
		}
	}
}
