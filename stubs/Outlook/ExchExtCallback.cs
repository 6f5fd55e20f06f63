// Stand-in for Outlook's side of the Exchange client extension interface (exchext.h; Outlook is not
// on this machine): the callback Outlook gives an extension installed in an explorer, with the
// explorer's window, Outlook's MAPI session, the store shown and the items selected in it.
using System;
using System.Collections.Generic;
using Vision.Common.Product;
using Vision.MAPI.Wrap.Common;

namespace Microsoft.Office.Interop.Outlook
{
	/// <summary>
	/// Outlook's addition to the callback: the Outlook object of the context.
	/// </summary>
	public interface IOutlookExtCallback
	{
		int GetObject(out object ppunk);
	}

	public class ExchExtCallback : IIExchExtCallback, IOutlookExtCallback
	{
		private const int S_OK = 0;
		private const int E_INVALIDARG = unchecked((int)0x80070057);
		private Explorer _Explorer;
		private IntPtr _Session;
		private IntPtr _Store;

		/// <summary>
		/// Session and store are MAPI objects' pointers; the version is Outlook's actual version
		/// (product, major, minor and update, a byte each).
		/// </summary>
		public ExchExtCallback(Explorer explorer, IntPtr session, IntPtr store, uint version)
		{
			_Explorer = explorer;
			_Session = session;
			_Store = store;
			Version = version;
		}

		public uint Version { get; private set; }

		/// <summary>
		/// The entry IDs of the items selected in the explorer.
		/// </summary>
		public List<byte[]> Selection { get; private set; } = new List<byte[]>();

		public IntPtr COMPointer
		{
			get{ return IntPtr.Zero;}
		}

		public InterfaceType InterfaceType
		{
			get{ return InterfaceType.COM;}
		}

		public int GetVersion(out uint lpulVersion, uint ulFlags)
		{
			lpulVersion = Version;
			return S_OK;
		}

		public int GetWindow(out uint lphwnd)
		{
			lphwnd = (uint)_Explorer.Handle.ToInt64();
			return S_OK;
		}

		public int GetSession(out IntPtr lppses, out IntPtr lppab)
		{
			lppses = _Session;
			lppab = IntPtr.Zero;
			return S_OK;
		}

		/// <summary>
		/// The store shown; no folder is given.
		/// </summary>
		public int GetObject(out IntPtr lppmdb, out IntPtr lppmp)
		{
			lppmdb = _Store;
			lppmp = IntPtr.Zero;
			return S_OK;
		}

		public int GetObject(out object ppunk)
		{
			ppunk = _Explorer;
			return S_OK;
		}

		public int GetSelectionCount(out uint lpceid)
		{
			lpceid = (uint)Selection.Count;
			return S_OK;
		}

		public int GetSelectionItem(uint ieid, out EENTRYID lppeid, out uint lpulType, out string lpszMsgClass, out uint lpulMsgFlags)
		{
			lppeid = ieid < Selection.Count ? new EENTRYID(Selection[(int)ieid]) : null;
			lpulType = 5;
			lpszMsgClass = "IPM.Note";
			lpulMsgFlags = 0;
			return lppeid != null ? S_OK : E_INVALIDARG;
		}

		public int GetMenu(out IntPtr lphMenu) => throw new NotSupportedException();
		public int GetToolbar(uint tbid, out uint lphwndTb) => throw new NotSupportedException();
		public int GetMenuPos(uint cmdid, out uint lphmenu, out uint lpmposMin, out uint lpmposMax, uint ulFlags) => throw new NotSupportedException();
		public int GetSharedExtsDir(out string lpszDir, uint cchDir, uint ulFlags) => throw new NotSupportedException();
		public uint GetRecipients(out uint lppal) => throw new NotSupportedException();
		public int SetRecipients(IntPtr lpal) => throw new NotSupportedException();
		public int GetNewMessageSite(uint fComposeInFolder, IntPtr pfldFocus, IntPtr ppermsg, out uint ppmsg, out uint ppmms, out uint ppmvc, uint ulFlags) => throw new NotSupportedException();
		public int RegisterModeless(IntPtr peem, out uint ppeemcb) => throw new NotSupportedException();
		public int ChooseFolder(IntPtr peecf) => throw new NotSupportedException();

		public void Dispose()
		{
		}
	}
}
