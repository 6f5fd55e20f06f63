/*
 * Runs the module's load, unload and exit bookkeeping. ConstructLanguageSupport and
 * DestructLanguageSupport bracket a message slot that several startup steps overwrite before they
 * run, so a failure reports the step in progress. OnDomainUnload performs teardown at most once
 * while unloadHandled stays set. A root reference must exist before _initatexit_m and
 * _initatexit_app_domain allocate the exit-list buffers.
 */
using System;
using System.Net.Security;
using Vision.Common;
using Vision.MAPI.Wrap.Common;
using System.Reflection;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Security.Cryptography;
using System.Runtime.InteropServices;
using System.Threading;
using System.Diagnostics;
using System.Security.Cryptography.X509Certificates;

internal unsafe partial class Module1 {
	[DebuggerStepThrough()]
	internal static void RegisterUnloadHandler(b.LanguageSupport* t) {
		SetMessageRoot(((aa*)t), "The C++ module failed to load during registration for the unload events.\n");
		ho(new System.EventHandler(OnDomainUnload));
	}
	
	/// <summary>
	/// The Exchange on unloadHandled lets only the first call through while unloadEnabled is
	/// non-zero; later or concurrent calls do nothing. The rest matches CleanupAfterFailure: it
	/// decrements cz, runs the exit callback, and calls gr at zero.
	/// </summary>
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[PrePrepareMethod()]
	internal static void OnDomainUnload(object source, System.EventArgs arguments) {
		if ((unloadEnabled != 0) && (System.Threading.Interlocked.Exchange(ref unloadHandled, 1) == 0)) {
			bool lastReference = System.Threading.Interlocked.Decrement(ref cz) == 0;
			_app_exit_callback();
			if (lastReference) {
				gr();
			}
		}
	}
	
	/// <summary>
	/// Clears cv and cy after the exit callback. _cexit and the reset of __native_startup_state to
	/// 0 happen only when dc is set, and dc is then cleared so a second call skips them. The cookie
	/// is ignored and 0 is always returned.
	/// </summary>
	internal static int RunExitCallback(void* cookie) {
		_exit_callback();
		cv = false;
		if (dc) {
			_cexit();
			__native_startup_state = ((__enative_startup_state) 0);
			dc = false;
		}
		cy = false;
		return 0;
	}
	
	internal static void RunAppExitCallback() {
		_app_exit_callback();
	}
	
	internal static b.LanguageSupport* ConstructLanguageSupport(b.LanguageSupport* t) {
		CreateMessageRoot(((aa*)t));
		return t;
	}
	
	internal static void DestructLanguageSupport(b.LanguageSupport* t) {
		FreeMessageRoot(((aa*)t));
	}
	
	/// <summary>
	/// Allocates an empty handle for the message slot. SetMessageRoot fills it, and
	/// FreeMessageRoot, called from DestructLanguageSupport, releases it.
	/// </summary>
	[DebuggerStepThrough()]
	internal static aa* CreateMessageRoot(aa* t) {
		*((long*)(t)) = ((System.IntPtr) System.Runtime.InteropServices.GCHandle.Alloc(null)).ToInt64();
		return t;
	}
	
	[DebuggerStepThrough()]
	internal static void FreeMessageRoot(aa* t) {
		System.Runtime.InteropServices.GCHandle handle = ((System.Runtime.InteropServices.GCHandle) new System.IntPtr(*((long*)(t))));
		handle.Free();
		*((long*)(t)) = ((long)(0));
	}
	
	[DebuggerStepThrough()]
	internal static aa* SetMessageRoot(aa* root, string value) {
		System.Runtime.InteropServices.GCHandle handle = ((System.Runtime.InteropServices.GCHandle) new System.IntPtr(*((long*)(root))));
		handle.Target = value;
		return root;
	}
	
	internal static string GetMessageRoot(aa* t) {
		System.Runtime.InteropServices.GCHandle handle = ((System.Runtime.InteropServices.GCHandle) new System.IntPtr(*((long*)(t))));
		return ((string) handle.Target);
	}
	
	/// <summary>
	/// Returns the handle rebuilt from rootHandle, boxed as a ValueType, or null when rootHandle is
	/// null.
	/// </summary>
	[DebuggerStepThrough()]
	internal static ValueType GetRootHandle() {
		if ((rootHandle != null)) {
			System.IntPtr pointer = new System.IntPtr(rootHandle);
			return System.Runtime.InteropServices.GCHandle.FromIntPtr(pointer);
		}
		return null;
	}
	
