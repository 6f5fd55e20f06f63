using System;
using System.Collections;
using Vision.Common.Enums;
using Vision.Common.Exceptions;
using Vision.Common;
using Vision.MAPI.Wrap.Common;
using Vision.MAPI.Wrap.Client;
using Vision.MAPI.CSharp.Client.Filters;
using Vision.MAPI.CSharp.Client.Values;
using Vision.MAPI.CSharp.Client.Items;
using Vision.MAPI.Wrap.Client.Exceptions;

namespace Vision.MAPI.CSharp.Client.Collections
{
  /// <summary>
  /// CSCTable extend the Table object base set object in MAPI
  /// </summary>
  public class CSCTable : CSCUnknown, IEnumerable, IEnumerator
  {
    #region fields

    /// <summary>
    /// Parent item from which table come from
    /// </summary>
    private CSCProperties _Parent = null;
    /// <summary>
    /// Parent store from which table has been created
    /// </summary>
    private CSCMsgStore _Store;

    private IIMAPITable _Table;
    private SSRowSet _RowsBuffer;
    private uint _RowsBufferIndex;
		/// <summary>
		/// GUID reference for MAPI Table IID
		/// </summary>
		public static Guid IID = Wrap.Client.CCMAPITable.IID;

    #endregion

    #region properties

		/// <summary>
		/// Table wrap stored
		/// </summary>
    protected internal IIMAPITable Table
    {
      get {return _Table;}
    }

    /// <summary>
    /// Current message store
    /// </summary>
    public CSCMsgStore Store
    {
      get {return _Store;}
    }
		
		/// <summary>
		/// Return the parent table item.
		/// </summary>
    internal CSCProperties Parent
    {
      get {return _Parent;}
    }

    /// <summary>
    /// Current logical position into table
    /// </summary>
    internal uint Position
    {
      set
      {
        int offsetActuallyMoved;
        // The seek is absolute from the start of the table, so setting Position to 0 rewinds it
        // and setting it to 5 lands on the sixth row.
        _Table.SeekRow((BOOKMARK.BOOKMARK_BEGINNING), (int) value, out offsetActuallyMoved);
        uint rowsSought;
        uint rowsAccessible;
        uint currentIndex;
        _Table.QueryPosition(out rowsSought, out rowsAccessible, out currentIndex);
      }
      get
      {
        uint rowsSought=0;
        uint rowsAccessible=0;
        uint currentIndex=0;
        _Table.QueryPosition(out rowsSought, out rowsAccessible, out currentIndex);
        // The position is reported as the number of rows already passed from the beginning, which
        // is the same zero-based index the setter takes.
        return rowsSought;
      }
    }

    /// <summary>
    /// Return the number of row on the table
    /// </summary>
    public uint Count
    {
      get
      {
        uint count = 0;
        // A disposed table reports 0 rows instead of touching a released object.
        if(this.Alive)
          _Table.GetRowCount(0, out count);
        return count;
      }
    }
    #endregion

    #region Constructors-destructor

		/// <summary>
		/// Default constructor
		/// </summary>
		/// <param name="table">MAPI table object to encapsulate</param>
		/// <param name="parent">Parent object</param>
		/// <param name="store">MAPI mesasge store where it is located</param>
		/// <param name="session">Current session associated</param>
    internal CSCTable(IIMAPITable table, CSCProperties parent,
      CSCMsgStore store, CSCSession session):base(table, session)
    {
      _Table = table;
      _Store = store;
      _Parent = parent;
    }

    #endregion

    #region methods

    /// <summary>
    /// C# exposed custom FindFirst method
    /// </summary>
    /// <param name="filter">restriction</param>
    /// <returns>Found item</returns>
    public virtual CSCUnknown FindFirst(CSCFilter filter)
    {
      return null;
    }

    /// <summary>
    /// C# exposed custom FindNext method
    /// </summary>
    /// <param name="filter">current restriction set</param>
    /// <returns>Found Item</returns>
    public virtual CSCUnknown FindNext(CSCFilter filter)
    {
      return null;
    }

