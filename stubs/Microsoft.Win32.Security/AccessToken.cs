// Stand-in for the Win32Security wrapper library (Microsoft.Win32.Security, not served on NuGet):
// an access token handle and the SIDs it carries. There is no Windows token here: the Windows sign-in
// stand-in (stubs/WindowsSignIn) gives the user and group SIDs of the account signed in with a token.
using System;
using System.Collections.Generic;
using System.Security.Principal;
using WindowsSignIn;

namespace Microsoft.Win32.Security
{
	public class AccessToken : IDisposable
	{
		private IntPtr _Handle;

		protected AccessToken(IntPtr handle)
		{
			_Handle = handle;
		}

		public IntPtr Handle
		{
			get{ return _Handle;}
		}

		public Sid User
		{
			get{ return new Sid(SignIn.User(_Handle));}
		}

		/// <summary>
		/// The default owner of objects the token creates: its user.
		/// </summary>
		public Sid Owner
		{
			get{ return User;}
		}

		/// <summary>
		/// Null for an account in no group.
		/// </summary>
		public Sid PrimaryGroup
		{
			get
			{
				SecurityIdentifier[] groups = SignIn.Groups(_Handle);
				return groups.Length > 0 ? new Sid(groups[0]) : null;
			}
		}

		/// <summary>
		/// The SIDs an access check matches: the user, its groups, and Everyone and Authenticated
		/// Users, which every signed-in Windows token holds.
		/// </summary>
		internal static List<SecurityIdentifier> SidsOf(IntPtr token)
		{
			List<SecurityIdentifier> sids = new List<SecurityIdentifier>(SignIn.Groups(token));
			sids.Add(SignIn.User(token));
			sids.Add(new SecurityIdentifier(WellKnownSidType.WorldSid, null));
			sids.Add(new SecurityIdentifier(WellKnownSidType.AuthenticatedUserSid, null));
			return sids;
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// No handle is opened here, so there is none to close.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			_Handle = IntPtr.Zero;
		}
	}
}
