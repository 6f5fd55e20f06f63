/*
 * Enumerates folder rows for a parent folder, and derived classes supply the rows, the count and
 * the typed Current value. The collection is its own enumerator, so GetEnumerator resets and
 * returns this, and two loops over one instance share one position. MoveNext fills the cache
 * lazily through FillBuffer, then advances it and keeps the current DataRow for subclasses.
 */
namespace Vision.Tiers.Presentation.Folders {
  using System;
  using System.Data;
  using System.Collections;

  /// <summary>
  /// arcahive folders collection
  /// </summary>
  public abstract class PTFolders : IEnumerable, IEnumerator {
    #region Private Declarations ------------------------------------------
    private PTFolder _Parent = null;
    private PTTableEnumurator _Cache = null;
    private DataRow _Current = null;
    #endregion
    /// <summary>
    /// Must assign Cache, because MoveNext calls _Cache.MoveNext straight after this returns.
    /// </summary>
    abstract internal void FillBuffer();
    /// -------------------------
    public abstract UInt64 Count {
      get;
    }
    public abstract object Current {
      get;
    }

    internal PTTableEnumurator Cache {
      get { return _Cache; }
      set { _Cache = value; }
    }
    protected internal PTFolder Parent {
      get { return _Parent; }
    }
    protected internal System.Data.DataRow CurrentRow {
      get { return _Current; }
    }
    #region Constructor ---------------------------------------------------
    /// <summary>
    /// PTFolder constructor
    /// </summary>
    /// <param name="parent"></param>
    protected internal PTFolders(PTFolder parent) {
      _Parent = parent;
    }
    #endregion
    #region IEnumerator methods
    public IEnumerator GetEnumerator() {
      Reset();
      return this;
    }
    public bool MoveNext() {
      bool _result;
      if (_Cache == null) 
        FillBuffer();
      _result = _Cache.MoveNext();
      // Once the cache is exhausted, _Current keeps the last row it was given.
      if (_result) 
        // cast buffer to specific type
        _Current = (DataRow)_Cache.Current;
      return _result;
    }

    public void Reset() {
      // Clearing the cache makes the next MoveNext call FillBuffer again instead of rewinding the
      // old buffer.
      _Cache = null;
    }
    #endregion
  }
}