    /// <summary>
    /// Find the first row from restriction parameter
    /// </summary>
    /// <param name="filter">restriction to use</param>
    /// <param name="row">Found row</param>
    /// <returns>Call success of failure</returns>
    internal SCODE FindFirstRow(CSCFilter filter, out SSRow row)
    {
      row = null;
      SCODE hr = new SCODE();

      if (this.Alive)
      {
        // Start from the begining
        int offsetActuallyMoved;
        // Rewinding first makes the search cover the whole table; its result is overwritten by
        // FindRow, so only the search outcome is returned.
        hr = _Table.SeekRow(BOOKMARK.BOOKMARK_BEGINNING, 0, out
          offsetActuallyMoved);
        hr = FindRow(filter, BOOKMARK.BOOKMARK_CURRENT, out row);
      }
      return hr;
    }

    /// <summary>
    /// Find the next row from restriction parameter
    /// </summary>
    /// <param name="filter">restriction to use</param>
    /// <param name="bkOrigin">origin of research</param>
    /// <param name="row">Found row</param>
    /// <returns>Call success of failure</returns>
    internal SCODE FindRow(CSCFilter filter, BOOKMARK bkOrigin,
      out SSRow row)
    {
      row = null;
      SCODE hr = new SCODE();
      if (this.Alive)
      {
        hr = _Table.FindRow(filter.MAPIRestriction, bkOrigin, DIRECTION.DIR_FORWARD);
        // 0x00040481 : MAPI_W_POSITION_CHANGED
        if ((hr == SCODE.S_OK) || (hr == SCODE.MAPI_W_POSITION_CHANGED))
        {
          SSRowSet RowSet = null;
          // QueryRows reads the matching row and moves the cursor past it, so FindNext with
          // BOOKMARK_CURRENT continues after the previous hit.
          hr = _Table.QueryRows(1, TBL.NONE, out RowSet);
          if (hr == SCODE.S_OK)
          {
            row = RowSet.aRow[0];
          }
        }
      }
      return hr;
    }

    /// <summary>
    /// Sort the table
    /// </summary>
    /// <param name="tag">Field on which the sort is done</param>
    /// <param name="acsending">Sort direction (acsending=True, descending=False)</param>
    /// <returns>Call success or fail</returns>
    internal SCODE Sort(PropTag tag, bool acsending)
    {
      SCODE hr = new SCODE();

      if (this.Alive)
      {
        // build the sort order to use
        SSSortOrder sort = new SSSortOrder();
        if (acsending)
          sort.ulOrder = 0; // TABLE_SORT_ASCEND
        else
          sort.ulOrder = 1; // TABLE_SORT_DESCEND
        sort.ulPropTag = (uint)tag;
        // Build the composite sort order set
        SSSortOrderSet order = new SSSortOrderSet();
        // A single sort key with no categories gives a flat table ordered by one column.
        order.cSorts = 1; // only one column used
        order.aSort = new SSSortOrder[] { sort };
        order.cExpanded = 0;
        order.cCategories = 0;
        // Call the underlying MAPI
        hr = _Table.SortTable(order, 0);
      }

      return hr;
    }

    /// <summary>
    /// Refill the row buffer cache
    /// </summary>
    /// <returns>True if at least one row has been collected</returns>
    private bool ReFillBuffer()
    {
      bool bFilled = false;
      // The old buffer is cleared before querying, so if the table is disposed or exhausted,
      // GetCurrentRow finds nothing and returns null.
      _RowsBuffer = null;
      _RowsBufferIndex = 0;
      if (Alive)
      {
        // Rows are fetched in batches of up to 50; each batch moves the table cursor forward, so
        // the buffer and the table position stay in step.
        this._Table.QueryRows(50, TBL.NONE, out _RowsBuffer);
        if ((_RowsBuffer != null) && (_RowsBuffer.cRows > 0))
          bFilled = true;
      }
      return bFilled;
    }

