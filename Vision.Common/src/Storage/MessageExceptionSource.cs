/*
 * Where a message exception arose; Indexing is the only member.
 */
using System;
using System.Runtime.InteropServices;

namespace Vision.Common.Storage
{
    [Serializable]
    [ComVisible(true)]
    public enum MessageExceptionSource
    {
        Indexing = 0,
    }
}
