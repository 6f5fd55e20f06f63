using System;
using System.Collections;
using System.Collections.Generic;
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
using Microsoft.Office.Interop.Outlook;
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

namespace ValvoLio.OL.Addin.Tests
{
	/// <summary>
	/// Outlook as the add-in meets it: Alice's mailbox on the Exchange stand-in with a message the
	/// archive holds (stamped with its keys, archived with an attachment and indexed) and one it never
	/// archived; the web application on the fixture's ports (stubs/WebHost/start.sh), the Project
	/// Binder stand-in, and an explorer with both messages selected, on a thread of its own. Message
	/// boxes are closed and kept, and the desktop's opener keeps the files it is given.
	/// </summary>
	public class OutlookHost : IDisposable
	{
		public readonly string Word = "w" + Guid.NewGuid().ToString("N").Substring(0, 8);
		public readonly string Root = Path.Combine(Path.GetTempPath(), "vision-outlook-tests");
		public readonly List<string> MessageBoxes = new List<string>();
		public byte[] Archived, NotArchived;
		public Microsoft.Office.Interop.Outlook.Explorer Explorer;
		public ExchExtCallback Callback;
		private CSCSession _Session;
		private global::ProjectBinder.Server _ProjectBinder;

		public OutlookHost()
		{
			Console.SetOut(TextWriter.Null);
			string seed = Path.Combine(Root, Word);
			Directory.CreateDirectory(Path.Combine(seed, "alice", "Inbox"));
			foreach (string subject in new[] { "Budget", "Draft" })
				File.WriteAllText(Path.Combine(seed, "alice", "Inbox", subject + ".eml"), "From: Bob <bob@exchange.local>\r\nTo: Alice <alice@exchange.local>\r\n" +
					"Subject: " + subject + " " + Word + "\r\n\r\nThe " + subject + " " + Word + ".\r\n");
			Environment.SetEnvironmentVariable("EXCHANGE_MAPI_SEED", seed);
			Environment.SetEnvironmentVariable("WINDOWS_SIGNIN_ACCOUNT", "alice");
			File.WriteAllText(Path.Combine(Root, "xdg-open"), "#!/bin/sh\necho \"$1\" >> " + Path.Combine(Root, "opened") + "\n");
			Process.Start("chmod", "+x " + Path.Combine(Root, "xdg-open")).WaitForExit();
			Environment.SetEnvironmentVariable("PATH", Root + ":" + Environment.GetEnvironmentVariable("PATH"));

			_Session = new CSCSession();
			_Session.Logon("alice");
			CSCMsgStore store = _Session.OpenDefaultStore();
			CSCFolder inbox = store.Root.MailBox.Inbox;
			using (CSCMessageCollection contents = inbox.Messages(0))
				foreach (CSCMessage row in contents)
					if (((string)row.GetTagValue(PropTag.PR_SUBJECT_W, "")).StartsWith("Budget"))
						Archived = (byte[])row.GetTagValue(PropTag.PR_ENTRYID, null);
					else
						NotArchived = (byte[])row.GetTagValue(PropTag.PR_ENTRYID, null);
			Archive(inbox, (byte[])store.GetTagValue(PropTag.PR_RECORD_KEY, null));
			Host("stop");
			Host("");
			_ProjectBinder = new global::ProjectBinder.Server("http://127.0.0.1:8389/ProjectBinder/");

			ManualResetEvent ready = new ManualResetEvent(false);
			Thread outlook = new Thread(delegate ()
			{
				Explorer = new Microsoft.Office.Interop.Outlook.Explorer();
				Callback = new ExchExtCallback(Explorer, _Session.COMObject.COMPointer, store.COMObject.COMPointer, 12u << 16);
				Callback.Selection.Add(Archived);
				Callback.Selection.Add(NotArchived);
				System.Windows.Forms.Timer boxes = new System.Windows.Forms.Timer { Interval = 200 };
				boxes.Tick += delegate
				{
					foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToArray())
					{
						MessageBoxes.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
						box.Close();
					}
				};
				boxes.Start();
				Explorer.Shown += delegate { ready.Set(); };
				Application.Run(Explorer);
			});
			outlook.IsBackground = true;
			outlook.Start();
			ready.WaitOne();
		}

