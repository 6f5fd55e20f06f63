/*
 * Starts the module under constrained-execution rules and rolls back a partly finished start when
 * a step throws.
 */
using System;
using System.Net.Security;
using Vision.Common;
using Vision.MAPI.Wrap.Common;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Security;
using System.Security.Cryptography;
using System.Runtime.InteropServices;
using System.Threading;
using System.Diagnostics;
using System.Security.Cryptography.X509Certificates;

internal unsafe partial class Module1 {
	internal static void InitializeDefaultDomain(b.LanguageSupport* t) {
		SetMessageRoot(((aa*)t), "The C++ module failed to load while attempting to initialize the default appdomain.\n");
		ga();
	}
	
	/// <summary>
	/// Undoes the increment made in Initialize. It decrements cz, runs the app exit callback, and
	/// calls gr only when cz reaches zero. Any exception on this path goes to hn together with
	/// innerException.
	/// </summary>
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[DebuggerStepThrough()]
	internal static void CleanupAfterFailure(b.LanguageSupport* t, System.Exception innerException) {
		try {
			bool lastReference = System.Threading.Interlocked.Decrement(ref cz) == 0;
			RunAppExitCallback();
			if (lastReference) {
				gr();
			}
		} catch (System.Exception exception) {
			hn(innerException, exception);
		} catch {
			hn(innerException, null);
		}
	}
	
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[DebuggerStepThrough()]
	internal static void Initialize(b.LanguageSupport* t) {
		bool counted = false;
		RuntimeHelpers.PrepareConstrainedRegions();
		try {
			SetMessageRoot(((aa*)t), "The C++ module failed to load.\n");
			// The empty try with the work in finally keeps the increment and the counted flag from
			// being split by an asynchronous exception. So CleanupAfterFailure runs only if cz was
			// raised.
			RuntimeHelpers.PrepareConstrainedRegions();
			try {
			} finally {
				System.Threading.Interlocked.Increment(ref cz);
				counted = true;
			}
			go(t);
		} catch (System.Exception exception) {
			// Only a counted start is rolled back; the stored message and the exception then go to
			// hl.
			if (counted) {
				CleanupAfterFailure(t, exception);
			}
			hl(GetMessageRoot(((aa*)t)), exception);
		} catch {
			if (counted) {
				CleanupAfterFailure(t, null);
			}
			hl(GetMessageRoot(((aa*)t)), (System.Exception) null);
		}
	}
	
	[SuppressUnmanagedCodeSecurity()]
	[DllImport("", CallingConvention=CallingConvention.Cdecl, EntryPoint="", SetLastError=true)]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	public static extern void hm();
}
