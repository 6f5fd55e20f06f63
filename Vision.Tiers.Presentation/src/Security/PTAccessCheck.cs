/*
 * Works out a trustee's effective rights from a DACL through the Win32 functions
 * BuildTrusteeWithSid and GetEffectiveRightsFromAcl. Each HasAccess overload serializes the ACL
 * and the SID to byte arrays, pins the SID bytes and builds a TRUSTEE around them. It then asks
 * for the granted rights mask and returns true only if every requested bit is granted. A nonzero
 * status from the native call gives false instead of an exception. The two overloads differ only
 * in accepting a DiscretionaryAcl or a RawAcl.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Principal;

namespace Vision.Tiers.Presentation.Security
{

	/// <summary>
	/// CLass PTAccessCheck on GetEffectiveRightsFromAcl 
    /// </summary>
    public class PTAccessCheck
	{
		#region WIN32 trustee structures

		/// <summary>
		/// These members number implicitly from zero and go to native code as ints, so their order
		/// must match the Win32 declarations.
		/// </summary>
		private enum MULTIPLE_TRUSTEE_OPERATION : int
		{
			NO_MULTIPLE_TRUSTEE
		  , TRUSTEE_IS_IMPERSONATE
		}
		private enum TRUSTEE_FORM : int
		{
			TRUSTEE_IS_SID
		  , TRUSTEE_IS_NAME
		  , TRUSTEE_BAD_FORM
		  , TRUSTEE_IS_OBJECTS_AND_SID
		  , TRUSTEE_IS_OBJECTS_AND_NAME
		}
		private enum TRUSTEE_TYPE : int
		{
			TRUSTEE_IS_UNKNOWN
		  , TRUSTEE_IS_USER
		  , TRUSTEE_IS_GROUP
		  , TRUSTEE_IS_DOMAIN
		  , TRUSTEE_IS_ALIAS
		  , TRUSTEE_IS_WELL_KNOWN_GROUP
		  , TRUSTEE_IS_DELETED
		  , TRUSTEE_IS_INVALID
		  , TRUSTEE_IS_COMPUTER
		}

		/// <summary>
		/// Field order and types mirror the native TRUSTEE layout. BuildTrusteeWithSid stores the
		/// SID pointer in ptstrName.
		/// </summary>
		private struct TRUSTEE
		{
			public IntPtr pMultipleTrustee;
			public MULTIPLE_TRUSTEE_OPERATION MultipleTrusteeOperation;
			public TRUSTEE_FORM TrusteeForm;
			public TRUSTEE_TYPE TrusteeType;
			public IntPtr ptstrName;
		};
		#endregion

		[DllImport("advapi32.dll", SetLastError=true)]
		static extern void BuildTrusteeWithSid(
			ref TRUSTEE pTrustee,
			byte[] sid);

		[DllImport("advapi32.dll")]
		static extern uint GetEffectiveRightsFromAcl(byte[] pacl,
			ref TRUSTEE pTrustee,
			ref uint pAccessRights);

        /// <summary>
        /// check access
        /// </summary>
        /// <param name="sid"></param>
        /// <param name="dacl"></param>
        /// <param name="accessDesired"></param>
        /// <returns></returns>
		public static bool HasAccess(SecurityIdentifier sid, DiscretionaryAcl dacl, uint accessDesired)
		{

			byte[] daclBytes = new byte[dacl.BinaryLength];
			dacl.GetBinaryForm(daclBytes, 0);

			byte[] sidBytes = new byte[sid.BinaryLength];
			sid.GetBinaryForm(sidBytes, 0);

			// Pinning keeps the SID bytes at a fixed address, because the trustee stores a pointer
			// to them that GetEffectiveRightsFromAcl reads later. The handle is freed only after
			// that call.
			GCHandle sidHandle = GCHandle.Alloc(sidBytes, GCHandleType.Pinned);
			TRUSTEE trustee = new TRUSTEE();
			BuildTrusteeWithSid( ref trustee, sidBytes );

			uint accessRights = 0;

			uint status = GetEffectiveRightsFromAcl(daclBytes, ref trustee, ref accessRights);

			sidHandle.Free();

			if (status != 0)
			{
				return false;
			}

			// Example: granted 0b0110 with desired 0b0010 gives true; desired 0b0011 gives false
			// because bit 0 is not granted.
			return  ( accessRights & accessDesired )==accessDesired;
		}

        /// <summary>
        /// check access using RawAcl
        /// </summary>
        /// <param name="sid"></param>
        /// <param name="dacl"></param>
        /// <param name="accessDesired"></param>
        /// <returns></returns>
        public static bool HasAccess(SecurityIdentifier sid, RawAcl dacl, uint accessDesired)
		{
			// Same steps as the DiscretionaryAcl overload, serializing the RawAcl instead.
			byte[] daclBytes = new byte[dacl.BinaryLength];
			dacl.GetBinaryForm(daclBytes, 0);

			byte[] sidBytes = new byte[sid.BinaryLength];
			sid.GetBinaryForm(sidBytes, 0);

			GCHandle sidHandle = GCHandle.Alloc(sidBytes, GCHandleType.Pinned);
			TRUSTEE trustee = new TRUSTEE();
			BuildTrusteeWithSid( ref trustee, sidBytes );

			uint accessRights = 0;

			uint status = GetEffectiveRightsFromAcl(daclBytes, ref trustee, ref accessRights);

			sidHandle.Free();

			if (status != 0)
			{
				return false;
			}

			return  ( accessRights & accessDesired )==accessDesired;
		}
	}
}
