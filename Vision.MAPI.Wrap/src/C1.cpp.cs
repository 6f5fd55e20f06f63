/*
 * Ties managed objects to native wrapper structs and supplies fixed native-side answers for the
 * contents-change and hierarchy-change import wrappers. Each of q, r and z is used as one 64-bit
 * slot that holds a GCHandle. The Create method allocates the handle, with a null target for q and
 * r and with the value itself for z. Set replaces the target, Get casts the target back, and Free
 * releases the handle and writes 0 to the slot. So Set, Get and Free must follow a Create on the
 * same slot, and Free must run once, after the last Get.
 */
using System;
using System.Net.Security;
using Vision.Common;
using Vision.MAPI.Wrap.Common;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Security.Cryptography.X509Certificates;

internal unsafe partial class Module1 {
	/// <summary>
	/// Runs the IUnknown setup on the same pointer, which leaves it unchanged. The pointer is
	/// handed back so the call can be chained.
	/// </summary>
	internal static IExchangeImportContentsChanges* InitContentsChanges(IExchangeImportContentsChanges* t) {
		InitUnknown(((IUnknown*)t));
		return t;
	}
	
	/// <summary>
	/// Does no work; the argument is returned as given.
	/// </summary>
	internal static IUnknown* InitUnknown(IUnknown* t) {
		return t;
	}
	
	/// <summary>
	/// Stores a new handle with no target in the slot. The slot must be filled through
	/// SetContentsRoot before GetContentsRoot can return anything but null.
	/// </summary>
	[DebuggerStepThrough()]
	internal static q* CreateContentsRoot(q* t) {
		*((long*)(t)) = ((System.IntPtr) System.Runtime.InteropServices.GCHandle.Alloc(null)).ToInt64();
		return t;
	}
	
	[DebuggerStepThrough()]
	internal static void FreeContentsRoot(q* t) {
		// Turns the stored 64-bit value back into the handle it came from, so the slot must still
		// hold what CreateContentsRoot wrote.
		System.Runtime.InteropServices.GCHandle handle = ((System.Runtime.InteropServices.GCHandle) new System.IntPtr(*((long*)(t))));
		handle.Free();
		*((long*)(t)) = ((long)(0));
	}
	
	/// <summary>
	/// Retargets the existing handle in place. The slot value itself does not change, and the slot
	/// no longer holds the previous target.
	/// </summary>
	[DebuggerStepThrough()]
	internal static q* SetContentsRoot(q* root, Vision.MAPI.Wrap.Common.IIExchangeImportContentsChanges value) {
		System.Runtime.InteropServices.GCHandle handle = ((System.Runtime.InteropServices.GCHandle) new System.IntPtr(*((long*)(root))));
		handle.Target = value;
		return root;
	}
	
	/// <summary>
	/// Reports failure for every interface id with a fixed negative HRESULT and leaves ppvObj
	/// unwritten.
	/// </summary>
	internal static int ContentsQueryInterface(CCExchangeImportContentsChangesWrap* t, _GUID* riid, void** ppvObj) {
		int result = 0;
		result = -2147467262;
		return result;
	}
	
	/// <summary>
	/// Calls et on the wrapper first, then frees its memory through delete only when bit 0 of flags
	/// is set. For example, flags 1 frees it and flags 0 does not. The pointer is returned in both
	/// cases and must not be used after a freeing call.
	/// </summary>
	internal static void* ContentsDelete(CCExchangeImportContentsChangesWrap* t, uint flags) {
		et(t);
		if ((flags & 1u) != 0u) {
			delete(((void*)t));
		}
		return ((void*)t);
	}
	
	/// <summary>
	/// Writes a null error pointer through lppMAPIError and reports success, so callers always
	/// receive no extended error.
	/// </summary>
	internal static int ContentsGetLastError(CCExchangeImportContentsChangesWrap* t, int hResult, uint ulFlags, _MAPIERROR** lppMAPIError) {
		*((long*)(lppMAPIError)) = 0;
		int result = 0;
		return result;
	}
	
	/// <summary>
	/// Accepts any stream and flags and returns 0 without reading the stream.
	/// </summary>
	internal static int ContentsConfig(CCExchangeImportContentsChangesWrap* t, IStream* lpStream, uint ulFlags) {
		int result = 0;
		return result;
	}
	
	internal static int ContentsUpdateState(CCExchangeImportContentsChangesWrap* t, IStream* lpStream) {
		int result = 0;
		return result;
	}
	
	internal static int ContentsImportPerUserReadStateChange(CCExchangeImportContentsChangesWrap* t, uint cElements, _ReadState* lpReadState) {
		int result = 0;
		return result;
	}
	
