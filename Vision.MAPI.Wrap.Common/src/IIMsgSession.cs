/*
 * Opens a message wrapper over a native structured storage pointer.
 */
using System;

namespace Vision.MAPI.Wrap.Common;

public interface IIMsgSession : IIUnknown
{
    public int OpenIMsgOnIStg(
        IntPtr lpStg,
        uint ulFlags,
        out IIMessage lppMsg);
}
