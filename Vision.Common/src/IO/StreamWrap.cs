using System;
using System.IO;
using STATSTG = System.Runtime.InteropServices.ComTypes.STATSTG;
using Vision.Common.COM;

namespace Vision.Common.IO
{
	/// <summary>
	/// Shows a System.IO.Stream as a COM IStream, for streams that managed MAPI objects hand out.
	/// </summary>
	public class StreamWrap : IStream
	{
		private const int STGTY_STREAM = 2;

		private Stream _Stream;

		public StreamWrap(Stream stream)
		{
			_Stream = stream;
		}

		/// <summary>
		/// Wraps a managed stream so that it reads like any stream opened through MAPI.
		/// </summary>
		public static IStreamWrap Initialize(Stream stream)
		{
			return new IStreamWrap(new StreamWrap(stream));
		}

		public int Read(byte[] pv, uint cb, out uint pcbRead)
		{
			int total = 0;
			int read;
			while (total < cb && (read = _Stream.Read(pv, total, (int)cb - total)) > 0)
				total += read;
			pcbRead = (uint)total;
			return 0;
		}

		public int Write(byte[] pv, uint cb, out uint pcbWritten)
		{
			_Stream.Write(pv, 0, (int)cb);
			pcbWritten = cb;
			return 0;
		}

		public int Seek(long dlibMove, uint dwOrigin, out ulong plibNewPosition)
		{
			plibNewPosition = (ulong)_Stream.Seek(dlibMove, (SeekOrigin)dwOrigin);
			return 0;
		}

		public int SetSize(ulong libNewSize)
		{
			_Stream.SetLength((long)libNewSize);
			return 0;
		}

		public int Commit(uint grfCommitFlags)
		{
			_Stream.Flush();
			return 0;
		}

		public int Stat(out STATSTG pstatstg, uint grfStatFlag)
		{
			pstatstg = new STATSTG();
			pstatstg.type = STGTY_STREAM;
			pstatstg.cbSize = _Stream.Length;
			return 0;
		}
	}
}
