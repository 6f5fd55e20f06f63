using System;
using System.Collections;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Principal;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using MySqlConnector;
using ValvoLio.Exchange.ADHocImports;
using Vision.Common;
using Vision.Common.ActiveDirectory;
using Vision.Common.Enums;
using Vision.Common.Identifiers;
using Vision.Common.MBXManagement;
using Vision.Common.Remoting;
using Vision.Common.Storage;
using Vision.Content.Indexing;
using Vision.Content.Indexing.Searches;
using Vision.Exchange.Archiving;
using Vision.MAPI.CSharp.Client;
using Vision.MAPI.CSharp.Client.Collections;
using Vision.MAPI.CSharp.Client.Items;
using Vision.MAPI.CSharp.Client.Values;
using Vision.MAPI.Wrap.Common;
using Vision.Service.ESM;
using Vision.Tiers.Business;
using Vision.Tiers.Business.Management;
using Vision.Tiers.Business.Subscriptions;
using Vision.Tiers.Presentation;
using Xunit;

namespace Vision.Exchange.Archiving.Tests
{
	/// <summary>
	/// Runs the service's jobs (behind its licence gate) on mailboxes of the Exchange stand-in, seeded
	/// here, into the archive database named by the connection setting (Vision.Tiers.Data/db/create.sh),
	/// with the directory stand-in (stubs/Directory/start.sh).
	/// </summary>
	public class ArchivingTests
	{
		static ArchivingTests()
		{
			// The index searchers write to the console when finalized, which fails once the test
			// domain's console stream is finalized before them.
			Console.SetOut(TextWriter.Null);
		}

		private static readonly Guid Domain = new Guid("0c652652-1812-0e5d-3609-166f6b113d17");
		private const string Report = "From: Ann <ann@example.com>\r\nTo: Alice <alice@exchange.local>\r\nSubject: Report\r\n" +
			"Date: Mon, 01 Jun 2020 10:00:00 +0000\r\nContent-Type: multipart/mixed; boundary=\"b\"\r\n\r\n--b\r\nContent-Type: text/plain\r\n\r\n" +
			"See the report.\r\n--b\r\nContent-Type: application/octet-stream\r\nContent-Disposition: attachment; filename=\"report.txt\"\r\n" +
			"Content-Transfer-Encoding: base64\r\n\r\nSGVsbG8=\r\n--b\r\nContent-Type: application/x-ole-storage\r\nContent-Disposition: attachment; filename=\"doc.ole\"\r\n" +
			"Content-Transfer-Encoding: base64\r\n\r\nT0xFIGRhdGE=\r\n--b--\r\n";

		/// <summary>
		/// A mail wrapping another one (message/rfc822): a forward, or an envelope journal report with
		/// the X-MS-Journal-Report header.
		/// </summary>
		private static string Wrapper(string subject, string header, string inner)
		{
			return "From: Bob <bob@exchange.local>\r\nTo: Journal <journal@exchange.local>\r\nSubject: " + subject + "\r\n" + header +
				"Date: Tue, 02 Jun 2020 10:00:00 +0000\r\nContent-Type: multipart/mixed; boundary=\"w\"\r\n\r\n--w\r\nContent-Type: text/plain\r\n\r\n" +
				"Sender: bob@exchange.local\r\n--w\r\nContent-Type: message/rfc822\r\nContent-Disposition: attachment\r\n\r\n" + inner + "\r\n--w--\r\n";
		}

		private static string Mail(string to, string subject)
		{
			return "From: Bob <bob@exchange.local>\r\nTo: " + to + "\r\nSubject: " + subject + "\r\nDate: Wed, 03 Jun 2020 10:00:00 +0000\r\n\r\nText.\r\n";
		}

