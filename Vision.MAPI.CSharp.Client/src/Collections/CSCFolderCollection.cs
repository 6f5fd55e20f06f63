using System;
using Vision.MAPI.CSharp.Client.Items;
using Vision.MAPI.Wrap.Common;
using Vision.Common.Enums;
using Vision.MAPI.CSharp.Client.Values;
using Vision.MAPI.Wrap.Client.Exceptions;
using Vision.MAPI.CSharp.Client.Filters;
using Vision.Common;
using Vision.Common.Exceptions;
using Vision.MAPI.Wrap.Common.Exceptions;
using System.Collections;

namespace Vision.MAPI.CSharp.Client.Collections
{
  /// <summary>
  /// Folders held by a MAPI informations store, expose a table on which CSC
  /// can iterate.
  /// </summary>
  public class CSCFolderCollection:CSCTable
  {
		/// <summary>
		/// C# MAPI friendly encpsulation of IMAPITable default GetEnumerator function
		/// </summary>
    public override object Current
    {
      get
      {
        // Reading base.Current advances the buffer index, so this getter consumes one row for
        // every call.
        SSRow row = (SSRow)base.Current;
        return new CSCFolder(row, this.Parent, this.Store, CSCSession);
      }
    }

		/// <summary>
		/// Obtain from IMsgStore holding Folder tables IMapiTable on folder
		/// </summary>
		/// <param name="table">retrieved MAPI table</param>
		/// <param name="parent">managed MAPI object holding it</param>
		/// <param name="store">Store holding the table/</param>
		/// <param name="session">Current MAPI session</param>
    internal CSCFolderCollection(IIMAPITable table, CSCProperties parent,
      CSCMsgStore store, CSCSession session):base(table, parent, store, session)
    {
      SSPropTagArray tagArray = null;
      // The current column set is kept and PR_SOURCE_KEY is added to it, so folder rows also carry
      // their source key.
      SCODE hr = table.QueryColumns(0, out tagArray);
      if (hr == SCODE.S_OK)
      {
        ArrayList tList = new ArrayList();
        foreach (PropTag tag in tagArray.aulPropTag)
          tList.Add(tag);
        // add source key property, it could be usefull
        tList.Add(PropTag.PR_SOURCE_KEY);
        // Get back to tagarray for futur operation
        PropTag[] t=(PropTag[])tList.ToArray(typeof(PropTag));
        tagArray = new SSPropTagArray(t);
        hr = table.SetColumns(tagArray, 0);
      }
      // This catches both a failed QueryColumns and a failed SetColumns, so a collection is never
      // left with a partly set column list.
      if (hr != SCODE.S_OK)
      {
        MMAPIERROR error = null;
        table.GetLastError((uint)hr, 0, out error);
        this.ThrowException(error.Error, hr);
      }
    }

		/// <summary>
		/// Add a new folder
		/// </summary>
		/// <param name="type">Type of folder</param>
		/// <param name="name">name</param>
		/// <param name="comment">Usefull comment</param>
		/// <returns>The new added folder</returns>
    public CSCFolder Add(Vision.Common.Enums.FOLDER type, string name, string comment)
    {
      // Parent must wrap a MAPI folder; the cast fails for any other parent.
      IIMAPIFolder parentFolder = (IIMAPIFolder)this.Parent.COMObject;
      IIUnknown resUnk = null;
      CSCFolder res = null;
      SCODE hr = parentFolder.CreateFolder(type, name,
        comment, Guid.Empty, Vision.Common.Enums.FOLDER.Default, out resUnk);
      if (hr == SCODE.S_OK)
      {
        IIMAPIFolder f = (IIMAPIFolder)resUnk;
        // The new folder is given this collection's parent, not the folder it was created in.
        res = new CSCFolder(f, this.Parent, this.Store, CSCSession);
      }
      else
        this.ThrowException("Adding folder", hr);
      return res;
    }
    /// <summary>
    /// C# MAPI friendly encpsulation of IMAPITable default FindFirst function
    /// </summary>
    /// <param name="filter">Restriction to use</param>
    /// <returns>Found item</returns>
    public override CSCUnknown FindFirst(CSCFilter filter)
    {
      CSCFolder folder = null;
      SSRow row;
      // Any result other than S_OK, including the position-changed warning or an empty match,
      // yields null rather than an exception.
      SCODE hr = this.FindFirstRow(filter, out row);
      if (hr == SCODE.S_OK)
      {
        folder = new CSCFolder(row, this.Parent, this.Store, CSCSession);
      }
      return folder;
    }

    /// <summary>
    /// C# MAPI friendly encpsulation of IMAPITable default FindNext function
    /// </summary>
    /// <param name="filter">Restriction to use</param>
    /// <returns>Found item</returns>
    public override CSCUnknown FindNext(CSCFilter filter)
    {
      CSCFolder next = null;
      SSRow row;
      // The search continues from the cursor that the last find left just after its hit.
      SCODE hr = this.FindRow(filter, BOOKMARK.BOOKMARK_CURRENT, out row);
      if (hr == SCODE.S_OK)
      {
        next = new CSCFolder(row, this.Parent, this.Store,CSCSession);
      }
      return next;
    }
  }
}
