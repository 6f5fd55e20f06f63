// Plays Outlook's part for the Outlook add-in: logs on to Alice's mailbox on the Exchange
// stand-in as Outlook's MAPI session, shows an explorer and installs the add-in in it through Connect,
// as Outlook installs an Exchange client extension; then plays the user at the toolbar: searches the
// archive and opens the attachment of the message found, creates a project, sends the message
// selected in the explorer to it and shows the favourites. Before that it plays the archive: the
// mailbox's message is archived (business tier, full-text index) and stamped with its archive keys,
// and the web application is started on that archive. Needs MariaDB with the archive database, the
// directory stand-in and a build; an optional argument keeps the windows open that many seconds.
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;
using ValvoLio.OL.Addin;
using Vision.Common;
using Vision.Common.ActiveDirectory;
using Vision.Common.Enums;
using Vision.Common.Storage;
using Vision.Content.Indexing;
using Vision.MAPI.CSharp.Client;
using Vision.MAPI.CSharp.Client.Collections;
using Vision.MAPI.CSharp.Client.Items;
using Vision.MAPI.CSharp.Client.Values;
using Vision.MAPI.Wrap.Common;
using Vision.MAPI.XML;
using Vision.Tiers.Business;
using Vision.Tiers.Presentation;
using Vision.Tiers.Presentation.Logins;
using Vision.Tiers.Presentation.Messages;
using Vision.Tiers.Presentation.Stores;

namespace Outlook
{
	public static class Program
	{
		private static readonly string Root = Path.Combine(Path.GetTempPath(), "vision-outlook");
		private static readonly string Word = "w" + Guid.NewGuid().ToString("N").Substring(0, 8);

		[STAThread]
		private static void Main(string[] args)
		{
			int stay = args.Length > 0 ? int.Parse(args[0]) : 0;
			Directory.CreateDirectory(Root);
			string seed = Path.Combine(Root, "seed-" + Word);
			Directory.CreateDirectory(Path.Combine(seed, "alice", "Inbox"));
			File.WriteAllText(Path.Combine(seed, "alice", "Inbox", "budget.eml"), "From: Bob <bob@exchange.local>\r\nTo: Alice <alice@exchange.local>\r\n" +
				"Subject: Budget " + Word + "\r\nDate: Mon, 01 Jun 2020 10:00:00 +0000\r\n\r\nThe budget " + Word + " is approved.\r\n");
			Environment.SetEnvironmentVariable("EXCHANGE_MAPI_SEED", seed);
			// The desktop's opener: it shows what it is given to open.
			string opener = Path.Combine(Root, "bin");
			Directory.CreateDirectory(opener);
			File.WriteAllText(Path.Combine(opener, "xdg-open"), "#!/bin/sh\necho \"Opened $1: $(cat \"$1\")\"\n");
			Process.Start("chmod", "+x " + Path.Combine(opener, "xdg-open")).WaitForExit();
			Environment.SetEnvironmentVariable("PATH", opener + ":" + Environment.GetEnvironmentVariable("PATH"));

			// Outlook's MAPI session on Alice's mailbox, and the message in its Inbox.
			CSCSession session = new CSCSession();
			session.Logon("alice");
			CSCMsgStore store = session.OpenDefaultStore();
			CSCFolder inbox = store.Root.MailBox.Inbox;
			byte[] entryID = null;
			using (CSCMessageCollection contents = inbox.Messages(0))
				foreach (CSCMessage row in contents)
					entryID = (byte[])row.GetTagValue(PropTag.PR_ENTRYID, null);
			byte[] recordKey = (byte[])store.GetTagValue(PropTag.PR_RECORD_KEY, null);
			Archive(inbox, entryID, recordKey, Root, Word);
			Console.WriteLine("Archived: Budget " + Word + " with notes.txt");
			// The site's searcher keeps the index it first read, so it is started afresh on this one.
			string host = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../stubs/WebHost/start.sh");
			Process.Start("bash", host + " stop").WaitForExit();
			Process.Start("bash", host).WaitForExit();

			using (new ProjectBinder.Server("http://127.0.0.1:8089/ProjectBinder/"))
			{
				Explorer explorer = new Explorer();
				explorer.StartPosition = FormStartPosition.Manual;
				explorer.Location = new System.Drawing.Point(0, 0);
				ExchExtCallback callback = new ExchExtCallback(explorer, session.COMObject.COMPointer, store.COMObject.COMPointer, 12u << 16);
				callback.Selection.Add(entryID);
				Connect addin = new Connect();
				explorer.Shown += delegate
				{
					// Outlook installs its extensions in the explorer once it is up.
					addin.Install(callback, 1, 0);
					try
					{
						PlayUser(explorer);
					}
					catch (System.Exception e)
					{
						Console.WriteLine("Failed: " + e);
					}
					Wait(() => false, stay * 1000);
					addin.Dispose();
					explorer.Close();
				};
				Application.Run(explorer);
			}
		}

