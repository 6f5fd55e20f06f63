/*
 * Parses a binary Windows security descriptor for its owner, group and DACL, and renders it as
 * indented text. ToString walks the control flags, the owner, the group and then each DACL entry.
 * It hands each field to small helpers that test one enum value at a time and join the matches
 * with pipes or line breaks. Subclasses bind the descriptor to an Exchange folder or message. The
 * message variant works out an effective descriptor by merging its own explicit entries with the
 * parent folder's object-inheritable ones, recursing through parent messages.
 */
using System;
using System.Text;

using Microsoft.Win32.Security;
using Vision.Common;

namespace Vision.Tiers.Presentation.Security
{
	#region Win32SecurityDescriptor

	/// <summary>
	/// Base class for Win32 security descriptor wrappers.
	/// </summary>
	public class PTWin32SecurityDescriptor : ICloneable
	{
		/// <summary>
		/// Both fields are set once in the constructor. The parsed object serves formatting and
		/// inheritance work, and the raw bytes are kept so Clone can parse them again.
		/// </summary>
		private SecurityDescriptor _SecurityDescriptorObject;
		private byte[] _SecurityDescriptorBytes;

		public byte[] SecurityDescriptorBytes
		{
			get{ return _SecurityDescriptorBytes;}
		}

		public SecurityDescriptor SecurityDescriptorObject
		{
			get{ return _SecurityDescriptorObject;}
		}

		/// <summary>
		/// Only code in this assembly, such as the folder and message subclasses, can build
		/// wrappers from raw bytes. SACL information is not among the requested flags.
		/// </summary>
		internal PTWin32SecurityDescriptor(byte[] sd)
		{
			_SecurityDescriptorObject = SecurityDescriptor.GetBinarySecurity(sd, SECURITY_INFORMATION.OWNER_SECURITY_INFORMATION|SECURITY_INFORMATION.GROUP_SECURITY_INFORMATION|SECURITY_INFORMATION.DACL_SECURITY_INFORMATION);
			_SecurityDescriptorBytes = sd;
		}

		public override string ToString()
		{
			return ToString(_SecurityDescriptorObject);
		}

		public string ToString(SecurityDescriptor s)
		{
			StringBuilder sb = new StringBuilder();

			// A null descriptor yields an empty string, and an invalid one yields only the text
			// Invalid SID, with no owner, group or DACL sections.
			if(s != null)
			{
				if(s.IsValid)
				{
					// Control flags are listed one per line with a single leading tab, in line
					// with the tab before the owner and group lines.
					sb.Append( string.Format("Control Flags:\r\n{0}\r\n", CollectControlFlags(s, 1) ));

					sb.Append( string.Format("Owner:\r\n\t{0}\r\n\t{1}\\{2}\r\n", s.Owner.SidString, s.Owner.DomainName, s.Owner.AccountName) );

					sb.Append( string.Format("Group:\r\n\t{0}\r\n\t{1}\\{2}\r\n", s.Group.SidString, s.Group.DomainName, s.Group.AccountName) );

					sb.Append( string.Format("DACL:\r\n\t{0}", CollectDACLs(s)) );
				}
				else
				{
					sb.Append("Invalid SID");
				}
			}

			return sb.ToString();
		}

		private string CollectDACLs(SecurityDescriptor s)
		{
			StringBuilder sb = new StringBuilder();

			// Every line written for an entry ends in \r\n\t, so the next label starts indented. A
			// DACL with no entries leaves the section after the DACL heading empty.
			foreach(AceAccess ace in s.Dacl)
			{
				sb.Append( string.Format("Header:\r\n\t") );
				sb.Append( string.Format("\tAceType: {0}\r\n\t", CollectAceType(ace, 0)));
				sb.Append( string.Format("\tAceFlags: {0}\r\n\t", CollectAceFlags(ace, 0)));
				sb.Append( string.Format("\tAccessType: {0}\r\n\t", CollectAccessType(ace, 0)));
				sb.Append( string.Format("\tSID: {0}\r\n\t", ace.Sid.SidString) );
				sb.Append( string.Format("\tIdentity: {0}\r\n\t", PTSidTranslator.GetName(ace.Sid.SidString)) );
			}

			return sb.ToString();
		}

