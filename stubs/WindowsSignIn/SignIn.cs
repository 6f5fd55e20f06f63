// Stand-in for Windows sign-in (the token of the signed-in account and the security authority that
// names SIDs), which does not exist on this machine. The account signed in is the one that the setting
// WINDOWS_SIGNIN_ACCOUNT names ("DOMAIN\name" or "name"), or else the owner of the token (under Mono a
// token is a Unix user id); the process's own token (OpenProcessToken) is always its Unix user. Its SID
// and its group SIDs (primary and nested groups, as in a token) are the ones that the directory named by
// the setting DIRECTORY_SERVER ("host:port", stubs/Directory) holds; an account the directory does not
// hold is the Unix user S-1-22-1-<uid>, in no group.
// Settings are environment variables or appSettings keys. The directory is read through one connection
// that stays open for the process: Mono's LDAP client may end the process when a connection is closed
// just as its reader thread has handed on a reply.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Security.Principal;
using System.Text;
using Novell.Directory.Ldap;

namespace WindowsSignIn
{
	public static class SignIn
	{
		public const string AccountSetting = "WINDOWS_SIGNIN_ACCOUNT";
		public const string DirectorySetting = "DIRECTORY_SERVER";
		private const string UnixUser = "S-1-22-1-";

		/// <summary>
		/// The token that OpenProcessToken hands out (Windows' pseudo-handle of the current process
		/// token): the account that runs the process, which the sign-in setting does not name.
		/// </summary>
		internal static readonly IntPtr ProcessToken = new IntPtr(-4);

		private static readonly object _Lock = new object();
		private static LdapConnection _Connection;
		private static string _Server;
		private static string _Domain;

		/// <summary>
		/// "DOMAIN\name" of the account signed in with the token.
		/// </summary>
		public static string AccountName(IntPtr token)
		{
			LdapEntry account = Find(token);
			return account != null ? Name(account) : Account(token);
		}

		public static SecurityIdentifier User(IntPtr token)
		{
			LdapEntry account = Find(token);
			return account != null ? Sid(account) : new SecurityIdentifier(UnixUser + Unix(token).ToInt64());
		}

		/// <summary>
		/// The groups of the account as a token holds them: its primary group first (primaryGroupID, a
		/// RID of its domain, whose group lists no members), then the groups it is a member of, directly
		/// or through other groups.
		/// </summary>
		public static SecurityIdentifier[] Groups(IntPtr token)
		{
			List<SecurityIdentifier> groups = new List<SecurityIdentifier>();
			Queue<string> members = new Queue<string>();
			LdapEntry account = Find(token);
			if (account != null)
			{
				string user = Sid(account).Value;
				groups.Add(new SecurityIdentifier(user.Substring(0, user.LastIndexOf('-') + 1) + account.getAttribute("primaryGroupID").StringValue));
				foreach (LdapEntry primary in Search("(objectSid=" + Escape(Binary(groups[0])) + ")"))
					members.Enqueue(primary.DN);
				members.Enqueue(account.DN);
			}
			while (members.Count > 0)
			{
				foreach (LdapEntry group in Search("(&(objectClass=group)(member=" + Escape(members.Dequeue()) + "))"))
				{
					if (!groups.Contains(Sid(group)))
					{
						groups.Add(Sid(group));
						members.Enqueue(group.DN);
					}
				}
			}
			return groups.ToArray();
		}

		/// <summary>
		/// The account (use 1) or group (use 2) with the SID; false when nobody has it.
		/// </summary>
		internal static bool LookupSid(SecurityIdentifier sid, out string name, out string domain, out int use)
		{
			name = domain = null;
			use = 1;
			if (sid.Value.StartsWith(UnixUser))
			{
				name = new WindowsIdentity((IntPtr)long.Parse(sid.Value.Substring(UnixUser.Length))).Name;
				domain = "Unix User";
				return true;
			}
			foreach (LdapEntry found in Search("(objectSid=" + Escape(Binary(sid)) + ")"))
			{
				string[] account = Name(found).Split('\\');
				domain = account[0];
				name = account[1];
				use = Classes(found).Contains("group") ? 2 : 1;
				return true;
			}
			return false;
		}

		internal static byte[] Binary(SecurityIdentifier sid)
		{
			byte[] data = new byte[sid.BinaryLength];
			sid.GetBinaryForm(data, 0);
			return data;
		}

		private static string Account(IntPtr token)
		{
			string account = token == ProcessToken ? null : Setting(AccountSetting);
			return String.IsNullOrEmpty(account) ? new WindowsIdentity(Unix(token)).Name : account;
		}

		private static IntPtr Unix(IntPtr token)
		{
			return token == ProcessToken ? WindowsIdentity.GetCurrent().Token : token;
		}

		private static LdapEntry Find(IntPtr token)
		{
			string account = Account(token);
			foreach (LdapEntry found in Search("(&(objectClass=user)(sAMAccountName=" + Escape(account.Substring(account.IndexOf('\\') + 1)) + "))"))
				return found;
			return null;
		}

		private static string Setting(string name)
		{
			return Environment.GetEnvironmentVariable(name) ?? ConfigurationManager.AppSettings[name];
		}

		/// <summary>
		/// Subtree search of the directory's default domain; nothing without a directory.
		/// </summary>
		private static List<LdapEntry> Search(string filter)
		{
			List<LdapEntry> found = new List<LdapEntry>();
			string server = Setting(DirectorySetting);
			if (String.IsNullOrEmpty(server))
				return found;
			lock (_Lock)
			{
				if (_Connection == null || !_Connection.Connected || server != _Server)
				{
					_Connection = new LdapConnection();
					_Connection.Connect(server.Split(':')[0], server.Contains(":") ? int.Parse(server.Split(':')[1]) : LdapConnection.DEFAULT_PORT);
					_Server = server;
					_Domain = _Connection.Read("").getAttribute("defaultNamingContext").StringValue;
				}
				LdapSearchResults results = _Connection.Search(_Domain, LdapConnection.SCOPE_SUB, filter, null, false);
				while (results.hasMore())
					found.Add(results.next());
			}
			return found;
		}

		/// <summary>
		/// "DOMAIN\sAMAccountName", the domain's NetBIOS name being the first label of its DNS name.
		/// </summary>
		private static string Name(LdapEntry result)
		{
			string dn = result.DN;
			string domain = dn.Substring(dn.IndexOf("DC=", StringComparison.OrdinalIgnoreCase) + 3).Split(',')[0];
			return domain.ToUpperInvariant() + "\\" + result.getAttribute("sAMAccountName").StringValue;
		}

		private static SecurityIdentifier Sid(LdapEntry result)
		{
			return new SecurityIdentifier((byte[])(Array)result.getAttribute("objectSid").ByteValue, 0);
		}

		private static List<string> Classes(LdapEntry result)
		{
			List<string> classes = new List<string>();
			foreach (string value in result.getAttribute("objectClass").StringValueArray)
				classes.Add(value.ToLowerInvariant());
			return classes;
		}

		private static string Escape(string value)
		{
			StringBuilder escaped = new StringBuilder();
			foreach (char c in value)
				escaped.Append("\\*()\0".IndexOf(c) >= 0 ? "\\" + ((int)c).ToString("x2") : c.ToString());
			return escaped.ToString();
		}

		private static string Escape(byte[] value)
		{
			return "\\" + BitConverter.ToString(value).Replace("-", "\\");
		}
	}
}