	/// <summary>
	/// A slot that was created but never set yields null here.
	/// </summary>
	internal static Vision.MAPI.Wrap.Common.IIExchangeImportContentsChanges GetContentsRoot(q* t) {
		System.Runtime.InteropServices.GCHandle handle = ((System.Runtime.InteropServices.GCHandle) new System.IntPtr(*((long*)(t))));
		return ((Vision.MAPI.Wrap.Common.IIExchangeImportContentsChanges) handle.Target);
	}
	
	/// <summary>
	/// Unlike the q and r roots, this handle is allocated already holding the value, so there is no
	/// separate Set step.
	/// </summary>
	internal static z* CreateEntryListRoot(z* root, Vision.MAPI.Wrap.Common.EENTRYLIST value) {
		*((long*)(root)) = ((System.IntPtr) System.Runtime.InteropServices.GCHandle.Alloc(value)).ToInt64();
		return root;
	}
	
	[DebuggerStepThrough()]
	internal static void FreeEntryListRoot(z* t) {
		System.Runtime.InteropServices.GCHandle handle = ((System.Runtime.InteropServices.GCHandle) new System.IntPtr(*((long*)(t))));
		handle.Free();
		*((long*)(t)) = ((long)(0));
	}
	
	internal static Vision.MAPI.Wrap.Common.EENTRYLIST GetEntryListRoot(z* t) {
		System.Runtime.InteropServices.GCHandle handle = ((System.Runtime.InteropServices.GCHandle) new System.IntPtr(*((long*)(t))));
		return ((Vision.MAPI.Wrap.Common.EENTRYLIST) handle.Target);
	}
	
	internal static IExchangeImportHierarchyChanges* InitHierarchyChanges(IExchangeImportHierarchyChanges* t) {
		InitUnknown(((IUnknown*)t));
		return t;
	}
	
	[DebuggerStepThrough()]
	internal static r* CreateHierarchyRoot(r* t) {
		*((long*)(t)) = ((System.IntPtr) System.Runtime.InteropServices.GCHandle.Alloc(null)).ToInt64();
		return t;
	}
	
	[DebuggerStepThrough()]
	internal static void FreeHierarchyRoot(r* t) {
		System.Runtime.InteropServices.GCHandle handle = ((System.Runtime.InteropServices.GCHandle) new System.IntPtr(*((long*)(t))));
		handle.Free();
		*((long*)(t)) = ((long)(0));
	}
	
	[DebuggerStepThrough()]
	internal static r* SetHierarchyRoot(r* root, Vision.MAPI.Wrap.Common.IIExchangeImportHierarchyChanges value) {
		System.Runtime.InteropServices.GCHandle handle = ((System.Runtime.InteropServices.GCHandle) new System.IntPtr(*((long*)(root))));
		handle.Target = value;
		return root;
	}
	
	/// <summary>
	/// Gives the same fixed failure result as ContentsQueryInterface; ppvObj is not written.
	/// </summary>
	internal static int HierarchyQueryInterface(CCExchangeImportHierarchyChangesWrap* t, _GUID* riid, void** ppvObj) {
		int result = 0;
		result = -2147467262;
		return result;
	}
	
	/// <summary>
	/// Mirrors ContentsDelete but calls fo first. Bit 0 of flags again decides whether delete frees
	/// the memory.
	/// </summary>
	internal static void* HierarchyDelete(CCExchangeImportHierarchyChangesWrap* t, uint flags) {
		fo(t);
		if ((flags & 1u) != 0u) {
			delete(((void*)t));
		}
		return ((void*)t);
	}
	
	internal static int HierarchyGetLastError(CCExchangeImportHierarchyChangesWrap* t, int hResult, uint ulFlags, _MAPIERROR** lppMAPIError) {
		*((long*)(lppMAPIError)) = 0;
		int result = 0;
		return result;
	}
	
	internal static int HierarchyConfig(CCExchangeImportHierarchyChangesWrap* t, IStream* lpStream, uint ulFlags) {
		int result = 0;
		return result;
	}
	
	internal static int HierarchyUpdateState(CCExchangeImportHierarchyChangesWrap* t, IStream* lpStream) {
		int result = 0;
		return result;
	}
	
	internal static Vision.MAPI.Wrap.Common.IIExchangeImportHierarchyChanges GetHierarchyRoot(r* t) {
		System.Runtime.InteropServices.GCHandle handle = ((System.Runtime.InteropServices.GCHandle) new System.IntPtr(*((long*)(t))));
		return ((Vision.MAPI.Wrap.Common.IIExchangeImportHierarchyChanges) handle.Target);
	}
}
