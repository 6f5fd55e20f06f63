// Stand-in for the Win32Security wrapper library (Microsoft.Win32.Security, not served on NuGet):
// a SID over System.Security.Principal.SecurityIdentifier. Names come from LookupAccountSid, here the
// one of the Windows sign-in stand-in (stubs/WindowsSignIn), which asks the directory.
using System;
using System.ComponentModel;
using System.Security.Principal;
using WindowsSignIn;

namespace Microsoft.Win32.Security
{
	public class Sid
	{
		private SecurityIdentifier _Identifier;

		public Sid(byte[] data)
		{
			_Identifier = new SecurityIdentifier(data, 0);
		}

		internal Sid(SecurityIdentifier identifier)
		{
			_Identifier = identifier;
		}

		internal SecurityIdentifier Identifier
		{
			get{ return _Identifier;}
		}

		public string SidString
		{
			get{ return _Identifier.Value;}
		}

		private enum SID_NAME_USE
		{
			SidTypeUser = 1,
			SidTypeGroup
		}

		public string CanonicalName
		{
			get
			{
				string[] names = Lookup();
				return names[1] + "\\" + names[0];
			}
		}

		public string DomainName
		{
			get{ return Lookup()[1];}
		}

		public string AccountName
		{
			get{ return Lookup()[0];}
		}

		/// <summary>
		/// Account and domain name; throws ERROR_NONE_MAPPED (1332) for a SID that nobody has.
		/// </summary>
		private string[] Lookup()
		{
			IntPtr sid;
			Advapi32.ConvertStringSidToSid(SidString, out sid);
			try
			{
				uint cchName = 0, cchDomain = 0;
				SID_NAME_USE use;
				Advapi32.LookupAccountSid(null, sid, null, ref cchName, null, ref cchDomain, out use);
				char[] name = new char[cchName];
				char[] domain = new char[cchDomain];
				if(!Advapi32.LookupAccountSid(null, sid, name, ref cchName, domain, ref cchDomain, out use))
					throw new Win32Exception(1332);
				return new string[] { new string(name, 0, (int)cchName), new string(domain, 0, (int)cchDomain) };
			}
			finally
			{
				Kernel32.LocalFree(sid);
			}
		}
	}
}
