using System;
using System.Runtime.InteropServices;

namespace Vision.Common.Storage
{
    [Serializable]
    [ComVisible(true)]
    public enum StoreSource
    {
        /// <summary>
        /// Unknown is -1 so zero can stand for Exchange.
        /// </summary>
        Unknown = -1,
        MSExchange = 0,
        MSPSTFile = 1,
    }
}
