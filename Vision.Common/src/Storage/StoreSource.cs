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
        Backup = 2,
        Vision = 3,
        Internet = 4,
        // Other names of the Exchange source; the archive's own stores are all Exchange stores.
        Exchange = MSExchange,
        EX = MSExchange,
        SourceExchange = MSExchange,
        MailExchange = MSExchange,
        Private = MSExchange,
        Imported = MSExchange,
        Local = MSExchange,
        LoggedIn = MSExchange,
        // No particular source.
        All = Unknown,
        Invalid = Unknown,
        NotSet = Unknown,
        ssNone = Unknown,
    }
}
