using System;
using System.Runtime.InteropServices;

namespace Vision.Common.Storage
{
    [Serializable]
    [ComVisible(true)]
    public enum FolderFlags
    {
        /// <summary>
        /// Bit flags; value 2 has no member.
        /// </summary>
        Deleted = 0x1,
        Visible = 4,
        Root = 8,
        UserEntry = 16,
    }
}
