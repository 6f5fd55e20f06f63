using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using STATSTG = System.Runtime.InteropServices.ComTypes.STATSTG;
using Vision.Common.COM;

namespace Vision.Common.IO
{
	/// <summary>
	/// Shows a COM IStream (a MAPI property stream, a storage element) as a System.IO.Stream.
	/// A failing HRESULT is thrown as Win32Exception.
	/// </summary>
	public class IStreamWrap : Stream, IUnknown
	{
		private const uint STATFLAG_NONAME = 1;

		private IStream _Stream;

		public IStreamWrap(IStream stream)
		{
			_Stream = stream;
		}

		public override bool CanRead { get { return true; } }
		public override bool CanSeek { get { return true; } }
		public override bool CanWrite { get { return true; } }

		public override long Length
		{
			get
			{
				STATSTG stat;
				Check(_Stream.Stat(out stat, STATFLAG_NONAME));
				return stat.cbSize;
			}
		}

		public override long Position
		{
			get { return Seek(0, SeekOrigin.Current); }
			set { Seek(value, SeekOrigin.Begin); }
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			byte[] data = offset == 0 ? buffer : new byte[count];
			uint read;
			Check(_Stream.Read(data, (uint)count, out read));
			if (data != buffer)
				Array.Copy(data, 0, buffer, offset, read);
			return (int)read;
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			byte[] data = buffer;
			if (offset != 0)
			{
				data = new byte[count];
				Array.Copy(buffer, offset, data, 0, count);
			}
			uint written;
			Check(_Stream.Write(data, (uint)count, out written));
		}

		/// <summary>
		/// SeekOrigin has the values of STREAM_SEEK_SET, _CUR and _END.
		/// </summary>
		public override long Seek(long offset, SeekOrigin origin)
		{
			ulong position;
			Check(_Stream.Seek(offset, (uint)origin, out position));
			return (long)position;
		}

		public override void SetLength(long value)
		{
			Check(_Stream.SetSize((ulong)value));
		}

		public override void Flush()
		{
			Check(_Stream.Commit(0));
		}

		/// <summary>
		/// Releases the stream; a managed stream behind it stays open for its other holders.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (_Stream != null && Marshal.IsComObject(_Stream))
				Marshal.ReleaseComObject(_Stream);
			_Stream = null;
			base.Dispose(disposing);
		}

		/// <summary>
		/// ptr is a GCHandle to the stream (see Vision.Common.COM.OLE); the caller keeps the handle.
		/// </summary>
		public static explicit operator IStreamWrap(IntPtr ptr)
		{
			return new IStreamWrap((IStream)GCHandle.FromIntPtr(ptr).Target);
		}

		private static void Check(int result)
		{
			if (result < 0)
				throw new Win32Exception(result);
		}
	}
}
