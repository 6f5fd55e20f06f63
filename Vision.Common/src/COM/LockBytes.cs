using System.IO;
using System.Runtime.InteropServices.ComTypes;

namespace Vision.Common.COM
{
    /// <summary>
    /// An ILockBytes over a seekable stream (a new MemoryStream by default), for storages made in managed
    /// code (see OLE).
    /// </summary>
    public class LockBytes : ILockBytes
    {
        private Stream _Stream;

        public LockBytes() : this(new MemoryStream())
        {
        }

        public LockBytes(Stream stream)
        {
            _Stream = stream;
        }

        public int ReadAt(ulong ulOffset, byte[] pv, uint cb, out uint pcbRead)
        {
            _Stream.Position = (long)ulOffset;
            pcbRead = (uint)_Stream.Read(pv, 0, (int)cb);
            return OLE.S_OK;
        }

        public int WriteAt(ulong ulOffset, byte[] pv, uint cb, out uint pcbWritten)
        {
            _Stream.Position = (long)ulOffset;
            _Stream.Write(pv, 0, (int)cb);
            pcbWritten = cb;
            return OLE.S_OK;
        }

        public int Flush()
        {
            _Stream.Flush();
            return OLE.S_OK;
        }

        public int SetSize(ulong cb)
        {
            _Stream.SetLength((long)cb);
            return OLE.S_OK;
        }

        public int Stat(out STATSTG pstatstg, uint grfStatFlag)
        {
            pstatstg = new STATSTG();
            pstatstg.type = 3; // STGTY_LOCKBYTES
            pstatstg.cbSize = _Stream.Length;
            return OLE.S_OK;
        }
    }
}
