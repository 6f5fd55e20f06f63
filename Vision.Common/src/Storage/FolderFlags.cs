/*
 * Bit flags for a folder's state, where zero means no flag is set.
 */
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
        None = 0,
        NONE = None,
        Default = None,
        ROOT = Root,
        /// <summary>
        /// Store equals Root (8), and Master, Mailbox and ENTRY equal UserEntry (16).
        /// </summary>
        Store = Root,
        Master = UserEntry,
        Mailbox = UserEntry,
        ENTRY = UserEntry,
    }
}
