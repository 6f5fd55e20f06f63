/*
 * Adapts a MAPI table to the PTTableEnumurator interface, reading 50 rows at a time into a buffer.
 * MoveNext only checks that a row is available and does not advance; reading Current returns that
 * row and moves on. Each MoveNext must therefore be followed by exactly one read of Current.
 */
using Vision.Common.Enums;
using Vision.Common;
using Vision.MAPI.Wrap.Common;
namespace Vision.Tiers.Presentation
{
	public class PTMAPITableEnumerator : PTTableEnumurator
	{
		private SSRowSet _RowsBuffer;
		private uint _RowsBufferIndex;
		private IIMAPITable _Table;
		public PTMAPITableEnumerator(IIMAPITable table)
			: base(null)
		{
			this._Table = table;
		}
		private bool ReFillBuffer()
		{
			bool ret = false;
			this._RowsBuffer = null;
			this._RowsBufferIndex = 0;
			// With TBL.NONE the table cursor moves forward, so each refill gets the next 50 rows.
			this._Table.QueryRows(50, TBL.NONE, out this._RowsBuffer);
			if (this._RowsBuffer != null && this._RowsBuffer.cRows > 0)
			{
				ret = true;
			}
			return ret;
		}
		private SSRow GetCurrentRow()
		{
			SSRow ret = null;
			if (this._RowsBuffer != null && this._RowsBufferIndex < this._RowsBuffer.cRows)
			{
				ret = this._RowsBuffer.aRow[this._RowsBufferIndex];
			}
			else
			{
				if (this.ReFillBuffer())
				{
					// This recursion goes only one level deep, because a refill reports true only
					// when it got at least one row.
					ret = this.GetCurrentRow();
				}
			}
			return ret;
		}
		public override void Reset()
		{
			int numRows = 0;
			// Moves the table cursor back to the beginning of the table.
			this._Table.SeekRow(BOOKMARK.BOOKMARK_BEGINNING,0, out numRows);
		}
		public override object Current
		{
			get 
			{
				object ret = this.GetCurrentRow();
				// Example: after 50 reads of Current the index is 50, so the next read triggers a
				// refill.
				this._RowsBufferIndex++;
				return ret;
			}
		}
		public override bool MoveNext()
		{
			bool ret = false;
			if (this.GetCurrentRow() != null)
			{
				ret = true;
			}
			return ret;
		}
	}
}
