/*
 * Byte-sized source of a message component: MAPI part or MAPI data.
 */
using System;
using System.Runtime.InteropServices;

namespace Vision.Common.Storage
{
    [Serializable]
    [ComVisible(true)]
    public enum MessageComponentSource : byte
    {
        MAPIPart = 0,
        MAPIData = 1,
    }
}
