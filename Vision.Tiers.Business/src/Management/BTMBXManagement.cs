/*
 * Records through DTMBXManagement which directory objects are managed and which act as journal
 * accounts, and reads them back. When a write both records the object and sets its journaling, the
 * two steps share one transaction that the method creates and commits. Single writes and all reads
 * pass a null transaction, so each runs on a connection of its own. The static log methods take
 * their connection string from a new BTBase.
 */
namespace Vision.Tiers.Business.Management
{
	using System;
	using System.Data;
	using Vision.Common.MBXManagement;
	using Vision.Common.Storage;
	using Vision.Tiers.Data;

	/// <summary>
	/// The directory objects whose mailboxes are archived, per domain, and the journal accounts.
	/// Each write commits by itself.
	/// </summary>
	public class BTMBXManagement : BTBase
	{
		/// <summary>
		/// Records the object and its check state under its parent (domain) object.
		/// </summary>
		public void Manage(ADMBXManagementObject managementObject, Guid parentGuid)
		{
			using (DTTransaction tran = new DTTransaction(ConnectionString))
			{
				// Uses the private overload so that the same recording step can also join the
				// journaling transaction in NLUpdateJornalingFeature.
				Manage(tran, managementObject, parentGuid);
				tran.Commit();
			}
		}

		public void NLUpdateJornalingFeature(ADMBXManagementObject managementObject, Guid parentGuid, bool journal, bool deleteItemsAfterImport,
			ADJournalAccountLogOnType logOnType)
		{
			// The short form keeps the stored hours by passing null for all four, and sets enabled
			// to the same value as journal.
			NLUpdateJornalingFeature(managementObject, parentGuid, journal, null, null, null, null, deleteItemsAfterImport, journal, logOnType);
		}

		/// <summary>
		/// Makes the object a journal account (or no longer one) with its hours and settings; null hours keep the stored ones.
		/// </summary>
		public void NLUpdateJornalingFeature(ADMBXManagementObject managementObject, Guid parentGuid, bool journal, string lowPriorityStart,
			string lowPriorityEnd, string disabledStart, string disabledEnd, bool deleteItemsAfterImport, bool enabled,
			ADJournalAccountLogOnType logOnType)
		{
			using (DTTransaction tran = new DTTransaction(ConnectionString))
			{
				// The object is recorded before its journaling is set, in the same transaction; if
				// either call throws, Commit is skipped.
				Manage(tran, managementObject, parentGuid);
				new DTMBXManagement(tran, ConnectionString).SetJournaling(managementObject.ADObject.ObjectGuid, journal, lowPriorityStart,
					lowPriorityEnd, disabledStart, disabledEnd, deleteItemsAfterImport, enabled, (int)logOnType);
				tran.Commit();
			}
		}

		public void RemoveJornalingAccount(Guid objectGuid, int domainID)
		{
			// No transaction is passed: the removal runs on a connection opened for this call
			// alone.
			new DTMBXManagement(null, ConnectionString).RemoveJournaling(objectGuid, domainID);
		}

		public void SetProcessDate(ADMBXManagementObject managementObject, DateTime lastProcessed)
		{
			new DTMBXManagement(null, ConnectionString).SetProcessDate(managementObject.ADObject.ObjectGuid, lastProcessed);
		}

		public DataTable NLGetADJournalingObjects()
		{
			// Null asks for every journaling object; the Guid overload passes one boxed Guid to
			// narrow the result to that object.
			return GetJournalingObjects(null);
		}

		public DataTable NLGetADJournalingObject(Guid objectGuid)
		{
			return GetJournalingObjects(objectGuid);
		}

		public DataTable GetActiveDirectoryDomains()
		{
			DataTable table = new DataTable();
			new DTMBXManagement(null, ConnectionString).GetDomains(table);
			return table;
		}

		public DataTable GetActiveDirectoryManagableMailboxes(int domainID)
		{
			DataTable table = new DataTable();
			new DTMBXManagement(null, ConnectionString).GetManagableMailboxes(table, domainID);
			return table;
		}

		public static DataTable GetExceptionLog()
		{
			DataTable table = new DataTable();
			new DTMBXManagement(null, new BTBase().ConnectionString).GetExceptionLog(table);
			return table;
		}

		public static void ClearExceptionLog()
		{
			new DTMBXManagement(null, new BTBase().ConnectionString).ClearExceptionLog();
		}

		private void Manage(DTTransaction tran, ADMBXManagementObject managementObject, Guid parentGuid)
		{
			// Stores the object's Guid, parent Guid, DN and name, with its state enum as an int.
			new DTMBXManagement(tran, ConnectionString).Manage(managementObject.ADObject.ObjectGuid, parentGuid, managementObject.ADObject.DN,
				managementObject.ADObject.Name, (int)managementObject.State);
		}

		private DataTable GetJournalingObjects(object objectGuid)
		{
			DataTable table = new DataTable();
			new DTMBXManagement(null, ConnectionString).GetJournalingObjects(table, objectGuid);
			return table;
		}
	}
}
