// Stand-in for Windows sign-in (the token of the signed-in account and the security authority that
// names SIDs), which does not exist on this machine. The account signed in is the one that the setting
// WINDOWS_SIGNIN_ACCOUNT names ("DOMAIN\name" or "name"), or else the owner of the token (under Mono a
// token is a Unix user id); the process's own token (OpenProcessToken) is always its Unix user. Its SID
// and its group SIDs (primary and nested groups, as in a token) are the ones that the directory named by
// the setting DIRECTORY_SERVER ("host:port", stubs/Directory) holds; an account the directory does not
// hold is the Unix user S-1-22-1-<uid>, in no group.
// Settings are environment variables or appSettings keys.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.DirectoryServices;
using System.Security.Principal;
using System.Text;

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

		/// <summary>
		/// "DOMAIN\name" of the account signed in with the token.
		/// </summary>
		public static string AccountName(IntPtr token)
		{
			SearchResult account = Find(token);
			return account != null ? Name(account) : Account(token);
		}

		public static SecurityIdentifier User(IntPtr token)
		{
			SearchResult account = Find(token);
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
			SearchResult account = Find(token);
			if (account != null)
			{
				string user = Sid(account).Value;
				groups.Add(new SecurityIdentifier(user.Substring(0, user.LastIndexOf('-') + 1) + account.Properties["primaryGroupID"][0]));
				foreach (SearchResult primary in Search("(objectSid=" + Escape(Binary(groups[0])) + ")"))
					members.Enqueue(DN(primary));
				members.Enqueue(DN(account));
			}
			while (members.Count > 0)
			{
				foreach (SearchResult group in Search("(&(objectClass=group)(member=" + Escape(members.Dequeue()) + "))"))
				{
					if (!groups.Contains(Sid(group)))
					{
						groups.Add(Sid(group));
						members.Enqueue(DN(group));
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
			foreach (SearchResult found in Search("(objectSid=" + Escape(Binary(sid)) + ")"))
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

		private static SearchResult Find(IntPtr token)
		{
			string account = Account(token);
			foreach (SearchResult found in Search("(&(objectClass=user)(sAMAccountName=" + Escape(account.Substring(account.IndexOf('\\') + 1)) + "))"))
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
		private static List<SearchResult> Search(string filter)
		{
			List<SearchResult> found = new List<SearchResult>();
			string server = Setting(DirectorySetting);
			if (String.IsNullOrEmpty(server))
				return found;
			using (DirectoryEntry rootDse = new DirectoryEntry("LDAP://" + server))
			using (DirectoryEntry root = new DirectoryEntry("LDAP://" + server + "/" + rootDse.Properties["defaultNamingContext"].Value))
			using (DirectorySearcher searcher = new DirectorySearcher(root, filter))
			{
				foreach (SearchResult result in searcher.FindAll())
					found.Add(result);
			}
			return found;
		}

		private static string DN(SearchResult result)
		{
			return result.Path.Substring(result.Path.IndexOf('/', result.Path.IndexOf("://") + 3) + 1);
		}

		/// <summary>
		/// "DOMAIN\sAMAccountName", the domain's NetBIOS name being the first label of its DNS name.
		/// </summary>
		private static string Name(SearchResult result)
		{
			string dn = DN(result);
			string domain = dn.Substring(dn.IndexOf("DC=", StringComparison.OrdinalIgnoreCase) + 3).Split(',')[0];
			return domain.ToUpperInvariant() + "\\" + result.Properties["sAMAccountName"][0];
		}

		/// <summary>
		/// Mono's LDAP client hands octet strings on as text decoded from UTF-8.
		/// </summary>
		private static SecurityIdentifier Sid(SearchResult result)
		{
			object value = result.Properties["objectSid"][0];
			return new SecurityIdentifier(value as byte[] ?? Encoding.UTF8.GetBytes((string)value), 0);
		}

		private static List<string> Classes(SearchResult result)
		{
			List<string> classes = new List<string>();
			foreach (object value in result.Properties["objectClass"])
				classes.Add(value.ToString().ToLowerInvariant());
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
