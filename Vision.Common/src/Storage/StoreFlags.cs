/*
 * Store setup state: initialized (0) or pre-initialize (1).
 */
using System;
using System.Runtime.InteropServices;

namespace Vision.Common.Storage
{
    [Serializable]
    [ComVisible(true)]
    public enum StoreFlags
    {
        Initialized = 0,
        PreInitialize = 1,
    }
}