		private static void PlayUser(Explorer explorer)
		{
			CommandBar bar = explorer.CommandBars[Connect.SharedAddinName];
			Console.WriteLine("Toolbar " + bar.Name + ": " + string.Join(", ", Enumerable.Range(1, bar.Controls.Count).Select(i => bar.Controls[i].Caption)));

			// The search button: the search window finds the message and previews it.
			((CommandBarButton)bar.Controls[1]).Execute();
			Form search = Window(" - Search", 480, 0);
			Find(search, "txtMessageSearchString").Text = Word;
			((Button)Find(search, "cmdMessageSearch")).PerformClick();
			DataGridView messages = (DataGridView)Find(search, "gridMessages").Controls[0];
			Console.WriteLine("Search for " + Word + ": " + string.Join(", ", messages.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[2].Value)));
			// A double click on the attachment in the preview opens it.
			Control attachment = Wait(() => All(search).FirstOrDefault(c => c.GetType().Name == "AttachmentTextPair"), 10000);
			Console.WriteLine("Preview: " + attachment.Text);
			typeof(Control).GetMethod("OnMouseDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance)
				.Invoke(attachment, new object[] { new MouseEventArgs(MouseButtons.Left, 2, 5, 5, 0) });

			// The project tree button: a new project, made a favourite, gets the selected item.
			((CommandBarButton)bar.Controls[3]).Execute();
			Form binder = Window(" - Project Binder", 0, 560);
			Find(binder, "txtProjectName").Text = "Budget review " + Word;
			((Button)Find(binder, "cmdNewProject")).PerformClick();
			TreeView tree = (TreeView)Find(binder, "treeProjects");
			tree.SelectedNode = tree.Nodes.Cast<TreeNode>().Last();
			((Button)Find(binder, "cmdAddToFavorites")).PerformClick();
			((Button)Find(binder, "cmdSendItems")).PerformClick();
			Console.WriteLine(((StatusBar)Find(binder, "statusProjects")).Text);
			Console.WriteLine("Project tree: " + string.Join(", ", tree.Nodes.Cast<TreeNode>().Select(n => n.Text)));

			// The favourites button: the favourites fetched from the Project Binder.
			((CommandBarButton)bar.Controls[2]).Execute();
			Form favorites = Window(" - Favorites", 480, 620);
			ListBox list = (ListBox)All(favorites).First(c => c is ListBox);
			Wait(() => list.Items.Count > 0 ? list : null, 10000);
			Console.WriteLine("Favorites: " + string.Join(", ", list.Items.Cast<object>()));
		}

		/// <summary>
		/// The window with the title, put where the user wants it.
		/// </summary>
		private static Form Window(string title, int x, int y)
		{
			Form window = Wait(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text.EndsWith(title)), 10000);
			window.Location = new System.Drawing.Point(x, y);
			return window;
		}

		public static Control Find(Control window, string name)
		{
			return window.Controls.Find(name, true)[0];
		}

