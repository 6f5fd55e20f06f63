/*
 * Runs an ICS hierarchy synchronization for one folder and applies the folder deletions it
 * reports. The constructor opens the folder's hierarchy synchronizer and wraps it in
 * ExportChanges. Process loads the saved state and configures the exporter with this object as the
 * receiver. It then calls Synchronize repeatedly, and on success it saves the updated state. While
 * Synchronize runs, deletions come back through ImportFolderDeletion, and folder changes are
 * accepted without action.
 */
using System;
using Vision.Common;
using Vision.Exchange.Archiving;
using Vision.Common.Enums;
using Vision.Common.Storage;
using Vision.Common.COM;
using Vision.MAPI.Wrap;
using Vision.MAPI.Wrap.Client;
using Vision.MAPI.Wrap.Common;
using Vision.MAPI.CSharp.Client;
using Vision.MAPI.CSharp.Client.Items;
using Vision.MAPI.CSharp.Client.Values;
using Vision.Common.Threading;
using System.Runtime.InteropServices;
using Vision.Tiers.Business;
using System.Data.SqlClient;

namespace Vision.Service.ESM.ICS
{
	/// <summary>
	/// Import changes for contents folders
	/// </summary>
	internal class ImportHierachyChanges : CCExchangeImportHierarchyChanges
	{
		#region Constants

		/// <summary>
		/// Flag value passed to the exporter's Config call.
		/// </summary>
		private const uint SYNC_NORMAL = 0x20;

		#endregion

		#region Instance Variables

		private string _Name = "";
		private ThreadBase _ControllingThread;
		private CSCFolder _Folder;
		private CSCUnknown _Synchronizer;
		private ExportChanges _ChangesExport;
		private ItemPrimaryKey2 _StoreID;
		private CSCMsgStore _MAPIStore;
		private MBX _MBX;

		#endregion

		#region Constructor

		internal ImportHierachyChanges(CSCFolder folder, CSCMsgStore mapiStore, ItemPrimaryKey2 storeID, ThreadBase controllingThread, MBX mbx)
		{
			// The display name is used in folder error logs.
			_Name = folder[PropTag.PR_DISPLAY_NAME].TagValue.ToString();
			_Folder = folder;
			_MAPIStore = mapiStore;
			_StoreID = storeID;
			_ControllingThread = controllingThread;
			_MBX = mbx;

			// Open the hierachy synchronizer for the folder
			_Synchronizer = (CSCUnknown)_Folder.OpenProperty(PropTag.PR_HIERARCHY_SYNCHRONIZER, Vision.Common.IID.Identifiers.IID_IExchangeExportChanges, 0);
			// Setup the message change export object
			_ChangesExport = new ExportChanges(_Synchronizer.COMObject.COMPointer);
		}

		#endregion

		#region Functional Methods

		internal void Process()
		{
			IStream pStream = null;

			try
			{
				// Load configuration
				CSCValue folderSourceKey = _Folder[PropTag.PR_SOURCE_KEY];
				pStream = FolderProcess.LoadHierachyConfigState((byte[])folderSourceKey.TagValue, _StoreID);
				// Passing this as the receiver routes the exporter's callbacks to the methods
				// below.
				SCODE sc = _ChangesExport.Config(pStream, SYNC_NORMAL, this, null, null, null, 0);
				if (sc == SCODE.Ok)
				{
					do
					{
						uint step = 0;
						uint total = 0;
						// SYNC_E_PROGRESS means more steps remain; a stop request ends the loop
						// early.
						sc = _ChangesExport.Synchronize(out step, out total);
					} while (sc == SCODE.SYNC_E_PROGRESS && !Go.StopRequested);

					// The condition reduces to sc == SCODE.Ok. A stopped or failed run saves no
					// state, so the next run starts again from the previous state.
					if ((sc == SCODE.Ok || Go.StopRequested) && sc == SCODE.Ok)
					{
						// Update configuration
						_ChangesExport.UpdateState(pStream);
						// The stream is committed before it is persisted.
						pStream.Commit(0);
						FolderProcess.SaveHierachyConfigState(pStream, (byte[])folderSourceKey.TagValue, _StoreID);
					}
				}
				else
				{
					MMAPIERROR lastError = null;
					_ChangesExport.GetLastError((uint)sc, 0, out lastError);
					// A failed Config is reported as an ICSException, which the catch below wraps.
					throw new ICSException(sc, lastError.Error);
				}
			}
			catch (Exception ex)
			{
				// Every failure, including the ICSException above, is rethrown wrapped, with the
				// original exception as its inner exception.
				throw new Exception("Update of hierachy changes failed", ex);
			}
			finally
			{
				// The state stream is released whether or not synchronization succeeded.
				if (pStream != null)
					Marshal.ReleaseComObject(pStream);
			}
		}

		/// <summary>
		/// Disposes the exporter and then the synchronizer; the folder and store are only
		/// dereferenced, not disposed.
		/// </summary>
		public override void Dispose()
		{
			_Folder = null;
			_MAPIStore = null;
			_StoreID = null;
			_ControllingThread = null;
			if (_ChangesExport != null)
			{
				_ChangesExport.Dispose();
				_ChangesExport = null;
			}

			if (_Synchronizer != null)
			{
				_Synchronizer.Dispose();
				_Synchronizer = null;
			}
		}

		#endregion

		#region ICS Methods

		public override SCODE UpdateState(IStream lpStream)
		{
			return SCODE.Ok;
		}

		public override SCODE Config(IStream lpStream, uint ulFlags)
		{
			return SCODE.Ok;
		}

		/// <summary>
		/// Each deletion is committed on its own. A SQL error logs only if severe, then stops the
		/// controlling thread, and the loop continues. Other errors are logged and skipped. The
		/// method returns Ok in every case.
		/// </summary>
		public override SCODE ImportFolderDeletion(uint ulFlags, EENTRYLIST lpSourceEntryList)
		{
			foreach (SSBinary folderEntryID in lpSourceEntryList.lpbin)
			{
				try
				{
					using (BTFolder btf = new BTFolder())
					{
						btf.SetExchangeFolderStatus(folderEntryID.lpb, Vision.Common.Storage.RowStatus.Deleted, _StoreID);
						btf.Commit();
					}
				}
				catch (SqlException sql)
				{
					if (BTApllication.IsSQLExeptionSevere(sql))
						MBX.LogFolderImportError(_StoreID, folderEntryID.lpb, _Name, sql);
					this._ControllingThread.Stop();
				}
				catch (Exception ex)
				{
					MBX.LogFolderImportError(_StoreID, folderEntryID.lpb, _Name, ex);
				}
			}
			return SCODE.Ok;
		}

		public override SCODE GetLastError(uint hResult, uint ulFlags, out MMAPIERROR lppMAPIError)
		{
			lppMAPIError = null;
			return SCODE.Ok;
		}

		public override SCODE ImportFolderChange(uint cValue, SSPropValue[] lppPropArray)
		{
			return SCODE.Ok;
		}

		public override IntPtr COMPointer
		{
			get { return base.COMPointer; }
		}

		public override Vision.Common.Product.InterfaceType InterfaceType
		{
			get { return Vision.Common.Product.InterfaceType.Service; }
		}

		#endregion
	}
}
