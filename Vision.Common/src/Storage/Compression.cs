/*
 * Archive compression kinds; NONE and Gzip are aliases of None and GZIP.
 */
using System;
using System.Runtime.InteropServices;

namespace Vision.Common.Storage
{
    [Serializable]
    [ComVisible(true)]
    public enum Compression
    {
        None = 0,
        GZIP = 1,
        ZIP = 2,
        TAR = 3,
        NONE = None,
        Gzip = GZIP,
    }
}
