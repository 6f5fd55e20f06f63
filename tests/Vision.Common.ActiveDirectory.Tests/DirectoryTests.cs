using System;
using System.Linq;
using System.Security.Principal;
using System.Windows.Forms;
using Vision.Common.MBXManagement;
using WindowsSignIn;
using Xunit;

namespace Vision.Common.ActiveDirectory.Tests
{
	/// <summary>
	/// Against the directory stand-in started by stubs/Directory/start.sh (seed.ldif there).
	/// </summary>
	public class DirectoryTests
	{
		/// <summary>
		/// The domain's SID prefix; the tests add a relative identifier to it to name seeded users
		/// and groups.
		/// </summary>
		private const string Domain = "S-1-5-21-974859341-305419896-2137939276-";

		private static string Sid(byte[] sid)
		{
			// Turns a binary SID, read from offset 0, into its string form so it can be compared.
			return new SecurityIdentifier(sid, 0).Value;
		}

		[Fact]
		public void UserIsFoundBySidAndByAccountNameWithAddressesAndGroups()
		{
			ADUser alice = ADUser.Initalize("sAMAccountName", "alice");
			ADUser bySid = ADUser.Initalize(new SecurityIdentifier(Domain + "1104"));

			// Looking up by SID and by account name must reach the same object; DNs are compared
			// ignoring case.
			Assert.Equal(alice.DN, bySid.DN, StringComparer.OrdinalIgnoreCase);
			Assert.Equal(Domain + "1104", Sid(bySid.ObjectSid));
			Assert.Equal("Alice Archer", bySid.DisplayName);
			Assert.Equal("alice@vision.local", bySid.UPN);
			Assert.Equal("alice@exchange.local", bySid.Mail);
			Assert.Equal("/o=Vision/ou=Exchange Administrative Group/cn=Configuration/cn=Servers/cn=EXCHANGE", bySid.ServerLegacyExchangeDN);
			Assert.Equal(new Guid("7a007b34-1558-631e-337a-2d6f55166576"), new Guid(bySid.ExchangeMailboxGUID));
			Assert.False(bySid.Disabled);
			// Groups holds only the groups Alice belongs to directly: Sales, and not Archive
			// Readers, which Sales belongs to.
			Assert.Equal(new[] { "Sales" }, bySid.Groups.Select(g => g.Name));
			Assert.Equal(Domain + "1120", Sid(bySid.Groups[0].ObjectSid));

			// Secondary addresses and legacy DNs find their owner whatever their case.
			Assert.Equal(alice.DN, ADUser.Initalize("proxyAddresses", "smtp:a.archer@exchange.local").DN);
			// The legacy DN is looked up in upper case and still finds Alice.
			Assert.Equal(alice.DN, ADUser.Initalize("legacyExchangeDN", alice.LegacyExchangeDN.ToUpper()).DN);
			// The asterisk is matched as a plain character; as a wildcard it would have matched
			// alice.
			Assert.Null(ADUser.Initalize("sAMAccountName", "al*"));
			// Sales is a group's account name, so a user lookup gives null.
			Assert.Null(ADUser.Initalize("sAMAccountName", "Sales"));

			ADUser carol = ADUser.Initalize("sAMAccountName", "carol");
			Assert.True(carol.Disabled);
			// Carol's legacy DN reads as an empty string, not null.
			Assert.Equal("", carol.LegacyExchangeDN);
			Assert.Null(carol.ExternalAssociatedAccount);
			// SIDHistory holds binary SIDs, here one from a different domain prefix.
			Assert.Equal(new[] { "S-1-5-21-1-2-3-1106" }, carol.SIDHistory.Cast<byte[]>().Select(Sid));
		}

		[Fact]
		public void GroupListsItsMembers()
		{
			// The object is looked up by its GUID; the cast works because that object is a group.
			ADGroup readers = (ADGroup)ADObject.Initalize(new Guid("42784707-5831-5972-5d14-381a3a783256"), "vision.local", "LDAP://");

			Assert.Equal(Domain + "1121", Sid(readers.ObjectSid));
			// Members gives only the direct members: Carol and the nested Sales group, not the
			// members of Sales.
			Assert.Equal(new[] { "Carol Clark", "Sales" }, readers.Members.Select(m => m.Name).OrderBy(n => n));
			ADGroup sales = readers.Members.OfType<ADGroup>().Single();
			Assert.Equal(new[] { "Alice Archer", "Bob Baker" }, sales.Members.OfType<ADUser>().Select(u => u.DisplayName).OrderBy(n => n));
		}

		[Fact]
		public void DomainTreeLeadsToMailboxesAndJournalAccountToItsContainer()
		{
			ADRoot root = new ADRoot("vision.local", "vision.local", "GC://");
			ADChildContainer[] children = root.UsersAndGroupsAndOrgUnits.Cast<ADChildContainer>().ToArray();

			Assert.Equal("vision.local", root.ToString());
			Assert.Equal(new Guid("0c652652-1812-0e5d-3609-166f6b113d17"), root.ObjectGuid);
			// Only containers that hold mail-enabled users are kept; the descending sort puts
			// Users before Staff.
			Assert.Equal(new[] { "Users", "Staff" }, children.Where(c => c.HasMailEnabledUsers).Select(c => c.Name).OrderByDescending(n => n));
			ADChildContainer staff = children.Single(c => c.Name == "Staff");
			Assert.Equal(new[] { "Alice Archer", "Bob Baker", "Sales" }, staff.UsersAndGroupsAndOrgUnits.Select(o => o.ToString()).OrderBy(n => n));

			ADUser journal = (ADUser)ADObject.Initalize(new Guid("154f7b7a-1a24-4357-7a29-05345c25064c"), "vision.local", "LDAP://");
			ADMBXManagementObject account = new ADMBXManagementObject(journal, CheckState.Indeterminate);
			// The journal account's parent container is Users, compared by object GUID.
			Assert.Equal(children.Single(c => c.Name == "Users").ObjectGuid, account.ADObject.OpenParent().ObjectGuid);
			Assert.Equal("/o=Vision/ou=Exchange Administrative Group/cn=Recipients/cn=journal", journal.LegacyExchangeDN);

			// Dirty compares the current state with the one given when the object was built:
			// setting that same state again keeps it clean, and a different state marks it dirty.
			Assert.False(account.Dirty);
			account.State = CheckState.Indeterminate;
			Assert.False(account.Dirty);
			account.State = CheckState.Checked;
			Assert.True(account.Dirty);
		}

		[Fact]
		public void SignedInUserHasTheDirectorysNameSidAndGroups()
		{
			// Names the account to sign in as; the finally block clears it so later code does not
			// sign in as Alice.
			Environment.SetEnvironmentVariable(SignIn.AccountSetting, "alice");
			try
			{
				WindowsIdentifier signedIn = new WindowsIdentifier();

				Assert.Equal(@"VISION\alice", signedIn.AccountName);
				Assert.Equal(Domain + "1104", Sid(signedIn.BinarySID));
				// The primary group first, then the groups of groups too: Sales is a member of Archive Readers.
				Assert.Equal(new[] { Domain + "513", Domain + "1120", Domain + "1121" }, SignIn.Groups(signedIn.Identity.Token).Select(s => s.Value));
			}
			finally
			{
				Environment.SetEnvironmentVariable(SignIn.AccountSetting, null);
			}
		}
	}
}
