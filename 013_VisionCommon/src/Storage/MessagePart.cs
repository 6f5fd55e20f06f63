using System;
using System.Runtime.InteropServices;

namespace Vision.Common.Storage
{
    [Serializable]
    [ComVisible(true)]
    public enum MessagePart : byte
    {
        /// <summary>
        /// Byte-sized part identifiers; values are persisted, so new parts must take new numbers
        /// rather than reuse old ones.
        /// </summary>
        MAPIMessage = 0,
        MAPIRecipients = 1,
        MAPIAttachments = 2,
        MAPIReceivers = 3,
        MAPINameID = 4,
        MAPISenders = 5,
        MAPINamedProperties = 6,
        MAPIBinaries = 7,
    }
}