		/// <summary>
		/// Runs on the explorer's thread, as Outlook's user does.
		/// </summary>
		public T Ui<T>(Func<T> action)
		{
			return (T)Explorer.Invoke(action);
		}

		public string[] Opened
		{
			get { return File.Exists(Path.Combine(Root, "opened")) ? File.ReadAllLines(Path.Combine(Root, "opened")) : new string[0]; }
		}

		public static IEnumerable<Control> All(Control control)
		{
			return control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
		}

		public static Control Find(Control window, string name)
		{
			return window.Controls.Find(name, true)[0];
		}

		/// <summary>
		/// Lets the windows work until the value is there or 20 seconds are up.
		/// </summary>
		public static T Wait<T>(Func<T> value) where T : class
		{
			Stopwatch watch = Stopwatch.StartNew();
			T result = value();
			while (result == null && watch.ElapsedMilliseconds < 20000)
			{
				Application.DoEvents();
				Thread.Sleep(50);
				result = value();
			}
			return result;
		}

		public static Form Window(string title)
		{
			return Wait(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text.EndsWith(title)));
		}

		/// <summary>
		/// As the archiving service keeps an archived message: stamped with its source and change key,
		/// and in Alice's archive store (known by the mailbox's record key) with its text body and an
		/// attachment, indexed.
		/// </summary>
		private void Archive(CSCFolder inbox, byte[] recordKey)
		{
			using (CSCMessage message = inbox.OpenMessage(Archived))
			{
				Hashtable problems = null;
				message.SetProps(new[] {
					CSCValue.GetValueObject(new SSPropValue(PropTag.VISION_DEMANDARCHIVE_SOURCEKEY, message.GetTagValue(PropTag.PR_SOURCE_KEY, null))),
					CSCValue.GetValueObject(new SSPropValue(PropTag.VISION_DEMANDARCHIVE_CHANGEKEY, message.GetTagValue(PropTag.PR_CHANGE_KEY, null))) }, ref problems);
				message.Save(SAVE.KEEP_OPEN_READWRITE);
			}

			Filters.TextFilter.Register();
			PTConfiguration configuration = new PTConfiguration();
			configuration.SetTagValue(ConfigurationTags.AppAttachmentDataLocation, Root);
			configuration.SetTagValue(ConfigurationTags.FTIndexDataLocation, Path.Combine(Root, Word + "-index"));
			configuration.SetTagValue(ConfigurationTags.SearchUseSearchService, "0");
			SecurityIdentifier alice = new SecurityIdentifier(ADUser.Initalize("sAMAccountName", "alice").ObjectSid, 0);
			byte[] sid = new byte[alice.BinaryLength];
			alice.GetBinaryForm(sid, 0);
			ItemPrimaryKey2 storeID, rootID, inboxID, messageID, bodyID, dataID;
			using (BTStore stores = new BTStore())
			{
				stores.AddExchangeStore(sid, LoginOrigin.Windows, "VISION\\alice", "Alice Archer", Guid.NewGuid().ToByteArray(), recordKey, null,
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
			xml.SetProps(new[] { new SSPropValue(PropTag.PR_SUBJECT_W, "Budget " + Word), new SSPropValue(PropTag.DisplayToW, "Alice Archer") }, ref xmlProblems);
			uint number;
			IIAttach attach;
			xml.CreateAttach(Guid.Empty, 0, out number, out attach);
			attach.SetProps(new[] { new SSPropValue(PropTag.PR_ATTACH_METHOD, (int)ATTACH.ATTACH_BYVALUE), new SSPropValue(PropTag.PR_DISPLAY_NAME_W, "notes.txt") },
				ref xmlProblems);
			xml.SaveChanges(0);
			byte[] text = Encoding.Unicode.GetBytes("The budget " + Word + " is approved.");
			byte[] data = Encoding.UTF8.GetBytes("Notes about " + Word);
			MessageEntryID entryID;
			using (BTMessage message = new BTMessage())
			{
				message.Add(storeID, inboxID, DateTime.UtcNow, DateTime.UtcNow, DateTime.UtcNow, "Budget " + Word, IMPORTANCE.IMPORTANCE_NORMAL, true,
					EDITORFORMAT.cfText, false, true, text.Length, "Bob Baker", "IPM.Note", out messageID);
				entryID = new MessageEntryID(messageID, storeID);
				ItemPrimaryKey2[] parts = message.AddExchangeXMLMessageParts(new XmlNode[] { xml.Message.Section, xml.NamedID, xml.Receivers.Section,
					xml.Senders.Section, xml.Attachments.Section, xml.Recipients.Section, xml.NamedProperties.Section, xml.Binaries }).Select(p => p.PartID).ToArray();
				message.AddData(new MemoryStream(text), PropTag.PR_BODY_W, ToolBox.GetChecksum(text), 0, out bodyID);
				message.AddExchangeData(entryID, Guid.NewGuid().ToByteArray(), new byte[] { 1 }, DateTime.UtcNow, Descriptor(alice));
				message.LinkMAPIComponents(entryID, null, parts[0], parts[1], parts[2], parts[3], parts[4], parts[5], parts[6], parts[7], bodyID,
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
			PTMessage archived = PTSession.Login().OpenMessage(entryID, true);
			FileIndexIndexStatus[] statuses;
			using (CompundWriter writer = new CompundWriter(configuration))
			{
				MessageIndexParser parser = new MessageIndexParser(configuration, writer);
				parser.Add(new[] { new MessageDefinition(archived, new Vision.Content.Indexing.IndexTags.TextField[0]) });
				statuses = parser.FileIndexIndexStatus;
			}
			PTStore.SetItemIndexedStatus(new[] { archived.EntryID2 }, statuses);
		}

		private static byte[] Descriptor(SecurityIdentifier user)
		{
			RawAcl dacl = new RawAcl(GenericAcl.AclRevision, 1);
			dacl.InsertAce(0, new CommonAce(AceFlags.None, AceQualifier.AccessAllowed, 0x1fffff, user, false, null));
			RawSecurityDescriptor sd = new RawSecurityDescriptor(ControlFlags.DiscretionaryAclPresent, user, user, null, dacl);
			byte[] descriptor = new byte[8 + sd.BinaryLength];
			descriptor[0] = 8;
			sd.GetBinaryForm(descriptor, 8);
			return descriptor;
		}

		/// <summary>
		/// The site on its own ports and folder; its searcher keeps the index it first read, so it is
		/// started afresh on this one.
		/// </summary>
		private void Host(string argument)
		{
			ProcessStartInfo start = new ProcessStartInfo("bash", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../stubs/WebHost/start.sh") + " " + argument);
			start.UseShellExecute = false;
			start.RedirectStandardOutput = true;
			start.EnvironmentVariables["WEB_PORT"] = "8388";
			start.EnvironmentVariables["WEB_FASTCGI_PORT"] = "9388";
			start.EnvironmentVariables["WEB_STATE"] = Path.Combine(Path.GetTempPath(), "vision-web-outlook-tests");
			using (Process process = Process.Start(start))
			{
				process.StandardOutput.ReadToEnd();
				process.WaitForExit();
			}
		}

		public void Dispose()
		{
			Explorer.Invoke(new Action(Explorer.Close));
			_ProjectBinder.Dispose();
			Host("stop");
		}
	}
}
