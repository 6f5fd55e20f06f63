/*
 * Wraps the COM structured-storage interfaces so that compound-file storages and streams can be
 * walked, opened, created and saved from managed code. A StorageRoot is built on an ILockBytes or
 * on an existing IStorage, Storage objects are the nested levels it opens or creates, and
 * STATCollection lists the elements of one level. Every failing HRESULT from creating or opening
 * an element becomes a Win32Exception carrying that code. Each wrapper holds its COM pointer until
 * Dispose releases it.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.IO;

using Vision.Common.COM;
using Vision.Common.IO;
using Vision.Common.IID;


namespace Vision.Common.StructuredStorage
{
    /// <summary>
    /// Acts as both the sequence and its cursor, so all foreach loops over one instance share a
    /// single COM enumerator.
    /// </summary>
    public class STATCollection : IEnumerable, IEnumerator, IDisposable
    {
        public enum STGTY
        {
            STGTY_STORAGE = 1,
            STGTY_STREAM = 2,
            STGTY_LOCKBYTES = 3,
            STGTY_PROPERTY = 4
        }

        #region Fields
        /// <summary>
        /// The element enumerator, which is null after Dispose until Reset fetches a new one.
        /// </summary>
        private IEnumSTATSTG _Handle;
        /// <summary>
        /// A one-slot buffer, because IEnumSTATSTG.Next fills an array; it is null once the
        /// enumeration has run out.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.STATSTG[] _Current = new System.Runtime.InteropServices.ComTypes.STATSTG[1];
        private IStorage _StorageHandle;
        #endregion

        #region Constructor
        /// <summary>
        /// Opens the enumerator at once and keeps the storage so that Reset can ask it for a fresh
        /// one.
        /// </summary>
        internal STATCollection(IStorage storage)
        {
            storage.EnumElements(0, System.IntPtr.Zero, 0, out _Handle);
            _StorageHandle = storage;
        }
        #endregion

        #region IEnumerator
        /// <summary>
        /// Releases the current enumerator before asking the storage for a new one, so the next
        /// MoveNext starts again at the first element.
        /// </summary>
        public void Reset()
        {
            Dispose();

            _StorageHandle.EnumElements(0, System.IntPtr.Zero, 0, out _Handle);
        }

        public object Current
        {
            get
            {
                if (_Current != null)
                {
                    return _Current[0];
                }

                return null;
            }
        }

        /// <summary>
        /// Fetches one element per call; Next returns 0 only when it filled the requested element,
        /// so any other code, including the end of the list, stops the loop.
        /// </summary>
        public bool MoveNext()
        {
            uint cFetched = 0;
            // A fresh array for each call means a STATSTG already handed out through Current is
            // not overwritten by the next fetch.
            _Current = new System.Runtime.InteropServices.ComTypes.STATSTG[1];
            int res = _Handle.Next(1, _Current, out cFetched);
            if (res == 0)
                return true;
            else
            {
                // Clearing the buffer makes Current return null after the last element.
                _Current = null;
                return false;
            }
        }
        #endregion

        #region IDisposable
        public void Dispose()
        {
            if (_Handle != null)
            {
                if (Marshal.IsComObject(_Handle))
                    Marshal.ReleaseComObject(_Handle);
                _Handle = null;
            }
        }
        #endregion

        #region IEnumerable
        /// <summary>
        /// Returns this object itself, so enumerating again continues from the shared position
        /// unless Reset is called.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return this;
        }
        #endregion
    }

    /// <summary>
    /// Holds one storage level; the handle can be null until a subclass calls SetStorage.
    /// </summary>
    public class Storage : IDisposable
    {
        private IStorage _Handle;

        internal Storage(IStorage handle)
        {
            _Handle = handle;
        }

        /// <summary>
        /// Lets a subclass build the COM storage itself and attach it later through SetStorage.
        /// </summary>
        protected internal Storage()
        {
        }

        #region Properties
        public IStorage Handle
        {
            get { return _Handle; }
        }

        /// <summary>
        /// Each read starts a new enumeration over the elements of this storage.
        /// </summary>
        public STATCollection STATS
        {
            get { return new STATCollection(_Handle); }
        }
        #endregion

        protected internal void SetStorage(IStorage handle)
        {
            _Handle = handle;
        }

        /// <summary>
        /// Creates the stream with CREATE, so an existing stream of the same name is replaced
        /// rather than causing an error, and opens it for exclusive read and write.
        /// </summary>
        public Stream CreateStream(string name)
        {
            // The STGM flags are combined and then cast down to the uint the COM call takes.
            const ulong cType = unchecked((ulong)(STGM.STGM_DIRECT | STGM.STGM_READWRITE |
                                                  STGM.STGM_CREATE | STGM.STGM_SHARE_EXCLUSIVE));

            Stream pRet = null;
            IStream pStream = null;
            int result = _Handle.CreateStream(name,
                                              (uint)cType,
                                              0,
                                              0,
                                              out pStream);
            if (result == 0)
            {
                pRet = new IStreamWrap(pStream);
            }
            else
            {
                throw new Win32Exception(result);
            }

            return pRet;
        }

        /// <summary>
        /// Opens an existing stream with exclusive access and returns it wrapped as a .NET Stream.
        /// </summary>
        public Stream OpenStream(string name, bool readOnly)
        {
            const ulong read = unchecked((ulong)(STGM.STGM_DIRECT | STGM.STGM_READ |
                                                 STGM.STGM_SHARE_EXCLUSIVE));
            const ulong write = unchecked((ulong)(STGM.STGM_DIRECT | STGM.STGM_READWRITE |
                                                  STGM.STGM_SHARE_EXCLUSIVE));
            Stream pRet = null;

            // Starts from the read flags and ORs in either the read set or the write set, chosen
            // by readOnly.
            ulong cType = read;
            if (readOnly) cType |= read;
            else cType |= write;

            IStream pStream = null;
            int result = _Handle.OpenStream(
                name,
                System.IntPtr.Zero,
                (uint)cType,
                0,
                out pStream);

            if (result == 0)
            {
                pRet = new IStreamWrap(pStream);
            }
            else
            {
                throw new Win32Exception(result);
            }

            return pRet;
        }

        /// <summary>
        /// Opens a child storage in the same way as OpenStream, but without STGM_DIRECT in its
        /// flags.
        /// </summary>
        public Storage OpenStorage(string name, bool readOnly)
        {
            Storage pRet = null;

            const ulong read = unchecked((ulong)(STGM.STGM_READ | STGM.STGM_SHARE_EXCLUSIVE));
            const ulong write = unchecked((ulong)(STGM.STGM_READWRITE | STGM.STGM_SHARE_EXCLUSIVE));

            ulong cType = read;
            if (readOnly) cType |= read;
            else cType |= write;

            IStorage pStorage = null;
            int result = _Handle.OpenStorage(
                name,
                null,
                (uint)cType,
                System.IntPtr.Zero,
                0,
                out pStorage);

            if (result == 0)
            {
                pRet = new Storage(pStorage);
            }
            else
            {
                throw new Win32Exception(result);
            }

            return pRet;
        }

        /// <summary>
        /// Creates or replaces a child storage and returns a Storage that owns the new COM pointer.
        /// </summary>
        public Storage CreateStorage(string name)
        {
            const ulong cType = unchecked((ulong)(STGM.STGM_DIRECT | STGM.STGM_READWRITE |
                                                  STGM.STGM_CREATE | STGM.STGM_SHARE_EXCLUSIVE));
            Storage pRet = null;
            IStorage pStorage = null;
            int result = _Handle.CreateStorage(
                name,
                (uint)cType,
                0,
                0,
                out pStorage);

            if (result == 0)
            {
                pRet = new Storage(pStorage);
            }
            else
            {
                throw new Win32Exception(result);
            }

            return pRet;
        }

        /// <summary>
        /// Commits pending changes at this level with the default commit flags.
        /// </summary>
        public void Save()
        {
            _Handle.Commit(0);
        }

        #region IDisposable
        /// <summary>
        /// Can be called more than once: the handle is cleared after its first release.
        /// </summary>
        public void Dispose()
        {
            if (_Handle != null)
            {
                if (Marshal.IsComObject(_Handle))
                    Marshal.ReleaseComObject(_Handle);
                _Handle = null;
            }
        }
        #endregion
    }

    public class StorageRoot : Storage
    {
        public StorageRoot(IStorage storage) : base(storage)
        {
        }

        /// <summary>
        /// With create set, a new compound file is built on the byte array and CREATE is added to
        /// the flags; otherwise the existing one is opened with the same read, write and exclusive
        /// flags.
        /// </summary>
        public StorageRoot(ILockBytes lockBytes, bool create)
        {
            IStorage pStorage = null;
            STGM flags = STGM.STGM_READWRITE | STGM.STGM_SHARE_EXCLUSIVE | STGM.STGM_DIRECT;

            int result = 0;
            if (create)
            {
                flags |= STGM.STGM_CREATE;
                result = OLE.StgCreateDocfileOnILockBytes(
                    lockBytes,
                    (uint)flags,
                    0,
                    out pStorage);
            }
            else
            {
                result = OLE.StgOpenStorageOnILockBytes(
                    lockBytes,
                    null,
                    (uint)flags,
                    System.IntPtr.Zero,
                    0,
                    out pStorage);
            }

            // Only a zero result attaches the storage, so a failed open or create throws and
            // leaves the handle unset.
            if (result == 0)
            {
                SetStorage(pStorage);
            }
            else
            {
                throw new Win32Exception(result);
            }

        }

        /// <summary>
        /// Writes a full copy of this storage into a new file, replacing any file already at that
        /// path.
        /// </summary>
        public void SaveToFile(string fileName)
        {
            // Opened transacted, so the copied data reaches the file only when it is committed.
            const uint uFlags = unchecked((uint)(STGM.STGM_SHARE_EXCLUSIVE | STGM.STGM_TRANSACTED |
                STGM.STGM_CREATE | STGM.STGM_READWRITE));

            System.Guid iid = IID.Identifiers.IID_IStorage;
            System.IntPtr pObj = IntPtr.Zero;

            int result = OLE.StgCreateStorageEx(
                fileName,
                uFlags,
                0,
                0,
                System.IntPtr.Zero,
                System.IntPtr.Zero,
                ref iid,
                out pObj);
            if (result == 0)
            {
                // OLE hands the storage out as a GCHandle, freed separately below.
                IStorage pStorage = (IStorage)GCHandle.FromIntPtr(pObj).Target;

                // With no exclusion list, CopyTo copies every element of this storage into the new
                // one.
                result = Handle.CopyTo(0, null, System.IntPtr.Zero, pStorage);

                pStorage.Commit(0);

                // Closes the file.
                ((IDisposable)pStorage).Dispose();
                // Balances the handle that StgCreateStorageEx handed out through pObj.
                GCHandle.FromIntPtr(pObj).Free();
            }

            // The CopyTo result is checked only after the commit and cleanup, so a failed copy
            // still closes the file before it throws.
            if (result != 0)
            {
                throw new Win32Exception(result);
            }
        }

        /// <summary>
        /// Converts a GCHandle pointer into a root that wraps the storage the handle points to.
        /// </summary>
        public static explicit operator StorageRoot(System.IntPtr ptr)
        {
            // ptr is a GCHandle to the storage, and the caller keeps the handle it holds.
            IStorage pStorage = (IStorage)GCHandle.FromIntPtr(ptr).Target;

            return new StorageRoot(pStorage);
        }
    }
}
