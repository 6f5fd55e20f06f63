using System.Runtime.InteropServices.ComTypes;

namespace Vision.Common.COM
{
    /// <summary>
    /// A stream element of a storage. Methods return an HRESULT (0 is success).
    /// </summary>
    public interface IStream
    {
        int Read(byte[] pv, uint cb, out uint pcbRead);

        int Write(byte[] pv, uint cb, out uint pcbWritten);

        /// <summary>dwOrigin is STREAM_SEEK_SET (0), STREAM_SEEK_CUR (1) or STREAM_SEEK_END (2).</summary>
        int Seek(long dlibMove, uint dwOrigin, out ulong plibNewPosition);

        int SetSize(ulong libNewSize);

        int Commit(uint grfCommitFlags);

        int Stat(out STATSTG pstatstg, uint grfStatFlag);
    }
}
