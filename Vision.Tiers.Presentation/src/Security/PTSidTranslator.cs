/*
 * Converts between account names and string SIDs with advapi32 lookups. GetSid first calls
 * LookupAccountName only to learn the buffer sizes and expects the insufficient-buffer error. It
 * then allocates the SID on the unmanaged heap, repeats the lookup and converts the binary SID to
 * its string form, freeing the buffer on each exit. GetName goes the other way: it parses the
 * string to a binary SID, calls LookupAccountSid once for the name and domain lengths, then sizes
 * the builders and calls again. It returns "domain\name", or an empty string if that second lookup
 * fails.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text;

namespace Vision.Tiers.Presentation.Security
{
	/// <summary>
	/// Summary description for SidTranslator.
	/// </summary>
	class PTSidTranslator
	{
		//
		//Function declarations to support lookup.
		//

		[DllImport("advapi32.dll", CharSet=CharSet.Auto, SetLastError=true)]  
		private static extern bool LookupAccountSid(
			[In, MarshalAs(UnmanagedType.LPTStr)]string systemName,
			IntPtr sid,
			[Out, MarshalAs(UnmanagedType.LPTStr)]StringBuilder name,
			ref int cbName,
			StringBuilder referencedDomainName,
			ref int cbReferencedDomainName,
			out int use);

		[DllImport("advapi32.dll", CharSet=CharSet.Auto, SetLastError=true)]  
		public static extern bool LookupAccountName
			(
			[In, MarshalAs(UnmanagedType.LPTStr)]string systemName,
			[In, MarshalAs(UnmanagedType.LPTStr)]string accountName,
			IntPtr sid,
			ref int cbSid,
			StringBuilder referencedDomainName,
			ref int cbReferencedDomainName,
			out int use
			);
	
		[DllImport("advapi32.dll", CharSet=CharSet.Auto, SetLastError=true)]  
		internal static extern bool ConvertSidToStringSid(
			IntPtr sid,
			[In, Out, MarshalAs(UnmanagedType.LPTStr)] ref string pStringSid
			);

		[DllImport("advapi32.dll", CharSet=CharSet.Auto, SetLastError=true)]  
		internal static extern bool ConvertStringSidToSid(
			[In, MarshalAs(UnmanagedType.LPTStr)] string pStringSid,
			ref IntPtr sid
			);	

		public static string GetSid(string name)
		{
			IntPtr Sid=IntPtr.Zero;
			int cbSid=0, cbDomain=0;
			int AccountType;
			StringBuilder Domain=new StringBuilder();
			int error=0;
		
			// Returned only after ConvertSidToStringSid succeeds and replaces this value.
			string stringSid="";

			//first call of the function only returns the 
			//required buffer sizes.
			LookupAccountName(null, name, Sid, ref cbSid, Domain, ref cbDomain, out AccountType);
		
			error=Marshal.GetLastWin32Error();

			// Any other code aborts, because the reported sizes are only usable after the
			// insufficient-buffer error.
			if (error!=122)//ERROR_INSUFFICIENT_BUFFER 
				throw new Exception(new Win32Exception(error).Message);

			// cbDomain and cbSid now hold the sizes from the sizing call. The unmanaged SID buffer
			// must be freed on every exit below.
			Domain=new StringBuilder(cbDomain);
			Sid=Marshal.AllocHGlobal(cbSid);

			bool result=LookupAccountName(null, name, Sid, ref cbSid, Domain, ref cbDomain, out AccountType);
			if (!result)
			{
				error=Marshal.GetLastWin32Error();
				Marshal.FreeHGlobal(Sid);
				throw new Exception(new Win32Exception(error).Message);
			}

			result=ConvertSidToStringSid( Sid, ref stringSid);

			if (!result)
			{
				error=Marshal.GetLastWin32Error();
				Marshal.FreeHGlobal(Sid);
				throw new Exception(new Win32Exception(error).Message);
			}

			Marshal.FreeHGlobal(Sid);

			return stringSid;
		}

		public static string GetName(string sid)
		{
			IntPtr Sid=IntPtr.Zero;
			int cbSid=0, cbDomain=0;
			int AccountType;
			StringBuilder Domain=new StringBuilder();
			int error=0;
			StringBuilder Name=new StringBuilder();


			// A failed parse here throws an Exception carrying the Win32 message, unlike a failed
			// account lookup.
			bool result=ConvertStringSidToSid( sid, ref Sid );

			if (!result)
			{
				error=Marshal.GetLastWin32Error();
				Marshal.FreeHGlobal(Sid);
				throw new Exception(new Win32Exception(error).Message);
			}
			// With empty builders and zero counts, this call only reports the needed lengths; its
			// result is ignored.
			bool res=LookupAccountSid(null, Sid, Name, ref cbSid, Domain, ref cbDomain, out AccountType);

			Domain=new StringBuilder(cbDomain);
			// cbSid is reused here as the name length in characters, not as a SID size.
			Name=new StringBuilder(cbSid);

			//NONE_MAPPED
			res=LookupAccountSid(null, Sid, Name, ref cbSid, Domain, ref cbDomain, out AccountType);	
			if (!res)
			{
				error=Marshal.GetLastWin32Error();
				Marshal.FreeHGlobal(Sid);
				return "";
			}

			Marshal.FreeHGlobal(Sid);

			return Domain.ToString()+"\\"+Name.ToString();
		}
	}
}
