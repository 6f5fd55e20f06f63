namespace Vision.MAPI.Wrap.Client
{
    using System;
    
    
    public class CCNotDisposedException : System.Exception
    {
        public CCNotDisposedException(string info) : 
                base(info)
        {
        }
    }
    public partial class CCUnknown : Common.IIUnknown, ICloneable
    {
        
        /// <summary>
        /// This is a static field, so the base class and every subclass that does not declare its
        /// own IID share it. It is never assigned in this code.
        /// </summary>
        public static System.Guid IID;

        private unsafe IUnknown* unknownPtr;

        private int disposed;

        /// <summary>
        /// The getter returns the stored pointer without adding a reference, so the caller must not
        /// release it. The setter replaces the pointer without releasing the old one or adding a
        /// reference to the new one.
        /// </summary>
        public virtual unsafe System.IntPtr COMPointer
        {
            get
            {
                System.IntPtr retval;
                System.IntPtr pointer = new System.IntPtr(unknownPtr);
                retval = pointer;
                return retval;
            }
            set
            {
                unknownPtr = ((IUnknown*)(value.ToPointer()));
            }
        }

        [System.Runtime.CompilerServices.SpecialName()]
        public static unsafe Common.IIUnknown op_Explicit(System.IntPtr pointer)
        {
            Common.IIUnknown retval;
            // Marshal.QueryInterface returns the requested interface with its own reference added,
            // so the new wrapper owns one reference that is separate from the caller's. A failed
            // query throws InvalidCastException and no wrapper is created.
            System.IntPtr unk = CCUnknown.QueryInterface(ref IID, pointer);
            retval = new CCUnknown(unk.ToPointer());
            return retval;
        }

        /// <summary>
        /// Calls the bool overload with false. Whatever that overload does with the flag decides
        /// what happens to the held reference.
        /// </summary>
        public virtual void Dispose()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// Stores the pointer as given and does not AddRef, so the wrapper takes over a reference
        /// the caller already owns. A null pointer is accepted without error.
        /// </summary>
        public unsafe CCUnknown(void* pointer)
        {
            this.disposed = 0;
            unknownPtr = ((IUnknown*)(pointer));
        }

        internal static System.IntPtr QueryInterface(ref System.Guid iid, System.IntPtr unk)
        {
            System.Exception error = null;
            System.IntPtr func;
            int res;
            System.IntPtr ppv = System.IntPtr.Zero;
            try
            {
                // A zero HRESULT (S_OK) is the only result treated as success. Any other code,
                // including a failure like E_NOINTERFACE, becomes InvalidCastException, so callers
                // never see the raw HRESULT.
                res = System.Runtime.InteropServices.Marshal.QueryInterface(unk, ref iid, out ppv);
                if ((res == ((int)(0))))
                {
                    func = ppv;
                }
                else
                {
                    throw new System.InvalidCastException();
                }
            }
            catch (System.Exception e)
            {
                error = e;
                throw error;
            }
            return func;
        }

        internal static unsafe System.IntPtr QueryInterface(ref System.Guid iid, Common.IIUnknown unk)
        {
            System.Exception error;
            CCUnknown ccUnk = null;
            error = null;
            System.IntPtr func;
            int res;
            System.IntPtr ipUnk;
            System.IntPtr ppv = System.IntPtr.Zero;
            // This is a direct cast, so an IIUnknown implementation that does not derive from
            // CCUnknown throws InvalidCastException here, before any COM call is made.
            ccUnk = ((CCUnknown)(unk));
            try
            {
                // The raw pointer field is read from the other wrapper. If that wrapper has been
                // through FakeDispose, the pointer is null and Marshal.QueryInterface throws.
                ipUnk = new System.IntPtr(ccUnk.unknownPtr);
                res = System.Runtime.InteropServices.Marshal.QueryInterface(ipUnk, ref iid, out ppv);
                if ((res == ((int)(0))))
                {
                    func = ppv;
                }
                else
                {
                    throw new System.InvalidCastException();
                }
            }
            catch (System.Exception e)
            {
                error = e;
                throw error;
            }
            return func;
        }

        /// <summary>
        /// Drops the pointer without releasing it and suppresses finalization. Use this only when
        /// some other owner is responsible for the reference, because afterwards the wrapper holds
        /// no interface.
        /// </summary>
        internal unsafe void FakeDispose()
        {
            unknownPtr = null;
            GC.SuppressFinalize(this);
        }
    }
    
    
    public class CCMAPIAdviseSink : CCUnknown, Common.IIMAPIAdviseSink
    {
        public static System.Guid IID = Vision.Common.IID.Identifiers.IID_IMAPIAdviseSink;

        internal unsafe CCMAPIAdviseSink(void* pointer) : 
                base(pointer)
        {
        }
    }
    
    public class CCMAPITable : CCUnknown, Common.IIMAPITable
    {
        
        public static System.Guid IID = Vision.Common.IID.Identifiers.IID_IMAPITable;

        internal unsafe CCMAPITable(void* pointer) :
                base(pointer)
        {
        }

        [System.Runtime.CompilerServices.SpecialName()]
        public static unsafe Common.IIMAPITable op_Explicit(System.IntPtr pointer)
        {
            Common.IIMAPITable retval;
            System.IntPtr unk = CCUnknown.QueryInterface(ref IID, pointer);
            retval = new CCMAPITable(unk.ToPointer());
            return retval;
        }
    }
    
    public class CCMAPIProp : CCUnknown, Common.IIMAPIProp
    {
        
        public static System.Guid IID = Vision.Common.IID.Identifiers.IID_IMAPIProp;

        internal unsafe CCMAPIProp(void* pointer) : 
                base(pointer)
        {
        }

        [System.Runtime.CompilerServices.SpecialName()]
        public static unsafe Common.IIMAPIProp op_Explicit(System.IntPtr pointer)
        {
            Common.IIMAPIProp retval;
            System.IntPtr unk = CCUnknown.QueryInterface(ref IID, pointer);
            retval = new CCMAPIProp(unk.ToPointer());
            return retval;
        }
    }
    
    public class CCMAPIContainer : CCMAPIProp, Common.IIMAPIContainer
    {
        
        public static System.Guid IID = Vision.Common.IID.Identifiers.IID_IMAPIContainer;

        [System.Runtime.CompilerServices.SpecialName()]
        public static unsafe Common.IIMAPIContainer op_Explicit(System.IntPtr pointer)
        {
            Common.IIMAPIContainer retval;
            System.IntPtr unk = CCUnknown.QueryInterface(ref IID, pointer);
            retval = new CCMAPIContainer(unk.ToPointer());
            return retval;
        }

        internal unsafe CCMAPIContainer(void* pointer) : 
                base(pointer)
        {
        }
    }
    
    public class CCABContainer : CCMAPIContainer, Common.IIABContainer
    {
        
        public static System.Guid IID = Vision.Common.IID.Identifiers.IID_IABContainer;

        internal unsafe CCABContainer(void* pointer) : 
                base(pointer)
        {
        }

        [System.Runtime.CompilerServices.SpecialName()]
        public static unsafe Common.IIABContainer op_Explicit(System.IntPtr pointer)
        {
            Common.IIABContainer retval;
            System.IntPtr unk = CCUnknown.QueryInterface(ref IID, pointer);
            retval = new CCABContainer(unk.ToPointer());
            return retval;
        }
    }
    
    public class CCAddrBook : CCMAPIProp, Common.IIAddrBook
    {
        
        public static System.Guid IID = Vision.Common.IID.Identifiers.IID_IAddrBook;

        internal unsafe CCAddrBook(void* pointer) : 
                base(pointer)
        {
        }

        [System.Runtime.CompilerServices.SpecialName()]
        public static unsafe Common.IIAddrBook op_Explicit(System.IntPtr pointer)
        {
            Common.IIAddrBook retval;
            System.IntPtr unk = CCUnknown.QueryInterface(ref IID, pointer);
            retval = new CCAddrBook(unk.ToPointer());
            return retval;
        }
    }
    
    public class CCAttach : CCMAPIProp, Common.IIAttach
    {
        
        public static System.Guid IID = Vision.Common.IID.Identifiers.IID_IAttachment;

        internal unsafe CCAttach(void* pointer) : 
                base(pointer)
        {
        }
    }
    
    public class CCDistList : CCMAPIContainer, Common.IIDistList
    {
        
        /// <summary>
        /// The IID and the conversion are internal here, while the sibling wrappers expose theirs
        /// as public.
        /// </summary>
        internal static System.Guid IID = Vision.Common.IID.Identifiers.IID_IDistList;

        internal unsafe CCDistList(void* pointer) : 
                base(pointer)
        {
        }
        
        [System.Runtime.CompilerServices.SpecialName()]
        internal static unsafe Common.IIDistList op_Explicit(System.IntPtr pointer)
        {
            Common.IIDistList retval;
            System.IntPtr unk = CCUnknown.QueryInterface(ref IID, pointer);
            retval = new CCDistList(unk.ToPointer());
            return retval;
        }
    }
    
    public class CCExchangeManageStore : CCUnknown, Common.IIExchangeManageStore
    {
        
        public static System.Guid IID = Vision.Common.IID.Identifiers.IID_IExchangeManageStore;

        [System.Runtime.CompilerServices.SpecialName()]
        public static unsafe Common.IIExchangeManageStore op_Explicit(System.IntPtr pointer)
        {
            Common.IIExchangeManageStore retval;
            System.IntPtr unk = CCUnknown.QueryInterface(ref IID, pointer);
            retval = new CCExchangeManageStore(unk.ToPointer());
            return retval;
        }

        internal unsafe CCExchangeManageStore(void* pointer) : 
                base(pointer)
        {
        }
    }
    
    public class CCExchExtCallback : CCUnknown, Common.IIExchExtCallback
    {
        
        /// <summary>
        /// IID is never assigned here, so the IntPtr conversion below queries for whatever value
        /// this field holds at the time of the call.
        /// </summary>
        public static System.Guid IID;

        /// <summary>
        /// This always returns null, whatever argument is passed.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName()]
        public static Common.IIExchExtCallback op_Explicit(Common.IIExchExtCallback pointer)
        {
            Common.IIExchExtCallback retval = null;
            return retval;
        }

        [System.Runtime.CompilerServices.SpecialName()]
        public static unsafe Common.IIExchExtCallback op_Explicit(System.IntPtr pointer)
        {
            Common.IIExchExtCallback retval;
            System.IntPtr unk = CCUnknown.QueryInterface(ref IID, pointer);
            retval = new CCExchExtCallback(unk.ToPointer());
            return retval;
        }

        /// <summary>
        /// Each of these callback members leaves its out parameters at zero or null and returns 0
        /// (S_OK). No real call is made.
        /// </summary>
        public virtual int GetVersion(out uint lpulVersion, [System.Runtime.InteropServices.InAttribute()] uint ulFlags)
        {
            lpulVersion = 0;
            int retval = 0;
            return retval;
        }

        public virtual int GetWindow(out uint lphwnd)
        {
            lphwnd = 0;
            int retval = 0;
            return retval;
        }

        public virtual int GetMenu(out IntPtr lphMenu)
        {
            lphMenu = IntPtr.Zero;
            int retval = 0;
            return retval;
        }

        public virtual int GetToolbar(uint tbid, out uint lphwndTb)
        {
            lphwndTb = 0;
            int retval = 0;
            return retval;
        }

        public virtual int GetSession(out IntPtr lppses, out IntPtr lppab)
        {
            lppses = IntPtr.Zero;
            lppab = IntPtr.Zero;
            int retval = 0;
            return retval;
        }

        public virtual int GetObject(out IntPtr lppmdb, out IntPtr lppmp)
        {
            lppmdb = IntPtr.Zero;
            lppmp = IntPtr.Zero;
            int retval = 0;
            return retval;
        }

        public virtual int GetMenuPos([System.Runtime.InteropServices.InAttribute()] uint cmdid, out uint lphmenu, out uint lpmposMin, out uint lpmposMax, [System.Runtime.InteropServices.InAttribute()] uint ulFlags)
        {
            lphmenu = 0;
            lpmposMin = 0;
            lpmposMax = 0;
            int retval = 0;
            return retval;
        }

        public virtual int GetSharedExtsDir([System.Runtime.InteropServices.OutAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.LPStr)] out string lpszDir, [System.Runtime.InteropServices.InAttribute()] uint cchDir, [System.Runtime.InteropServices.InAttribute()] uint ulFlags)
        {
            lpszDir = null;
            int retval = 0;
            return retval;
        }

        public virtual uint GetRecipients(out uint lppal)
        {
            lppal = 0;
            uint retval = 0;
            return retval;
        }

        public virtual int SetRecipients([System.Runtime.InteropServices.InAttribute()] IntPtr lpal)
        {
            int retval = 0;
            return retval;
        }

        public virtual int GetNewMessageSite([System.Runtime.InteropServices.InAttribute()] uint fComposeInFolder, [System.Runtime.InteropServices.InAttribute()] IntPtr pfldFocus, [System.Runtime.InteropServices.InAttribute()] IntPtr ppermsg, out uint ppmsg, out uint ppmms, out uint ppmvc, [System.Runtime.InteropServices.InAttribute()] uint ulFlags)
        {
            ppmsg = 0;
            ppmms = 0;
            ppmvc = 0;
            int retval = 0;
            return retval;
        }

        public virtual int RegisterModeless([System.Runtime.InteropServices.InAttribute()] IntPtr peem, out uint ppeemcb)
        {
            ppeemcb = 0;
            int retval = 0;
            return retval;
        }

        public virtual int ChooseFolder([System.Runtime.InteropServices.InAttribute()] IntPtr peecf)
        {
            int retval = 0;
            return retval;
        }

        /// <summary>
        /// The IntPtr is converted to a raw pointer and stored without AddRef, the same as with the
        /// void* overload.
        /// </summary>
        public unsafe CCExchExtCallback(System.IntPtr pointer) : 
                base(((void*)(pointer)))
        {
        }

        public unsafe CCExchExtCallback(void* pointer) : 
                base(pointer)
        {
        }
    }
    
    public class CCMailUser : CCMAPIProp, Common.IIMailUser
    {
        
        internal unsafe CCMailUser(void* pointer) : 
                base(pointer)
        {
        }
    }
    
    public class CCMAPIProgress : CCUnknown, Common.IIMAPIProgress
    {
        
        internal unsafe CCMAPIProgress(void* pointer) : 
                base(pointer)
        {
        }
    }
    
    public class CCMessage : CCMAPIProp, Common.IIMessage
    {
        
        public static System.Guid IID = Vision.Common.IID.Identifiers.IID_IMessage;

        [System.Runtime.CompilerServices.SpecialName()]
        public static unsafe Common.IIMessage op_Explicit(System.IntPtr pointer)
        {
            Common.IIMessage retval;
            System.IntPtr unk = CCUnknown.QueryInterface(ref IID, pointer);
            retval = new CCMessage(unk.ToPointer());
            return retval;
        }

        internal unsafe CCMessage(void* pointer) : 
                base(pointer)
        {
        }
    }
    
    public class CCMAPIFolder : CCMAPIContainer, Common.IIMAPIFolder
    {
        
        public static System.Guid IID = Vision.Common.IID.Identifiers.IID_IMAPIFolder;

        [System.Runtime.CompilerServices.SpecialName()]
        public static unsafe Common.IIMAPIFolder op_Explicit(System.IntPtr pointer)
        {
            Common.IIMAPIFolder retval;
            System.IntPtr unk = CCUnknown.QueryInterface(ref IID, pointer);
            retval = new CCMAPIFolder(unk.ToPointer());
            return retval;
        }

        internal unsafe CCMAPIFolder(void* pointer) : 
                base(pointer)
        {
        }
    }
    
    
    public class CCMAPIFormInfo : CCMAPIProp, Common.IIMAPIFormInfo
    {
        
        internal unsafe CCMAPIFormInfo(void* pointer) : 
                base(pointer)
        {
        }
    }
    
    public class CCPersistMessage : CCUnknown, Common.IIPersistMessage
    {
        
        internal unsafe CCPersistMessage(void* pointer) : 
                base(pointer)
        {
        }
    }
    
    public class CCMapiFormMgr : CCUnknown, Common.IIMAPIFormMgr
    {
        
        internal unsafe CCMapiFormMgr(void* pointer) : 
                base(pointer)
        {
        }
    }
    
    public class CCMsgStore : CCMAPIProp, Common.IIMsgStore
    {
        
        public static System.Guid IID = Vision.Common.IID.Identifiers.IID_IMsgStore;

        [System.Runtime.CompilerServices.SpecialName()]
        public static unsafe Common.IIMsgStore op_Explicit(System.IntPtr pointer)
        {
            Common.IIMsgStore retval;
            System.IntPtr unk = CCUnknown.QueryInterface(ref IID, pointer);
            retval = new CCMsgStore(unk.ToPointer());
            return retval;
        }

        internal unsafe CCMsgStore(void* pointer) : 
                base(pointer)
        {
        }
    }
    
    public class CCProfSect : CCMAPIProp, Common.IIProfSect
    {
        
        internal unsafe CCProfSect(void* pointer) : 
                base(pointer)
        {
        }
    }
    
    public class CCMsgServiceAdmin : CCUnknown, Common.IIMsgServiceAdmin
    {
        
        internal unsafe CCMsgServiceAdmin(void* pointer) : 
                base(pointer)
        {
        }
    }
    
    public class CCMAPISession : CCUnknown, Common.IIMAPISession
    {
        
        public static System.Guid IID = Vision.Common.IID.Identifiers.IID_IMAPISession;

        [System.Runtime.CompilerServices.SpecialName()]
        public static unsafe Common.IIMAPISession op_Explicit(System.IntPtr pointer)
        {
            Common.IIMAPISession retval;
            System.IntPtr unk = CCUnknown.QueryInterface(ref IID, pointer);
            retval = new CCMAPISession(unk.ToPointer());
            return retval;
        }

        /// <summary>
        /// Always returns 0x80004005 (E_FAIL) with a null address book. No call is made through the
        /// session pointer.
        /// </summary>
        public virtual int OpenAddressBook([System.Runtime.InteropServices.InAttribute()] uint ulUIParam, [System.Runtime.InteropServices.InAttribute()] System.Guid lpInterface, [System.Runtime.InteropServices.InAttribute()] uint ulFlags, out Common.IIAddrBook lppAdrBook)
        {
            lppAdrBook = null;
            int retval = unchecked((int)0x80004005);
            return retval;
        }

        internal unsafe CCMAPISession(void* pointer) : 
                base(pointer)
        {
        }
    }
    
    public class CCMAPIMessageSite : CCUnknown, Common.IIMAPIMessageSite
    {
        
        private Common.IIMAPISession _Sess;

        private Common.IIMsgStore _Store;

        private Common.IIMAPIFolder _Folder;

        private Common.IIMessage _Msg;

        private Common.IIMAPIFormMgr _FormMgr;

        /// <summary>
        /// The session, store, folder, message and form manager are kept only as references and are
        /// not disposed together with this site.
        /// </summary>
        public unsafe CCMAPIMessageSite(void* pointer, Common.IIMAPISession sess, Common.IIMsgStore store, Common.IIMAPIFolder folder, Common.IIMessage msg, Common.IIMAPIFormMgr formMgr) : 
                base(pointer)
        {
            _Sess = sess;
            _Store = store;
            _Folder = folder;
            _Msg = msg;
            _FormMgr = formMgr;
        }
    }
    
    public class CCExchangeModifyTable : CCUnknown, Common.IIExchangeModifyTable
    {
        
        public static System.Guid IID = Vision.Common.IID.Identifiers.IID_IExchangeModifyTable;

        internal unsafe CCExchangeModifyTable(void* pointer) : 
                base(pointer)
        {
        }

        [System.Runtime.CompilerServices.SpecialName()]
        public static unsafe Common.IIExchangeModifyTable op_Explicit(System.IntPtr pointer)
        {
            Common.IIExchangeModifyTable retval;
            System.IntPtr unk = CCUnknown.QueryInterface(ref IID, pointer);
            retval = new CCExchangeModifyTable(unk.ToPointer());
            return retval;
        }
    }
    
    public class CCMsgSession : CCUnknown, Common.IIMsgSession
    {
        
        private unsafe IMalloc* pMalloc;

        /// <summary>
        /// The session pointer is handed to the base class as an untyped pointer. The allocator
        /// pointer is stored without AddRef.
        /// </summary>
        internal unsafe CCMsgSession(_MSGSESS* pointer, IMalloc* lpMalloc) : 
                base(((void*)(pointer)))
        {
            pMalloc = lpMalloc;
        }
    }

    public abstract class Initialization
    {

        /// <summary>
        /// ForwardRef together with DllImport binds to the MAPI32 export named MAPILogonEx. Profile
        /// name and password are marshalled as ANSI strings. On success the new session pointer is
        /// written into lppSession.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("MAPI32.DLL", EntryPoint="MAPILogonEx", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.StdCall)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.ForwardRef)]
        internal static extern unsafe int xMAPILogonEx(
                uint ulUIParam, 
                [System.Runtime.InteropServices.InAttribute()] 
                [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.LPStr)] string lpszProfileName, 
                [System.Runtime.InteropServices.InAttribute()] 
                [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.LPStr)] string lpszPassword, 
                uint flFlags, 
                IMAPISession** lppSession);

        [System.Runtime.InteropServices.DllImport("MAPI32.DLL", EntryPoint="MAPIUninitialize", CallingConvention=System.Runtime.InteropServices.CallingConvention.StdCall)]
        private static extern void MAPIUninitialize();
        
        /// <summary>
        /// This passes on any exception raised while loading or calling MAPI32, for example
        /// DllNotFoundException when MAPI is not installed. The rethrow resets the stack trace.
        /// </summary>
        public static void MMAPIUninitialize()
        {
            System.Exception e = null;
            try
            {
                MAPIUninitialize();
            }
            catch (System.Exception t)
            {
                e = t;
                throw e;
            }
        }
    }
    
    public partial class Profiles
    {
        /// <summary>
        /// Forwards to the three-argument overload with true as its final argument.
        /// </summary>
        public static int DeleteProfile(string lpszProfileName, uint ulFlags)
        {
            int retval = DeleteProfile(lpszProfileName, ulFlags, true);
            return retval;
        }
    }
    
    /// <summary>
    /// A derived class implements the import callbacks. COMPointer exposes the address of the
    /// native collector wrapper.
    /// </summary>
    public abstract class CCExchangeImportContentsChanges : Common.IIExchangeImportContentsChanges
    {
        
        private unsafe CCExchangeImportContentsChangesWrap* collectorWrap;

        public abstract Vision.Common.Enums.SCODE GetLastError(uint hResult, uint ulFlags, out Common.MMAPIERROR lppMAPIError);

        public abstract Vision.Common.Enums.SCODE Config(Vision.Common.COM.IStream lpStream, [System.Runtime.InteropServices.InAttribute()] uint ulFlags);

        public abstract Vision.Common.Enums.SCODE UpdateState(Vision.Common.COM.IStream lpStream);

        public abstract Vision.Common.Enums.SCODE ImportMessageChange(uint cValue, [System.Runtime.InteropServices.InAttribute()] Common.SSPropValue[] lppPropArray, [System.Runtime.InteropServices.InAttribute()] uint ulFlags, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OutAttribute()] ref Common.IIMessage lppMessage);

        public abstract Vision.Common.Enums.SCODE ImportMessageDeletion(uint ulFlags, [System.Runtime.InteropServices.InAttribute()] Common.EENTRYLIST lpSourceEntryList);

        public abstract Vision.Common.Enums.SCODE ImportPerUserReadStateChange(uint cElements, [System.Runtime.InteropServices.InAttribute()] Common.RREADSTATE lpReadState);

        public abstract Vision.Common.Enums.SCODE ImportMessageMove(uint cbSourceKeySrcFolder, [System.Runtime.InteropServices.InAttribute()] byte[] pbSourceKeySrcFolder, uint cbSourceKeySrcMessage, [System.Runtime.InteropServices.InAttribute()] byte[] pbSourceKeySrcMessage, uint cbPCLMessage, [System.Runtime.InteropServices.InAttribute()] byte[] pbPCLMessage, uint cbSourceKeyDestMessage, [System.Runtime.InteropServices.InAttribute()] byte[] pbSourceKeyDestMessage, uint cbChangeNumDestMessage, [System.Runtime.InteropServices.InAttribute()] byte[] pbChangeNumDestMessage);

        public abstract void Dispose();

        /// <summary>
        /// The getter returns the native wrapper address without adding a reference. It is zero
        /// until collectorWrap is assigned, and collectorWrap is never set in this code.
        /// </summary>
        public virtual unsafe IntPtr COMPointer
        {
            get
            {
                IntPtr retval;
                IntPtr pointer = new IntPtr(collectorWrap);
                retval = pointer;
                return retval;
            }
        }
    }
    
    public abstract class CCExchangeImportHierarchyChanges : Common.IIExchangeImportHierarchyChanges
    {
        
        private unsafe CCExchangeImportHierarchyChangesWrap* collectorWrap;

        public abstract Vision.Common.Enums.SCODE GetLastError(uint hResult, uint ulFlags, out Common.MMAPIERROR lppMAPIError);

        public abstract Vision.Common.Enums.SCODE Config(Vision.Common.COM.IStream lpStream, [System.Runtime.InteropServices.InAttribute()] uint ulFlags);

        public abstract Vision.Common.Enums.SCODE UpdateState(Vision.Common.COM.IStream lpStream);

        public abstract Vision.Common.Enums.SCODE ImportFolderChange(uint cValue, [System.Runtime.InteropServices.InAttribute()] Common.SSPropValue[] lppPropArray);

        public abstract Vision.Common.Enums.SCODE ImportFolderDeletion(uint ulFlags, [System.Runtime.InteropServices.InAttribute()] Common.EENTRYLIST lpSourceEntryList);

        public abstract void Dispose();

        /// <summary>
        /// This matches the contents importer: the native wrapper address is returned with no
        /// reference added, and it is zero until collectorWrap is set.
        /// </summary>
        public virtual unsafe IntPtr COMPointer
        {
            get
            {
                IntPtr retval;
                IntPtr pointer = new IntPtr(collectorWrap);
                retval = pointer;
                return retval;
            }
        }
    }
    
    /// <summary>
    /// Wraps the export-changes interface. Construction through the IntPtr conversion differs from
    /// the other wrappers, as noted in that conversion.
    /// </summary>
    public class CCExchangeExportChanges : CCUnknown, Common.IIExchangeExportChanges
    {
        
        public static System.Guid IID = Vision.Common.IID.Identifiers.IID_IExchangeExportChanges;

        internal unsafe CCExchangeExportChanges(void* pointer) : 
                base(pointer)
        {
        }

        [System.Runtime.CompilerServices.SpecialName()]
        public static unsafe Common.IIExchangeExportChanges op_Explicit(System.IntPtr pointer)
        {
            Common.IIExchangeExportChanges retval;
            // Unlike the other wrappers, this conversion does not call QueryInterface: it takes
            // the pointer as already being the export-changes interface and adds one reference to
            // it. The AddRef result, the new count, is not checked.
            int ret = System.Runtime.InteropServices.Marshal.AddRef(pointer);
            retval = new CCExchangeExportChanges(pointer.ToPointer());
            return retval;
        }
    }
}
