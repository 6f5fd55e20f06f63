/*
 * Byte-sized message part format; XML (0) is the only member.
 */
using System;
using System.Runtime.InteropServices;

namespace Vision.Common.Storage
{
    [Serializable]
    [ComVisible(true)]
    public enum MessagePartType : byte
    {
        XML = 0,
    }
}