		private string CollectAceType(AceAccess ace, int tabCount)
		{
			StringBuilder sb = new StringBuilder();

			// Here the comparison is by equality rather than by bits, so a constant is named only
			// when it equals the whole type value.
			sb.Append( CheckFlagControlFlags(ace.Type, AceType.ACCESS_ALLOWED_ACE_TYPE, tabCount) );
			sb.Append( CheckFlagControlFlags(ace.Type, AceType.ACCESS_ALLOWED_CALLBACK_ACE_TYPE, tabCount) );
			sb.Append( CheckFlagControlFlags(ace.Type, AceType.ACCESS_ALLOWED_CALLBACK_OBJECT_ACE_TYPE, tabCount) );
			sb.Append( CheckFlagControlFlags(ace.Type, AceType.ACCESS_ALLOWED_COMPOUND_ACE_TYPE, tabCount) );
			sb.Append( CheckFlagControlFlags(ace.Type, AceType.ACCESS_ALLOWED_OBJECT_ACE_TYPE, tabCount) );
			sb.Append( CheckFlagControlFlags(ace.Type, AceType.ACCESS_DENIED_ACE_TYPE, tabCount) );
			sb.Append( CheckFlagControlFlags(ace.Type, AceType.ACCESS_DENIED_CALLBACK_ACE_TYPE, tabCount) );
			sb.Append( CheckFlagControlFlags(ace.Type, AceType.ACCESS_DENIED_CALLBACK_OBJECT_ACE_TYPE, tabCount) );
			sb.Append( CheckFlagControlFlags(ace.Type, AceType.ACCESS_DENIED_OBJECT_ACE_TYPE, tabCount) );
			sb.Append( CheckFlagControlFlags(ace.Type, AceType.SYSTEM_ALARM_ACE_TYPE, tabCount) );
			sb.Append( CheckFlagControlFlags(ace.Type, AceType.SYSTEM_ALARM_CALLBACK_ACE_TYPE, tabCount) );
			sb.Append( CheckFlagControlFlags(ace.Type, AceType.SYSTEM_ALARM_CALLBACK_OBJECT_ACE_TYPE, tabCount) );
			sb.Append( CheckFlagControlFlags(ace.Type, AceType.SYSTEM_ALARM_OBJECT_ACE_TYPE, tabCount) );
			sb.Append( CheckFlagControlFlags(ace.Type, AceType.SYSTEM_AUDIT_ACE_TYPE, tabCount) );
			sb.Append( CheckFlagControlFlags(ace.Type, AceType.SYSTEM_AUDIT_CALLBACK_ACE_TYPE, tabCount) );
			sb.Append( CheckFlagControlFlags(ace.Type, AceType.SYSTEM_AUDIT_CALLBACK_OBJECT_ACE_TYPE, tabCount) );
			sb.Append( CheckFlagControlFlags(ace.Type, AceType.SYSTEM_AUDIT_OBJECT_ACE_TYPE, tabCount) );
		
			// TrimEnd treats " | " as the set of characters space and pipe, so
			// "ACCESS_DENIED_ACE_TYPE | " becomes "ACCESS_DENIED_ACE_TYPE". A type that matches no
			// listed constant gives an empty string.
			return sb.ToString().TrimEnd(" | ".ToCharArray());
		}

