/*
 * Declares the native functions the wrapper calls: MAPI allocation, session, table and profile
 * helpers, C runtime memory and startup routines, and several short-named entry points. All use
 * the Cdecl convention with PreserveSig, so each result is the raw return value or HRESULT and a
 * failing code raises no exception.
 */
using System;
using System.Net.Security;
using Vision.Common;
using Vision.MAPI.Wrap.Common;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Cryptography;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;

internal unsafe partial class Module1 {
	/// <summary>
	/// Allocates p0 bytes linked to the existing MAPI buffer p1 and writes the new pointer to *p2.
	/// That memory is released together with p1 by MAPIFreeBuffer and is not freed on its own.
	/// </summary>
	[SuppressUnmanagedCodeSecurity()]
	[DllImport("", CallingConvention=CallingConvention.Cdecl, EntryPoint="", SetLastError=true)]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	public static extern int MAPIAllocateMore(uint p0, void* p1, void** p2);
	
	/// <summary>
	/// Allocates p0 bytes into *p1. The block later goes to MAPIFreeBuffer, which also frees any
	/// blocks chained to it by MAPIAllocateMore.
	/// </summary>
	[SuppressUnmanagedCodeSecurity()]
	[DllImport("", CallingConvention=CallingConvention.Cdecl, EntryPoint="", SetLastError=true)]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	public static extern int MAPIAllocateBuffer(uint p0, void** p1);
	
	[SuppressUnmanagedCodeSecurity()]
	[DllImport("", CallingConvention=CallingConvention.Cdecl, EntryPoint="", SetLastError=true)]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	public static extern uint MAPIFreeBuffer(void* p0);
	
	/// <summary>
	/// Frees an address list together with the per-entry property arrays it holds.
	/// </summary>
	[SuppressUnmanagedCodeSecurity()]
	[DllImport("", CallingConvention=CallingConvention.Cdecl, EntryPoint="", SetLastError=true)]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	public static extern void FreePadrlist(_ADRLIST* p0);

	[SuppressUnmanagedCodeSecurity()]
	[DllImport("", CallingConvention=CallingConvention.Cdecl, EntryPoint="", SetLastError=true)]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	public static extern void CloseIMsgSession(_MSGSESS* p0);
	
	/// <summary>
	/// Opens a message session using allocator p0 and flags p1 and writes it to *p2.
	/// MAPIGetDefaultMalloc can supply p0, and CloseIMsgSession ends the session.
	/// </summary>
	[SuppressUnmanagedCodeSecurity()]
	[DllImport("", CallingConvention=CallingConvention.Cdecl, EntryPoint="", SetLastError=true)]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	public static extern int OpenIMsgSession(IMalloc* p0, uint p1, _MSGSESS** p2);
	
	[SuppressUnmanagedCodeSecurity()]
	[DllImport("", CallingConvention=CallingConvention.Cdecl, EntryPoint="", SetLastError=true)]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	public static extern IMalloc* MAPIGetDefaultMalloc();
	
	[SuppressUnmanagedCodeSecurity()]
	[DllImport("", CallingConvention=CallingConvention.Cdecl, EntryPoint="", SetLastError=true)]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	public static extern int MAPIOpenFormMgr(IMAPISession* p0, IMAPIFormMgr** p1);
	
	/// <summary>
	/// Paired with MAPIInitialize: each successful MAPIInitialize needs one matching
	/// MAPIUninitialize.
	/// </summary>
	[SuppressUnmanagedCodeSecurity()]
	[DllImport("", CallingConvention=CallingConvention.Cdecl, EntryPoint="", SetLastError=true)]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	public static extern void MAPIUninitialize();
	
	[SuppressUnmanagedCodeSecurity()]
	[DllImport("", CallingConvention=CallingConvention.Cdecl, EntryPoint="", SetLastError=true)]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	public static extern int MAPIInitialize(void* p0);
	
	/// <summary>
	/// Wraps the stream object p0 as structured storage, with p1 naming the wanted interface and p2
	/// the flags, and writes the result to *p3.
	/// </summary>
	[SuppressUnmanagedCodeSecurity()]
	[DllImport("", CallingConvention=CallingConvention.Cdecl, EntryPoint="", SetLastError=true)]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	public static extern int HrIStorageFromStream(IUnknown* p0, _GUID* p1, uint p2, IStorage** p3);
	
	/// <summary>
	/// Standard memset: fills p2 bytes at p0 with the low byte of p1 and returns p0.
	/// </summary>
	[SuppressUnmanagedCodeSecurity()]
	[DllImport("", CallingConvention=CallingConvention.Cdecl, EntryPoint="", SetLastError=true)]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	public static extern void* memset(void* p0, int p1, ulong p2);
	
	/// <summary>
	/// Frees a row set and every row's property values, such as those returned by HrQueryAllRows.
	/// </summary>
	[SuppressUnmanagedCodeSecurity()]
	[DllImport("", CallingConvention=CallingConvention.Cdecl, EntryPoint="", SetLastError=true)]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	public static extern void FreeProws(_SRowSet* p0);
	
