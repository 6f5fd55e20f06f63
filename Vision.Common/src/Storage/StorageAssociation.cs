/*
 * A 16-bit association between a store and its user; Unknown is -1 and System is 0.
 */
using System;
using System.Runtime.InteropServices;

namespace Vision.Common.Storage
{
    [Serializable]
    [ComVisible(true)]
    public enum StorageAssociation : short
    {
        Unknown = -1,
        System = 0,
        Owner = 1,
        Delegate = 2,
        Special = 3,
    }
}
