// Stand-in for the advapi32.dll and kernel32.dll functions that the archive's sign-in code calls on
// tokens and SIDs (Windows-only). The names and parameters are the Win32 ones, so code that imports
// these classes (using static WindowsSignIn.Advapi32 / Kernel32) in place of its DllImport declarations
// runs as it is. Memory handed out is freed with Kernel32.LocalFree. Failures return false as the Win32
// calls do; no last Win32 error is set.
using System;
using System.Runtime.InteropServices;
using System.Security.Principal;

namespace WindowsSignIn
{
	public static class Advapi32
	{
		private const int TokenUser = 1;

		/// <summary>
		/// TokenUser only: a TOKEN_USER (the SID's address and attributes) followed by the SID. A buffer
		/// that is too small makes the call fail and gives the length needed.
		/// </summary>
		public static bool GetTokenInformation(IntPtr tokenHandle, Enum tokenInformationClass, IntPtr tokenInformation, int tokenInformationLength, out int returnLength)
		{
			returnLength = 0;
			if (Convert.ToInt32(tokenInformationClass) != TokenUser)
				return false;
			byte[] sid = SignIn.Binary(SignIn.User(tokenHandle));
			returnLength = 2 * IntPtr.Size + sid.Length;
			if (tokenInformationLength < returnLength)
				return false;
			IntPtr sidCopy = IntPtr.Add(tokenInformation, 2 * IntPtr.Size);
			Marshal.WriteIntPtr(tokenInformation, sidCopy);
			Marshal.WriteInt32(tokenInformation, IntPtr.Size, 0);
			Marshal.Copy(sid, 0, sidCopy, sid.Length);
			return true;
		}

		/// <summary>
		/// Only the current process (Kernel32.GetCurrentProcess) has a token here.
		/// </summary>
		public static bool OpenProcessToken(IntPtr processHandle, uint desiredAccess, out IntPtr tokenHandle)
		{
			tokenHandle = processHandle == Kernel32.CurrentProcess ? SignIn.ProcessToken : IntPtr.Zero;
			return tokenHandle != IntPtr.Zero;
		}

		public static int GetLengthSid(IntPtr pSid)
		{
			return new SecurityIdentifier(pSid).BinaryLength;
		}

		public static bool ConvertSidToStringSid(IntPtr pSid, out IntPtr stringSid)
		{
			stringSid = Marshal.StringToHGlobalAuto(new SecurityIdentifier(pSid).Value);
			return true;
		}

		public static bool ConvertStringSidToSid(string stringSid, out IntPtr sid)
		{
			sid = IntPtr.Zero;
			byte[] data;
			try
			{
				data = SignIn.Binary(new SecurityIdentifier(stringSid));
			}
			catch (ArgumentException)
			{
				return false;
			}
			sid = Marshal.AllocHGlobal(data.Length);
			Marshal.Copy(data, 0, sid, data.Length);
			return true;
		}

		/// <summary>
		/// Null or too small buffers make the call fail and give the lengths needed, the terminating
		/// nulls included; on success the lengths exclude them. peUse is a SID_NAME_USE.
		/// </summary>
		public static bool LookupAccountSid<TUse>(string systemName, IntPtr sid, char[] name, ref uint cchName, char[] referencedDomainName, ref uint cchReferencedDomainName, out TUse peUse) where TUse : struct
		{
			string account, domain;
			int use;
			peUse = default(TUse);
			if (!SignIn.LookupSid(new SecurityIdentifier(sid), out account, out domain, out use))
				return false;
			peUse = (TUse)Enum.ToObject(typeof(TUse), use);
			if (name == null || referencedDomainName == null || cchName <= account.Length || cchReferencedDomainName <= domain.Length)
			{
				cchName = (uint)account.Length + 1;
				cchReferencedDomainName = (uint)domain.Length + 1;
				return false;
			}
			(account + "\0").CopyTo(0, name, 0, account.Length + 1);
			(domain + "\0").CopyTo(0, referencedDomainName, 0, domain.Length + 1);
			cchName = (uint)account.Length;
			cchReferencedDomainName = (uint)domain.Length;
			return true;
		}
	}

	public static class Kernel32
	{
		internal static readonly IntPtr CurrentProcess = new IntPtr(-1);

		/// <summary>
		/// The pseudo-handle of the current process, as in Win32.
		/// </summary>
		public static IntPtr GetCurrentProcess()
		{
			return CurrentProcess;
		}

		public static IntPtr LocalFree(IntPtr hMem)
		{
			Marshal.FreeHGlobal(hMem);
			return IntPtr.Zero;
		}
	}
}
