/*
 * Converts strings between managed and unmanaged memory, choosing UTF-16 or ANSI by the
 * MAPI_UNICODE bit of a flags value.
 */
using System;
using System.Net.Security;
using Vision.Common;
using Vision.MAPI.Wrap.Common;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;

namespace Vision.MAPI.Wrap {
	/// <summary>
	/// Allows exposing custom functionality that offers some helper methods not
	/// provided by the framework (or wherever else).
	/// </summary>
	internal class Tools {
		/// <summary>
		/// Returns null for a null string. Otherwise the buffer comes from the HGlobal heap and
		/// must be released with FreeUnmanagedString.
		/// </summary>
		public static unsafe void* UnmanagedString(string str, uint flags) {
			if ((str == null)) {
				return null;
			}
			if ((flags & Const.MAPI_UNICODE) == Const.MAPI_UNICODE) {
				IntPtr buffer = Marshal.StringToHGlobalUni(str);
				return buffer.ToPointer();
			} else {
				IntPtr buffer = Marshal.StringToHGlobalAnsi(str);
				return buffer.ToPointer();
			}
		}
		
		public static unsafe void FreeUnmanagedString(void* str) {
			if ((str != null)) {
				IntPtr buffer = new IntPtr(str);
				Marshal.FreeHGlobal(buffer);
			}
		}
		
		/// <summary>
		/// Reads up to the first null terminator. The flags must match those used when the buffer
		/// was written, or the text is misread.
		/// </summary>
		public static unsafe string ManagedString(void* str, uint flags) {
			if ((str == null)) {
				return null;
			}
			if ((flags & Const.MAPI_UNICODE) == Const.MAPI_UNICODE) {
				IntPtr pointer = new IntPtr(str);
				return Marshal.PtrToStringUni(pointer);
			} else {
				IntPtr pointer = new IntPtr(str);
				return Marshal.PtrToStringAnsi(pointer);
			}
		}
	}
}
