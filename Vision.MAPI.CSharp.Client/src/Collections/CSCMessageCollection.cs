using System;
using Vision.MAPI.CSharp.Client.Filters;
using Vision.MAPI.CSharp.Client.Items;
using Vision.MAPI.Wrap.Common;
using Vision.MAPI.Wrap.Client.Exceptions;
using Vision.Common.Enums;
using Vision.Common;
using Vision.Common.Exceptions;
using Vision.MAPI.Wrap.Common.Exceptions;
using Vision.MAPI.CSharp.Client.Values;

namespace Vision.MAPI.CSharp.Client.Collections
{
	/// <summary>
	/// Messages held by a MAPI folder, expose a table on which CSC
	/// can iterate. 
	/// </summary>
	public class CSCMessageCollection : CSCTable
	{
		/// <summary>
		/// Indicate the access mode of messages opened in this context
		/// </summary>
		private uint _Flags;

		/// <summary>
		/// C# MAPI friendly encpsulation of IMAPITable default GetEnumerator function
		/// </summary>
		public override object Current
		{
			get
			{
				SSRow row = (SSRow) base.Current;
				return new CSCMessage(row, this.Parent, this.Store, CSCSession);
			}
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="flags">Flag for opening messages</param>
		/// <param name="table">Underlying underlying encapsulation</param>
		/// <param name="parent">Folder holding messages</param>
		/// <param name="store">Current message hosting the folder.</param>
		/// <param name="session">Current session</param>
		internal CSCMessageCollection(uint flags, IIMAPITable table, CSCProperties parent,
				CSCMsgStore store, CSCSession session)
			: base(table, parent, store, session)
		{
			// These flags are passed unchanged to CreateMessage each time a message is added.
			this._Flags = flags;
		}

		/// <summary>
		/// Add a new mesasge into the collection
		/// </summary>
		/// <returns>The new added message</returns>
		public CSCMessage Add()
		{
			// Messages are created in the folder that owns this collection, so Parent must wrap a
			// MAPI folder.
			IIMAPIFolder folder = (IIMAPIFolder) this.Parent.COMObject;
			IIMessage resMessage = null;
			CSCMessage res = null;
			SCODE hr = folder.CreateMessage(Guid.Empty, this._Flags, out resMessage);
			if(hr == SCODE.S_OK)
			{
				res = new CSCMessage(resMessage, this.Parent, this.Store, CSCSession);
			}
			else
				this.ThrowException("Adding message", hr);
			return res;
		}

		/// <summary>
		/// C# MAPI friendly encpsulation of IMAPITable default FindFirst function
		/// </summary>
		/// <param name="filter">Restriction to use</param>
		/// <returns>Found item</returns>
		public override CSCUnknown FindFirst(CSCFilter filter)
		{
			CSCMessage item = null;
			SSRow row;
			SCODE hr = this.FindFirstRow(filter, out row);
			// Only S_OK produces an item; no match or any other code returns null.
			if(hr == SCODE.S_OK)
			{
				item = new CSCMessage(row, this.Parent, this.Store, CSCSession);
			}
			return item;
		}

		/// <summary>
		/// C# MAPI friendly encpsulation of IMAPITable default FindNext function
		/// </summary>
		/// <param name="filter">Restriction to use</param>
		/// <returns>Found item</returns>
		public override CSCUnknown FindNext(CSCFilter filter)
		{
			CSCMessage next = null;
			SSRow row;
			SCODE hr = this.FindRow(filter, BOOKMARK.BOOKMARK_CURRENT, out row);
			if(hr == SCODE.S_OK)
			{
				next = new CSCMessage(row, this.Parent, this.Store, CSCSession);
			}
			return next;
		}

		/// <summary>
		/// Sort Messages in this collections
		/// </summary>
		/// <param name="tag">Tag on which the sort is done</param>
		/// <param name="ascending">Sort is acending or descending</param>
		public void SortMessages(PropTag tag, bool ascending)
		{
			// Unlike Sort, which only returns its code, this turns any result other than S_OK into
			// a MAPIException.
			SCODE hr = this.Sort(tag, ascending);
			if(hr != SCODE.S_OK)
			{
				this.ThrowException("Sorting messages", hr);
			}
		}
	}
}