	/// <summary>
	/// Each Reset method returns one field to its zero value.
	/// </summary>
	internal static void ResetInitializedFlag() {
		initializedFlag = false;
	}
	
	internal static void ResetInitProgress2() {
		initProgress2 = ((b.Progress.State) 0);
	}
	
	internal static void ResetInitProgress4() {
		initProgress4 = ((b.Progress.State) 0);
	}
	
	internal static void ResetInitProgress1() {
		initProgress1 = ((b.Progress.State) 0);
	}
	
	internal static void ResetInitProgress3() {
		initProgress3 = ((b.Progress.State) 0);
	}
	
	internal static void ResetUnloadEnabled() {
		unloadEnabled = 0;
	}
	
	internal static void ResetUnloadHandled() {
		unloadHandled = 0;
	}
	
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsInitializationNeeded() {
		return (((fx() && (cv != true)) || (((fy() && (cy != true)) && (__native_startup_state == ((__enative_startup_state) 0))))));
	}
	
	internal static int KeepAliveCallback(void* cookie) {
		System.GC.KeepAlive(int.MaxValue);
		return 0;
	}
	
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool CheckStartupReason() {
		return ((__native_dllmain_reason == uint.MaxValue) || ((__native_vcclrit_reason != uint.MaxValue) || ((__native_dllmain_reason != 1u) && (__native_dllmain_reason != 0u))));
	}
	
	/// <summary>
	/// Treats the pointer's numeric value as a metadata token of this module. It resolves the token
	/// to a method handle and returns that method's native entry point, so only tokens from this
	/// module resolve.
	/// </summary>
	[DebuggerStepThrough()]
	internal static delegate*<void*> ResolveMethodPointer(delegate*<void*> methodToken) {
		System.ModuleHandle module = GetThisModuleHandle();
		return ((delegate*<void*>) module.ResolveMethodHandle(((int)((long)((void*)methodToken)))).GetFunctionPointer().ToPointer());
	}
	
	[DebuggerStepThrough()]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool EnsureRoot() {
		AddRootReference();
		return IsRootCreated();
	}
	
	[DebuggerStepThrough()]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsRootCreated() {
		return (hd() != null);
	}
	
	/// <summary>
	/// When no root exists yet, it clears rootHandle, passes a fresh object to hc and restarts the
	/// count at 0, so the increment leaves it at 1. Later calls only increment.
	/// </summary>
	[DebuggerStepThrough()]
	internal static void AddRootReference() {
		if (!IsRootCreated()) {
			System.Object owner = new object();
			rootHandle = null;
			hc(owner);
			rootReferenceCount = 0;
		}
		rootReferenceCount = rootReferenceCount + 1;
	}
	
	/// <summary>
	/// Calls he when the count drops to zero; for example, two AddRootReference calls need two
	/// releases.
	/// </summary>
	[DebuggerStepThrough()]
	internal static void ReleaseRootReference() {
		rootReferenceCount = rootReferenceCount - 1;
		if ((rootReferenceCount == 0)) {
			he();
		}
	}
	
	/// <summary>
	/// The 256 bytes hold 32 eight-byte function pointers, hence capacity 32, and begin equal to
	/// end marks the list as empty. Returns 1 only when the root exists, otherwise 0.
	/// </summary>
	[DebuggerStepThrough()]
	internal static int _initatexit_m() {
		bool expected = true;
		int result = 0;
		if ((EnsureRoot() == expected)) {
			System.IntPtr buffer = System.Runtime.InteropServices.Marshal.AllocHGlobal(256);
			dk = ((delegate*<void>*) _encode_pointer(buffer.ToPointer()));
			dl = dk;
			dj = 32ul;
			result = 1;
		}
		return result;
	}
	
	/// <summary>
	/// Does the same setup for the per-domain list, but returns 1 even if the root was not created.
	/// </summary>
	[DebuggerStepThrough()]
	internal static int _initatexit_app_domain() {
		bool expected = true;
		if ((EnsureRoot() == expected)) {
			System.IntPtr buffer = System.Runtime.InteropServices.Marshal.AllocHGlobal(256);
			__onexitbegin_app_domain = ((delegate*<void>*) _encode_pointer(buffer.ToPointer()));
			__onexitend_app_domain = __onexitbegin_app_domain;
			__exit_list_size_app_domain = 32ul;
		}
		return 1;
	}
	
	[DebuggerStepThrough()]
	internal static System.ModuleHandle GetThisModuleHandle() {
		return typeof(b.ThisModule).Module.ModuleHandle;
	}
}