		private string CollectAccessType(AceAccess ace, int tabCount)
		{
			StringBuilder sb = new StringBuilder();

			CollectPreTabs(tabCount);
			// The raw enum text comes first, so the value is shown even when no listed right
			// matches. A combined mask such as STANDARD_RIGHTS_REQUIRED_ACCESS is named only when
			// the entry holds every bit of it.
			sb.Append("Value = " + ace.AccessType.ToString() + ", ");

			sb.Append( CheckFlagControlFlags(ace.AccessType, AccessType.ACCESS_SYSTEM_SECURITY_ACCESS, tabCount) );
			sb.Append( CheckFlagControlFlags(ace.AccessType, AccessType.DELETE_ACCESS, tabCount) );
			sb.Append( CheckFlagControlFlags(ace.AccessType, AccessType.GENERIC_ALL_ACCESS, tabCount) );
			sb.Append( CheckFlagControlFlags(ace.AccessType, AccessType.GENERIC_EXECUTE_ACCESS, tabCount) );
			sb.Append( CheckFlagControlFlags(ace.AccessType, AccessType.GENERIC_READ_ACCESS, tabCount) );
			sb.Append( CheckFlagControlFlags(ace.AccessType, AccessType.GENERIC_WRITE_ACCESS, tabCount) );
			sb.Append( CheckFlagControlFlags(ace.AccessType, AccessType.MAXIMUM_ALLOWED_ACCESS, tabCount) );
			sb.Append( CheckFlagControlFlags(ace.AccessType, AccessType.READ_CONTROL_ACCESS, tabCount) );
			sb.Append( CheckFlagControlFlags(ace.AccessType, AccessType.SPECIFIC_RIGHTS_ALL_ACCESS, tabCount) );
			sb.Append( CheckFlagControlFlags(ace.AccessType, AccessType.STANDARD_RIGHTS_REQUIRED_ACCESS, tabCount) );
			sb.Append( CheckFlagControlFlags(ace.AccessType, AccessType.SYNCHRONIZE_ACCESS, tabCount) );
			sb.Append( CheckFlagControlFlags(ace.AccessType, AccessType.WRITE_DAC_ACCESS, tabCount) );
			sb.Append( CheckFlagControlFlags(ace.AccessType, AccessType.WRITE_OWNER_ACCESS, tabCount) );
		
			return sb.ToString().TrimEnd(" | ".ToCharArray());
		}

		/// <summary>
		/// Builds the tab prefix first and discards it on a miss. A match returns the tabs, the
		/// constant name and a trailing pipe, and a miss returns an empty string.
		/// </summary>
		private string CheckFlagControlFlags(AceType flags, AceType check, int tabCount)
		{
			string ret = CollectPreTabs(tabCount);

			if(flags == check)
				ret += check.ToString() + " | ";
			else
				ret = "";

			return ret;
		}

		/// <summary>
		/// Same shape as the AceType overload, but the test goes through CheckFlag by bits, so
		/// several rights can match one access mask.
		/// </summary>
		private string CheckFlagControlFlags(AccessType flags, AccessType check, int tabCount)
		{
			string ret = CollectPreTabs(tabCount);

			if(CheckFlag(flags, check))
				ret += check.ToString() + " | ";
			else
				ret = "";

			return ret;
		}

		private string CollectAceFlags(AceAccess ace, int tabCount)
		{
			StringBuilder sb = new StringBuilder();

			// Flags are tested by bits, so a mask constant such as VALID_INHERIT_FLAGS appears
			// only when every bit of it is set on the entry.
			sb.Append( CheckFlagControlFlags(ace.Flags, AceFlags.OBJECT_INHERIT_ACE, tabCount) );
			sb.Append( CheckFlagControlFlags(ace.Flags, AceFlags.CONTAINER_INHERIT_ACE, tabCount) );
			sb.Append( CheckFlagControlFlags(ace.Flags, AceFlags.FAILED_ACCESS_ACE_FLAG, tabCount) );
			sb.Append( CheckFlagControlFlags(ace.Flags, AceFlags.INHERIT_ONLY_ACE, tabCount) );
			sb.Append( CheckFlagControlFlags(ace.Flags, AceFlags.INHERITED_ACE, tabCount) );
			sb.Append( CheckFlagControlFlags(ace.Flags, AceFlags.NO_PROPAGATE_INHERIT_ACE, tabCount) );
			sb.Append( CheckFlagControlFlags(ace.Flags, AceFlags.SUCCESSFUL_ACCESS_ACE_FLAG, tabCount) );
			sb.Append( CheckFlagControlFlags(ace.Flags, AceFlags.VALID_INHERIT_FLAGS, tabCount) );

			return sb.ToString().TrimEnd(" | ".ToCharArray());
		}

