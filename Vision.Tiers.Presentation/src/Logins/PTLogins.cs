/*
 * PTLogins enumerates logins as sessions and acts as its own enumerator. GetEnumerator resets it,
 * the first MoveNext loads all logins into a cached table, and Current wraps the current row in a
 * PTWindowsSession. ProcessUser opens the current process token for reading and can be told not to
 * release a handle on dispose.
 */
namespace Vision.Tiers.Presentation.Logins
{
	using System;
	using System.Collections;
	using System.Data;
	using Vision.Tiers.Business;
	using System.DirectoryServices;
	using Microsoft.Win32.Security;
	using System.Runtime.InteropServices;
	using Vision.Common;
	using System.Xml.Serialization;
	using static WindowsSignIn.Advapi32;
	using static WindowsSignIn.Kernel32;

	public class PTLogins : IEnumerable, IEnumerator
	{
		#region DataMembers
		private PTTableEnumurator _Cache;
		private DataRow _Current;
		#endregion

		#region Constructor
		public PTLogins()
		{
		}
		#endregion

		#region IEnumerable Members

		public IEnumerator GetEnumerator()
		{
			// Returning this means two enumerations at once share one position, and each new
			// enumeration reloads the data.
			Reset();
			return this;
		}

		#endregion

		#region Internal

		internal void FillBuffer()
		{
			BTLogin bt = new BTLogin();
			DataTable logins = bt.GetAll();

			_Cache = new PTTableEnumurator(logins);
		}

		#endregion

		#region IEnumerator Members

		public bool MoveNext()
		{
			bool result;

			if (_Cache == null)
			{
				FillBuffer();
			}

			result = _Cache.MoveNext();
		
			if (result)
			{
				// On a false result _Current keeps the last row, so Current still returns a
				// session for it; Reset does not clear it either.
				_Current = (DataRow) _Cache.Current;
			}

			return result;
		}

		public void Reset()
		{
			_Cache = null;
		}

		public object Current
		{
			get
			{
				PTSession result = null;

				if (_Current != null)
				{
					result = new PTWindowsSession(_Current, new WindowsIdentifier());
				}

				return result;
			}
		}

		#endregion
	}

	internal class ProcessUser : AccessToken
	{
		#region Constants

		private const int TOKEN_READ = 0X00020008;
		private const int TOKEN_IMPERSONATE = 4;
		private const int ERROR_NO_TOKEN = 1008;

		#endregion

		#region DataMembers
		private bool _IgnoreDispose = false;
		#endregion

		internal ProcessUser(IntPtr ptr, bool ignoreDispose) : base(ptr)
		{
			_IgnoreDispose = ignoreDispose;
		}

		internal ProcessUser(IntPtr ptr) : base(ptr)
		{
		}

		public static ProcessUser New()
		{
			IntPtr ptr = IntPtr.Zero;
			bool success;

			success = OpenProcessToken(GetCurrentProcess(), TOKEN_READ, out ptr);

			if (!success)
			{
				throw new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error());
			}

			// The one-argument constructor leaves _IgnoreDispose false, so disposing this object
			// releases the opened token.
			return new ProcessUser(ptr);
		}

		protected override void Dispose(bool disposing)
		{
			// With _IgnoreDispose set, base disposal is skipped entirely and the handle stays
			// open.
			if (! _IgnoreDispose)
			{
				base.Dispose (disposing);
			}
		}
	}
}
