// Stand-in for the Win32Security wrapper library (Microsoft.Win32.Security, not served on NuGet):
// the Win32 access check, evaluated in managed code over a descriptor's DACL and a token's SIDs.
using System;
using System.Collections.Generic;
using System.Security.Principal;

namespace Microsoft.Win32.Security
{
	public static class Access
	{
		public static bool HasAccess(IntPtr securityDescriptor, uint desiredAccess, IntPtr token)
		{
			return HasAccess(SecurityDescriptor.FromPtr(securityDescriptor), desiredAccess, token);
		}

		public static bool HasAccess(byte[] securityDescriptor, uint desiredAccess, IntPtr token)
		{
			SecurityDescriptor sd = SecurityDescriptor.GetBinarySecurity(securityDescriptor,
				SECURITY_INFORMATION.OWNER_SECURITY_INFORMATION | SECURITY_INFORMATION.GROUP_SECURITY_INFORMATION | SECURITY_INFORMATION.DACL_SECURITY_INFORMATION);
			return HasAccess(sd, desiredAccess, token);
		}

		/// <summary>
		/// As AccessCheck: no DACL or a NULL DACL grants everything; the owner holds READ_CONTROL and
		/// WRITE_DAC; otherwise the ACEs of the token's SIDs are read in order until a deny ACE hits
		/// a wanted right (denied) or every wanted right is allowed. Inherit-only ACEs do not count.
		/// </summary>
		private static bool HasAccess(SecurityDescriptor sd, uint desiredAccess, IntPtr token)
		{
			if(!sd.IsValid)
				return false;
			if(!sd.DaclPresent || sd.Dacl == null)
				return true;

			List<SecurityIdentifier> sids = AccessToken.SidsOf(token);
			uint remaining = desiredAccess;

			if(sd.Owner != null && sids.Contains(sd.Owner.Identifier))
				remaining &= ~(uint)(AccessType.READ_CONTROL_ACCESS | AccessType.WRITE_DAC_ACCESS);

			foreach(AceAccess ace in sd.Dacl)
			{
				if(remaining == 0)
					break;
				if((ace.Flags & AceFlags.INHERIT_ONLY_ACE) != 0 || ace.Sid == null || !sids.Contains(ace.Sid.Identifier))
					continue;

				uint mask = (uint)ace.AccessType;
				if(ace.Type == AceType.ACCESS_DENIED_ACE_TYPE)
				{
					if((mask & remaining) != 0)
						return false;
				}
				else if(ace.Type == AceType.ACCESS_ALLOWED_ACE_TYPE)
				{
					remaining &= ~mask;
				}
			}
			return remaining == 0;
		}
	}
}
