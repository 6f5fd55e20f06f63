namespace Vision.MAPI.Wrap.Client
{
    using System;
    using ExchangeMAPI;

    public partial class CCUnknown
    {
        ~CCUnknown()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// Every wrapper stands for an object that MAPI handed out.
        /// </summary>
        public virtual Vision.Common.Product.InterfaceType InterfaceType
        {
            get { return Vision.Common.Product.InterfaceType.COM; }
        }

        /// <summary>
        /// The object behind the pointer.
        /// </summary>
        internal object Target
        {
            get { return System.Runtime.InteropServices.GCHandle.FromIntPtr(this.COMPointer).Target; }
        }

        /// <summary>
        /// A wrapper of the same type that holds its own reference to the same object.
        /// </summary>
        public virtual unsafe object Clone()
        {
            CCUnknown clone = (CCUnknown)this.MemberwiseClone();
            clone.disposed = 0;
            clone.unknownPtr = (IUnknown*)Mapi32.AddRef(this.COMPointer).ToPointer();
            return clone;
        }

        /// <summary>
        /// Releases the held reference once; later calls and the finalizer do nothing.
        /// </summary>
        protected virtual unsafe void Dispose(bool disposing)
        {
            if (System.Threading.Interlocked.Exchange(ref this.disposed, 1) == 0 && unknownPtr != null)
            {
                Mapi32.Release(new IntPtr(unknownPtr));
            }
            unknownPtr = null;
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Wraps an object that the stand-in handed out in the wrapper of its interface, with a new
        /// reference; null stays null.
        /// </summary>
        internal static unsafe CCUnknown Wrap(object target)
        {
            if (target == null)
            {
                return null;
            }
            void* pointer = Mapi32.Pointer(target).ToPointer();
            switch (target)
            {
                case Session _: return new CCMAPISession(pointer);
                case Store _: return new CCMsgStore(pointer);
                case Folder _: return new CCMAPIFolder(pointer);
                case GlobalAddressList _: return new CCABContainer(pointer);
                case Message _: return new CCMessage(pointer);
                case Attachment _: return new CCAttach(pointer);
                case MailUser _: return new CCMailUser(pointer);
                case AddressBook _: return new CCAddrBook(pointer);
                case Table _: return new CCMAPITable(pointer);
                case Exporter _: return new CCExchangeExportChanges(pointer);
                default: return new CCUnknown(pointer);
            }
        }

        internal static T Wrap<T>(object target) where T : class
        {
            return (T)(object)Wrap(target);
        }

        internal static byte[] EntryID(Common.EENTRYID entryID)
        {
            return entryID == null || entryID.ab == null ? null : entryID.ID;
        }

        internal static Vision.Common.Enums.SCODE LastError(uint hResult, out Common.MMAPIERROR lppMAPIError)
        {
            lppMAPIError = Mapi32.GetLastError(hResult);
            return Mapi32.S_OK;
        }
    }

    public partial class Profiles
    {
        /// <summary>
        /// Deletes the profile; with throwOnError a failure is thrown as the exception of its HRESULT.
        /// </summary>
        public static int DeleteProfile(string lpszProfileName, uint ulFlags, bool throwOnError)
        {
            int retval = (int)Mapi32.DeleteProfile(lpszProfileName, ulFlags);
            if (retval != 0 && throwOnError)
            {
                System.Runtime.InteropServices.Marshal.ThrowExceptionForHR(retval);
            }
            return retval;
        }
    }
}