    /// <summary>
    /// Collect the current item into cache
    /// </summary>
    /// <returns>Current row</returns>
    private SSRow GetCurrentRow()
    {
      SSRow row = null;
      if (_RowsBuffer != null)
      {
        if (_RowsBufferIndex < _RowsBuffer.cRows)
          row = _RowsBuffer.aRow[_RowsBufferIndex];
        else
        { // refill buffer
          // The recursion goes at most one level deep, because it only happens after a refill that
          // produced at least one row.
          if (ReFillBuffer())
            row = this.GetCurrentRow();
        }
      }
      else
      {
        if (ReFillBuffer())
          row = this.GetCurrentRow();
      }

      return row;
    }

		/// <summary>
		/// Set the column set to retreive from MAPI
		/// </summary>
		/// <param name="tags">Default PT_ERROR set to get all column set</param>
		public void SetColumns(PropTag[] tags)
		{
			if(this.Alive)
			{
				// Every table column is replaced by this set, so values absent from it are no
				// longer returned in rows.
				SSPropTagArray TagArray = new SSPropTagArray(tags);
				SCODE hr = this._Table.SetColumns(TagArray, 0);
				if (hr != SCODE.S_OK)
				{
					MMAPIERROR error = null;
					// Any failure code ends up as a thrown exception, using the text that the
					// table reports for it.
					this._Table.GetLastError((uint)hr, 0, out error);
					this.ThrowException(error.Error, hr);
				}
			}
    }

		/// <summary>
		/// Forces table to look-up all columns available
		/// </summary>
    public void SetAllColumns()
    {
      if (this.Alive)
      {
        SSPropTagArray array =null;
        // The flag asks for every column the table can supply rather than only the current set,
        // and that full list is then applied through SetColumns.
        SCODE hr = this._Table.QueryColumns((uint)TBL.TBL_ALL_COLUMNS, out array);
        if (hr == SCODE.S_OK)
        { 
          this.SetColumns(array.aulPropTag);
        }
        else
        {
          MMAPIERROR Error = null;
          this._Table.GetLastError((uint)hr, 0, out Error);
          this.ThrowException(Error.Error, hr);
        }
      }
    }

    #endregion

    #region IEnumerable Members

    /// <summary>
    /// Return current enumerator
    /// </summary>
    /// <returns>Enumurator</returns>
    public IEnumerator GetEnumerator()
    {
      // The table is its own enumerator, so only one iteration can be under way at a time, and
      // each new foreach continues from the current cursor rather than restarting.
      return this;
    }

    #endregion

    #region IEnumerator Members

    /// <summary>
    /// Reset enumerator
    /// </summary>
    public void Reset()
    {
      if (Alive)
      {
        // Start from the begining
        int offsetActuallyMoved;
        // The table cursor is moved and the row buffer is emptied with its index set to 0.
        _Table.SeekRow(BOOKMARK.BOOKMARK_BEGINNING, 0,
          out offsetActuallyMoved);
        _RowsBuffer = null;
        _RowsBufferIndex = 0;
      }
    }

    /// <summary>
    /// Return current item
    /// </summary>
    public virtual object Current
    {
      get
      {
        object row = GetCurrentRow();
        // Reading Current also advances the enumerator, so it must be read exactly once per
        // MoveNext, or rows get skipped.
        _RowsBufferIndex++;
        // Only a plain CSCTable wraps the row here; subclasses get the raw SSRow so that they can
        // build their own item type.
        if (GetType().Equals(typeof(CSCTable)))
          return new CSCRow(row as SSRow);
        else
          return row;
      }
    }

		/// <summary>
		/// Move to the next item
		/// </summary>
		/// <returns>True if a current row is available</returns>
    public bool MoveNext()
    {
      bool bCurrentIsValid = false;

      // MoveNext itself does not advance; it only checks that a row exists at the buffer index,
      // and it refills the buffer when that index has run past the end.
      if (GetCurrentRow() != null)
        bCurrentIsValid = true;

      return bCurrentIsValid;
    }

    #endregion
  }
}
