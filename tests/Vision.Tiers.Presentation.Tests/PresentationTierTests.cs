/*
 * Integration tests for the presentation tier over an archive written through the business tier.
 * Archive is a class fixture, built once and shared by all tests. It sets up the directory address
 * and console, points attachment and index storage at a temp folder, resolves the two SIDs, and
 * adds a store, a root and Inbox folder and two messages. One message's descriptor grants Sales;
 * the other's grants only Alice. SignIn chooses the account through the environment before each
 * login. The tests then check paging, content, audit logging of opens, access from folder and
 * message descriptors, indexing and search, and the revision request flow. Items a test adds stay
 * in the shared store, so filters use the fixture's key, IDs and random word.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Xml;
using Vision.Common;
using Vision.Common.ActiveDirectory;
using Vision.Common.Enums;
using Vision.Common.Storage;
using Vision.Content.Indexing;
using Vision.Content.Indexing.Searches;
using Vision.MAPI.Wrap.Common;
using Vision.MAPI.XML;
using Vision.Tiers.Business;
using Vision.Tiers.Business.Logs.Revision;
using Vision.Tiers.Business.Stores;
using Vision.Tiers.Presentation.Addresses;
using Vision.Tiers.Presentation.Attachments;
using Vision.Tiers.Presentation.Folders;
using Vision.Tiers.Presentation.Log.Revision;
using Vision.Tiers.Presentation.Logins;
using Vision.Tiers.Presentation.Messages;
using Vision.Tiers.Presentation.Searches;
using Vision.Tiers.Presentation.Stores;
using Xunit;

namespace Vision.Tiers.Presentation.Tests
{
	/// <summary>
	/// Alice's mailbox archived through the business tier: an Inbox (readable by Alice) with a
	/// message that its descriptor also opens to the Sales group (Bob) and one that it does not.
	/// Runs against the database of the connection setting and the directory stand-in.
	/// </summary>
	public class Archive
	{
		/// <summary>
		/// Alice is read from the directory; Sales is derived from it in the constructor.
		/// </summary>
		public readonly SecurityIdentifier Alice, Sales;
		/// <summary>
		/// A new key per fixture, so this run's store is picked out by key among stores left by
		/// earlier runs.
		/// </summary>
		public readonly Guid StoreKey = Guid.NewGuid();
		public readonly ItemPrimaryKey2 StoreID, RootID, InboxID;
		public readonly MessageEntryID Shared, Private;
		/// <summary>
		/// "w" plus 8 hex digits, put into both messages' subject and body so searches match only
		/// this run's messages.
		/// </summary>
		public readonly string Word = "w" + Guid.NewGuid().ToString("N").Substring(0, 8);

		public Archive()
		{
			// The directory stand-in as stubs/Directory/start.sh starts it.
			if (Environment.GetEnvironmentVariable("DIRECTORY_SERVER") == null)
				Environment.SetEnvironmentVariable("DIRECTORY_SERVER", "127.0.0.1:3890");
			// The index searchers write to the console when finalized, which fails once the test
			// domain's console stream is finalized before them.
			Console.SetOut(TextWriter.Null);
			// Attachment data and the index go under a temp folder named after the store key.
			string root = Path.Combine(Path.GetTempPath(), "vision-pt-" + StoreKey.ToString("N"));
			PTConfiguration configuration = new PTConfiguration();
			configuration.SetTagValue(ConfigurationTags.AppAttachmentDataLocation, root);
			configuration.SetTagValue(ConfigurationTags.FTIndexDataLocation, Path.Combine(root, "Index"));
			configuration.SetTagValue(ConfigurationTags.SearchUseSearchService, "0");
			Alice = new SecurityIdentifier(ADUser.Initalize("sAMAccountName", "alice").ObjectSid, 0);
			// Keeps Alice's SID up to its last '-' and puts 1120 after it, e.g.
			// S-1-5-21-1-2-3-1105 gives S-1-5-21-1-2-3-1120.
			Sales = new SecurityIdentifier(Alice.Value.Substring(0, Alice.Value.LastIndexOf('-')) + "-1120");

			ItemPrimaryKey2 storeID, rootID, inboxID;
			using (BTStore store = new BTStore())
			{
				// The store is keyed by Alice's binary SID, with the store key given for both byte
				// keys; Commit makes it visible to later connections.
				store.AddExchangeStore(Sid(Alice), LoginOrigin.Windows, "VISION\\alice", "Alice Archer", StoreKey.ToByteArray(),
					StoreKey.ToByteArray(), null, StoreSource.Exchange, LoginAssociation.Sender, out storeID);
				store.Commit();
			}
			using (BTFolder folder = new BTFolder())
			{
				// Root has byte key 1; Inbox has key 2 and names 1 as its parent key. Inbox's
				// descriptor grants Alice with ObjectInherit, so it passes to objects inside.
				folder.AddExchangeFolder(null, storeID, new byte[] { 1 }, null, null, "Root", null, null, FolderFlags.Root, "", out rootID);
				folder.AddExchangeFolder(rootID, storeID, new byte[] { 2 }, new byte[] { 1 }, null, "Inbox", Descriptor(AceFlags.ObjectInherit, Alice),
					null, FolderFlags.None, "IPF.Note", out inboxID);
				folder.Commit();
			}
			StoreID = storeID;
			RootID = rootID;
			InboxID = inboxID;
			// Shared's own descriptor grants Sales, Private's only Alice; both carry the run's
			// word.
			Shared = AddMessage(inboxID, "Budget " + Word, "The budget " + Word + " is approved.", Sales);
			Private = AddMessage(inboxID, "Salary " + Word, "Salaries " + Word + " rise.", Alice);
		}

		/// <summary>
		/// Binary form of a SID, as the store and log records take it.
		/// </summary>
		internal static byte[] Sid(SecurityIdentifier sid)
		{
			byte[] data = new byte[sid.BinaryLength];
			sid.GetBinaryForm(data, 0);
			return data;
		}

		/// <summary>
		/// As Exchange keeps it: a header whose first word is its length, then the descriptor.
		/// </summary>
		internal byte[] Descriptor(AceFlags flags, SecurityIdentifier reader, AceQualifier qualifier = AceQualifier.AccessAllowed)
		{
			// One ACE allowing or denying the reader, by qualifier, with the given inheritance
			// flags; owner and group are Alice.
			RawAcl dacl = new RawAcl(GenericAcl.AclRevision, 1);
			dacl.InsertAce(0, new CommonAce(flags, qualifier, 0x1fffff, reader, false, null));
			RawSecurityDescriptor sd = new RawSecurityDescriptor(ControlFlags.DiscretionaryAclPresent, Alice, Alice, null, dacl);
			// Eight header bytes and then the descriptor; only byte 0 is set, to 8, so a 60-byte
			// descriptor gives 68 bytes whose first word is 8.
			byte[] data = new byte[8 + sd.BinaryLength];
			data[0] = 8;
			sd.GetBinaryForm(data, 8);
			return data;
		}

		/// <summary>
		/// A message from Alice to Bob with a text body, an HTML body (RTF that wraps HTML, stored
		/// uncompressed) and an attachment, as the archiving service adds one.
		/// </summary>
		public MessageEntryID AddMessage(ItemPrimaryKey2 folderID, string subject, string body, SecurityIdentifier reader,
			AceQualifier qualifier = AceQualifier.AccessAllowed)
		{
			// The XML message supplies the sections that the business tier stores as the message's
			// parts.
			XMLMessage xml = new XMLMessage();
			SSPropProblemArray problems = new SSPropProblemArray();
			xml.SetProps(new[] { new SSPropValue(PropTag.PR_SUBJECT_W, subject), new SSPropValue(PropTag.DisplayToW, "Bob Baker") }, ref problems);
			AADRLIST recipients = new AADRLIST { aEntries = new[] { new AADRENTRY { rgPropVals = new[] { new SSPropValue(PropTag.DISPLAY_NAME_W, "Bob Baker"),
				new SSPropValue(PropTag.SMTP_ADDRESS_W, "bob@exchange.local"), new SSPropValue(PropTag.RECIPIENT_TYPE, (int)RECIPIENT.MAPI_TO) } } } };
			xml.ModifyRecipients((uint)MODRECIP.MODRECIP_ADD, recipients);
			uint number;
			IIAttach attach;
			// number is reused below as the attachment row's ID, tying that row to this XML
			// attachment.
			xml.CreateAttach(Guid.Empty, 0, out number, out attach);
			attach.SetProps(new[] { new SSPropValue(PropTag.PR_ATTACH_METHOD, (int)ATTACH.ATTACH_BYVALUE), new SSPropValue(PropTag.PR_DISPLAY_NAME_W, "notes.txt") },
				ref problems);
			xml.SaveChanges(0);

			// UTF-16 text body; its byte length is also passed to BTMessage.Add.
			byte[] text = Encoding.Unicode.GetBytes(body);
			byte[] rtf = Encoding.ASCII.GetBytes(@"{\rtf1\ansi\fromhtml1 {\*\htmltag <html><body><p>}" + body + @"{\*\htmltag </p></body></html>}}");
			MemoryStream compressedRtf = new MemoryStream();
			// A 16-byte header before the plain RTF: the RTF length plus 12, the RTF length, a
			// fixed constant and 0; a 100-byte RTF gives 112, 100.
			foreach (uint value in new uint[] { (uint)rtf.Length + 12, (uint)rtf.Length, 0x414C454D, 0 })
				compressedRtf.Write(BitConverter.GetBytes(value), 0, 4);
			compressedRtf.Write(rtf, 0, rtf.Length);
			byte[] data = Encoding.UTF8.GetBytes("Notes about " + subject);

			ItemPrimaryKey2 messageID, bodyID, rtfID, dataID;
			using (BTMessage message = new BTMessage())
			{
				// Adds the message row with HTML editor format; its ID together with the store ID
				// forms the entry ID.
				message.Add(StoreID, folderID, DateTime.UtcNow, DateTime.UtcNow, DateTime.UtcNow, subject, IMPORTANCE.IMPORTANCE_NORMAL, false,
					EDITORFORMAT.cfHTML, false, true, text.Length, "Alice Archer", "IPM.Note", out messageID);
				MessageEntryID entryID = new MessageEntryID(messageID, StoreID);
				// The eight nodes are stored in this order, and parts[0] to parts[7] are passed to
				// LinkMAPIComponents in the same order, so both lists must stay aligned.
				ItemPrimaryKey2[] parts = message.AddExchangeXMLMessageParts(new XmlNode[] { xml.Message.Section, xml.NamedID, xml.Receivers.Section,
					xml.Senders.Section, xml.Attachments.Section, xml.Recipients.Section, xml.NamedProperties.Section, xml.Binaries })
					.Select(p => p.PartID).ToArray();
				// Body and RTF are stored with checksums of their bytes, then linked as the
				// Unicode body and the RTF.
				message.AddData(new MemoryStream(text), PropTag.PR_BODY_W, ToolBox.GetChecksum(text), 0, out bodyID);
				message.AddData(new MemoryStream(compressedRtf.ToArray()), PropTag.PR_RTF_COMPRESSED, ToolBox.GetChecksum(compressedRtf.ToArray()), 0, out rtfID);
				// The message's own descriptor: the single reader with AceFlags.None and the
				// chosen allow or deny.
				message.AddExchangeData(entryID, Guid.NewGuid().ToByteArray(), new byte[] { 1 }, DateTime.UtcNow,
					Descriptor(AceFlags.None, reader, qualifier));
				message.LinkMAPIComponents(entryID, null, parts[0], parts[1], parts[2], parts[3], parts[4], parts[5], parts[6], parts[7], bodyID,
					DataType.PT_UNICODE, null, DataType.PT_UNSPECIFIED, rtfID);
				using (BTAttachment attachment = new BTAttachment(message))
				{
					attachment.AddData(ToolBox.GetChecksum(data), new MemoryStream(data), ".txt", out dataID);
					// The attachment's entry ID combines number with the message and store IDs.
					attachment.Add(new AttachmentEntryID(new ItemPrimaryKey2((int)number), messageID, StoreID), dataID, "notes.txt", ".txt",
						(uint)ATTACH.ATTACH_BYVALUE, "text/plain", "", "", -1, 0);
				}
				message.IncrementMessageCounters(StoreID, 1, 1, false);
				message.Commit();
			}
			return new MessageEntryID(messageID, StoreID);
		}
	}

	/// <summary>
	/// One Archive instance serves every test in this class.
	/// </summary>
	public class PresentationTierTests : IClassFixture<Archive>
	{
		private readonly Archive _Archive;

		public PresentationTierTests(Archive archive)
		{
			_Archive = archive;
		}

		/// <summary>
		/// The Windows sign-in stand-in gives every token the directory account of this setting.
		/// </summary>
		private static PTSession SignIn(string account)
		{
			// Each call overwrites the process-wide variable, so a login uses the account of the
			// most recent SignIn.
			Environment.SetEnvironmentVariable("WINDOWS_SIGNIN_ACCOUNT", account);
			return PTSession.Login();
		}

		private static string Read(TextReader reader)
		{
			// Disposes the reader once it has been read to the end.
			using (reader)
				return reader.ReadToEnd();
		}

		[Fact]
		public void SessionsSignInAndPageThroughTheirStoresFoldersAndMessages()
		{
			// The admin password is stored under machine-scope data protection; logging in with
			// the plain "secret" succeeds against it.
			byte[] password = ProtectedData.Protect(Encoding.UTF8.GetBytes("secret"), null, DataProtectionScope.LocalMachine);
			new BTLogin().Add(password, LoginOrigin.Internal, "admin", "Administrator");
			Assert.IsType<PTSystemAdminSession>(PTSession.Login("admin", "secret"));
			// A wrong password throws a plain Exception whose message is "Login failure."
			Assert.Equal("Login failure.", Assert.Throws<Exception>(() => PTSession.Login("admin", "wrong")).Message);

			PTSession alice = SignIn("alice");
			// Picked by the fixture's key, since the account can hold stores from earlier runs.
			PTStore store = alice.Stores.Cast<PTStore>().Single(s => s.Key == _Archive.StoreKey);
			Assert.Equal("Alice Archer", store.LoginDisplayName);
			PTFolder inbox = store.Root.Folders.Cast<PTFolder>().Single();
			Assert.Equal("Inbox", inbox.DisplayName);
			PTMessages messages = inbox.Messages;
			// PageSize 1 over the Inbox's two messages gives PageCount 2: Shared on the current
			// page and Private on the next, in the order they were added.
			messages.PageSize = 1;
			Assert.Equal(2u, messages.PageCount);
			Assert.Equal(new EntryID[] { _Archive.Shared }, messages.CurrentPage());
			Assert.Equal(new EntryID[] { _Archive.Private }, messages.NextPage());
			// bob's store list leaves out this store, even though Shared's descriptor lets bob
			// open that message.
			Assert.DoesNotContain(SignIn("bob").Stores.Cast<PTStore>(), s => s.Key == _Archive.StoreKey);
		}

		[Fact]
		public void OpenedMessageGivesItsContentAndOthersOpeningItAreAudited()
		{
			// bob may open Shared because its descriptor grants Sales.
			PTMessage message = SignIn("bob").OpenMessage(_Archive.Shared, true);
			Assert.Equal("Budget " + _Archive.Word, message.Subject);
			Assert.Equal("Alice Archer", message.From);
			Assert.Equal("Bob Baker", message.To);
			Assert.Equal("The budget " + _Archive.Word + " is approved.", Read(message.OpenTextBody()));
			Assert.Contains("<p>The budget " + _Archive.Word + " is approved.</p>", Read(message.OpenHtmlBody("a?id=", "m?id=")));
			PTRecipient recipient = message.Recipients.Cast<PTRecipient>().Single();
			Assert.Equal(new[] { "Bob Baker", "bob@exchange.local" }, new[] { recipient.DisplayName, recipient.SMTPAddress });
			PTAttachment attachment = message.Attachments.Cast<PTAttachment>().Single();
			Assert.Equal("notes.txt", attachment.DisplayName);
			// A second bob session opens the attachment, so two opens by bob are expected in the
			// log.
			using (Stream data = SignIn("bob").OpenAttachment(attachment.EntryID, true).OpenStream())
				Assert.Equal("Notes about Budget " + _Archive.Word, new StreamReader(data).ReadToEnd());

			// The entries are written on threads of their own, under bob's login however the archive names it.
			string bob = BitConverter.ToString(ADUser.Initalize("sAMAccountName", "bob").ObjectSid);
			// Each line is type, entry ID and SID, formatted as the query formats a log row: Data
			// as hex without dashes, SID as hex with dashes.
			string[] expected = { (int)StoreLogEntryType.OpenMessage + " " + message.EntryID + " " + bob,
				(int)StoreLogEntryType.OpenAttachment + " " + attachment.EntryID + " " + bob };
			string[] log = null;
			// Polls up to 50 times, 100 ms apart (about 5 seconds), until both lines appear;
			// Intersect drops every other log entry of the store.
			for (int i = 0; i < 50 && (log == null || log.Length < 2); i++, Thread.Sleep(100))
				using (BTStore store = new BTStore(true))
					log = store.GetLogEntries(_Archive.StoreID).Rows.Cast<DataRow>()
						.Select(r => r["Type"] + " " + BitConverter.ToString((byte[])r["Data"]).Replace("-", "") + " " + BitConverter.ToString((byte[])r["SID"])).Intersect(expected).ToArray();
			// Both sides are sorted because the two entries can be written in either order.
			Assert.Equal(expected.OrderBy(e => e), log.OrderBy(e => e));
		}

		[Fact]
		public void UserWhomTheDescriptorDoesNotGrantIsRefused()
		{
			// Private's descriptor grants only Alice, so bob is refused with "No access." while
			// alice opens it.
			Assert.Equal("No access.", Assert.Throws<Exception>(() => SignIn("bob").OpenMessage(_Archive.Private, true)).Message);
			Assert.Equal("Salary " + _Archive.Word, SignIn("alice").OpenMessage(_Archive.Private, true).Subject);
		}

		/// <summary>
		/// A folder's grant to Sales that its messages inherit, but not its subfolders' items, reaches
		/// a message in it; a message's own deny to Sales outweighs that grant.
		/// </summary>
		[Fact]
		public void FolderGrantReachesItsMessagesAndTheMessagesOwnDenyOutweighsIt()
		{
			ItemPrimaryKey2 teamID;
			using (BTFolder folder = new BTFolder())
			{
				// Team lies under Inbox (parent key 2) with key 3; its Sales grant reaches objects
				// in it, and NoPropagateInherit stops it one level further down.
				folder.AddExchangeFolder(_Archive.InboxID, _Archive.StoreID, new byte[] { 3 }, new byte[] { 2 }, null, "Team",
					_Archive.Descriptor(AceFlags.ObjectInherit | AceFlags.NoPropagateInherit, _Archive.Sales), null, FolderFlags.None, "IPF.Note", out teamID);
				folder.Commit();
			}
			// plan's own descriptor grants only Alice, so bob reaches it through Team's grant;
			// review's own deny to Sales refuses bob.
			MessageEntryID plan = _Archive.AddMessage(teamID, "Plan", "The plan", _Archive.Alice);
			MessageEntryID review = _Archive.AddMessage(teamID, "Review", "The review", _Archive.Sales, AceQualifier.AccessDenied);
			Assert.Equal("Plan", SignIn("bob").OpenMessage(plan, true).Subject);
			Assert.Equal("No access.", Assert.Throws<Exception>(() => SignIn("bob").OpenMessage(review, true)).Message);
		}

		[Fact]
		public void IndexedMessagesLeaveTheNonIndexedListAndSearchesShowOnlyGrantedOnes()
		{
			PTStore store = SignIn("alice").Stores.Cast<PTStore>().Single(s => s.Key == _Archive.StoreKey);
			MessageEntryID[] ours = { _Archive.Shared, _Archive.Private };
			// Only this fixture's two messages are kept, since the list covers every unindexed
			// message in the store; they come in the order Shared, Private.
			List<PTMessage> pending = store.NonIndexedMessages.Cast<PTMessage>().Where(m => ours.Contains(m.EntryID2)).ToList();
			Assert.Equal(ours, pending.Select(m => m.EntryID2));
			PTConfiguration configuration = new PTConfiguration();
			FileIndexIndexStatus[] statuses;
			// Indexes the pending messages with no extra text fields; the parser's statuses are
			// then written back by entry ID, in the same order as pending.
			using (CompundWriter writer = new CompundWriter(configuration))
			{
				MessageIndexParser parser = new MessageIndexParser(configuration, writer);
				parser.Add(pending.Select(m => new MessageDefinition(m, new Vision.Content.Indexing.IndexTags.TextField[0])).ToArray());
				statuses = parser.FileIndexIndexStatus;
			}
			PTStore.SetItemIndexedStatus(pending.Select(m => m.EntryID2).ToArray(), statuses);
			Assert.DoesNotContain(store.NonIndexedMessages.Cast<PTMessage>(), m => ours.Contains(m.EntryID2));

			// Subject and body are both searched for the run's word, which only the two fixture
			// messages contain.
			MessageSearch search = new MessageSearch { SearchBodyText = _Archive.Word, SearchSubjectText = _Archive.Word };
			foreach (string account in new[] { "alice", "bob" })
			{
				PTMessageSearch found = PTMessageSearch.Initialize(_Archive.StoreID, search, SignIn(account), true, 50);
				MessageEntryID[] ids = found.GetChunk(50).Cast<PTMessage>().Select(m => m.EntryID2).ToArray();
				// alice finds both messages, bob only Shared; IDs are sorted by message identifier
				// before comparing.
				Assert.Equal(account == "alice" ? ours : new[] { _Archive.Shared }, ids.OrderBy(i => i.MesssageID.Identifier));
			}
		}

		[Fact]
		public void RevisionRequestIsCreatedAcceptedAndLogged()
		{
			// Added under the root folder with Alice-only access, so the Inbox listings in other
			// tests do not see it.
			MessageEntryID doomed = _Archive.AddMessage(_Archive.RootID, "Leak", "Leaked text", _Archive.Alice);
			PTRevisionStoreRequestCollection requests = new PTRevisionStoreRequestCollection();
			requests.Add(new List<MessageEntryID> { doomed });
			// The request is taken before Commit, which stores it with its description; its
			// Identifier is then looked up among the stored requests.
			PTRevisionRequest request = requests.GetRequests(1).Single();
			requests.Commit("Please remove", false);
			Assert.Contains(new BTRevisionRequestCollection(), r => r.Identifier == request.Identifier && r.Description == "Please remove");

			// The session's constructor binds to the domain's controllers, which Mono cannot list
			// (System.DirectoryServices.ActiveDirectory): Alice's session is given its log here.
			PTRevisionSession session = (PTRevisionSession)FormatterServices.GetUninitializedObject(typeof(PTRevisionSession));
			BTRevisionLog auditor = new BTRevisionLog(_Archive.Alice);
			auditor.StartSession();
			typeof(PTRevisionSession).GetField("_Log", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(session, auditor);
			using (session)
				request.Delete(false, false, session.StartNewLog("Approved", RevisionLogEntry.ItemDeleteApproval), "Approved");

			// After approval the request is gone, and the message still opens but with an empty
			// subject.
			Assert.DoesNotContain(new BTRevisionRequestCollection(), r => r.Identifier == request.Identifier);
			Assert.Equal("", SignIn("alice").OpenMessage(doomed, true).Subject);
			using (BTRevisionLog log = new BTRevisionLog())
			{
				// The last row described "Approved" is taken, since entries from earlier runs stay
				// in the log.
				DataRow entry = log.GetEntries().Rows.Cast<DataRow>().Last(r => (string)r["Description"] == "Approved");
				Assert.Equal((short)RevisionLogEntry.ItemDeleteApproval, Convert.ToInt16(entry["Type"]));
				// The entry's item row gives the message and store IDs, which rebuild the deleted
				// message's entry ID.
				DataRow item = log.GetEntries(new ItemPrimaryKey2(Convert.ToInt32(entry["Identifier"]))).Rows[0];
				Assert.Equal(doomed, new MessageEntryID(Convert.ToInt64(item["MessageID"]), Convert.ToInt32(item["StoreID"])));
			}
		}
	}
}
