/*
 * Kinds of revision log entry, stored as 16-bit values from 0 to 13.
 */
using System;
using System.Runtime.InteropServices;

namespace Vision.Common.Storage
{
    [Serializable]
    [ComVisible(true)]
    public enum RevisionLogEntry : short
    {
        SessionStart = 0,
        SessionStop = 1,
        ItemDeleteApproval = 2,
        ItemDeleteRejection = 3,
        StoreDeleteApproval = 4,
        StoreDeleteRejection = 5,
        RevisionAdminAdd = 6,
        RevisionAdminDelete = 7,
        Creation = 8,
        Modification = 9,
        Discovery = 10,
        Search = 11,
        Request = 12,
        Completion = 13,
        /// <summary>
        /// SessionEnd, GrantClearance and RemoveClearance repeat 1, 6 and 7, so a stored 6 may
        /// print as either name.
        /// </summary>
        SessionEnd = SessionStop,
        GrantClearance = RevisionAdminAdd,
        RemoveClearance = RevisionAdminDelete,
    }
}
