/*
 * Scopes for managing storage, from domain (0) down to single user (5).
 */
using System;
using System.Runtime.InteropServices;

namespace Vision.Common.Storage
{
    [Serializable]
    [ComVisible(true)]
    public enum StorageManagementType
    {
        Domain = 0,
        Server = 1,
        OrgUnit = 2,
        Group = 3,
        DistributionList = 4,
        User = 5,
    }
}
