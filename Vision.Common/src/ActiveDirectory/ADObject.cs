using System;
using System.Collections.Generic;
using System.Configuration;
using System.DirectoryServices;
using System.Text;

namespace Vision.Common.ActiveDirectory
{
	/// <summary>
	/// An object of the directory as one search read it. Its class follows the object's class in the
	/// directory: user, group, organizational unit or container, domain or Exchange server.
	/// </summary>
	public abstract class ADObject
	{
		/// <summary>
		/// The setting, an environment variable or appSettings key, naming the directory server as
		/// "host:port". Without it every path binds serverless, to the domain its DN names.
		/// </summary>
		public const string ServerSetting = "DIRECTORY_SERVER";

		private string _Prefix;
		private string _DN;
		private ResultPropertyCollection _Properties;

		internal ADObject(string prefix, SearchResult result)
		{
			_Prefix = prefix;
			_DN = DNFromPath(result.Path);
			_Properties = result.Properties;
		}

		/// <summary>
		/// Reads the object with the given DN.
		/// </summary>
		protected ADObject(string prefix, string dn) : this(prefix, FindOne(prefix, dn, "(objectClass=*)", SearchScope.Base))
		{
		}

		public string DN
		{
			get { return _DN; }
		}

		public Guid ObjectGuid
		{
			get { return new Guid(Binary("objectGUID")); }
		}

		/// <summary>
		/// The value of the object's relative name, e.g. "Alice Archer" for "CN=Alice Archer,OU=Staff,...".
		/// </summary>
		public string Name
		{
			get
			{
				string rdn = _DN.Substring(0, RdnEnd(_DN));
				return rdn.Substring(rdn.IndexOf('=') + 1).Replace("\\", "");
			}
		}

		internal string Prefix
		{
			get { return _Prefix; }
		}

		/// <summary>
		/// Finds the object with the given GUID in the domain, e.g. "vision.local", through the provider
		/// prefix ("LDAP://" or "GC://"); null when there is none.
		/// </summary>
		public static ADObject Initalize(Guid objectGuid, string domain, string prefix)
		{
			SearchResult result = FindOne(prefix, "DC=" + domain.Replace(".", ",DC="), "(objectGUID=" + Escape(objectGuid.ToByteArray()) + ")", SearchScope.Subtree);
			return result != null ? Create(prefix, result) : null;
		}

		public ADObject OpenParent()
		{
			return Create(_Prefix, FindOne(_Prefix, _DN.Substring(Math.Min(RdnEnd(_DN) + 1, _DN.Length)), "(objectClass=*)", SearchScope.Base));
		}

		public DirectoryEntry OpenEntry()
		{
			return new DirectoryEntry(Path(_Prefix, _DN));
		}

		public override string ToString()
		{
			return Name;
		}

		protected object Value(string name)
		{
			return _Properties.Contains(name) && _Properties[name].Count > 0 ? _Properties[name][0] : null;
		}

		protected string Text(string name)
		{
			object value = Value(name);
			return value != null ? value.ToString() : "";
		}

		protected byte[] Binary(string name)
		{
			return ToBinary(Value(name));
		}

		protected byte[][] BinaryValues(string name)
		{
			byte[][] values = new byte[_Properties.Contains(name) ? _Properties[name].Count : 0][];
			for (int i = 0; i < values.Length; i++)
			{
				values[i] = ToBinary(_Properties[name][i]);
			}
			return values;
		}

		protected string[] TextValues(string name)
		{
			string[] values = new string[_Properties.Contains(name) ? _Properties[name].Count : 0];
			for (int i = 0; i < values.Length; i++)
			{
				values[i] = _Properties[name][i].ToString();
			}
			return values;
		}

		/// <summary>
		/// Mono's LDAP client hands octet strings on as text decoded from UTF-8; that text gives the
		/// bytes back when they were valid UTF-8.
		/// </summary>
		private static byte[] ToBinary(object value)
		{
			return value as byte[] ?? (value != null ? Encoding.UTF8.GetBytes((string)value) : null);
		}

		/// <summary>
		/// The ADsPath of a DN. A server named by the setting holds the whole forest, so a global
		/// catalog path ("GC://") asks it over LDAP too.
		/// </summary>
		internal static string Path(string prefix, string dn)
		{
			return String.IsNullOrEmpty(Server) ? prefix + dn : "LDAP://" + Server + "/" + dn;
		}

