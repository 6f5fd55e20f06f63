using System;
using System.Collections;
using System.DirectoryServices;
using System.Security.Principal;

namespace Vision.Common.ActiveDirectory
{
	/// <summary>
	/// A user account of the directory with its mailbox attributes.
	/// </summary>
	public class ADUser : ADObject
	{
		/// <summary>
		/// userAccountControl flag of a disabled account.
		/// </summary>
		private const int ACCOUNTDISABLE = 0x2;

		internal ADUser(string prefix, SearchResult result) : base(prefix, result)
		{
		}

		/// <summary>
		/// The user with this SID in the directory's default domain; null when there is none.
		/// </summary>
		public static ADUser Initalize(SecurityIdentifier sid)
		{
			byte[] data = new byte[sid.BinaryLength];
			sid.GetBinaryForm(data, 0);
			return Initalize(data);
		}

		public static ADUser Initalize(byte[] sid)
		{
			return Find("(objectSid=" + Escape(sid) + ")");
		}

		/// <summary>
		/// The user whose attribute has the value, e.g. ("legacyExchangeDN", dn); null when there is none.
		/// </summary>
		public static ADUser Initalize(string attribute, string value)
		{
			return Find("(" + attribute + "=" + Escape(value) + ")");
		}

		private static ADUser Find(string filter)
		{
			SearchResult result = FindOne("LDAP://", DefaultNamingContext, "(&(objectClass=user)" + filter + ")", SearchScope.Subtree);
			return result != null ? Create("LDAP://", result) as ADUser : null;
		}

		public string DisplayName
		{
			get { return Text("displayName"); }
		}

		public string SAMAccountName
		{
			get { return Text("sAMAccountName"); }
		}

		public string UPN
		{
			get { return Text("userPrincipalName"); }
		}

		/// <summary>
		/// The primary SMTP address.
		/// </summary>
		public string Mail
		{
			get { return Text("mail"); }
		}

		public string LegacyExchangeDN
		{
			get { return Text("legacyExchangeDN"); }
		}

		/// <summary>
		/// The legacyExchangeDN of the Exchange server that holds the mailbox.
		/// </summary>
		public string ServerLegacyExchangeDN
		{
			get { return Text("msExchHomeServerName"); }
		}

		public byte[] ObjectSid
		{
			get { return Binary("objectSid"); }
		}

		/// <summary>
		/// The SIDs (byte[]) the account had in domains it was migrated from.
		/// </summary>
		public ICollection SIDHistory
		{
			get { return BinaryValues("sIDHistory"); }
		}

		public byte[] ExchangeMailboxGUID
		{
			get { return Binary("msExchMailboxGuid"); }
		}

		/// <summary>
		/// The mailbox rights, a self-relative security descriptor; null without a mailbox.
		/// </summary>
		public byte[] ExchangeMailboxSD
		{
			get { return Binary("msExchMailboxSecurityDescriptor"); }
		}

		/// <summary>
		/// The SID of the account that the mailbox is linked to (msExchMasterAccountSid); null when it
		/// has none.
		/// </summary>
		public byte[] ExternalAssociatedAccount
		{
			get { return Binary("msExchMasterAccountSid"); }
		}

		public bool Disabled
		{
			get { return (Convert.ToInt32(Value("userAccountControl") ?? 0) & ACCOUNTDISABLE) != 0; }
		}

		/// <summary>
		/// The groups of the user's domain that have the user as a direct member.
		/// </summary>
		public ADGroup[] Groups
		{
			get
			{
				string domain = DN.Substring(DN.IndexOf("DC=", StringComparison.OrdinalIgnoreCase));
				return Array.ConvertAll(FindAll(Prefix, domain, "(&(objectClass=group)(member=" + Escape(DN) + "))", SearchScope.Subtree), g => (ADGroup)g);
			}
		}
	}
}
