/*
 * A MemoryStream over one property's bytes, with the cursor starting at 0. Write, WriteByte and
 * SetLength mark the stream dirty, and reads never do. Flush replaces the whole property with the
 * buffer through WriteData, which always stores it in Binaries. Dispose flushes only when there is
 * an unsaved write.
 */
using System;
using System.IO;

using Vision.Common.Enums;
using Vision.Common.Product;
using Vision.MAPI.Wrap.Common;

namespace Vision.MAPI.XML
{
    /// <summary>
    /// A stream over one property of an XML bag. What is written is stored on the property when the
    /// stream is flushed, or disposed after writing without a flush.
    /// </summary>
    public class XMLStream : MemoryStream, IIUnknown
    {
        private XMLProperties _Owner;
        private PropTag _Tag;
        private bool _Dirty;

        internal XMLStream(XMLProperties owner, PropTag tag, byte[] data)
        {
            _Owner = owner;
            _Tag = tag;
            if (data != null)
            {
                // The base write fills the buffer without setting _Dirty, so opening and reading
                // alone never stores anything.
                base.Write(data, 0, data.Length);
                Position = 0;
            }
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            base.Write(buffer, offset, count);
            _Dirty = true;
        }

        public override void WriteByte(byte value)
        {
            base.WriteByte(value);
            _Dirty = true;
        }

        public override void SetLength(long value)
        {
            base.SetLength(value);
            _Dirty = true;
        }

        public override void Flush()
        {
            base.Flush();
            if (_Dirty)
            {
                // The whole buffer is stored, not just the changed bytes; clearing _Dirty lets a
                // later Dispose skip a second store.
                _Owner.WriteData(_Tag, ToArray());
                _Dirty = false;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // A stream already flushed with no writes after that is not stored again.
            if (disposing && _Dirty)
                Flush();
            base.Dispose(disposing);
        }

        public IntPtr COMPointer
        {
            get { return IntPtr.Zero; }
        }

        public InterfaceType InterfaceType
        {
            get { return InterfaceType.XML; }
        }
    }
}
