/*
 * Runs storage-management rows through a real database connection: it adds two rows under a random
 * environment number, then checks listing, lookup by ID, updating and deleting. The random number
 * makes clashes with existing rows unlikely. Cleanup depends on every assert passing.
 */
using System;
using System.Data;
using System.Linq;
using Vision.Common.Storage;
using Vision.Tiers.Business;
using Vision.Tiers.Data;
using Xunit;

namespace Vision.Tiers.Tests
{
	public class StorageManagementTests
	{
		[Fact]
		public void RowsAreAddedListedUpdatedAndDeleted()
		{
			DTStorageManagement data = new DTStorageManagement(BTBase.GetConnectionString());
			int enviroment = new Random().Next(1000, 30000);
			byte[] first = Guid.NewGuid().ToByteArray(), second = Guid.NewGuid().ToByteArray();
			data.Add(first, enviroment, true, StorageManagementType.Server);
			data.Add(second, enviroment, false, StorageManagementType.Server);

			DataTable all = new DataTable();
			data.GetAllInEnviroment(all, enviroment);
			Assert.Equal(2, all.Rows.Count);

			// The second row was added disabled, so reading Enabled as true afterwards shows that
			// UpdateID changed it.
			data.UpdateID(second, enviroment, true);
			DataTable row = new DataTable();
			data.GetID(row, second, enviroment);
			Assert.True(Convert.ToBoolean(row.Rows[0]["Enabled"]));
			DataTable enabled = new DataTable();
			data.GetEnabledEnviroments(enabled);
			Assert.Contains(enabled.Rows.Cast<DataRow>(), r => Convert.ToInt32(r["EnviromentNumber"]) == enviroment);

			data.DeleteID(first, enviroment);
			// Clearing first means the count reflects only the fresh query.
			all.Clear();
			data.GetAllInEnviroment(all, enviroment);
			Assert.Single(all.Rows);
			data.DeleteAllInEnviroment(enviroment);
			all.Clear();
			data.GetAllInEnviroment(all, enviroment);
			Assert.Empty(all.Rows);
		}
	}
}