		/// <summary>
		/// Returns count tab characters; a count of zero or less gives an empty string.
		/// </summary>
		private string CollectPreTabs(int count)
		{
			string ret = "";
			for(int i=0; i < count; i++)
				ret += "\t";
			return ret;
		}

		/// <summary>
		/// Unlike the AceType and AccessType overloads, this builds the tab prefix only on a match;
		/// the returned text is the same.
		/// </summary>
		private string CheckFlagControlFlags(AceFlags flags, AceFlags check, int tabCount)
		{
			if(CheckFlag(flags, check))
			{
				string pre = CollectPreTabs(tabCount);
				return pre + check.ToString() + " | ";
			}
			else
				return "";
		}

		private string CollectControlFlags(SecurityDescriptor s, int tabCount)
		{
			StringBuilder sb = new StringBuilder();

			sb.Append( CheckFlagControlFlags(s.ControlFlags, SecurityDescriptorControlFlags.SE_DACL_AUTO_INHERIT_REQ, tabCount) );
			sb.Append( CheckFlagControlFlags(s.ControlFlags, SecurityDescriptorControlFlags.SE_DACL_AUTO_INHERITED, tabCount) );
			sb.Append( CheckFlagControlFlags(s.ControlFlags, SecurityDescriptorControlFlags.SE_DACL_DEFAULTED, tabCount) );
			sb.Append( CheckFlagControlFlags(s.ControlFlags, SecurityDescriptorControlFlags.SE_DACL_PRESENT, tabCount) );
			sb.Append( CheckFlagControlFlags(s.ControlFlags, SecurityDescriptorControlFlags.SE_DACL_PROTECTED, tabCount) );
			sb.Append( CheckFlagControlFlags(s.ControlFlags, SecurityDescriptorControlFlags.SE_GROUP_DEFAULTED, tabCount) );
			sb.Append( CheckFlagControlFlags(s.ControlFlags, SecurityDescriptorControlFlags.SE_OWNER_DEFAULTED, tabCount) );
			sb.Append( CheckFlagControlFlags(s.ControlFlags, SecurityDescriptorControlFlags.SE_RM_CONTROL_VALID, tabCount) );
			sb.Append( CheckFlagControlFlags(s.ControlFlags, SecurityDescriptorControlFlags.SE_SACL_AUTO_INHERIT_REQ, tabCount) );
			sb.Append( CheckFlagControlFlags(s.ControlFlags, SecurityDescriptorControlFlags.SE_SACL_AUTO_INHERITED, tabCount) );
			sb.Append( CheckFlagControlFlags(s.ControlFlags, SecurityDescriptorControlFlags.SE_SACL_DEFAULTED, tabCount) );
			sb.Append( CheckFlagControlFlags(s.ControlFlags, SecurityDescriptorControlFlags.SE_SACL_PRESENT, tabCount) );
			sb.Append( CheckFlagControlFlags(s.ControlFlags, SecurityDescriptorControlFlags.SE_SACL_PROTECTED, tabCount) );
			sb.Append( CheckFlagControlFlags(s.ControlFlags, SecurityDescriptorControlFlags.SE_SELF_RELATIVE, tabCount) );

			// Removes the break after the last flag because the caller's format string adds its
			// own. A descriptor with none of the listed flags yields an empty string.
			return sb.ToString().TrimEnd("\r\n".ToCharArray());
		}

