using System.DirectoryServices;

namespace Vision.Common.ActiveDirectory
{
	/// <summary>
	/// An organizational unit or container of the directory, with the objects below it.
	/// </summary>
	public class ADChildContainer : ADObject
	{
		internal ADChildContainer(string prefix, SearchResult result) : base(prefix, result)
		{
		}

		protected ADChildContainer(string prefix, string dn) : base(prefix, dn)
		{
		}

		/// <summary>
		/// The users, groups, units and containers directly below this one.
		/// </summary>
		public ADObject[] UsersAndGroupsAndOrgUnits
		{
			get { return FindAll(Prefix, DN, "(|(objectClass=user)(objectClass=group)(objectClass=organizationalUnit)(objectClass=container))", SearchScope.OneLevel); }
		}

		/// <summary>
		/// Whether a user anywhere below this container has an Exchange mailbox.
		/// </summary>
		public bool HasMailEnabledUsers
		{
			get { return FindOne(Prefix, DN, "(&(objectClass=user)(msExchHomeServerName=*))", SearchScope.Subtree) != null; }
		}
	}
}
