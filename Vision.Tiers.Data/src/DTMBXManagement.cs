/*
 * Keeps the set of managed mailboxes and their journaling settings through stored procedures:
 * Manage records an object by its GUID, its domain's GUID, dn, tag and state, SetJournaling and
 * RemoveJournaling change its journaling, SetProcessDate stamps when it was last processed, and
 * the Get methods list domains, manageable mailboxes, journaling objects and the exception log,
 * which ClearExceptionLog empties.
 */
namespace Vision.Tiers.Data
{
    using System;
    using System.Data;
    using System.Data.SqlClient;

    public class DTMBXManagement : DTBase
    {
        private const string StoredProcManage = "MBX_Manage";
        private const string StoredProcSetJournaling = "MBX_SetJournaling";
        private const string StoredProcRemoveJournaling = "MBX_RemoveJournaling";
        private const string StoredProcSetProcessDate = "MBX_SetProcessDate";
        private const string StoredProcGetJournalingObjects = "MBX_GetJournalingObjects";
        private const string StoredProcGetDomains = "MBX_GetDomains";
        /// <summary>
        /// The procedure name uses the spelling Managable; changing the constant would point at a
        /// different procedure.
        /// </summary>
        private const string StoredProcGetManagableMailboxes = "MBX_GetManagableMailboxes";
        private const string StoredProcGetExceptionLog = "MBX_GetExceptionLog";
        private const string StoredProcClearExceptionLog = "MBX_ClearExceptionLog";

        public DTMBXManagement(DTTransaction transaction, string connectionString)
            : base(transaction, connectionString)
        {
        }

        public void Manage(Guid objectGuid, Guid domainGuid, string dn, string tag, int state)
        {
            // state is an int but goes as SmallInt, so it must fit in 16 bits.
            SqlParameter[] parameters =
            {
                P("@ObjectGUID", SqlDbType.UniqueIdentifier, objectGuid), P("@DomainGUID", SqlDbType.UniqueIdentifier, domainGuid),
                P("@DN", SqlDbType.NVarChar, dn), P("@Tag", SqlDbType.NVarChar, tag), P("@State", SqlDbType.SmallInt, state)
            };
            Execute(StoredProcManage, parameters);
        }

        /// <summary>
        /// Sets the journaling of a managed object; null hours keep the stored ones.
        /// </summary>
        public void SetJournaling(Guid objectGuid, bool journal, string lowPriorityStart, string lowPriorityEnd, string disabledStart,
            string disabledEnd, bool deleteItemsAfterImport, bool enabled, int logOnType)
        {
            // The four hour bounds are strings, not times; their format is whatever the procedure
            // parses.
            SqlParameter[] parameters =
            {
                P("@ObjectGUID", SqlDbType.UniqueIdentifier, objectGuid), P("@Journal", SqlDbType.Bit, journal),
                P("@ThreadPriorityLowHoursStart", SqlDbType.NVarChar, lowPriorityStart),
                P("@ThreadPriorityLowHoursEnd", SqlDbType.NVarChar, lowPriorityEnd),
                P("@DisabledHoursStart", SqlDbType.NVarChar, disabledStart), P("@DisabledHoursEnd", SqlDbType.NVarChar, disabledEnd),
                P("@DeleteItemsAfterImport", SqlDbType.Bit, deleteItemsAfterImport), P("@Enabled", SqlDbType.Bit, enabled),
                P("@LogOnType", SqlDbType.Int, logOnType)
            };
            Execute(StoredProcSetJournaling, parameters);
        }

        public void RemoveJournaling(Guid objectGuid, int domainID)
        {
            // Unlike Manage, which takes the domain's GUID, this call names the domain by its
            // integer identifier, the same kind GetManagableMailboxes filters on.
            SqlParameter[] parameters = { P("@ObjectGUID", SqlDbType.UniqueIdentifier, objectGuid), P("@ADDomainID", SqlDbType.Int, domainID) };
            Execute(StoredProcRemoveJournaling, parameters);
        }

        public void SetProcessDate(Guid objectGuid, DateTime lastProcessed)
        {
            // SQL Server datetime starts in 1753, so a default DateTime here falls out of range.
            SqlParameter[] parameters =
            {
                P("@ObjectGUID", SqlDbType.UniqueIdentifier, objectGuid), P("@LastProcessed", SqlDbType.DateTime, lastProcessed)
            };
            Execute(StoredProcSetProcessDate, parameters);
        }

        /// <summary>
        /// The journal accounts, or the one with the GUID.
        /// </summary>
        public void GetJournalingObjects(DataTable dataTable, object objectGuid)
        {
            // Typed object, not Guid, so the filter can be left out by passing null.
            Fill(dataTable, StoredProcGetJournalingObjects, P("@ObjectGUID", SqlDbType.UniqueIdentifier, objectGuid));
        }

        public void GetDomains(DataTable dataTable)
        {
            // Like GetExceptionLog, this passes only the procedure name with no filter.
            Fill(dataTable, StoredProcGetDomains);
        }

        public void GetManagableMailboxes(DataTable dataTable, int domainID)
        {
            Fill(dataTable, StoredProcGetManagableMailboxes, P("@ADDomainID", SqlDbType.Int, domainID));
        }

        public void GetExceptionLog(DataTable dataTable)
        {
            Fill(dataTable, StoredProcGetExceptionLog);
        }

        public void ClearExceptionLog()
        {
            // The procedure gets no parameters, so the caller can't narrow what it clears.
            Execute(StoredProcClearExceptionLog);
        }
    }
}
