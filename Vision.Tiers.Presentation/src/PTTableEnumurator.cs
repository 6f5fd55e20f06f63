using System;
using System.Data;
using System.Collections;

namespace Vision.Tiers.Presentation
{
	/// <summary>
	/// The PTTableEnumurator class encapsulates a members collection of rows in a datatable.
	/// It can be used to iterate blocks of data in memory thus decreasing to need to round
	/// trip to some sort of datasource. It is reasonably fast, as no DataRow class is being
	/// returned in the MoveNext/Current callbacks.
	/// </summary>
	public class PTTableEnumurator : IEnumerator, IEnumerable
	{
		/// <summary>
		/// Holds the current enumerator row
		/// </summary>
		private DataRow _CurrentRow;
		
		/// <summary>
		/// Holds the current member position
		/// </summary>
		private int _Index;
		
		/// <summary>
		/// Holds the DataTable object for iteration.
		/// </summary>
		private DataTable _Table;

		/// <summary>
		/// A read-only datatable object that is used to iterate members.
		/// </summary>
		internal DataTable Table
		{
			get
			{
				return _Table;
			}
		}

		internal PTTableEnumurator(DataTable table)
		{
			_Table=table;
		}
		#region IEnumurator

		/// <summary>
		/// Resets the iterator to the first member.
		/// </summary>
		public virtual void Reset()
		{
			// Reset and a fresh instance both start at index 0.
			_Index = 0;
			_CurrentRow = null;
		}

		/// <summary>
		/// Returns the DataRow of the current member.
		/// </summary>
		public virtual object Current
		{
			get
			{
				return _CurrentRow;
			}
		}
		
		/// <summary>
		/// moves to the next member of the collection. Returns true or false - false if
		/// the member current is the last member.
		/// </summary>
		/// <returns></returns>
		public virtual bool MoveNext()
		{
			// Row count is read on every call, so rows added during iteration are picked up.
			if(_Index < _Table.Rows.Count)
			{
				_CurrentRow = _Table.Rows[_Index];
				_Index = _Index + 1;
				return true;
			}
			else
			{
				return false;
			}
		}

		#endregion
		
		#region IEnumerable Members

		public IEnumerator GetEnumerator()
		{
			// Returns itself, so every foreach shares one position and needs a Reset to restart.
			return this;
		}

		#endregion
	}
}
