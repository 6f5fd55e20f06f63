// Stand-in for the Win32Security wrapper library (Microsoft.Win32.Security, not served on NuGet):
// a security descriptor over System.Security.AccessControl.RawSecurityDescriptor, which parses and
// writes the Win32 self-relative binary form in managed code.
using System;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using AclControlFlags = System.Security.AccessControl.ControlFlags;

namespace Microsoft.Win32.Security
{
	public class SecurityDescriptor : IDisposable
	{
		private Sid _Owner;
		private Sid _Group;
		private Dacl _Dacl;
		private bool _DaclPresent;
		private AclControlFlags _Flags;
		private bool _Valid = true;
		private GCHandle _Handle;

		public SecurityDescriptor()
		{
		}

		/// <summary>
		/// Reads a self-relative descriptor, keeping only the parts named in <paramref name="info"/>.
		/// Bytes that are no security descriptor give a descriptor whose IsValid is false.
		/// </summary>
		public static SecurityDescriptor GetBinarySecurity(byte[] data, SECURITY_INFORMATION info)
		{
			SecurityDescriptor sd = new SecurityDescriptor();
			RawSecurityDescriptor raw;
			try
			{
				raw = new RawSecurityDescriptor(data, 0);
			}
			catch(ArgumentException)
			{
				sd._Valid = false;
				return sd;
			}

			if((info & SECURITY_INFORMATION.OWNER_SECURITY_INFORMATION) != 0 && raw.Owner != null)
				sd._Owner = new Sid(raw.Owner);
			if((info & SECURITY_INFORMATION.GROUP_SECURITY_INFORMATION) != 0 && raw.Group != null)
				sd._Group = new Sid(raw.Group);
			if((info & SECURITY_INFORMATION.DACL_SECURITY_INFORMATION) != 0)
			{
				sd._DaclPresent = (raw.ControlFlags & AclControlFlags.DiscretionaryAclPresent) != 0;
				sd._Dacl = raw.DiscretionaryAcl != null ? new Dacl(raw.DiscretionaryAcl) : null;
			}
			sd._Flags = raw.ControlFlags & ~(AclControlFlags.DiscretionaryAclPresent | AclControlFlags.SystemAclPresent);
			return sd;
		}

		public bool IsValid
		{
			get{ return _Valid;}
		}

		public Sid Owner
		{
			get{ return _Owner;}
		}

		public Sid Group
		{
			get{ return _Group;}
		}

		/// <summary>
		/// Null when the descriptor has no DACL or a NULL DACL; both grant every access.
		/// </summary>
		public Dacl Dacl
		{
			get{ return _Dacl;}
			set{ SetDacl(value);}
		}

		internal bool DaclPresent
		{
			get{ return _DaclPresent;}
		}

		public SecurityDescriptorControlFlags ControlFlags
		{
			get
			{
				AclControlFlags flags = _Flags | AclControlFlags.SelfRelative;
				if(_DaclPresent)
					flags |= AclControlFlags.DiscretionaryAclPresent;
				return (SecurityDescriptorControlFlags)(ushort)flags;
			}
		}

		public void SetOwner(Sid owner)
		{
			_Owner = owner;
		}

		public void SetGroup(Sid group)
		{
			_Group = group;
		}

		public void SetDacl(Dacl dacl)
		{
			_Dacl = dacl;
			_DaclPresent = true;
		}

		/// <summary>
		/// A handle to this descriptor for Access.HasAccess; there is no native descriptor here.
		/// </summary>
		public IntPtr Ptr
		{
			get
			{
				if(!_Handle.IsAllocated)
					_Handle = GCHandle.Alloc(this);
				return GCHandle.ToIntPtr(_Handle);
			}
		}

		internal static SecurityDescriptor FromPtr(IntPtr ptr)
		{
			return (SecurityDescriptor)GCHandle.FromIntPtr(ptr).Target;
		}

		public void Dispose()
		{
			if(_Handle.IsAllocated)
				_Handle.Free();
		}
	}
}