		private static string Server
		{
			get { return Environment.GetEnvironmentVariable(ServerSetting) ?? ConfigurationManager.AppSettings[ServerSetting]; }
		}

		/// <summary>
		/// The DN of the domain the directory serves by default, from its root DSE. Mono's LDAP client
		/// reads the root DSE from a path naming only the server.
		/// </summary>
		public static string DefaultNamingContext
		{
			get
			{
				using (DirectoryEntry entry = new DirectoryEntry(String.IsNullOrEmpty(Server) ? "LDAP://RootDSE" : "LDAP://" + Server))
				{
					return (string)entry.Properties["defaultNamingContext"].Value;
				}
			}
		}

		internal static SearchResult FindOne(string prefix, string root, string filter, SearchScope scope)
		{
			using (DirectoryEntry entry = new DirectoryEntry(Path(prefix, root)))
			using (DirectorySearcher searcher = new DirectorySearcher(entry, filter))
			{
				searcher.SearchScope = scope;
				return searcher.FindOne();
			}
		}

		internal static ADObject[] FindAll(string prefix, string root, string filter, SearchScope scope)
		{
			using (DirectoryEntry entry = new DirectoryEntry(Path(prefix, root)))
			using (DirectorySearcher searcher = new DirectorySearcher(entry, filter))
			{
				searcher.SearchScope = scope;
				List<ADObject> objects = new List<ADObject>();
				using (SearchResultCollection results = searcher.FindAll())
				{
					foreach (SearchResult result in results)
					{
						ADObject obj = Create(prefix, result);
						if (obj != null)
						{
							objects.Add(obj);
						}
					}
				}
				return objects.ToArray();
			}
		}

		/// <summary>
		/// The object of the class that the result's objectClass values name; null for other classes
		/// (computers among them, though AD derives them from user).
		/// </summary>
		internal static ADObject Create(string prefix, SearchResult result)
		{
			if (HasClass(result, "computer"))
				return null;
			if (HasClass(result, "user"))
				return new ADUser(prefix, result);
			if (HasClass(result, "group"))
				return new ADGroup(prefix, result);
			if (HasClass(result, "domainDNS"))
				return new ADRoot(prefix, result);
			if (HasClass(result, "organizationalUnit") || HasClass(result, "container"))
				return new ADChildContainer(prefix, result);
			if (HasClass(result, "msExchExchangeServer"))
				return new ADExchangeServer(prefix, result);
			return null;
		}

		private static bool HasClass(SearchResult result, string name)
		{
			foreach (object value in result.Properties["objectClass"])
			{
				if (String.Equals((string)value, name, StringComparison.OrdinalIgnoreCase))
					return true;
			}
			return false;
		}

		/// <summary>
		/// An LDAP filter value (RFC 4515), e.g. "a*(b)" gives "a\2a\28b\29".
		/// </summary>
		internal static string Escape(string value)
		{
			StringBuilder escaped = new StringBuilder();
			foreach (char c in value)
			{
				escaped.Append("\\*()\0".IndexOf(c) >= 0 ? "\\" + ((int)c).ToString("x2") : c.ToString());
			}
			return escaped.ToString();
		}

		internal static string Escape(byte[] value)
		{
			StringBuilder escaped = new StringBuilder();
			foreach (byte b in value)
			{
				escaped.Append("\\" + b.ToString("x2"));
			}
			return escaped.ToString();
		}

		/// <summary>
		/// The DN in an ADsPath: "LDAP://host:389/CN=a,DC=b" and "LDAP://CN=a,DC=b" both give "CN=a,DC=b".
		/// </summary>
		private static string DNFromPath(string path)
		{
			string dn = path.Substring(path.IndexOf("://") + 3);
			int slash = dn.IndexOf('/');
			if (slash >= 0 && slash < dn.IndexOf('='))
			{
				dn = dn.Substring(slash + 1);
			}
			return dn.Replace("\\/", "/");
		}

		/// <summary>
		/// Where the first relative name of a DN ends: its first comma that is not escaped.
		/// </summary>
		private static int RdnEnd(string dn)
		{
			int end = 0;
			while (end < dn.Length && dn[end] != ',')
			{
				end += dn[end] == '\\' ? 2 : 1;
			}
			return Math.Min(end, dn.Length);
		}
	}
}
