/*
 * Exposes one row's blob column as a seekable Stream, with each Read or Write making one DTData
 * call at the current position. A reading instance uses a DTData with no transaction. A writing
 * instance uses the given object's transaction, so each written piece takes effect with that
 * transaction. Position and length are tracked only in this object and are never queried from the
 * data tier.
 */
namespace Vision.Tiers.Business.IO
{
	using System;
	using System.IO;
	using Vision.Tiers.Data;

	/// <summary>
	/// A blob column of one row as a stream, read or written in pieces at its position. Opened
	/// for writing it works in the transaction of the given business object.
	/// </summary>
	public class BTStream : Stream
	{
		private byte[] _Pointer;
		private string _Table;
		private string _Column;
		private long _Length;
		private long _Position;
		private DTData _Data;
		private bool _Write;

		public BTStream(byte[] pointer, string table, string column, long length)
		{
			_Pointer = pointer;
			_Table = table;
			_Column = column;
			_Length = length;
			_Data = new DTData(null, new BTBase().ConnectionString);
		}

		/// <summary>
		/// Writing starts at offset: position and length both begin there, so the first Write lands
		/// offset bytes into the column.
		/// </summary>
		public BTStream(byte[] pointer, string table, string column, BTTransactable transaction, int offset)
		{
			_Pointer = pointer;
			_Table = table;
			_Column = column;
			_Position = _Length = offset;
			_Data = new DTData(transaction.DataLayerTransaction, transaction.ConnectionString);
			_Write = true;
		}

		public override bool CanRead { get { return !_Write; } }
		public override bool CanSeek { get { return true; } }
		public override bool CanWrite { get { return _Write; } }
		public override long Length { get { return _Length; } }

		public override long Position
		{
			get { return _Position; }
			set { _Position = value; }
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			// The count is capped at the bytes left before Length; with length 100 at position 90,
			// a request for 50 asks for 10.
			byte[] data = _Data.Read(_Table, _Column, _Pointer, _Position, (int)Math.Min(count, _Length - _Position));
			Array.Copy(data, 0, buffer, offset, data.Length);
			_Position += data.Length;
			return data.Length;
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			// Only the given slice of the caller's buffer is copied into a new array, because
			// DTData.Write takes a whole array.
			byte[] data = new byte[count];
			Array.Copy(buffer, offset, data, 0, count);
			_Data.Write(_Table, _Column, _Pointer, _Position, data);
			_Position += count;
			// Length only grows: writing 10 bytes at position 5 of a 100-byte stream leaves it at
			// 100.
			_Length = Math.Max(_Length, _Position);
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			_Position = (origin == SeekOrigin.Begin ? 0 : origin == SeekOrigin.Current ? _Position : _Length) + offset;
			return _Position;
		}

		public override void SetLength(long value)
		{
			throw new NotSupportedException();
		}

		public override void Flush()
		{
		}
	}
}
