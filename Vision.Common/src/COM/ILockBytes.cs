using System.Runtime.InteropServices.ComTypes;

namespace Vision.Common.COM
{
    /// <summary>
    /// The byte array a root storage lives on. Methods return an HRESULT (0 is success).
    /// </summary>
    public interface ILockBytes
    {
        int ReadAt(ulong ulOffset, byte[] pv, uint cb, out uint pcbRead);

        int WriteAt(ulong ulOffset, byte[] pv, uint cb, out uint pcbWritten);

        int Flush();

        int SetSize(ulong cb);

        int Stat(out STATSTG pstatstg, uint grfStatFlag);
    }
}
