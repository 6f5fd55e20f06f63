/*
 * Wraps an export-changes object obtained from a raw pointer and forwards each interface call to
 * it unchanged, returning the wrapped object's SCODE. Dispose releases the wrapped object and
 * nulls the field, so a second Dispose does nothing.
 */
using System;

using Vision.Common;
using Vision.Common.COM;
using Vision.Common.Enums;
using Vision.Common.Product;

using Vision.MAPI;
using Vision.MAPI.Wrap.Common;
using Vision.MAPI.Wrap.Common.Exchange;
using Vision.MAPI.Wrap.Common.Exchange.Module;

using Vision.MAPI.Wrap.Client;
using Vision.MAPI.Wrap.Client.Exchange;
using Vision.MAPI.Wrap.Client.Exchange.Module;

using Vision.Tiers.Business;

namespace Vision.Service.ESM.ICS
{
	public class ExportChanges : IIExchangeExportChanges, IIUnknown, IDisposable
	{
		#region consts

		internal const uint SYNC_W_PROGRESS = 0x00040820;

		#endregion
		#region members

		private CCExchangeExportChanges _ExportChanges = null;

		#endregion
		#region constructors

		public ExportChanges(IntPtr export)
		{
			// Casting the IntPtr to a class relies on a user-defined conversion operator in
			// CCExchangeExportChanges, which builds the wrapped object from the pointer.
			this._ExportChanges = (CCExchangeExportChanges)export;
			GC.KeepAlive( this._ExportChanges );
		}
		#endregion
		#region IDispose

		public void Dispose()
		{
			if( null != this._ExportChanges )
			{
				this._ExportChanges.Dispose();
				this._ExportChanges = null;
			}
		}

		#endregion
		#region IIExchangeExportChanges

		public SCODE UpdateState(IStream lpStream)
		{
			return this._ExportChanges.UpdateState(lpStream);
		}
		/// <summary>
		/// Stream, flags, collector, restriction, property tag arrays and buffer size are all
		/// passed through as given, with no checks here.
		/// </summary>
		public SCODE Config(IStream lpStream, uint ulFlags, IIUnknown lpCollector, SSRestriction lpRestriction, SSPropTagArray lpIncludeProps, SSPropTagArray lpExcludeProps, uint ulBufferSize)
		{
			return this._ExportChanges.Config(lpStream, ulFlags, lpCollector, lpRestriction, lpIncludeProps, lpExcludeProps, ulBufferSize);
		}
		public SCODE GetLastError(uint hResult, uint ulFlags, out MMAPIERROR lppMAPIError)
		{
			return this._ExportChanges.GetLastError(hResult, ulFlags, out lppMAPIError);
		}
		public SCODE Synchronize(out uint pulSteps, out uint pulProgress)
		{
			return this._ExportChanges.Synchronize(out pulSteps, out pulProgress);
		}

		#endregion
		#region IIUnknown

		/// <summary>
		/// The wrapper reports a zero pointer and InterfaceType.NONE, not the wrapped object's
		/// values, so it exposes no native pointer of its own through IIUnknown.
		/// </summary>
		public IntPtr COMPointer{ get{ return new IntPtr(); } }
		public InterfaceType InterfaceType{ get{ return InterfaceType.NONE; } }

		#endregion
	}
}