		/// <summary>
		/// A seed folder of .eml files ("mailbox/folder/name.eml", content, ...) that the stand-in serves.
		/// </summary>
		private static void Seed(params string[] files)
		{
			string seed = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			for (int i = 0; i < files.Length; i += 2)
			{
				Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(seed, files[i])));
				File.WriteAllText(Path.Combine(seed, files[i]), files[i + 1]);
			}
			Environment.SetEnvironmentVariable("EXCHANGE_MAPI_SEED", seed);
		}

		/// <summary>
		/// The mailbox's Inbox, through a profile named like the mailbox.
		/// </summary>
		private static CSCFolder Inbox(CSCSession session, string mailbox)
		{
			session.Logon(mailbox);
			return session.OpenDefaultStore().Root.MailBox.Inbox;
		}

		private static void AddMessage(CSCFolder folder, string subject, string messageClass, int flags)
		{
			using (CSCMessage message = folder.Messages(0).Add())
			{
				Hashtable problems = null;
				message.SetProps(new CSCValue[] { CSCValue.GetValueObject(new SSPropValue(PropTag.PR_SUBJECT_W, subject)),
					CSCValue.GetValueObject(new SSPropValue(PropTag.PR_MESSAGE_CLASS_W, messageClass)), CSCValue.GetValueObject(new SSPropValue(PropTag.PR_MESSAGE_FLAGS, flags)) }, ref problems);
				message.Save(SAVE.KEEP_OPEN_READWRITE);
			}
		}

		private static DataTable Sql(string sql, params object[] values)
		{
			using (MySqlConnection connection = new MySqlConnection(Regex.Replace(BTBase.GetConnectionString(), "Provider=[^;]*;", "")))
			using (MySqlCommand command = new MySqlCommand(sql, connection))
			{
				for (int i = 0; i < values.Length; i++)
					command.Parameters.AddWithValue("@p" + i, values[i]);
				DataTable table = new DataTable();
				new MySqlDataAdapter(command).Fill(table);
				return table;
			}
		}

		/// <summary>
		/// The Exchange server archives with user profiles; the attachment folder and the excluded
		/// message classes are set; the users are managed mailboxes (or a journal account) of the domain.
		/// </summary>
		private static string Configure(bool journal, params string[] users)
		{
			string root = Path.Combine(Path.GetTempPath(), "ValvoLio");
			Directory.CreateDirectory(root);
			using (BTConfiguration configuration = new BTConfiguration(true))
			{
				configuration.SetTagValue(ConfigurationTags.AppAttachmentDataLocation, root);
				configuration.SetTagValue(ConfigurationTags.SYSTEM_IMPORT_AllowedMessageClasses, new string[] { "IPM.Note.Excluded", "IPM.Schedule.*" });
			}
			Sql("REPLACE INTO ExchangeServers VALUES (@p0, 'EXCHANGE', 1, @p1)", ADUser.Initalize("sAMAccountName", "alice").ServerLegacyExchangeDN,
				(int)ADExchangeServerLogOnType.User);
			BTMBXManagement management = new BTMBXManagement();
			foreach (string user in users)
			{
				ADMBXManagementObject managed = new ADMBXManagementObject(ADUser.Initalize("sAMAccountName", user), journal ? CheckState.Unchecked : CheckState.Checked);
				management.Manage(managed, Domain);
				if (journal)
					management.NLUpdateJornalingFeature(managed, Domain, true, true, ADJournalAccountLogOnType.Default);
			}
			return root;
		}

		private static int StoreID(string user)
		{
			DataTable stores = new BTStore(true).GetStore(new Guid(ADUser.Initalize("sAMAccountName", user).ExchangeMailboxGUID));
			return stores.Rows.Count == 0 ? 0 : Convert.ToInt32(stores.Rows[0]["Identifier"]);
		}

		private static DataTable Messages(int storeID, long after)
		{
			return Sql("SELECT * FROM Messages WHERE StoreID = @p0 AND Identifier > @p1 ORDER BY Identifier", storeID, after);
		}

		private static long LastMessage()
		{
			return Convert.ToInt64(Sql("SELECT IFNULL(MAX(Identifier), 0) FROM Messages").Rows[0][0]);
		}

		private static MessageEntryID Entry(DataRow message)
		{
			return new MessageEntryID(Convert.ToInt64(message["Identifier"]), Convert.ToInt32(message["StoreID"]));
		}

		/// <summary>
		/// Starts the job as the service's timer does and waits until its run is over.
		/// </summary>
		private static void Run(Action start, Func<bool> isRunning, Action waitUntilStopped)
		{
			start();
			SpinWait.SpinUntil(isRunning, 2000);
			waitUntilStopped();
		}

		/// <summary>
		/// Alice's mailbox (two folders, attachments by value and OLE, a forwarded message, a draft and
		/// messages of excluded classes) is archived with the parts, bodies and payloads of its messages;
		/// Bob is managed but has no mailbox on the server, which is logged. The indexing start makes a
		/// message and its attachment searchable. A second run archives only the message that came in
		/// since.
		/// </summary>
		[Fact]
		public void MailboxJobArchivesNewMessagesWithTheirParts()
		{
			Seed("alice/Inbox/report.eml", Report, "alice/Inbox/forward.eml", Wrapper("Fwd: Report", "", Report),
				"alice/Projects/plan.eml", Mail("Alice <alice@exchange.local>", "Plan"));
			string root = Configure(false, "alice", "bob");
			string eventLog = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + eventLog);
			long last = LastMessage();
			string excluded = "SELECT COUNT(*) FROM ExcludedMessages WHERE MessageClass = 'IPM.Note.Excluded'";
			long excludedBefore = (long)Sql(excluded).Rows[0][0];
			using (CSCSession session = new CSCSession())
			using (CSCFolder inbox = Inbox(session, "alice"))
			{
				AddMessage(inbox, "Draft", "IPM.Note", 8);
				AddMessage(inbox, "Excluded", "IPM.Note.Excluded", 1);
				AddMessage(inbox, "Meeting", "IPM.Schedule.Meeting.Request", 1);

				Run(MBXJob.Start, () => MBXJob.IsRunning, MBXJob.WaitUntilStopped);
				int storeID = StoreID("alice");
				DataTable archived = Messages(storeID, last);
				Assert.Equal(new[] { "Fwd: Report", "Plan", "Report", "Report" }, archived.Rows.Cast<DataRow>().Select(r => (string)r["Subject"]).OrderBy(s => s));

				DataRow report = archived.Rows.Cast<DataRow>().Single(r => (string)r["Subject"] == "Report" && !Convert.ToBoolean(r["Embedded"]));
				DataRow parts = new BTMessage(true).GetMAPIMessageComponents(Entry(report)).Rows[0];
				Assert.DoesNotContain(new[] { "MAPIMessagePart", "MAPIRecipientsPart", "MAPIAttachmentsPart", "MAPISendersPart", "Body", "TransportHeader" }, c => parts[c] == DBNull.Value);
				DataTable attachments = new BTMessage(true).GetAttachments(Entry(report), StoreSource.Exchange);
				Assert.Equal(new[] { "report.txt", "doc.ole" }, attachments.Rows.Cast<DataRow>().Select(r => r["DisplayName"]));
				DataRow attachment = attachments.Rows[0];
				Assert.Equal("Hello", File.ReadAllText(Path.Combine(root, "Attachments", Encoding.UTF8.GetString((byte[])attachment["Data"]).Replace('\\', '/'))));
				DataRow forward = archived.Rows.Cast<DataRow>().First(r => (string)r["Subject"] == "Fwd: Report");
				DataRow embedded = new BTMessage(true).GetEmbeddedMessageIdentifiers(Entry(forward)).Rows[0];
				Assert.True(Convert.ToBoolean(Messages(storeID, 0).Rows.Cast<DataRow>().Single(r => Equals(r["Identifier"], embedded["EmbeddedMessageID"]))["Embedded"]));
				Assert.Equal(excludedBefore + 1, Sql(excluded).Rows[0][0]);
				Assert.Contains(new EventLog("Application").Entries.Cast<EventLogEntry>(), e => e.Message.Contains("Bob Baker") && e.Message.Contains("MAPI_E_NOT_FOUND"));

				PTConfiguration configuration = new PTConfiguration();
				configuration.SetTagValue(ConfigurationTags.FTIndexDataLocation, Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()));
				configuration.SetTagValue(ConfigurationTags.SearchUseSearchService, "0");
				Run(IndexJob.Start, () => IndexJob.IsRunning, IndexJob.WaitUntilStopped);
				Assert.Empty(Sql("SELECT * FROM Messages WHERE Identifier > @p0 AND IndexVersion IS NULL", last).Rows);
				Guid storeKey = new Guid(ADUser.Initalize("sAMAccountName", "alice").ExchangeMailboxGUID);
				Assert.Contains(MessageShortTermIdentifier.Construct(Convert.ToInt64(report["Identifier"]), storeKey).ToString(), new SearchEngine().QueryMessages(
					new MessageSearch { SearchBodyText = "report" }, storeKey, configuration, true, true, SortFieldEnum.DateSend).Search(0, 10).Select(id => id.ToString()));
				Assert.Contains(AttachmentShortTermIdentifier.Construct(0, Convert.ToInt64(report["Identifier"]), storeKey).ToString(), new SearchEngine().QueryAttachments(
					new AttachmentSearch { SearchString = "hello" }, storeKey, configuration, true, true, SortFieldEnum.DateSend).Search(0, 10).Select(id => id.ToString()));

				last = LastMessage();
				AddMessage(inbox, "Late news", "IPM.Note", 1);
				Run(MBXJob.Start, () => MBXJob.IsRunning, MBXJob.WaitUntilStopped);
				Assert.Equal(new[] { "Late news" }, Messages(storeID, last).Rows.Cast<DataRow>().Select(r => (string)r["Subject"]));
			}
		}

		/// <summary>
		/// An indexing start that fails (its index folder is a file) logs under the indexing service's
		/// source, which the console's Content Indexing log reads.
		/// </summary>
		[Fact]
		public void IndexingErrorsGoToTheIndexingServicesLog()
		{
			string file = Path.GetTempFileName();
			Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()));
			new PTConfiguration().SetTagValue(ConfigurationTags.FTIndexDataLocation, file);
			Run(IndexJob.Start, () => IndexJob.IsRunning, IndexJob.WaitUntilStopped);
			Assert.Contains(new EventLog("Application").Entries.Cast<EventLogEntry>(), e => e.Source == "ValvoLio Indexing Service" && e.Message.Contains(file));
		}

		/// <summary>
		/// The journal account's Inbox holds an envelope journal report, a plain message and one that
		/// the archive refuses (a sender name too long for it). The report's embedded message, not the
		/// report, is subscribed under its recipient's address; the refused item goes to the errors
		/// folder and the imported ones are deleted.
		/// </summary>
		[Fact]
		public void JournalJobImportsTheInboxAndMovesFailedItems()
		{
			Seed("journal/Inbox/report.eml", Wrapper("Budget", "X-MS-Journal-Report:\r\n", Mail("Alice <alice@exchange.local>", "Budget")),
				"journal/Inbox/plain.eml", Mail("Carol <carol@example.com>", "Lunch"),
				"journal/Inbox/long.eml", Mail("Carol <carol@example.com>", "Offer").Replace("Bob", new string('x', 600)));
			Configure(true, "journal");
			long last = LastMessage();
			Run(JournalAccountsJob.Start, () => JournalAccountsJob.IsRunning, JournalAccountsJob.WaitUntilStopped);

			DataTable archived = Messages(StoreID("journal"), last);
			Assert.Equal(new[] { "Budget", "Budget", "Lunch" }, archived.Rows.Cast<DataRow>().Select(r => (string)r["Subject"]).OrderBy(s => s));
			Assert.True(archived.Rows.Cast<DataRow>().All(r => Convert.ToBoolean(r["Journaled"])));
			DataRow report = archived.Rows.Cast<DataRow>().Single(r => (string)r["Subject"] == "Budget" && !Convert.ToBoolean(r["Embedded"]));
			object embedded = new BTMessage(true).GetEmbeddedMessageIdentifiers(Entry(report)).Rows[0]["EmbeddedMessageID"];
			Guid journal = ADUser.Initalize("sAMAccountName", "journal").ObjectGuid;
			Func<string, object[]> subscribed = address => new BTExternalSubscriber().GetSubscribtions(journal, (int)PropTag.SMTP_ADDRESS_W, 0,
				Encoding.Unicode.GetBytes(address)).Rows.Cast<DataRow>().Select(r => r["MessageID"]).ToArray();
			Assert.Contains(embedded, subscribed("alice@exchange.local"));
			Assert.Empty(subscribed("journal@exchange.local"));

			using (CSCSession session = new CSCSession())
			using (CSCFolder inbox = Inbox(session, "journal"))
			{
				Assert.Equal(0u, inbox.Messages(0).Count);
				CSCFolder errors = (CSCFolder)inbox.Folders(HIERARCHYTABLE.DEFER).FindFirst(new Vision.MAPI.CSharp.Client.Filters.CSCStringFilter(RELOP.EQ,
					PropTag.PR_DISPLAY_NAME, "Archiving Errors", FUZZYLEVEL.IGNORECASE));
				errors.Open();
				Assert.Equal(1u, errors.Messages(0).Count);
			}
		}

		/// <summary>
		/// A user profile is written from the template with the mailbox's values: binary keys from
		/// "hex:" text, the server's name from its DN, the store entry ID built for the mailbox, the
		/// provider's own keys left out; disposing it removes it.
		/// </summary>
		[Fact]
		public void UserProfileIsWrittenFromTheTemplateForTheMailbox()
		{
			ADUser alice = ADUser.Initalize("sAMAccountName", "alice");
			string profiles = @"Software\Microsoft\Windows NT\CurrentVersion\Windows Messaging Subsystem\Profiles\", name;
			using (UserProfile profile = new UserProfile(alice.ServerLegacyExchangeDN, alice.LegacyExchangeDN))
			{
				name = profile.Name;
				using (RegistryKey global = Registry.CurrentUser.OpenSubKey(profiles + name + @"\13dbb0c8aa05101a9bb000aa002fc45a"))
				using (RegistryKey store = Registry.CurrentUser.OpenSubKey(profiles + name + @"\e17a52063bc44f289d70b81462a50c9f"))
				{
					Assert.Equal(new object[] { alice.LegacyExchangeDN, "exchange", alice.ServerLegacyExchangeDN, name, null },
						new[] { "001e6603", "001e6608", "001e6612", "001e6750", "00036600" }.Select(k => global.GetValue(k)));
					Assert.Equal(profile.CreateMailboxStoreEntryID(alice.ServerLegacyExchangeDN, alice.LegacyExchangeDN, 13), store.GetValue("01020fff"));
					Assert.Equal(new byte[] { 0x21, 0, 0, 0 }, store.GetValue("00033e03"));
					Assert.Equal("Private Folders", store.GetValue("001e3001"));
				}
			}
			Assert.Null(Registry.CurrentUser.OpenSubKey(profiles + name));
		}

		/// <summary>
		/// Plays the service, with its remoting server, in an application domain of its own; the
		/// Exchange stand-in there is the server that the service and the user's client see.
		/// </summary>
		public class ServiceHost : MarshalByRefObject
		{
			// The service holds its remoting server, which closes its channel once collected.
			private Go _Service = new Go();

			public int Start()
			{
				TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
				listener.Start();
				int port = ((IPEndPoint)listener.LocalEndpoint).Port;
				listener.Stop();
				using (BTConfiguration configuration = new BTConfiguration(true))
					configuration.SetTagValue(ConfigurationTags.ESMRemotingPort, port.ToString());
				_Service.RemotingServerConsoleMode();
				return port;
			}

			/// <summary>
			/// The source keys of the mailbox's Inbox and of its item with the subject.
			/// </summary>
			public byte[][] Keys(string mailbox, string subject)
			{
				using (CSCSession session = new CSCSession())
				using (CSCFolder inbox = Inbox(session, mailbox))
				{
					CSCMessageCollection messages = inbox.Messages(0);
					messages.SetColumns(new PropTag[] { PropTag.PR_SUBJECT_W, PropTag.PR_SOURCE_KEY });
					CSCMessage item = messages.Cast<CSCMessage>().Single(m => (string)m.GetTagValue(PropTag.PR_SUBJECT_W, "") == subject);
					return new byte[][] { (byte[])inbox.GetTagValue(PropTag.PR_SOURCE_KEY, null), (byte[])item.GetTagValue(PropTag.PR_SOURCE_KEY, null) };
				}
			}
		}

		/// <summary>
		/// Bob, signed in, asks the service over loopback remoting to archive one item of his Inbox by
		/// its source key; the item is archived in his store, the other one is not.
		/// </summary>
		[Fact]
		public void AdHocImportArchivesTheChosenItemOverRemoting()
		{
			Seed("bob/Inbox/a.eml", Mail("Bob <bob@exchange.local>", "Chosen"), "bob/Inbox/b.eml", Mail("Bob <bob@exchange.local>", "Other"));
			Configure(false);
			ADUser bob = ADUser.Initalize("sAMAccountName", "bob");
			AppDomain service = AppDomain.CreateDomain("service", null, AppDomain.CurrentDomain.SetupInformation);
			ServiceHost host = (ServiceHost)service.CreateInstanceAndUnwrap(typeof(ServiceHost).Assembly.FullName, typeof(ServiceHost).FullName);
			int port = host.Start();
			byte[][] keys = host.Keys("bob", "Chosen");
			Vision.Remoting.Client.Instance().RegisterObject(typeof(ADHocImports), "localhost", port);
			Environment.SetEnvironmentVariable("WINDOWS_SIGNIN_ACCOUNT", "bob");
			Thread.CurrentPrincipal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
			long last = LastMessage();
			try
			{
				using (IAdHocItemImport import = new ADHocImports())
				{
					import.Initialize(bob.LegacyExchangeDN, keys[0]);
					MessageEntryID archived = import.Import(keys[1]);
					Assert.Equal(new Guid(bob.ExchangeMailboxGUID), import.StoreKey);
					Assert.Equal(new[] { "Chosen" }, Messages(StoreID("bob"), last).Rows.Cast<DataRow>().Select(r => (string)r["Subject"]));
					Assert.Equal("Chosen", new BTMessage(true).GetMessage(archived, StoreSource.Exchange).Rows[0]["Subject"]);
				}
			}
			finally
			{
				// The service's domain stays up: Mono fails now and then when a domain is unloaded
				// while the remoting server and the threads that the service started still run in it.
				Environment.SetEnvironmentVariable("WINDOWS_SIGNIN_ACCOUNT", null);
			}
		}
	}
}