		public static System.Collections.Generic.IEnumerable<Control> All(Control control)
		{
			return control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
		}

		/// <summary>
		/// Lets the windows work until the value is there or the time is up.
		/// </summary>
		public static T Wait<T>(Func<T> value, int milliseconds)
		{
			Stopwatch watch = Stopwatch.StartNew();
			T result = value();
			while (result == null && watch.ElapsedMilliseconds < milliseconds)
			{
				Application.DoEvents();
				Thread.Sleep(50);
				result = value();
			}
			return result;
		}

		private static bool Wait(Func<bool> done, int milliseconds)
		{
			return Wait(() => done() ? (object)true : null, milliseconds) != null;
		}

		/// <summary>
		/// As the archiving service keeps the mailbox's message: stamped with its source and change key,
		/// and in Alice's archive store (known by the mailbox's record key) with its text body and an
		/// attachment, indexed (attachments and index under the root; the word is in subject and texts).
		/// </summary>
		public static void Archive(CSCFolder inbox, byte[] entryID, byte[] recordKey, string root, string word)
		{
			using (CSCMessage message = inbox.OpenMessage(entryID))
			{
				Hashtable problems = null;
				message.SetProps(new[] {
					CSCValue.GetValueObject(new SSPropValue(PropTag.VISION_DEMANDARCHIVE_SOURCEKEY, message.GetTagValue(PropTag.PR_SOURCE_KEY, null))),
					CSCValue.GetValueObject(new SSPropValue(PropTag.VISION_DEMANDARCHIVE_CHANGEKEY, message.GetTagValue(PropTag.PR_CHANGE_KEY, null))) }, ref problems);
				message.Save(SAVE.KEEP_OPEN_READWRITE);
			}

			PTConfiguration configuration = new PTConfiguration();
			configuration.SetTagValue(ConfigurationTags.AppAttachmentDataLocation, root);
			configuration.SetTagValue(ConfigurationTags.FTIndexDataLocation, Path.Combine(root, "Index"));
			configuration.SetTagValue(ConfigurationTags.SearchUseSearchService, "0");
			ADUser user = ADUser.Initalize("sAMAccountName", "alice");
			SecurityIdentifier alice = new SecurityIdentifier(user.ObjectSid, 0);
			byte[] sid = new byte[alice.BinaryLength];
			alice.GetBinaryForm(sid, 0);
			ItemPrimaryKey2 storeID, rootID, inboxID;
			using (BTStore stores = new BTStore())
			{
				stores.AddExchangeStore(sid, LoginOrigin.Windows, "VISION\\alice", "Alice Archer", user.ExchangeMailboxGUID, recordKey, null,
					StoreSource.Exchange, LoginAssociation.Sender, out storeID);
				stores.Commit();
			}
			using (BTFolder folders = new BTFolder())
			{
				folders.AddExchangeFolder(null, storeID, new byte[] { 1 }, null, null, "Root", null, null, FolderFlags.Root, "", out rootID);
				folders.AddExchangeFolder(rootID, storeID, new byte[] { 2 }, new byte[] { 1 }, null, "Inbox", null, null, FolderFlags.None, "IPF.Note", out inboxID);
				folders.Commit();
			}

			XMLMessage xml = new XMLMessage();
			SSPropProblemArray xmlProblems = new SSPropProblemArray();
			xml.SetProps(new[] { new SSPropValue(PropTag.PR_SUBJECT_W, "Budget " + word), new SSPropValue(PropTag.DisplayToW, "Alice Archer"),
				new SSPropValue(PropTag.SENDER_NAME_W, "Bob Baker"), new SSPropValue(PropTag.SENDER_EMAIL_ADDRESS_W, "bob@exchange.local"),
				new SSPropValue(PropTag.SENDER_ADDRTYPE_W, "SMTP") }, ref xmlProblems);
			uint number;
			IIAttach attach;
			xml.CreateAttach(Guid.Empty, 0, out number, out attach);
			attach.SetProps(new[] { new SSPropValue(PropTag.PR_ATTACH_METHOD, (int)ATTACH.ATTACH_BYVALUE), new SSPropValue(PropTag.PR_DISPLAY_NAME_W, "notes.txt") },
				ref xmlProblems);
			xml.SaveChanges(0);

			byte[] text = Encoding.Unicode.GetBytes("The budget " + word + " is approved.");
			byte[] data = Encoding.UTF8.GetBytes("Notes about the budget " + word);
			ItemPrimaryKey2 messageID, bodyID, dataID;
			MessageEntryID messageEntryID;
			using (BTMessage message = new BTMessage())
			{
				message.Add(storeID, inboxID, DateTime.UtcNow, DateTime.UtcNow, DateTime.UtcNow, "Budget " + word, IMPORTANCE.IMPORTANCE_NORMAL, true,
					EDITORFORMAT.cfText, false, true, text.Length, "Bob Baker", "IPM.Note", out messageID);
				messageEntryID = new MessageEntryID(messageID, storeID);
				ItemPrimaryKey2[] parts = message.AddExchangeXMLMessageParts(new XmlNode[] { xml.Message.Section, xml.NamedID, xml.Receivers.Section,
					xml.Senders.Section, xml.Attachments.Section, xml.Recipients.Section, xml.NamedProperties.Section, xml.Binaries }).Select(p => p.PartID).ToArray();
				message.AddData(new MemoryStream(text), PropTag.PR_BODY_W, ToolBox.GetChecksum(text), 0, out bodyID);
				message.AddExchangeData(messageEntryID, Guid.NewGuid().ToByteArray(), new byte[] { 1 }, DateTime.UtcNow, Descriptor(alice));
				message.LinkMAPIComponents(messageEntryID, null, parts[0], parts[1], parts[2], parts[3], parts[4], parts[5], parts[6], parts[7], bodyID,
					DataType.PT_UNICODE, null, DataType.PT_UNSPECIFIED, null);
				using (BTAttachment attachment = new BTAttachment(message))
				{
					attachment.AddData(ToolBox.GetChecksum(data), new MemoryStream(data), ".txt", out dataID);
					attachment.Add(new AttachmentEntryID(new ItemPrimaryKey2((int)number), messageID, storeID), dataID, "notes.txt", ".txt",
						(uint)ATTACH.ATTACH_BYVALUE, "text/plain", "", "", -1, 0);
				}
				message.IncrementMessageCounters(storeID, 1, 1, false);
				message.Commit();
			}

			PTMessage archived = PTSession.Login().OpenMessage(messageEntryID, true);
			FileIndexIndexStatus[] statuses;
			using (CompundWriter writer = new CompundWriter(configuration))
			{
				MessageIndexParser parser = new MessageIndexParser(configuration, writer);
				parser.Add(new[] { new MessageDefinition(archived, new Vision.Content.Indexing.IndexTags.TextField[0]) });
				statuses = parser.FileIndexIndexStatus;
			}
			PTStore.SetItemIndexedStatus(new[] { archived.EntryID2 }, statuses);
		}

		/// <summary>
		/// As Exchange keeps it: a header whose first word is its length, then a descriptor that lets
		/// the user read.
		/// </summary>
		private static byte[] Descriptor(SecurityIdentifier user)
		{
			RawAcl dacl = new RawAcl(GenericAcl.AclRevision, 1);
			dacl.InsertAce(0, new CommonAce(AceFlags.None, AceQualifier.AccessAllowed, 0x1fffff, user, false, null));
			RawSecurityDescriptor sd = new RawSecurityDescriptor(ControlFlags.DiscretionaryAclPresent, user, user, null, dacl);
			byte[] data = new byte[8 + sd.BinaryLength];
			data[0] = 8;
			sd.GetBinaryForm(data, 8);
			return data;
		}
	}
}
