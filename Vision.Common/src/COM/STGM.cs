using System;

namespace Vision.Common.COM
{
    /// <summary>
    /// Storage access modes (grfMode) of the structured-storage calls.
    /// </summary>
    [Flags]
    public enum STGM : uint
    {
        STGM_DIRECT = 0x00000000,
        STGM_READ = 0x00000000,
        STGM_READWRITE = 0x00000002,
        STGM_SHARE_EXCLUSIVE = 0x00000010,
        STGM_CREATE = 0x00001000,
        STGM_TRANSACTED = 0x00010000
    }
}
