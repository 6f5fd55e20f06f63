using System.Collections.Generic;
using System.DirectoryServices;

namespace Vision.Common.ActiveDirectory
{
	/// <summary>
	/// A group of the directory.
	/// </summary>
	public class ADGroup : ADObject
	{
		internal ADGroup(string prefix, SearchResult result) : base(prefix, result)
		{
		}

		public byte[] ObjectSid
		{
			get { return Binary("objectSid"); }
		}

		/// <summary>
		/// The direct members that are users, groups, units or containers.
		/// </summary>
		public ADObject[] Members
		{
			get
			{
				List<ADObject> members = new List<ADObject>();
				foreach (string dn in TextValues("member"))
				{
					ADObject member = Create(Prefix, FindOne(Prefix, dn, "(objectClass=*)", SearchScope.Base));
					if (member != null)
					{
						members.Add(member);
					}
				}
				return members.ToArray();
			}
		}
	}
}
