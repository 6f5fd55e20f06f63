using System;
using System.IO;
using System.Runtime.InteropServices;

using Vision.Common.COM;
using Vision.Common.Enums;
using Vision.Common.Product;
using Vision.Common.StructuredStorage;
using Vision.MAPI.Wrap.Common;

namespace Vision.MAPI.XML
{
    /// <summary>
    /// A compound-file storage (an OLE attachment) over one property of an XML bag. COMPointer is a
    /// GCHandle to the storage, which StorageRoot's conversion from IntPtr takes; Commit stores the
    /// compound file on the property.
    /// </summary>
    public class XMLStorage : IIUnknown
    {
        private XMLProperties _Owner;
        private PropTag _Tag;
        private MemoryStream _Data = new MemoryStream();
        private StorageRoot _Root;
        private GCHandle _Handle;

        internal XMLStorage(XMLProperties owner, PropTag tag, byte[] data)
        {
            _Owner = owner;
            _Tag = tag;
            if (data != null)
                _Data.Write(data, 0, data.Length);
            _Root = new StorageRoot(new LockBytes(_Data), data == null);
            _Handle = GCHandle.Alloc(_Root.Handle);
        }

        public SCODE Commit(uint grfCommitFlags)
        {
            _Root.Handle.Commit(grfCommitFlags);
            _Owner.WriteData(_Tag, _Data.ToArray());
            return SCODE.S_OK;
        }

        public IntPtr COMPointer
        {
            get { return GCHandle.ToIntPtr(_Handle); }
        }

        public InterfaceType InterfaceType
        {
            get { return InterfaceType.XML; }
        }

        public void Dispose()
        {
            if (_Handle.IsAllocated)
                _Handle.Free();
            _Root.Dispose();
        }
    }
}
