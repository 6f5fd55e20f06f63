using System.DirectoryServices;

namespace Vision.Common.ActiveDirectory
{
	/// <summary>
	/// The domain object at the top of a domain's tree.
	/// </summary>
	public class ADRoot : ADChildContainer
	{
		private string _DisplayName;

		internal ADRoot(string prefix, SearchResult result) : base(prefix, result)
		{
			_DisplayName = Name;
		}

		/// <summary>
		/// Reads the domain, e.g. "vision.local", through the provider prefix ("LDAP://" or "GC://").
		/// </summary>
		public ADRoot(string name, string domain, string prefix) : base(prefix, "DC=" + domain.Replace(".", ",DC="))
		{
			_DisplayName = name;
		}

		/// <summary>
		/// Every Exchange server object below the domain.
		/// </summary>
		public ADObject[] ExchangeServers
		{
			get { return FindAll(Prefix, DN, "(objectClass=msExchExchangeServer)", SearchScope.Subtree); }
		}

		public override string ToString()
		{
			return _DisplayName;
		}
	}
}
