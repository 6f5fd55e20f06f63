using System;
using System.Runtime.InteropServices;

namespace Vision.Common.Storage
{
    [Serializable]
    [ComVisible(true)]
    public enum ADMBXManagementType
    {
        /// <summary>
        /// Numeric values are persisted; keep them stable.
        /// </summary>
        User = 0,
        ChildContainer = 1,
        Domain = 2,
    }
}
