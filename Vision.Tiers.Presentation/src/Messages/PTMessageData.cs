/*
 * Read-only view over a data row that describes message data: its compression, the table and
 * column that hold it, a data pointer and a length. Each property reads one named column and falls
 * back to a fixed default when the column is empty.
 */
using System;

using Vision.Tiers.Presentation;
using Vision.Common.Storage;
using Vision.Common;

namespace Vision.Tiers.Presentation.Messages
{
	public class PTMessageData : PTRow
	{
		private uint _Tag;
		public uint Tag
		{
			get
			{
				return this._Tag;
			}
		}
		public Compression CompressionType
		{
			get
			{
				if (this.Row["Compression"] != System.DBNull.Value)
				{
					// The column stores a byte, which is widened to an unsigned integer and then
					// cast to Compression. DBNull gives Compression.None.
					return (Compression)Convert.ToUInt32((byte)this.Row["Compression"]);
				}
				return Compression.None;
			}
		}

		public string DataTableName
		{
			get
			{
				// Returns "" for a null value. A DBNull value also gives "", because
				// DBNull.ToString returns an empty string.
				if (this.Row["DataTableName"] != null)
				{
					return this.Row["DataTableName"].ToString();
				}
				return "";
			}
		}
		public string DataColumnName
		{
			get
			{
				if (this.Row["DataColumnName"] != null)
				{
					return this.Row["DataColumnName"].ToString();
				}
				return "";
			}
		}
		public byte[] DataPointer
		{
			get
			{
				if (this.Row["DataPointer"] != System.DBNull.Value)
				{
					return (byte[])this.Row["DataPointer"];
				}
				return null;
			}
		}
		public long Length
		{
			get
			{
				if (this.Row["Length"] != System.DBNull.Value)
				{
					return Convert.ToInt64(this.Row["Length"]);
				}
				// A DBNull length reads as 0, so it cannot be told apart from a real zero length.
				return 0;
			}
		}
		internal PTMessageData(uint tag, System.Data.DataRow row)
			: base(row)
		{
			this._Tag = tag;
		}
	}
}