	/// <summary>
	/// Reads the rows of table p0 in one call, with optional columns p1, restriction p2 and sort
	/// order p3, up to p4 rows. The set is written to *p5 and is released later with FreeProws.
	/// </summary>
	[SuppressUnmanagedCodeSecurity()]
	[DllImport("", CallingConvention=CallingConvention.Cdecl, EntryPoint="", SetLastError=true)]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	public static extern int HrQueryAllRows(IMAPITable* p0, _SPropTagArray* p1, _SRestriction* p2, _SSortOrderSet* p3, int p4, _SRowSet** p5);
	
	[SuppressUnmanagedCodeSecurity()]
	[DllImport("", CallingConvention=CallingConvention.Cdecl, EntryPoint="", SetLastError=true)]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	public static extern int MAPIAdminProfiles(uint p0, IProfAdmin** p1);
	
	[SuppressUnmanagedCodeSecurity()]
	[DllImport("", CallingConvention=CallingConvention.Cdecl, EntryPoint="", SetLastError=true)]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	public static extern void delete(void* p0);
	
	[SuppressUnmanagedCodeSecurity()]
	[DllImport("", CallingConvention=CallingConvention.Cdecl, EntryPoint="", SetLastError=true)]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	public static extern void* @new(ulong p0);
	
	[SuppressUnmanagedCodeSecurity()]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	public static extern void* _getFiberPtrId();

	/// <summary>
	/// Ends the process through the C runtime's fatal-error path for code p0; it does not return.
	/// </summary>
	[SuppressUnmanagedCodeSecurity()]
	[DllImport("", CallingConvention=CallingConvention.Cdecl, EntryPoint="", SetLastError=true)]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	public static extern void _amsg_exit(int p0);
	
	[SuppressUnmanagedCodeSecurity()]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	public static extern void __security_init_cookie();
	
	/// <summary>
	/// Suspends the calling thread for p0 milliseconds.
	/// </summary>
	[SuppressUnmanagedCodeSecurity()]
	[DllImport("", CallingConvention=CallingConvention.Cdecl, EntryPoint="", SetLastError=true)]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	public static extern void Sleep(uint p0);
	
	/// <summary>
	/// The two overloads take a message with or without an exception. Initialize passes its stored
	/// failure message here along with the caught exception or null.
	/// </summary>
	[SuppressUnmanagedCodeSecurity()]
	[DllImport("", CallingConvention=CallingConvention.Cdecl, EntryPoint="", SetLastError=true)]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	public static extern void hl(string p0, System.Exception p1);
	
	[SuppressUnmanagedCodeSecurity()]
	[DllImport("", CallingConvention=CallingConvention.Cdecl, EntryPoint="", SetLastError=true)]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	public static extern void hl(string p0);

	/// <summary>
	/// CleanupAfterFailure passes the original exception and any exception raised during cleanup
	/// here.
	/// </summary>
	[SuppressUnmanagedCodeSecurity()]
	[DllImport("", CallingConvention=CallingConvention.Cdecl, EntryPoint="", SetLastError=true)]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	public static extern void hn(System.Exception p0, System.Exception p1);
	
	/// <summary>
	/// RegisterUnloadHandler passes OnDomainUnload here.
	/// </summary>
	[SuppressUnmanagedCodeSecurity()]
	[DllImport("", CallingConvention=CallingConvention.Cdecl, EntryPoint="", SetLastError=true)]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	public static extern void ho(System.EventHandler p0);
	
	/// <summary>
	/// Runs the C runtime's exit-time cleanup without ending the process. RunExitCallback calls it
	/// only while dc is set.
	/// </summary>
	[SuppressUnmanagedCodeSecurity()]
	[DllImport("", CallingConvention=CallingConvention.Cdecl, EntryPoint="", SetLastError=true)]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	public static extern void _cexit();
	
	[SuppressUnmanagedCodeSecurity()]
	[DllImport("", CallingConvention=CallingConvention.Cdecl, EntryPoint="", SetLastError=true)]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	public static extern int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);
	
	/// <summary>
	/// _encode_pointer turns a pointer into an encoded form that _decode_pointer reverses. The
	/// exit-list setup stores its buffer pointers encoded, so they need decoding before use.
	/// </summary>
	[SuppressUnmanagedCodeSecurity()]
	[DllImport("", CallingConvention=CallingConvention.Cdecl, EntryPoint="", SetLastError=true)]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	public static extern void* _encode_pointer(void* p0);
	
	[SuppressUnmanagedCodeSecurity()]
	[DllImport("", CallingConvention=CallingConvention.Cdecl, EntryPoint="", SetLastError=true)]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	public static extern void* _decode_pointer(void* p0);
	
	/// <summary>
	/// Returns the encoded form of a null pointer, for comparison against encoded values.
	/// </summary>
	[SuppressUnmanagedCodeSecurity()]
	[DllImport("", CallingConvention=CallingConvention.Cdecl, EntryPoint="", SetLastError=true)]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	public static extern void* _encoded_null();
}
