using System;
using System.Runtime.InteropServices;

namespace Vision.Common.Storage
{
    [Serializable]
    [ComVisible(true)]
    public enum LoginOrigin
    {
        /// <summary>
        /// Zero means the login is held internally.
        /// </summary>
        Internal = 0,
        Windows = 1,
        CommandLine = 2,
        System = Internal,
        // Logins carrying a Windows account SID, whichever part of the product added them.
        ActiveDirectory = Windows,
        Exchange = Windows,
        Trusted = Windows,
        PAF_Client = Windows,
    }
}
