/*
 * Wraps a file that GetTempFileName creates empty. Every Stream member forwards to a FileStream
 * that exists only after Open, so Open must be called before any read, write or seek. Dispose
 * closes that stream and deletes the file.
 */
using System.IO;

namespace Vision.Common.IO
{
	/// <summary>
	/// A file in the temp folder, created empty, used as a stream once opened and deleted on
	/// Dispose.
	/// </summary>
	public class TempFile : Stream
	{
		private string _Path;
		private FileStream _Stream;

		public TempFile()
		{
			_Path = System.IO.Path.GetTempFileName();
		}

		public string Path
		{
			get { return _Path; }
		}

		/// <summary>
		/// Opens the file for reading, from its start.
		/// </summary>
		public void Open()
		{
			Open(FileAccess.Read);
		}

		public void Open(FileAccess access)
		{
			// Reopening closes the previous stream first, so the same file can be written and then
			// opened again for reading from its start.
			if (_Stream != null)
				_Stream.Dispose();
			_Stream = new FileStream(_Path, FileMode.Open, access);
		}

		public override bool CanRead { get { return _Stream.CanRead; } }
		public override bool CanSeek { get { return _Stream.CanSeek; } }
		public override bool CanWrite { get { return _Stream.CanWrite; } }
		public override long Length { get { return _Stream.Length; } }

		public override long Position
		{
			get { return _Stream.Position; }
			set { _Stream.Position = value; }
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			return _Stream.Read(buffer, offset, count);
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			_Stream.Write(buffer, offset, count);
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			return _Stream.Seek(offset, origin);
		}

		public override void SetLength(long value)
		{
			_Stream.SetLength(value);
		}

		public override void Flush()
		{
			_Stream.Flush();
		}

		protected override void Dispose(bool disposing)
		{
			if (_Stream != null)
				_Stream.Dispose();
			_Stream = null;
			// The stream is disposed first because an open FileStream keeps the file in use.
			File.Delete(_Path);
			base.Dispose(disposing);
		}
	}
}
