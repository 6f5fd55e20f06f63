// Stand-in for the Win32Security wrapper library (Microsoft.Win32.Security, not served on NuGet):
// a discretionary ACL kept in order, read from a System.Security.AccessControl.RawAcl.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.AccessControl;

namespace Microsoft.Win32.Security
{
	public class Dacl : IEnumerable
	{
		private List<AceAccess> _Aces = new List<AceAccess>();

		public Dacl()
		{
		}

		internal Dacl(RawAcl acl)
		{
			foreach(GenericAce ace in acl)
				_Aces.Add(new AceAccess(ace));
		}

		public int AceCount
		{
			get{ return _Aces.Count;}
		}

		/// <summary>
		/// Appends the ACE; the access check reads ACEs in this order.
		/// </summary>
		public void AddAce(AceAccess ace)
		{
			_Aces.Add(ace);
		}

		public IEnumerator GetEnumerator()
		{
			return _Aces.GetEnumerator();
		}
	}
}
