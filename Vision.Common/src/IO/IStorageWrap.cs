using System;
using System.Runtime.InteropServices;
using Vision.Common.COM;

namespace Vision.Common.IO
{
	/// <summary>
	/// Holds a COM IStorage (an OLE attachment) opened through MAPI.
	/// </summary>
	public class IStorageWrap : IUnknown
	{
		private IStorage _Storage;

		public IStorageWrap(IStorage storage)
		{
			_Storage = storage;
		}

		public IStorage COMInterface
		{
			get { return _Storage; }
		}

		public virtual void Dispose()
		{
			if (_Storage != null && Marshal.IsComObject(_Storage))
				Marshal.ReleaseComObject(_Storage);
			_Storage = null;
		}

		/// <summary>
		/// ptr is a GCHandle to the storage (see Vision.Common.COM.OLE); the caller keeps the handle.
		/// </summary>
		public static explicit operator IStorageWrap(IntPtr ptr)
		{
			return new IStorageWrap((IStorage)GCHandle.FromIntPtr(ptr).Target);
		}
	}
}
