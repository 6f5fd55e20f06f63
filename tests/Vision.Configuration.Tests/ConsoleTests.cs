/*
 * Drives the configuration console's sections in code and checks what they change in the database
 * and the directory. Each test connects a MainForm with the saved connection through Connected,
 * shows the section under test in a form with Host, and reaches its private fields and handlers
 * through Field and Call. It then reads the stored state back through business-tier classes. Test
 * stores get names with a random suffix, so repeated runs on the same database don't collide.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using Vision.Common;
using Vision.Common.ActiveDirectory;
using Vision.Common.MBXManagement;
using Vision.Common.Storage;
using Vision.Configuration.Revision;
using Vision.Tiers.Business;
using Vision.Tiers.Business.Management;
using Vision.Content.Indexing;
using Vision.Tiers.Presentation;
using Vision.Tiers.Presentation.Log.Revision;
using Vision.Tiers.Presentation.Messages;
using Vision.Tiers.Presentation.Stores;
using Xunit;

namespace Vision.Configuration.Tests
{
	/// <summary>
	/// The console's sections, shown in a form under Xvfb, against the database of the connection
	/// setting and the directory stand-in.
	/// </summary>
	public class ConsoleTests
	{
		/// <summary>
		/// xUnit makes a new instance for each test. So every test starts with the directory
		/// address defaulted only when the environment gives none, and with no temporary connection
		/// string left over from an earlier test.
		/// </summary>
		public ConsoleTests()
		{
			if (Environment.GetEnvironmentVariable("DIRECTORY_SERVER") == null)
				Environment.SetEnvironmentVariable("DIRECTORY_SERVER", "127.0.0.1:3890");
			BTBase.TemporaryConnectionString = null;
		}

		private static T Field<T>(object owner, string name)
		{
			// Finds non-public instance fields of the owner's runtime type. A wrong name, or a
			// private field declared on a base class, gives null and so a NullReferenceException.
			return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
		}

		private static void Call(object owner, string name)
		{
			MethodInfo method = owner.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance);
			// A handler with parameters gets (null, EventArgs.Empty) as its sender and event
			// arguments; a method without parameters gets none.
			method.Invoke(owner, method.GetParameters().Length == 0 ? null : new object[] { null, EventArgs.Empty });
		}

		/// <summary>
		/// Shows the control in a form, so that its grids bind.
		/// </summary>
		private static T Host<T>(T control) where T : Control
		{
			Form form = new Form();
			control.Dock = DockStyle.Fill;
			form.Controls.Add(control);
			form.Show();
			// Show only queues the window messages; DoEvents runs them before the test reads the
			// control.
			Application.DoEvents();
			return control;
		}

		/// <summary>
		/// The main form connected through its database section with the saved connection.
		/// </summary>
		private static MainForm Connected()
		{
			MainForm form = new MainForm();
			form.Show();
			// The connect handler of the database section is run directly, as a click would run
			// it. PropertyColl being set afterwards is the sign that the connection worked.
			Field<MSSqlDatabase>(form, "_Database").cmdConnect_Click(null, EventArgs.Empty);
			Assert.NotNull(MainForm.PropertyColl);
			return form;
		}

		private static ItemPrimaryKey2 AddStore(string name)
		{
			ItemPrimaryKey2 storeID;
			// One random GUID serves as the store key and as the two other key arguments, so every
			// call adds a new store.
			byte[] key = Guid.NewGuid().ToByteArray();
			using (BTStore store = new BTStore())
			{
				store.AddExchangeStore(key, LoginOrigin.Windows, "VISION\\" + name, name, key, key, null, StoreSource.Exchange, LoginAssociation.Sender, out storeID);
				// Commit saves the store before the using block disposes it. The new ID comes back
				// through the out parameter.
				store.Commit();
			}
			return storeID;
		}

		[Fact]
		public void Connection_SavedSettingOpensSections_WrongServerIsReported()
		{
			MainForm form = Connected();
			MSSqlDatabase database = Field<MSSqlDatabase>(form, "_Database");
			Assert.Contains("Mailboxes:", database.lblApplicationStatus.Text);
			DevExpress.XtraNavBar.NavBarControl navBar = Field<DevExpress.XtraNavBar.NavBarControl>(form, "navBarConfiguration");
			navBar.ActiveGroup = Field<DevExpress.XtraNavBar.NavBarGroup>(form, "navBarGroupMainSettings");
			// Activating the main settings group must put a MainSettings section as the first
			// control of the right split panel.
			Assert.IsType<MainSettings>(Field<SplitContainerControl>(form, "splitContainerControl1").Panel2.Controls[0]);

			MSSqlDatabase wrong = new MSSqlDatabase();
			bool established = false;
			wrong.ConnectionEstablished += delegate { established = true; };
			wrong.chkSavedConnection.Checked = false;
			// The comma form names port 1 on the loopback address, where the test expects no
			// server. The connection must then fail: the event never fires, the status label shows
			// the error and no temporary connection string is set.
			wrong.txtServer.Text = "127.0.0.1,1";
			wrong.cboDatabase.Text = "ValvoLio";
			wrong.cmdConnect_Click(null, EventArgs.Empty);
			Assert.False(established);
			Assert.NotEqual("", wrong.lblStatus.Text);
			Assert.Null(BTBase.TemporaryConnectionString);
		}

		[Fact]
		public void Settings_SavedThroughPages_AreReadBack()
		{
			MainForm form = Connected();
			MainSettingsExchange exchange = Host(new MainSettingsExchange());
			Field<TextEdit>(exchange, "txtRemotingPort").Text = "8090";
			MainSettingsFullTextIndex fullText = Host(new MainSettingsFullTextIndex());
			Field<TextEdit>(fullText, "txtThreadCount").Text = "4";
			// Update writes the values of both pages. The second Connected reloads them from the
			// database into new page instances.
			MainForm.PropertyColl.Update();

			Connected();
			Assert.Equal("8090", Field<TextEdit>(Host(new MainSettingsExchange()), "txtRemotingPort").Text);
			Assert.Equal("4", Field<TextEdit>(Host(new MainSettingsFullTextIndex()), "txtThreadCount").Text);
		}

		[Fact]
		public void ThreadCount_RefusesOverTen_TurnsZeroIntoThree()
		{
			Connected();
			TextEdit threads = Field<TextEdit>(Host(new MainSettingsExchange()), "txtThreadCount");
			// The field accepts 7 and refuses 12, keeping 7. It turns 0 into 3, and it refuses
			// text that isn't a number, keeping 3.
			threads.Text = "7";
			threads.Text = "12";
			Assert.Equal("7", threads.Text);
			threads.Text = "0";
			Assert.Equal("3", threads.Text);
			threads.Text = "x";
			Assert.Equal("3", threads.Text);
		}

		[Fact]
		public void DirectoryTree_ShowsDomain_AndEnabledMailboxIsStored()
		{
			Connected();
			ActiveDirectory directory = Host(new ActiveDirectory());
			directory.cmdConnect_Click(null, EventArgs.Empty);
			TreeView tree = Field<TreeView>(directory.Users, "treeADObjects");
			Assert.Equal("vision.local", tree.Nodes[0].Text);
			TreeNode staff = tree.Nodes[0].Nodes.Cast<TreeNode>().First(n => n.Text.StartsWith("Staff"));
			// Users are looked up under Staff only after it is selected, as a click would select
			// it.
			tree.SelectedNode = staff;
			TreeNode alice = staff.Nodes.Cast<TreeNode>().First(n => n.Text.StartsWith("Alice Archer"));

			// Each user node carries its ADMBXManagementObject in Tag. The properties dialog saves
			// the archive check when OK is clicked.
			ADMBXManagementObject mailbox = (ADMBXManagementObject)alice.Tag;
			ActiveDirectoryObjectProperties properties = new ActiveDirectoryObjectProperties(mailbox);
			properties.chkArchive.CheckState = CheckState.Checked;
			properties.cmdOK_Click(null, EventArgs.Empty);

			directory.cmdConnect_Click(null, EventArgs.Empty);
			directory.cmdConnect_Click(null, EventArgs.Empty);
			bool journal;
			// After reconnecting, the database must report the mailbox as archived and not as a
			// journal account.
			Assert.Equal(CheckState.Checked, directory.DataBaseStateForADObject(mailbox.ADObject, out journal));
			Assert.False(journal);
		}

		[Fact]
		public void DirectoryTree_UserPromotedToJournalAccount_LeavesTree()
		{
			Connected();
			ActiveDirectory directory = Host(new ActiveDirectory());
			directory.cmdConnect_Click(null, EventArgs.Empty);
			TreeView tree = Field<TreeView>(directory.Users, "treeADObjects");
			TreeNode staff = tree.Nodes[0].Nodes.Cast<TreeNode>().First(n => n.Text.StartsWith("Staff"));
			tree.SelectedNode = staff;
			TreeNode bob = staff.Nodes.Cast<TreeNode>().First(n => n.Text.StartsWith("Bob Baker"));
			tree.SelectedNode = bob;

			// The promotion asks Yes/No in a modal message box: a timer on the UI thread answers it.
			Timer answer = new Timer { Interval = 200 };
			answer.Tick += delegate
			{
				foreach (Form open in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToArray())
					open.DialogResult = DialogResult.Yes;
			};
			answer.Start();
			// The handler runs on this thread and blocks in its modal box. It goes on only when
			// the timer's tick, run by that box's message loop, sets the answer.
			Call(directory.Users, "PromoteToJournalAccount_Clicked");
			answer.Stop();

			// A promoted user leaves the Staff node and is marked as journal in the database.
			// After reconnecting, the user is listed among the journal accounts by distinguished
			// name in the second column.
			Assert.DoesNotContain(staff.Nodes.Cast<TreeNode>(), n => n.Text.StartsWith("Bob Baker"));
			ADMBXManagementObject mailbox = (ADMBXManagementObject)bob.Tag;
			bool journal;
			directory.DataBaseStateForADObject(mailbox.ADObject, out journal);
			Assert.True(journal);
			directory.cmdConnect_Click(null, EventArgs.Empty);
			directory.cmdConnect_Click(null, EventArgs.Empty);
			Assert.Contains(Field<ListView>(directory.JournalAccounts, "listJournalAccounts").Items.Cast<ListViewItem>(), i => i.SubItems[1].Text == mailbox.ADObject.DN);
			// Switches journaling back off for the user in the database, without creating a logon
			// account.
			new BTMBXManagement().NLUpdateJornalingFeature(mailbox, mailbox.ADObject.OpenParent().ObjectGuid, false, false, ADJournalAccountLogOnType.DontCreate);
		}

		[Fact]
		public void ExchangeServers_EnabledServerIsSaved()
		{
			Connected();
			ActiveDirectory directory = Host(new ActiveDirectory());
			directory.ControlActiveDirectory = ActiveDirectory.ActiveDirectoryControl.Servers;
			directory.cmdConnect_Click(null, EventArgs.Empty);
			ListViewItem server = directory.Servers.listServers.Items.Cast<ListViewItem>().Single(i => i.Text == "EXCHANGE");
			// Flipping the check works whatever state an earlier run left saved. The business tier
			// must then report the same state.
			server.Checked = !server.Checked;
			directory.Servers.cmdSave_Click(null, EventArgs.Empty);
			Assert.Equal(server.Checked, new BTExchangeServer().IsServerEnabled(((ExchangeServer)server.Tag).ADObject));
		}

		[Fact]
		public void MailboxList_ListsStores_AndFiltersByName()
		{
			Connected();
			string name = "Dora " + Guid.NewGuid().ToString("N").Substring(0, 8);
			AddStore(name);
			AddStore("Eve " + Guid.NewGuid().ToString("N").Substring(0, 8));
			MailBoxManagementList list = Host(new MailBoxManagementList());
			// UpDateData is private and loads the grid. With at least the two new stores, the grid
			// must hold more than one row.
			Call(list, "UpDateData");
			DevExpress.XtraGrid.Views.Grid.GridView view = Field<DevExpress.XtraGrid.Views.Grid.GridView>(list, "gridMailboxManagement");
			Assert.True(view.RowCount > 1);
			// Typing the unique name into the filter box must leave one row: the store just added.
			Field<TextEdit>(list, "textEdit1").Text = name;
			Assert.Equal(1, view.RowCount);
			Assert.Equal(name, view.GetDataRow(0)["LoginDisplayName"]);
		}

		[Fact]
		public void Search_FillsMessageAndAttachmentGrids_AndPreviews()
		{
			// The presentation tier's archive: two messages with an attachment each, and the index
			// location set to a temp folder, indexed through Vision.Content.Indexing's writer.
			Vision.Tiers.Presentation.Tests.Archive archive = new Vision.Tiers.Presentation.Tests.Archive();
			PTConfiguration configuration = new PTConfiguration();
			MessageEntryID[] ours = { archive.Shared, archive.Private };
			// The archive's shared and private messages are enumerated through the presentation
			// tier, indexed, and their index status is written back to the store.
			PTMessage[] pending = new PTMessageEnumerator(ours, new PTValueCache(), StoreSource.Exchange).Cast<PTMessage>().ToArray();
			using (CompundWriter writer = new CompundWriter(configuration))
			{
				MessageIndexParser parser = new MessageIndexParser(configuration, writer);
				parser.Add(pending.Select(m => new MessageDefinition(m, new Vision.Content.Indexing.IndexTags.TextField[0])).ToArray());
				PTStore.SetItemIndexedStatus(ours, parser.FileIndexIndexStatus);
			}

			Connected();
			StoreSearchGrids search = Host(new StoreSearchGrids());
			// With preview checked, the grid's message view receives a message, and its subject
			// must contain the searched word.
			Field<CheckBox>(search, "checkPreview").Checked = true;
			Field<TextEdit>(search, "txtMessageSearchString").Text = archive.Word;
			Call(search, "cmdMessageSearch_Click");
			Assert.Equal(2, Field<MessageGrid>(search, "messageGrid1").DataSource.Count);
			PTMessage preview = Field<PTMessageView>(Field<MessageGrid>(search, "messageGrid1"), "ptMessageView1").Source;
			Assert.Contains(archive.Word, preview.Subject);

			Field<TextEdit>(search, "txtAttachmentSearchText").Text = archive.Word;
			Call(search, "cmdAttachmentSearch_Click");
			Assert.Equal(2, Field<AttachmentGrid>(search, "attachmentGrid1").DataSource.Attachments.Rows.Count);
		}

		[Fact]
		public void GeneralLog_ShowsNewestFirst()
		{
			Connected();
			string type = Environment.GetEnvironmentVariable("MONO_EVENTLOG_TYPE");
			// Mono's event log reads its store type and folder from MONO_EVENTLOG_TYPE. A fresh
			// temp folder means the log holds only these two entries, and the old value is
			// restored in the finally block.
			Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()));
			try
			{
				System.Diagnostics.EventLog.WriteEntry("ValvoLio", "older");
				// The pause keeps the two entries' times apart, so newest first puts "newer" in
				// row 0.
				System.Threading.Thread.Sleep(50);
				System.Diagnostics.EventLog.WriteEntry("ValvoLio", "newer");
				Logs logs = Host(new Logs());
				logs.GeneralLog.RefreshLog();
				Assert.Equal("newer", logs.GeneralLog.gridViewLog.GetDataRow(0)["Message"]);
			}
			finally
			{
				Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", type);
			}
		}

		/// <summary>
		/// Import errors of two stores, written as the mailbox job writes them, show in Logs > Mailboxes
		/// with their owners (as the grid draws the owner column); Clear empties the log.
		/// </summary>
		[Fact]
		public void MailboxLog_ShowsEveryStoresErrorsWithOwners_AndClears()
		{
			Connected();
			string dora = "Dora " + Guid.NewGuid().ToString("N").Substring(0, 8), eve = "Eve " + Guid.NewGuid().ToString("N").Substring(0, 8);
			ItemPrimaryKey2 doraID = AddStore(dora), eveID = AddStore(eve);
			// Three errors, one at store, one at folder and one at message level, so that each log
			// grid gets one. Two belong to Dora's store and one to Eve's.
			BTMessage errors = new BTMessage(true);
			errors.ExchangeStoreLogImportError(Guid.NewGuid(), doraID, new Exception("store"));
			errors.ExchangeFolderLogImportError(eveID, new byte[] { 1 }, "\\Inbox", new Exception("folder"));
			errors.ExchangeMessageLogImportError(doraID, new byte[] { 2 }, new byte[] { 1 }, "\\Inbox", new Exception("message"), "Offer");
			Logs logs = Host(new Logs());
			logs.ControlLogs = Logs.LogsControl.MailBoxLog;
			LogMailboxExceptions log = logs.MailboxLog;
			// For each row, builds the draw arguments the grid would pass through their non-public
			// constructor: the row, the owner column, the row's StoreID as value and an empty
			// display text. It runs the private draw handler and returns the display text the
			// handler set, which holds the owner's name.
			Func<GridView, string, string[]> owners = (view, column) => Enumerable.Range(0, view.RowCount).Select(row =>
			{
				RowCellCustomDrawEventArgs cell = (RowCellCustomDrawEventArgs)Activator.CreateInstance(typeof(RowCellCustomDrawEventArgs), BindingFlags.NonPublic | BindingFlags.Instance,
					null, new object[] { row, Field<GridColumn>(log, column), null, Rectangle.Empty, view.GetDataRow(row)["StoreID"], "" }, null);
				log.GetType().GetMethod("gridViewLog_CustomDrawCell", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(log, new object[] { view, cell });
				return cell.DisplayText;
			}).ToArray();
			Assert.Contains(dora, owners(log.gridViewMailBoxLog, "gridColMailboxLogOwner"));
			Assert.Contains(eve, owners(log.gridViewFolderLog, "gridColFolderLogOwner"));
			Assert.Contains(dora, owners(log.gridViewMessageLog, "gridColMessageLogOwner"));

			// Clearing must leave zero rows in each of the three grids, not only in the visible
			// one.
			log.ClearLogs(true);
			Assert.Equal(new[] { 0, 0, 0 }, new[] { log.gridViewMailBoxLog, log.gridViewFolderLog, log.gridViewMessageLog }.Select(v => v.RowCount));
		}

		[Fact]
		public void DirectoryLog_RefreshesAndExports()
		{
			Connected();
			Logs logs = Host(new Logs());
			logs.ControlLogs = Logs.LogsControl.ActiveDirectory;
			logs.ActiveDirectoryLog.RefreshLog();
			string file = Path.GetTempFileName();
			logs.ActiveDirectoryLog.Export(file);
			Assert.Contains("ValvoLio_ActiveDirectoryLog", File.ReadAllText(file));
		}

		[Fact]
		public void Revision_UncommittedMailboxBecomesRequest()
		{
			Connected();
			ItemPrimaryKey2 storeID = AddStore("Erin " + Guid.NewGuid().ToString("N").Substring(0, 8));
			RevisionHolder holder = Host(new RevisionHolder());
			// One new store is loaded as uncommitted. Committing it with a reason must take it out
			// of the pending list and add it to the requests as a DeleteStore request.
			holder.Uncomitted.LoadList(new List<StoreEntryID> { new StoreEntryID(storeID) });
			Assert.Equal(1, holder.Uncomitted.listPending.Items.Count);
			holder.Uncomitted.txtReason.Text = "retention";
			holder.Uncomitted.cmdCommit_Click(null, EventArgs.Empty);
			Assert.Equal(0, holder.Uncomitted.listPending.Items.Count);
			Assert.Contains(holder.Requests.listRequests.Items.Cast<ListViewItem>(), i => i.SubItems[1].Text == RevisionStoreRequest.DeleteStore.ToString());
		}

		[Fact]
		public void Revision_RequestOfPresentationTierIsListed()
		{
			Connected();
			RevisionHolder holder = Host(new RevisionHolder());
			holder.Requests.RefreshRequests();
			// Counting before and after lets the test run on a database that already holds
			// requests. A request committed through the presentation tier must add exactly one
			// row.
			int before = holder.Requests.listRequests.Items.Count;
			PTRevisionStoreRequestCollection requests = new PTRevisionStoreRequestCollection();
			requests.Add(new List<StoreEntryID> { new StoreEntryID(AddStore("Finn " + Guid.NewGuid().ToString("N").Substring(0, 8))) });
			requests.Commit("retention", false);
			holder.Requests.RefreshRequests();
			Assert.Equal(before + 1, holder.Requests.listRequests.Items.Count);
		}

		[Fact]
		public void ReportingUser_IsSaved()
		{
			Connected();
			using (BTConfiguration configuration = new BTConfiguration(true))
			{
				// A stored user is looked up by SID on opening, which Mono cannot do (a message box).
				configuration.SetTagValue(ConfigurationTags.common_reportsUser, "");
				ReportingUserSetup setup = new ReportingUserSetup();
				string sid = "S-1-5-21-" + new Random().Next(1000, 9999);
				// The SID goes into the text box's Tag, where OK reads it from. Afterwards the tag
				// is cleared again, so later runs open the setup without a SID lookup.
				Field<TextEdit>(setup, "txtReportingUser").Tag = sid;
				Call(setup, "cmdOK_Click");
				Assert.Equal(sid, configuration.GetTagValue(ConfigurationTags.common_reportsUser));
				configuration.SetTagValue(ConfigurationTags.common_reportsUser, "");
			}
		}
	}
}
