/*
 * Resolves a Windows security identifier to its account name, domain and name-use through
 * advapi32, and reads local user details through netapi32. Each of the three constructors first
 * obtains the SID bytes, from the string form, from raw bytes, or by looking up an account name on
 * a given machine. All three then end in Initialize, which fills the name, domain and name-use
 * fields by looking the SID up on the local system. Both lookups call once with small buffers and,
 * on a buffer-too-small error, grow the buffers to the reported sizes and call again. Failures
 * surface as Win32Exception.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using SID_NAME_USE = Vision.Tiers.Presentation.Logins.PTWindowsIdentifier.SID_NAME_USE;
using System.ComponentModel;

namespace Vision.Configuration.PB
{
	public class SIDToken
	{
		/// <summary>
		/// Win32 error code for a caller buffer that is too small; both lookup paths retry only
		/// when they see this value.
		/// </summary>
		const int ERROR_INSUFFICIENT_BUFFER = 122;

		byte[] _SID;
		string _Name = "";
		string _Domain = "";
        /// <summary>
        /// Written by LookupAccountName in the name-based constructor and then again by
        /// LookupAccountSid in Initialize, so the Initialize result is what NameUse returns.
        /// </summary>
        SID_NAME_USE _NameUse;
        [DllImport("advapi32", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern Boolean ConvertStringSidToSid(
                          [MarshalAs(UnmanagedType.LPTStr)]
    
              String StringSid,
            out IntPtr Sid);

        [DllImport("netapi32.dll", CharSet = CharSet.Unicode)]
        public static extern uint NetUserGetInfo(
            [MarshalAs(UnmanagedType.LPWStr)] string serverName,
            [MarshalAs(UnmanagedType.LPWStr)] string userName,
            uint level,
            out IntPtr bufptr);

        [DllImport("netapi32.dll", CharSet = CharSet.Unicode)]
        public static extern uint NetApiBufferFree(IntPtr bufptr);

        [DllImport("advapi32", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern Int32 GetLengthSid(IntPtr pSid);

        /// <summary>
        /// Managed layout for level-3 user data; field order and types must match the native
        /// structure so PtrToStructure maps each field correctly.
        /// </summary>
        public struct USER_INFO_3
        {
            [MarshalAs(UnmanagedType.LPWStr)]
            public string usri3_name;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string usri3_password;
            public uint usri3_password_age;
            public uint usri3_priv;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string usri3_home_dir;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string usri3_comment;
            public uint usri3_flags;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string usri3_script_path;
            public uint usri3_auth_flags;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string usri3_full_name;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string usri3_usr_comment;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string usri3_parms;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string usri3_workstations;
            public uint usri3_last_logon;
            public uint usri3_last_logoff;
            public uint usri3_acct_expires;
            public uint usri3_max_storage;
            public uint usri3_units_per_week;
            public IntPtr usri3_logon_hours;
            public uint usri3_bad_pw_count;
            public uint usri3_num_logons;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string usri3_logon_server;
            public uint usri3_country_code;
            public uint usri3_code_page;
            public uint usri3_user_id;
            public uint usri3_primary_group_id;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string usri3_profile;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string usri3_home_dir_drive;
            public uint usri3_password_expired;
        }

		/// <summary>
		/// Every read makes a fresh NetUserGetInfo call on the local computer (null server) for the
		/// bare account Name, without the domain; nothing is cached between reads.
		/// </summary>
		public USER_INFO_3 UserInfo
		{
			get
			{
				IntPtr bufPtr;
				// A non-zero return code throws before bufPtr is used.
				// The buffer is freed right after marshalling, once the strings have been copied
				// into the managed struct.
				uint retval = NetUserGetInfo(
					null,
					Name,
					3,
					out bufPtr);
				if (retval != 0)
					throw new Win32Exception((int)retval);
				USER_INFO_3 uiinfo = 
					(USER_INFO_3) Marshal.PtrToStructure(
					bufPtr,
					typeof(USER_INFO_3));
				NetApiBufferFree(bufPtr);
				return uiinfo;
			}
		}

		public string Name
		{
			get
			{
				return _Name;
			}
		}

		public string Domain
		{
			get
			{
				return _Domain;
			}
		}

		public string Canonical
		{
			get
			{
				// Example: domain "SRV" and name "svc" give "SRV\svc"; before a successful lookup
				// both parts are empty strings, giving "\".
				return string.Format( "{0}\\{1}", _Domain, _Name );
			}
		}

		public SID_NAME_USE NameUse
		{
			get
			{
				return _NameUse;
			}
		}

		public byte[] SID
		{
			get
			{
				return _SID;
			}
		}

		[DllImport("advapi32.dll", CharSet=CharSet.Auto, SetLastError=true)] 
		static extern bool LookupAccountSid(
			string lpSystemName, 
			[MarshalAs(UnmanagedType.LPArray)] byte[] Sid, 
			StringBuilder lpName, 
			ref uint cchName, 
			StringBuilder ReferencedDomainName, 
			ref uint cchReferencedDomainName, 
			out SID_NAME_USE peUse); 
 
		[DllImport("advapi32.dll", CharSet=CharSet.Auto, SetLastError=true)]
		static extern bool LookupAccountName(
			string lpSystemName, 
			string lpAccountName, 
			[MarshalAs(UnmanagedType.LPArray)] byte[] Sid, 
			ref uint cbSid, 
			StringBuilder ReferencedDomainName, 
			ref uint cchReferencedDomainName, 
			out SID_NAME_USE peUse) ;

		/// <summary>
		/// Accepts the string form of a SID, such as "S-1-5-18". If parsing fails, byteSID stays
		/// null and that null is what Initialize looks up.
		/// </summary>
		public SIDToken( string sid )
		{
			byte[] byteSID = null;
			IntPtr valSID = IntPtr.Zero;
			bool bRes = ConvertStringSidToSid( sid, out valSID );  
			if ( bRes )
			{
				// The native SID length in bytes sizes the managed copy, so the native block can
				// be released right after copying.
				int dRes = GetLengthSid( valSID );
				byteSID = new byte[dRes];
				Marshal.Copy( valSID, byteSID, 0,  dRes );
				Marshal.FreeHGlobal( valSID );
			}
			_SID = byteSID;
			Initialize();
		}

		public SIDToken( byte[] sid )
		{
			this._SID = sid;
			Initialize();
		}

		/// <summary>
		/// First call passes a null SID buffer with cbSid 0, so the API can report the byte size it
		/// needs.
		/// </summary>
		public SIDToken( string machineName, string userName )
		{
			uint cbSid = 0;
			StringBuilder referencedDomainName = new StringBuilder();
			// A new StringBuilder has a default capacity of 16, so the domain buffer starts at 16
			// characters.
			uint cchReferencedDomainName = (uint)referencedDomainName.Capacity;

			bool success = LookupAccountName(
				machineName, 
				userName, 
				null, 
				ref cbSid, 
				referencedDomainName, 
				ref cchReferencedDomainName, 
				out _NameUse);
 
			// The first call is expected to fail with a buffer-too-small error. A last error of
			// zero is treated as unexpected and throws. Buffer-too-small resizes both buffers and
			// retries. Any other code throws Win32Exception.
			switch ( Marshal.GetLastWin32Error() )
			{
				case 0:
				throw new InvalidOperationException(
					"Unexpected return code from LookupAccountName");
				case ERROR_INSUFFICIENT_BUFFER:
					// cbSid now holds the byte size reported by the first call.
					_SID = new byte[cbSid];
					referencedDomainName.EnsureCapacity((int)cchReferencedDomainName);
					success = LookupAccountName(
						machineName, 
						userName, 
						_SID, 
						ref cbSid, 
						referencedDomainName, 
						ref cchReferencedDomainName, 
						out _NameUse);
					CheckCall(success);
					break;
				default:
					throw new Win32Exception(Marshal.GetLastWin32Error());
			}
			// Initialize looks the SID up on the local system, not on machineName, so Name and
			// Domain come from the local resolution.
			Initialize();
		}

		/// <summary>
		/// Reads the thread's last Win32 error, so it must run directly after the P/Invoke call it
		/// checks, before any other call can overwrite that error.
		/// </summary>
		public void CheckCall(bool funcResult)
		{
			if(!funcResult)
				throw new Win32Exception(Marshal.GetLastWin32Error());
		}

		/// <summary>
		/// Matches only a raw byte[]; any other argument, including another SIDToken, yields false.
		/// Arrays must be equal in length and equal byte for byte. Two zero-length arrays also give
		/// false, because the loop never sets result.
		/// </summary>
		public override bool Equals(object obj)
		{
			bool result = false;
			if(obj is byte[])
			{
				byte[] sid = obj as byte[];
				if(_SID.Length == sid.Length)
				{
					for(int i = 0; i < _SID.Length; i++)
					{
						if(_SID[i] != sid[i])
						{
							result = false;
							break;
						}
						else
							result = true;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Name and domain buffers start at the default StringBuilder capacity. On
		/// buffer-too-small, each grows to the count the API reported and the lookup runs once
		/// more. Names are copied only when err ends at 0; otherwise a Win32Exception is thrown.
		/// </summary>
		private void Initialize()
		{
			StringBuilder name=new StringBuilder();
			uint cchName=(uint)name.Capacity;
			StringBuilder referencedDomainName =new StringBuilder();
			uint cchReferencedDomainName=(uint)referencedDomainName.Capacity;

			int err=0;
			if(!LookupAccountSid(
				null, 
				_SID, 
				name, 
				ref cchName, 
				referencedDomainName, 
				ref cchReferencedDomainName, 
				out _NameUse))
			{
				err=Marshal.GetLastWin32Error();
				if(err == ERROR_INSUFFICIENT_BUFFER)
				{
					// Cleared so that a successful retry leads to the names being copied.
					err=0;
					name.EnsureCapacity((int)cchName);
					referencedDomainName.EnsureCapacity((int)cchReferencedDomainName);
					if(!LookupAccountSid(
						null, 
						_SID, 
						name, 
						ref cchName, 
						referencedDomainName, 
						ref cchReferencedDomainName, 
						out _NameUse))
						err=Marshal.GetLastWin32Error();
				}
			}
			if(err==0)
			{
				_Name = name.ToString();
				_Domain = referencedDomainName.ToString();
			}
			else
			{
				throw new Win32Exception(err, "Failed looking up SID");
			}
		}
	}
}
