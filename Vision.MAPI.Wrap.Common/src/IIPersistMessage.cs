/*
 * Lets a message persistence object report its last error, its class identifier and whether it has
 * unsaved changes.
 */
using System;
using Vision.Common.Enums;

namespace Vision.MAPI.Wrap.Common;

public interface IIPersistMessage : IIUnknown
{
    public SCODE GetLastError(
        uint hResult,
        uint ulFlags,
        out MMAPIERROR lppMAPIError);
    public SCODE GetClassID(
        ref Guid lpClassID);
    public SCODE IsDirty();
}
