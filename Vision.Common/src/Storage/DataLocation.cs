/*
 * Where item data is kept; FILESYSTEM and DataHtfsFile both equal FileSystem (1).
 */
using System;
using System.Runtime.InteropServices;

namespace Vision.Common.Storage
{
    [Serializable]
    [ComVisible(true)]
    public enum DataLocation
    {
        DBBinary = 0,
        FileSystem = 1,
        EMC = 2,
        FILESYSTEM = FileSystem,
        DataHtfsFile = FileSystem,
    }
}
