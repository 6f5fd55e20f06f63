using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Office.Core;
using ValvoLio.OL.Addin.ProjectBinder;
using ValvoLio.OL.Addin.UI;
using Xunit;
using Program = Outlook.Program;

namespace ValvoLio.OL.Addin.Tests
{
	public class AddinTests : IClassFixture<OutlookHost>
	{
		private readonly OutlookHost _Host;

		public AddinTests(OutlookHost host)
		{
			_Host = host;
		}

		/// <summary>
		/// Outlook installs the add-in as it installs an Exchange extension, in each context.
		/// </summary>
		private Connect Install()
		{
			Connect addin = new Connect();
			Assert.Equal(0, addin.Install(_Host.Callback, 1, 0));
			return addin;
		}

		private CommandBar Bar
		{
			get { return _Host.Explorer.CommandBars[Connect.SharedAddinName]; }
		}

		/// <summary>
		/// The add-in stays only in an explorer, where it puts up its bar with the three buttons; the
		/// bar an earlier load left is replaced, not stacked.
		/// </summary>
		[Fact]
		public void ExplorerGetsOneToolbarWithItsButtons()
		{
			string[] captions = _Host.Ui(() =>
			{
				using (Connect other = new Connect())
					Assert.Equal(1, other.Install(_Host.Callback, 2, 0));
				Install().Dispose();
				using (Connect addin = Install())
					return _Host.Explorer.CommandBars.Cast<CommandBar>().Select(b => b.Name)
						.Concat(Enumerable.Range(1, Bar.Controls.Count).Select(i => Bar.Controls[i].Caption)).ToArray();
			});
			Assert.Equal(new[] { "ValvoLio", "Search", "Favorites", "Project Binder" }, captions);
		}

		/// <summary>
		/// The search window finds the archived message of the mailbox shown through the web service,
		/// previews it with its attachment, and a double click on the attachment opens it.
		/// </summary>
		[Fact]
		public void SearchFindsTheArchivedMessageAndOpensItsAttachment()
		{
			string[] shown = _Host.Ui(() =>
			{
				using (Connect addin = Install())
				{
					((CommandBarButton)Bar.Controls[1]).Execute();
					Form search = OutlookHost.Window(" - Search");
					Program.Find(search, "txtMessageSearchString").Text = _Host.Word;
					((Button)Program.Find(search, "cmdMessageSearch")).PerformClick();
					DataGridView messages = (DataGridView)Program.Find(search, "gridMessages").Controls[0];
					AttachmentTextPair attachment = OutlookHost.Wait(() => Program.All(search).OfType<AttachmentTextPair>().FirstOrDefault());
					Assert.Empty(_Host.MessageBoxes);
					// Its menu opened from the keyboard (WM_CONTEXTMENU at -1, -1), the mouse elsewhere, acts on it.
					typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance)
						.Invoke(attachment, new object[] { Message.Create(attachment.Handle, 0x7B, attachment.Handle, new System.IntPtr(-1)) });
					Assert.Same(attachment, attachment.ContextMenuStrip.Tag);
					attachment.ContextMenuStrip.Close();
					typeof(Control).GetMethod("OnMouseDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance)
						.Invoke(attachment, new object[] { new MouseEventArgs(MouseButtons.Left, 2, 5, 5, 0) });
					return messages.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[2].Value).Concat(new[] { attachment.DisplayName }).ToArray();
				}
			});
			Assert.Equal(new[] { "Budget " + _Host.Word, "notes.txt" }, shown);
			Assert.Equal("Notes about the budget " + _Host.Word, File.ReadAllText(_Host.Opened.Last()));
			Assert.Empty(_Host.MessageBoxes);
		}

		/// <summary>
		/// A new project, made a favourite, gets the items selected in Outlook: the archived one goes
		/// in, the one the archive does not know is left out with its error; the project is listed with
		/// its count in the tree and among the favourites.
		/// </summary>
		[Fact]
		public void SelectedItemsGoToANewProjectListedInTreeAndFavorites()
		{
			string project = "Review " + _Host.Word;
			string[] shown = _Host.Ui(() =>
			{
				using (Connect addin = Install())
				{
					((CommandBarButton)Bar.Controls[3]).Execute();
					Form binder = OutlookHost.Window(" - Project Binder");
					Program.Find(binder, "txtProjectName").Text = project;
					((Button)Program.Find(binder, "cmdNewProject")).PerformClick();
					TreeView tree = (TreeView)Program.Find(binder, "treeProjects");
					tree.SelectedNode = tree.Nodes.Cast<TreeNode>().Single(n => n.Text.StartsWith(project));
					((Button)Program.Find(binder, "cmdAddToFavorites")).PerformClick();
					((Button)Program.Find(binder, "cmdSendItems")).PerformClick();
					((CommandBarButton)Bar.Controls[2]).Execute();
					ListBox favorites = Program.All(OutlookHost.Window(" - Favorites")).OfType<ListBox>().Single();
					OutlookHost.Wait(() => favorites.Items.Count > 0 ? favorites : null);
					string[] result = { Program.Find(binder, "statusProjects").Text, tree.SelectedNode.Text, string.Join(", ", favorites.Items.Cast<object>()) };
					binder.Close();
					return result;
				}
			});
			Assert.StartsWith("1 item(s) sent to " + project + ". ", shown[0]);
			Assert.NotEqual("1 item(s) sent to " + project + ".", shown[0]);
			Assert.Equal(project + " (1)", shown[1]);
			Assert.Contains(project + " (1)", shown[2]);
		}

		/// <summary>
		/// A sub project of a project deleted meanwhile is refused by the Project Binder: the user
		/// sees why and gets no project.
		/// </summary>
		[Fact]
		public void SubProjectOfADeletedProjectIsRefused()
		{
			string[] refused = _Host.Ui(() =>
			{
				ProjectsAdvisor advisor = ProjectsAdvisor.Advise();
				Items.ProjectItem parent = advisor.CreateMainProject(this, "Old " + _Host.Word, "", false);
				advisor.DeleteProject(this, parent);
				Items.ProjectItem child = advisor.CreateProject(this, "New " + _Host.Word, "", false, parent);
				advisor.UnAdvise();
				return new[] { child == null ? "none" : child.Name, OutlookHost.Wait(() => _Host.MessageBoxes.LastOrDefault()) };
			});
			_Host.MessageBoxes.Clear();
			Assert.Equal(new[] { "none" }, refused.Take(1));
			Assert.Contains("not found", refused[1]);
		}
	}
}
