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
    }
}