		/// <param name="flags">The control flags to check.</param>
		/// <param name="check">The control flag to check for.</param>
		private string CheckFlagControlFlags(SecurityDescriptorControlFlags flags, SecurityDescriptorControlFlags check, int tabCount)
		{
			// Each matching control flag goes on its own line after the tab prefix, unlike the
			// pipe-joined entry fields.
			if(CheckFlag(flags, check))
			{
				string pre = CollectPreTabs(tabCount);
				return pre + check.ToString() + "\r\n";
			}
			else
				return "";
		}

		/// <summary>
		///  Assumes that the integer value of the flag fits within an UInt32.
		/// </summary>
		/// <param name="flags">The enumerated value to check.</param>
		/// <param name="check">The enumerated value to check for.</param>
		/// <returns>True if flag set</returns>
		private bool CheckFlag(object flags, object check)
		{
			// A flag counts as set when all of its bits appear in flags. With flags 0110 and check
			// 0010 the mask is 0010, which equals check, so the result is true; with check 1001
			// the mask is 0000, so it is false. A check of zero always counts as set, and an enum
			// value that is negative makes Convert.ToUInt32 throw OverflowException.
			if((Convert.ToUInt32(flags)&Convert.ToUInt32(check)) == Convert.ToUInt32(check))
				return true;
			else
				return false;
		}

		#region ICloneable Members

		public object Clone()
		{
			// Parses the stored bytes again with the same information flags as the constructor and
			// returns a SecurityDescriptor, not a wrapper. That is why EffectiveSecurityDescriptor
			// casts the result before replacing its DACL.
			return SecurityDescriptor.GetBinarySecurity(_SecurityDescriptorBytes, SECURITY_INFORMATION.OWNER_SECURITY_INFORMATION|SECURITY_INFORMATION.GROUP_SECURITY_INFORMATION|SECURITY_INFORMATION.DACL_SECURITY_INFORMATION);
		}

		#endregion
	}

	#endregion

	#region Win32ContainerSecurityDescriptor

	/// <summary>
	/// Wraps an Exchange folder's descriptor bytes. Its effective descriptor is the parsed
	/// descriptor itself, with no inheritance resolved.
	/// </summary>
	public class PTWin32ContainerSecurityDescriptor : PTWin32SecurityDescriptor
	{
		private Folders.PTExchangeFolder _Folder;

		public SecurityDescriptor EffectiveSecurityDescriptor
		{
			get{ return SecurityDescriptorObject;}
		}

		public PTWin32ContainerSecurityDescriptor(Vision.Tiers.Presentation.Folders.PTExchangeFolder folder):
			base(folder.SecurityDescriptor)
		{
			this._Folder = folder;
		}

		public override string ToString()
		{
			return ToString(EffectiveSecurityDescriptor);
		}
	}

	#endregion

	#region Win32ObjectSecurityDescriptor

	/// <summary>
	/// Wraps an Exchange message's descriptor bytes and works out the descriptor that applies to it
	/// from its parent chain.
	/// </summary>
	public class PTWin32ObjectSecurityDescriptor : PTWin32SecurityDescriptor
	{
		private Messages.PTExchangeMessage _Message;

