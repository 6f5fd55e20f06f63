// Stand-in for the Win32Security wrapper library (Microsoft.Win32.Security, not served on NuGet):
// access ACEs over System.Security.AccessControl's ACE classes, which read and write the Win32
// binary form.
using System;
using System.Security.AccessControl;

namespace Microsoft.Win32.Security
{
	public class AceAccess
	{
		private GenericAce _Ace;

		internal AceAccess(GenericAce ace)
		{
			_Ace = ace;
		}

		public AceType Type
		{
			get{ return (AceType)_Ace.AceType;}
		}

		public AceFlags Flags
		{
			get{ return (AceFlags)_Ace.AceFlags;}
		}

		/// <summary>
		/// The access mask; 0 for ACEs that carry none (compound and custom ACEs).
		/// </summary>
		public AccessType AccessType
		{
			get
			{
				KnownAce known = _Ace as KnownAce;
				return known != null ? (AccessType)(uint)known.AccessMask : 0;
			}
		}

		/// <summary>
		/// Null for ACEs that carry no single SID (compound and custom ACEs).
		/// </summary>
		public Sid Sid
		{
			get
			{
				KnownAce known = _Ace as KnownAce;
				return known != null ? new Sid(known.SecurityIdentifier) : null;
			}
		}

		public bool IsAllowed
		{
			get
			{
				AceType t = Type;
				return t == AceType.ACCESS_ALLOWED_ACE_TYPE || t == AceType.ACCESS_ALLOWED_OBJECT_ACE_TYPE
					|| t == AceType.ACCESS_ALLOWED_CALLBACK_ACE_TYPE || t == AceType.ACCESS_ALLOWED_CALLBACK_OBJECT_ACE_TYPE;
			}
		}

		public bool IsInherited
		{
			get{ return (Flags & AceFlags.INHERITED_ACE) == AceFlags.INHERITED_ACE;}
		}
	}

	public class AceAccessAllowed : AceAccess
	{
		public AceAccessAllowed(Sid sid, AccessType accessType, AceFlags flags) :
			base(new CommonAce((System.Security.AccessControl.AceFlags)flags, AceQualifier.AccessAllowed, (int)accessType, sid.Identifier, false, null))
		{
		}
	}

	public class AceAccessDenied : AceAccess
	{
		public AceAccessDenied(Sid sid, AccessType accessType, AceFlags flags) :
			base(new CommonAce((System.Security.AccessControl.AceFlags)flags, AceQualifier.AccessDenied, (int)accessType, sid.Identifier, false, null))
		{
		}
	}
}