		public SecurityDescriptor EffectiveSecurityDescriptor
		{
			get
			{ 
				// Recomputed on each read with nothing cached. It stays null when the parent is
				// neither a message nor a folder.
				SecurityDescriptor ret = null;

				PTRow parent = _Message.Parent;

				// If the parent is another message, recurse up the chain.
				if(parent is Messages.PTExchangeMessage)
				{
					// For a message under another message, the result is the parent's effective
					// descriptor, and this message's own entries are not used. Recursion ends at
					// the first ancestor whose parent is a folder, or gives null at one with any
					// other parent.
					PTWin32ObjectSecurityDescriptor win32 = new PTWin32ObjectSecurityDescriptor((Messages.PTExchangeMessage)parent);
					ret = win32.EffectiveSecurityDescriptor;
				}

					// If the parent is a folder, copy SDs with no inheritance.
				else if(parent is Folders.PTExchangeFolder)
				{
					// Clone.
					SecurityDescriptor effectiveSD = (SecurityDescriptor)Clone();

					// copy relevent SDs into DACL into object SD.
					if(effectiveSD.Dacl != null)
					{
						// The new DACL puts the message's own explicit ACEs first and the folder's
						// inheritable ACEs after them.
						Dacl dacl = new Dacl();

						// Loop throught message SD DACLs and apply.
						foreach(AceAccess ace in effectiveSD.Dacl)
						{
							// Inherited entries already on the message are dropped and replaced
							// below by entries rebuilt from the parent folder, so the message's
							// explicit entries come first.
							if(!ace.IsInherited)
								dacl.AddAce(ace);
						}

						Vision.Tiers.Presentation.Folders.PTExchangeFolder pfolder = (Vision.Tiers.Presentation.Folders.PTExchangeFolder)parent;
						if(pfolder != null)
						{
							// The folder wrapper's effective descriptor is the same object as its
							// parsed descriptor, so the null check and the loop below read the
							// same DACL.
							PTWin32ContainerSecurityDescriptor cSD = new PTWin32ContainerSecurityDescriptor(pfolder);

							// If parent SD has a Dacl, overlay it onto the object SD.
							// This enforces SD settings on the parent folder.
							if(cSD.EffectiveSecurityDescriptor.Dacl != null)
							{
								// Folder entries are appended in folder order after the message's
								// explicit entries.
								foreach(AceAccess ace in cSD.SecurityDescriptorObject.Dacl)
								{
									// No-propagate ACEs still apply to immediate children such as this message.
									// Only object-inherit ACEs apply to messages;
									// container-only ACEs are skipped.
									if((ace.Flags & AceFlags.OBJECT_INHERIT_ACE) == AceFlags.OBJECT_INHERIT_ACE)
									{
										// Mark ACE as inherited and apply.
										if(ace.IsAllowed)
										{
											// The copy keeps the SID and access mask but replaces
											// all flags with INHERITED_ACE alone. For example, a
											// folder entry flagged OBJECT_INHERIT_ACE and
											// CONTAINER_INHERIT_ACE carries only INHERITED_ACE
											// here.
											AceAccessAllowed newAce = new AceAccessAllowed(ace.Sid, ace.AccessType, AceFlags.INHERITED_ACE);
											dacl.AddAce(newAce);
										}
										else
										{
											// Every folder entry for which IsAllowed is false
											// becomes an access-denied entry with the same SID and
											// mask.
											AceAccessDenied newAce = new AceAccessDenied(ace.Sid, ace.AccessType, AceFlags.INHERITED_ACE);
											dacl.AddAce(newAce);
										}
									}
								}
							}
						}

						// Reset DACL to effective DACL.
						effectiveSD.Dacl = dacl;
					}

					// Return new effective SD.
					ret = effectiveSD;
				}

				// When the message's own DACL is null, the clone is returned without any folder
				// entries merged in.
				return ret;
			}
		}
		
		public PTWin32ObjectSecurityDescriptor(Messages.PTExchangeMessage message):
			base(message.SecurityDescriptor)
		{
			this._Message = message;
		}
	}

	#endregion

	#region Win32SecurityDescriptorCache

	/// <summary>
	/// Class used to cache user/groups, etc for identifying ACLs in
	/// security descriptors.
	/// </summary>
	public class PTWin32SecurityDescriptorCache
	{
		/// <summary>
		/// Has no members beyond this constructor, which only code in this assembly can call.
		/// </summary>
		internal PTWin32SecurityDescriptorCache(){}
	}

	#endregion
}
