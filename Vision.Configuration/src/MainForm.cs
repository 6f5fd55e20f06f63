/*
 * Hosts the administration console: a DevExpress nav bar on the left picks a section, and the
 * right panel of a split container shows one control for it. The database control raises open and
 * close events. Their handlers store the shared property collection and call HideShowGroups to
 * reveal or hide the other groups and the menus that need a database. ActiveGroupChanged creates
 * each section control on first visit, and SelectedLinkChanged then switches its sub-view, which
 * depends on that creation order. Log items get a right-click menu rebuilt from the last
 * hot-tracked item, whose Refresh, Export and Clear entries go through one method per action keyed
 * by log type.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;
using System.DirectoryServices;
using Microsoft.Win32;
using System.Diagnostics;
using DevExpress.XtraNavBar;
using DevExpress.XtraGrid.Columns;
using Vision.Tiers.Business;

namespace Vision.Configuration
{
	/// <summary>
	/// Main window of the console. The left nav bar picks a section and the right split panel shows
	/// that section's control. Only the connection group is visible until the database control
	/// reports a connection.
	/// </summary>
	public class MainForm : DevExpress.XtraEditors.XtraForm
	{
		/// <summary>
		/// Item under the mouse when the pointer last moved over the nav bar. The shared context
		/// menu reads it on popup to decide which entries to build, so it must be kept current by
		/// HotTrackedLinkChanged.
		/// </summary>
		private DevExpress.XtraNavBar.NavBarItem _LastHotTrackLink = null;
		/// <summary>
		/// Designer-created groups and items. Handlers tell which section or sub-view was chosen by
		/// comparing the event's group or item against these fields by reference, so each must stay
		/// the instance added to navBarConfiguration.
		/// </summary>
		private DevExpress.XtraNavBar.NavBarGroup navBarGroupConnection;
		private DevExpress.XtraNavBar.NavBarItem navBarItemDatabaseConnect;
		private DevExpress.XtraNavBar.NavBarGroup navBarGroupMainSettings;
		private DevExpress.XtraNavBar.NavBarGroup navBarGroupActiveDirectory;
		private DevExpress.XtraNavBar.NavBarGroup navBarGroupMailBoxes;
		private DevExpress.XtraNavBar.NavBarGroup navBarGroupProjectBinder;
		private DevExpress.XtraNavBar.NavBarGroup navBarGroupLogs;
		private DevExpress.XtraNavBar.NavBarItem navBarItemExchangeArchiving;
		private DevExpress.XtraNavBar.NavBarItem navBarItemFullTextIndex;
		private DevExpress.XtraNavBar.NavBarItem navBarItemADUsers;
		private DevExpress.XtraNavBar.NavBarItem navBarItemADJournalAccounts;
		private DevExpress.XtraNavBar.NavBarItem navBarItemADExchangeServers;
		/// <summary>
		/// Its ActiveGroupChanged, SelectedLinkChanged and HotTrackedLinkChanged events drive the
		/// panel switching and the context menu. Disabling it during a revision session blocks all
		/// three.
		/// </summary>
		private DevExpress.XtraNavBar.NavBarControl navBarConfiguration;
		private StatusBar statusBar1;
		private DevExpress.XtraNavBar.NavBarItem navBarItemMailboxManagement;
		private DevExpress.XtraNavBar.NavBarGroupControlContainer navBarGroupControlContainer1;
		private DevExpress.XtraNavBar.NavBarItem navBarItemLogGeneral;
		private DevExpress.XtraNavBar.NavBarItem navBarItemLogActiveDirectory;
		private DevExpress.XtraNavBar.NavBarItem navBarItemProjectBinder;
		private DevExpress.XtraNavBar.NavBarGroup navBarGroupSearch;
		private DevExpress.XtraNavBar.NavBarItem navBarItemEnterpriseSearch;
		/// <summary>
		/// Lives inside the mailboxes group's control container rather than in the right panel. It
		/// is paired with _MailBoxes the first time that group opens.
		/// </summary>
		private MailBoxManagementList mailBoxManagementList1;
		/// <summary>
		/// Assigned as the nav bar's ContextMenu and emptied on every popup, so any entries added
		/// elsewhere would not survive.
		/// </summary>
		private ContextMenu contextMenu1;
		private DevExpress.Utils.ImageCollection imageCollection1;
		private DevExpress.XtraNavBar.NavBarItem navBarItemLogMessageIndexed;
		/// <summary>
		/// Shared by all log exports. Its XML filter and default extension apply whichever log is
		/// being exported, and it keeps the last chosen file name between uses.
		/// </summary>
		private SaveFileDialog saveFileDialog1;
		private DevExpress.XtraNavBar.NavBarItem navBarItemWindowEventLog;

		private DevExpress.XtraNavBar.NavBarItem navBarItemLogMailBoxes;
		private DevExpress.XtraNavBar.NavBarGroup navBarGroupRevision;
		private DevExpress.XtraNavBar.NavBarItem navBarItemRevisionLog;
		private DevExpress.XtraNavBar.NavBarItem navBarItemRevisionRequests;
		/// <summary>
		/// Panel1 holds the nav bar. Panel2 holds exactly one section control at a time, swapped by
		/// ReplaceControl.
		/// </summary>
		private DevExpress.XtraEditors.SplitContainerControl splitContainerControl1;
		private MainMenu mainMenu1;
		private MenuItem menuFile;
		private MenuItem menuFileSaveSettings;
		private MenuItem menuFileSep2;
		private MenuItem menuFileSaveConnection;
		private MenuItem menuFileSep1;
		private MenuItem menuFileExit;
		private MenuItem menuAction;
		private MenuItem menuActionShrinkDBLogFile;
		private MenuItem menuHelp;
		private MenuItem menuItemLicense;
		/// <summary>
		/// The designer gives these Help entries their captions: menuItem5 is Admin Manual,
		/// menuItem3 Quick Guide, menuItem4 User Manual and menuItem2 About.
		/// </summary>
		private MenuItem menuItem5;
		private MenuItem menuItem3;
		private MenuItem menuItem4;
		private MenuItem menuItem2;
		private MenuItem menuReporting;
		private MenuItem menuReportingSetup;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		#region Variables

		/// <summary>
		/// Static so other forms can reach the active connection's properties through PropertyColl.
		/// It is null whenever no connection is open, so callers must check for null.
		/// </summary>
		private static PropertyCollection _Properties;
		/// <summary>
		/// Read-only from outside. Only the two connection handlers below change the backing field.
		/// </summary>
		internal static PropertyCollection PropertyColl
		{
			get
			{
				return _Properties;
			}
		}

		/// <summary>
		/// Created once in the constructor and never replaced. It stays the single source of the
		/// connection events for the form's lifetime.
		/// </summary>
		private MSSqlDatabase _Database = null;
		/// <summary>
		/// Each section control below stays null until its group is first opened, and returns to
		/// null when the connection closes.
		/// </summary>
		private ActiveDirectory _ActiveDirectory;
		private Mailboxes _MailBoxes;
		private MainSettings _MainSettings;
		private Logs _Logs;
		private ProjectBinder _ProjectBinder;
		private EnterpriseSearch _EnterpriseSearch;
		/// <summary>
		/// Created eagerly, unlike the other section controls, because its session events are wired
		/// in the constructor and selections from mailboxes and search are pushed into it before
		/// the group is ever opened.
		/// </summary>
		private Revision.RevisionHolder _RevisionHolder = new Vision.Configuration.Revision.RevisionHolder();
	
		#endregion

		/// <summary>
		/// InitializeComponent must run first, because HideShowGroups and the panel setup below
		/// touch controls that it creates.
		/// </summary>
		public MainForm()
		{
			// Cross-thread checks are turned off for the whole form. Events such as the
			// truncate-log callback can then set menu state without marshalling to the UI thread.
			MainForm.CheckForIllegalCrossThreadCalls = false;
			//
			// Required for Windows Form Designer support
			//
 			InitializeComponent();

            // Everything except the connection group starts hidden. The groups appear only after
            // ConnectionEstablished fires.
            HideShowGroups(false);

			// The database control is subscribed before it is shown, so a connection made from its
			// UI always reaches SqlDB_ConnectionEstablished.
			_Database = new MSSqlDatabase();
			_Database.ConnectionEstablished += new MSSqlDatabase.ConnectionEstablished_EventHandler(SqlDB_ConnectionEstablished);
			_Database.ConnectionClosed += new MSSqlDatabase.ConnectionClosed_EventHandler(SqlDB_ConnectionClosed);
			// The database control fills the right panel at start-up because the connection group
			// is the active group, so it is visible before any ActiveGroupChanged fires.
			splitContainerControl1.Panel2.Controls.Add(_Database);
			_Database.Dock = DockStyle.Fill;

			// These handlers lock and unlock navigation while a compliance session is open. They
			// are wired once because _RevisionHolder is never recreated in normal use.
			_RevisionHolder.RevisionSessionLoggedOff += new Revision.RevisionRequests.RevisionSessionStateChanged_EventHandler(RevisionHolder_RevisionSessionLoggedOff);
			_RevisionHolder.RevisionSessionLoggedOn += new Revision.RevisionRequests.RevisionSessionStateChanged_EventHandler(RevisionHolder_RevisionSessionLoggedOn);
		}

		/// <summary>
		/// While a compliance session is logged on, navigation and most menus are locked so the
		/// user cannot leave the revision view mid-session. Reporting is left as it was.
		/// </summary>
		private void RevisionHolder_RevisionSessionLoggedOn()
		{
			navBarConfiguration.Enabled = false;
			menuFile.Enabled = false;
			menuAction.Enabled = false;
			menuHelp.Enabled = false;
		}

		/// <summary>
		/// Re-enables the same four elements that the logged-on handler disabled.
		/// </summary>
		private void RevisionHolder_RevisionSessionLoggedOff()
		{
			navBarConfiguration.Enabled = true;
			menuFile.Enabled = true;
			menuAction.Enabled = true;
			menuHelp.Enabled = true;
		}

		/// <summary>
		/// These three wrappers differ only in the file name passed to OpenHelpFile under the docs
		/// folder.
		/// </summary>
		private void ShowQuickGuide()
		{
			OpenHelpFile("Quick Guide.chm");
		}

		private void ShowUserManual()
		{
			OpenHelpFile("User Manual.chm");
		}

		private void ShowAdminManual()
		{
			OpenHelpFile("Admin Manual.chm");
		}

		/// <summary>
		/// Help files are resolved against the current working directory, not the executable's
		/// folder. HandleFirstTimeRun may move that directory first. A missing file is ignored
		/// silently, and any failure to launch is swallowed.
		/// </summary>
		private static void OpenHelpFile( string filename )
		{
			try
			{
				// The path is built by plain concatenation, for example a current directory
				// D:\Tool gives D:\Tool\docs\Quick Guide.chm.
				string EXEFilepath = System.IO.Directory.GetCurrentDirectory() + "\\docs\\" + filename;
				if (System.IO.File.Exists(EXEFilepath))
				{
					// The help file itself is given as the target, so the system opens it with
					// whatever viewer is associated with its extension.
					Process process = new Process();
					process.StartInfo = new ProcessStartInfo(EXEFilepath);
					process.Start();
				}
			}
			catch
			{
			}
		}

        /// <summary>
        /// redirect working directory to the installation directory on first run
        /// and show the quick guide.
        /// </summary>
        private void HandleFirstTimeRun()
        {
            try
            {
                // Opened writable so the one-shot value can be deleted. Without admin rights to
                // HKLM the open throws, and the outer catch skips the whole first-run step.
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\ValvoLio", true))
                {
                    // OpenSubKey returns null when the key is absent. That case counts as not the
                    // first run, with no redirect and no guide.
                    if (key != null)
                    {
                        // A missing value reads as "", which means this is not the first run.
                        string firstTimeCurrentDirPath = (string)key.GetValue("CurrentDirFirstTime", "");
                        if (firstTimeCurrentDirPath != "")
                        {
                            try
                            {
                                // The value is removed before acting on it, so the redirect and
                                // the quick guide happen at most once even if a later step fails.
                                key.DeleteValue("CurrentDirFirstTime");
                            }
                            catch
                            {
                            }

                            // A stale path is skipped, but the quick guide is still shown, from
                            // whatever directory is current.
                            if (System.IO.Directory.Exists(firstTimeCurrentDirPath))
                            {
                                // The change is skipped when the stored path already equals the
                                // current directory, though setting it again would change nothing.
                                if (firstTimeCurrentDirPath != System.IO.Directory.GetCurrentDirectory())
                                {
                                    System.IO.Directory.SetCurrentDirectory(firstTimeCurrentDirPath);
                                }
                            }

                            // OpenHelpFile swallows its own errors, so a missing guide leaves the
                            // first-run step silently done.
                            ShowQuickGuide();
                        }
                    }
                }
            }
            catch
            {
                // ignore
            }
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only designer components are disposed here. The section controls cached in fields
			// are not explicitly disposed by this method.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.navBarConfiguration = new DevExpress.XtraNavBar.NavBarControl();
            this.navBarGroupConnection = new DevExpress.XtraNavBar.NavBarGroup();
            this.navBarItemDatabaseConnect = new DevExpress.XtraNavBar.NavBarItem();
            this.contextMenu1 = new System.Windows.Forms.ContextMenu();
            this.navBarGroupControlContainer1 = new DevExpress.XtraNavBar.NavBarGroupControlContainer();
            this.mailBoxManagementList1 = new Vision.Configuration.MailBoxManagementList();
            this.navBarGroupMainSettings = new DevExpress.XtraNavBar.NavBarGroup();
            this.navBarItemExchangeArchiving = new DevExpress.XtraNavBar.NavBarItem();
            this.navBarItemFullTextIndex = new DevExpress.XtraNavBar.NavBarItem();
            this.navBarGroupActiveDirectory = new DevExpress.XtraNavBar.NavBarGroup();
            this.navBarItemADUsers = new DevExpress.XtraNavBar.NavBarItem();
            this.navBarItemADJournalAccounts = new DevExpress.XtraNavBar.NavBarItem();
            this.navBarItemADExchangeServers = new DevExpress.XtraNavBar.NavBarItem();
            this.navBarGroupMailBoxes = new DevExpress.XtraNavBar.NavBarGroup();
            this.navBarItemMailboxManagement = new DevExpress.XtraNavBar.NavBarItem();
            this.navBarGroupProjectBinder = new DevExpress.XtraNavBar.NavBarGroup();
            this.navBarItemProjectBinder = new DevExpress.XtraNavBar.NavBarItem();
            this.navBarGroupLogs = new DevExpress.XtraNavBar.NavBarGroup();
            this.navBarItemLogGeneral = new DevExpress.XtraNavBar.NavBarItem();
            this.navBarItemLogMailBoxes = new DevExpress.XtraNavBar.NavBarItem();
            this.navBarItemLogActiveDirectory = new DevExpress.XtraNavBar.NavBarItem();
            this.navBarItemLogMessageIndexed = new DevExpress.XtraNavBar.NavBarItem();
            this.navBarItemWindowEventLog = new DevExpress.XtraNavBar.NavBarItem();
            this.navBarGroupSearch = new DevExpress.XtraNavBar.NavBarGroup();
            this.navBarItemEnterpriseSearch = new DevExpress.XtraNavBar.NavBarItem();
            this.navBarGroupRevision = new DevExpress.XtraNavBar.NavBarGroup();
            this.navBarItemRevisionRequests = new DevExpress.XtraNavBar.NavBarItem();
            this.navBarItemRevisionLog = new DevExpress.XtraNavBar.NavBarItem();
            this.statusBar1 = new System.Windows.Forms.StatusBar();
            this.imageCollection1 = new DevExpress.Utils.ImageCollection(this.components);
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.splitContainerControl1 = new DevExpress.XtraEditors.SplitContainerControl();
            this.mainMenu1 = new System.Windows.Forms.MainMenu(this.components);
            this.menuFile = new System.Windows.Forms.MenuItem();
            this.menuFileSaveSettings = new System.Windows.Forms.MenuItem();
            this.menuFileSep2 = new System.Windows.Forms.MenuItem();
            this.menuFileSaveConnection = new System.Windows.Forms.MenuItem();
            this.menuFileSep1 = new System.Windows.Forms.MenuItem();
            this.menuFileExit = new System.Windows.Forms.MenuItem();
            this.menuAction = new System.Windows.Forms.MenuItem();
            this.menuActionShrinkDBLogFile = new System.Windows.Forms.MenuItem();
            this.menuReporting = new System.Windows.Forms.MenuItem();
            this.menuReportingSetup = new System.Windows.Forms.MenuItem();
            this.menuHelp = new System.Windows.Forms.MenuItem();
            this.menuItemLicense = new System.Windows.Forms.MenuItem();
            this.menuItem5 = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.navBarConfiguration)).BeginInit();
            this.navBarConfiguration.SuspendLayout();
            this.navBarGroupControlContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1)).BeginInit();
            this.splitContainerControl1.SuspendLayout();
            this.SuspendLayout();
            // 
            // navBarConfiguration
            // 
            this.navBarConfiguration.ActiveGroup = this.navBarGroupConnection;
            this.navBarConfiguration.AllowSelectedLink = true;
            this.navBarConfiguration.ContentButtonHint = null;
            this.navBarConfiguration.ContextMenu = this.contextMenu1;
            this.navBarConfiguration.Controls.Add(this.navBarGroupControlContainer1);
            this.navBarConfiguration.Dock = System.Windows.Forms.DockStyle.Fill;
            this.navBarConfiguration.DragDropFlags = DevExpress.XtraNavBar.NavBarDragDrop.Default;
            this.navBarConfiguration.EachGroupHasSelectedLink = true;
            this.navBarConfiguration.Groups.AddRange(new DevExpress.XtraNavBar.NavBarGroup[] {
            this.navBarGroupConnection,
            this.navBarGroupMainSettings,
            this.navBarGroupActiveDirectory,
            this.navBarGroupMailBoxes,
            this.navBarGroupProjectBinder,
            this.navBarGroupLogs,
            this.navBarGroupSearch,
            this.navBarGroupRevision});
            this.navBarConfiguration.Items.AddRange(new DevExpress.XtraNavBar.NavBarItem[] {
            this.navBarItemDatabaseConnect,
            this.navBarItemExchangeArchiving,
            this.navBarItemFullTextIndex,
            this.navBarItemADUsers,
            this.navBarItemADJournalAccounts,
            this.navBarItemADExchangeServers,
            this.navBarItemMailboxManagement,
            this.navBarItemLogGeneral,
            this.navBarItemLogActiveDirectory,
            this.navBarItemProjectBinder,
            this.navBarItemEnterpriseSearch,
            this.navBarItemLogMessageIndexed,
            this.navBarItemWindowEventLog,
            this.navBarItemLogMailBoxes,
            this.navBarItemRevisionLog,
            this.navBarItemRevisionRequests});
            this.navBarConfiguration.Location = new System.Drawing.Point(0, 0);
            this.navBarConfiguration.Name = "navBarConfiguration";
            this.navBarConfiguration.OptionsNavPane.ExpandedWidth = 196;
            this.navBarConfiguration.Size = new System.Drawing.Size(185, 574);
            this.navBarConfiguration.TabIndex = 0;
            this.navBarConfiguration.Text = "navBarControl1";
            this.navBarConfiguration.View = new DevExpress.XtraNavBar.ViewInfo.StandardSkinNavigationPaneViewInfoRegistrator("Caramel");
            this.navBarConfiguration.ActiveGroupChanged += new DevExpress.XtraNavBar.NavBarGroupEventHandler(this.navBarConfiguration_ActiveGroupChanged);
            this.navBarConfiguration.SelectedLinkChanged += new DevExpress.XtraNavBar.ViewInfo.NavBarSelectedLinkChangedEventHandler(this.navBarConfiguration_SelectedLinkChanged);
            this.navBarConfiguration.DragDrop += new System.Windows.Forms.DragEventHandler(this.navBarConfiguration_DragDrop);
            this.navBarConfiguration.HotTrackedLinkChanged += new DevExpress.XtraNavBar.NavBarLinkEventHandler(this.navBarConfiguration_HotTrackedLinkChanged);
            this.navBarConfiguration.DragEnter += new System.Windows.Forms.DragEventHandler(this.navBarConfiguration_DragEnter);
            this.navBarConfiguration.NavDragDrop += new DevExpress.XtraNavBar.ViewInfo.NavBarDragDropEventHandler(this.navBarConfiguration_NavDragDrop);
            // 
            // navBarGroupConnection
            // 
            this.navBarGroupConnection.Caption = "Connection";
            this.navBarGroupConnection.Expanded = true;
            this.navBarGroupConnection.ItemLinks.AddRange(new DevExpress.XtraNavBar.NavBarItemLink[] {
            new DevExpress.XtraNavBar.NavBarItemLink(this.navBarItemDatabaseConnect)});
            this.navBarGroupConnection.Name = "navBarGroupConnection";
            this.navBarGroupConnection.SelectedLinkIndex = 0;
            // 
            // navBarItemDatabaseConnect
            // 
            this.navBarItemDatabaseConnect.Caption = "Database";
            this.navBarItemDatabaseConnect.Name = "navBarItemDatabaseConnect";
            // 
            // contextMenu1
            // 
            this.contextMenu1.Popup += new System.EventHandler(this.contextMenu1_Popup);
            // 
            // navBarGroupControlContainer1
            // 
            this.navBarGroupControlContainer1.Controls.Add(this.mailBoxManagementList1);
            this.navBarGroupControlContainer1.Name = "navBarGroupControlContainer1";
            this.navBarGroupControlContainer1.Size = new System.Drawing.Size(192, 312);
            this.navBarGroupControlContainer1.TabIndex = 0;
            // 
            // mailBoxManagementList1
            // 
            this.mailBoxManagementList1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mailBoxManagementList1.Location = new System.Drawing.Point(0, 0);
            this.mailBoxManagementList1.Name = "mailBoxManagementList1";
            this.mailBoxManagementList1.Size = new System.Drawing.Size(192, 312);
            this.mailBoxManagementList1.TabIndex = 0;
            // 
            // navBarGroupMainSettings
            // 
            this.navBarGroupMainSettings.Caption = "Main settings";
            this.navBarGroupMainSettings.ItemLinks.AddRange(new DevExpress.XtraNavBar.NavBarItemLink[] {
            new DevExpress.XtraNavBar.NavBarItemLink(this.navBarItemExchangeArchiving),
            new DevExpress.XtraNavBar.NavBarItemLink(this.navBarItemFullTextIndex)});
            this.navBarGroupMainSettings.Name = "navBarGroupMainSettings";
            this.navBarGroupMainSettings.SelectedLinkIndex = 0;
            // 
            // navBarItemExchangeArchiving
            // 
            this.navBarItemExchangeArchiving.Caption = "Exchange archive";
            this.navBarItemExchangeArchiving.Name = "navBarItemExchangeArchiving";
            // 
            // navBarItemFullTextIndex
            // 
            this.navBarItemFullTextIndex.Caption = "Full text index";
            this.navBarItemFullTextIndex.Name = "navBarItemFullTextIndex";
            // 
            // navBarGroupActiveDirectory
            // 
            this.navBarGroupActiveDirectory.Caption = "Active Directory";
            this.navBarGroupActiveDirectory.ItemLinks.AddRange(new DevExpress.XtraNavBar.NavBarItemLink[] {
            new DevExpress.XtraNavBar.NavBarItemLink(this.navBarItemADUsers),
            new DevExpress.XtraNavBar.NavBarItemLink(this.navBarItemADJournalAccounts),
            new DevExpress.XtraNavBar.NavBarItemLink(this.navBarItemADExchangeServers)});
            this.navBarGroupActiveDirectory.Name = "navBarGroupActiveDirectory";
            this.navBarGroupActiveDirectory.SelectedLinkIndex = 0;
            // 
            // navBarItemADUsers
            // 
            this.navBarItemADUsers.Caption = "Users";
            this.navBarItemADUsers.Name = "navBarItemADUsers";
            // 
            // navBarItemADJournalAccounts
            // 
            this.navBarItemADJournalAccounts.Caption = "Journal accounts";
            this.navBarItemADJournalAccounts.Name = "navBarItemADJournalAccounts";
            // 
            // navBarItemADExchangeServers
            // 
            this.navBarItemADExchangeServers.Caption = "Exchange servers";
            this.navBarItemADExchangeServers.Name = "navBarItemADExchangeServers";
            // 
            // navBarGroupMailBoxes
            // 
            this.navBarGroupMailBoxes.Caption = "Mailboxes";
            this.navBarGroupMailBoxes.ControlContainer = this.navBarGroupControlContainer1;
            this.navBarGroupMailBoxes.GroupClientHeight = 80;
            this.navBarGroupMailBoxes.GroupStyle = DevExpress.XtraNavBar.NavBarGroupStyle.ControlContainer;
            this.navBarGroupMailBoxes.ItemLinks.AddRange(new DevExpress.XtraNavBar.NavBarItemLink[] {
            new DevExpress.XtraNavBar.NavBarItemLink(this.navBarItemMailboxManagement)});
            this.navBarGroupMailBoxes.Name = "navBarGroupMailBoxes";
            this.navBarGroupMailBoxes.SelectedLinkIndex = 0;
            // 
            // navBarItemMailboxManagement
            // 
            this.navBarItemMailboxManagement.Caption = "navBarItem1";
            this.navBarItemMailboxManagement.Name = "navBarItemMailboxManagement";
            // 
            // navBarGroupProjectBinder
            // 
            this.navBarGroupProjectBinder.Caption = "Project Binder";
            this.navBarGroupProjectBinder.ItemLinks.AddRange(new DevExpress.XtraNavBar.NavBarItemLink[] {
            new DevExpress.XtraNavBar.NavBarItemLink(this.navBarItemProjectBinder)});
            this.navBarGroupProjectBinder.Name = "navBarGroupProjectBinder";
            this.navBarGroupProjectBinder.SelectedLinkIndex = 0;
            // 
            // navBarItemProjectBinder
            // 
            this.navBarItemProjectBinder.Caption = "Project Binder";
            this.navBarItemProjectBinder.Name = "navBarItemProjectBinder";
            // 
            // navBarGroupLogs
            // 
            this.navBarGroupLogs.Caption = "Logs";
            this.navBarGroupLogs.ItemLinks.AddRange(new DevExpress.XtraNavBar.NavBarItemLink[] {
            new DevExpress.XtraNavBar.NavBarItemLink(this.navBarItemLogGeneral),
            new DevExpress.XtraNavBar.NavBarItemLink(this.navBarItemLogMailBoxes),
            new DevExpress.XtraNavBar.NavBarItemLink(this.navBarItemLogActiveDirectory),
            new DevExpress.XtraNavBar.NavBarItemLink(this.navBarItemLogMessageIndexed),
            new DevExpress.XtraNavBar.NavBarItemLink(this.navBarItemWindowEventLog)});
            this.navBarGroupLogs.Name = "navBarGroupLogs";
            // 
            // navBarItemLogGeneral
            // 
            this.navBarItemLogGeneral.Caption = "General";
            this.navBarItemLogGeneral.Name = "navBarItemLogGeneral";
            // 
            // navBarItemLogMailBoxes
            // 
            this.navBarItemLogMailBoxes.Caption = "Mailboxes";
            this.navBarItemLogMailBoxes.Name = "navBarItemLogMailBoxes";
            // 
            // navBarItemLogActiveDirectory
            // 
            this.navBarItemLogActiveDirectory.Caption = "Active Directory management";
            this.navBarItemLogActiveDirectory.Name = "navBarItemLogActiveDirectory";
            // 
            // navBarItemLogMessageIndexed
            // 
            this.navBarItemLogMessageIndexed.Caption = "Content Indexing";
            this.navBarItemLogMessageIndexed.Name = "navBarItemLogMessageIndexed";
            // 
            // navBarItemWindowEventLog
            // 
            this.navBarItemWindowEventLog.Caption = "Windows Event log";
            this.navBarItemWindowEventLog.Name = "navBarItemWindowEventLog";
            // 
            // navBarGroupSearch
            // 
            this.navBarGroupSearch.Caption = "Search";
            this.navBarGroupSearch.ItemLinks.AddRange(new DevExpress.XtraNavBar.NavBarItemLink[] {
            new DevExpress.XtraNavBar.NavBarItemLink(this.navBarItemEnterpriseSearch)});
            this.navBarGroupSearch.Name = "navBarGroupSearch";
            this.navBarGroupSearch.SelectedLinkIndex = 0;
            // 
            // navBarItemEnterpriseSearch
            // 
            this.navBarItemEnterpriseSearch.Caption = "Storage";
            this.navBarItemEnterpriseSearch.Name = "navBarItemEnterpriseSearch";
            // 
            // navBarGroupRevision
            // 
            this.navBarGroupRevision.Caption = "Compliance adjustment";
            this.navBarGroupRevision.DragDropFlags = DevExpress.XtraNavBar.NavBarDragDrop.AllowOuterDrop;
            this.navBarGroupRevision.ItemLinks.AddRange(new DevExpress.XtraNavBar.NavBarItemLink[] {
            new DevExpress.XtraNavBar.NavBarItemLink(this.navBarItemRevisionRequests),
            new DevExpress.XtraNavBar.NavBarItemLink(this.navBarItemRevisionLog)});
            this.navBarGroupRevision.Name = "navBarGroupRevision";
            // 
            // navBarItemRevisionRequests
            // 
            this.navBarItemRevisionRequests.Caption = "Requests";
            this.navBarItemRevisionRequests.Name = "navBarItemRevisionRequests";
            // 
            // navBarItemRevisionLog
            // 
            this.navBarItemRevisionLog.Caption = "Log";
            this.navBarItemRevisionLog.Name = "navBarItemRevisionLog";
            // 
            // statusBar1
            // 
            this.statusBar1.Location = new System.Drawing.Point(0, 574);
            this.statusBar1.Name = "statusBar1";
            this.statusBar1.Size = new System.Drawing.Size(712, 22);
            this.statusBar1.TabIndex = 3;
            // 
            // imageCollection1
            // 
            this.imageCollection1.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imageCollection1.ImageStream")));
            // 
            // saveFileDialog1
            // 
            this.saveFileDialog1.DefaultExt = "xml";
            this.saveFileDialog1.Filter = "XML (*.xml)|*.xml";
            // 
            // splitContainerControl1
            // 
            this.splitContainerControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerControl1.Location = new System.Drawing.Point(0, 0);
            this.splitContainerControl1.Name = "splitContainerControl1";
            // 
            // splitContainerControl1.Panel1
            // 
            this.splitContainerControl1.Panel1.Controls.Add(this.navBarConfiguration);
            this.splitContainerControl1.Panel1.MinSize = 150;
            this.splitContainerControl1.Panel1.Text = "Panel1";
            this.splitContainerControl1.Panel2.Text = "Panel2";
            this.splitContainerControl1.Size = new System.Drawing.Size(712, 574);
            this.splitContainerControl1.SplitterPosition = 185;
            this.splitContainerControl1.TabIndex = 6;
            this.splitContainerControl1.Text = "splitContainerControl1";
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuFile,
            this.menuAction,
            this.menuReporting,
            this.menuHelp});
            // 
            // menuFile
            // 
            this.menuFile.Index = 0;
            this.menuFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuFileSaveSettings,
            this.menuFileSep2,
            this.menuFileSaveConnection,
            this.menuFileSep1,
            this.menuFileExit});
            this.menuFile.Text = "&File";
            // 
            // menuFileSaveSettings
            // 
            this.menuFileSaveSettings.Index = 0;
            this.menuFileSaveSettings.Text = "&Save settings";
            this.menuFileSaveSettings.Click += new System.EventHandler(this.menuFileSaveSettings_Click);
            // 
            // menuFileSep2
            // 
            this.menuFileSep2.Index = 1;
            this.menuFileSep2.Text = "-";
            // 
            // menuFileSaveConnection
            // 
            this.menuFileSaveConnection.Index = 2;
            this.menuFileSaveConnection.Text = "Save &connection locally";
            this.menuFileSaveConnection.Click += new System.EventHandler(this.menuItem2_Click);
            // 
            // menuFileSep1
            // 
            this.menuFileSep1.Index = 3;
            this.menuFileSep1.Text = "-";
            // 
            // menuFileExit
            // 
            this.menuFileExit.Index = 4;
            this.menuFileExit.Text = "&Exit";
            this.menuFileExit.Click += new System.EventHandler(this.menuFileExit_Click);
            // 
            // menuAction
            // 
            this.menuAction.Enabled = false;
            this.menuAction.Index = 1;
            this.menuAction.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuActionShrinkDBLogFile});
            this.menuAction.Text = "Actions";
            // 
            // menuActionShrinkDBLogFile
            // 
            this.menuActionShrinkDBLogFile.Index = 0;
            this.menuActionShrinkDBLogFile.Text = "Shrink database transaction log";
            this.menuActionShrinkDBLogFile.Click += new System.EventHandler(this.menuActionShrinkDBLogFile_Click);
            // 
            // menuReporting
            // 
            this.menuReporting.Enabled = false;
            this.menuReporting.Index = 2;
            this.menuReporting.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuReportingSetup});
            this.menuReporting.Text = "Reporting";
            // 
            // menuReportingSetup
            // 
            this.menuReportingSetup.Index = 0;
            this.menuReportingSetup.Text = "Setup";
            this.menuReportingSetup.Click += new System.EventHandler(this.menuReportingSetup_Click);
            // 
            // menuHelp
            // 
            this.menuHelp.Index = 3;
            this.menuHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemLicense,
            this.menuItem5,
            this.menuItem3,
            this.menuItem4,
            this.menuItem2});
            this.menuHelp.Text = "&Help";
            // 
            // menuItemLicense
            // 
            this.menuItemLicense.Index = 0;
            this.menuItemLicense.Text = "License";
            this.menuItemLicense.Click += new System.EventHandler(this.menuItemLicense_Click);
            // 
            // menuItem5
            // 
            this.menuItem5.Index = 1;
            this.menuItem5.Text = "Admin Manual";
            this.menuItem5.Click += new System.EventHandler(this.menuItem5_Click);
            // 
            // menuItem3
            // 
            this.menuItem3.Index = 2;
            this.menuItem3.Text = "Quick Guide";
            this.menuItem3.Click += new System.EventHandler(this.menuItem3_Click);
            // 
            // menuItem4
            // 
            this.menuItem4.Index = 3;
            this.menuItem4.Text = "User Manual";
            this.menuItem4.Click += new System.EventHandler(this.menuItem4_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.Index = 4;
            this.menuItem2.Text = "&About";
            this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click_1);
            // 
            // MainForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
            this.ClientSize = new System.Drawing.Size(712, 596);
            this.Controls.Add(this.splitContainerControl1);
            this.Controls.Add(this.statusBar1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Menu = this.mainMenu1;
            this.MinimumSize = new System.Drawing.Size(720, 651);
            this.Name = "MainForm";
            this.Text = "ValvoLio Administration Tool";
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.MainForm_Closing);
            ((System.ComponentModel.ISupportInitialize)(this.navBarConfiguration)).EndInit();
            this.navBarConfiguration.ResumeLayout(false);
            this.navBarGroupControlContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1)).EndInit();
            this.splitContainerControl1.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The main entry point for the application..
		/// </summary>
		[STAThread]
		static void Main() 
		{
			// The constructor builds the form and wires the database events. Load then runs the
			// first-time check before the form is shown.
			Application.EnableVisualStyles();
			Application.Run(new MainForm());
		}

		/// <summary>
		/// The properties from the database control become the shared PropertyColl that the section
		/// controls and the save menu use.
		/// </summary>
		private void SqlDB_ConnectionEstablished(PropertyCollection properties)
		{
			// The collection is kept as given. Later edits made through it are what CheckForUpdate
			// and Save settings inspect through its Dirty flag.
			_Properties = properties;
			// connection seems to be ok
			HideShowGroups(true);

		}

		/// <summary>
		/// The cached section controls are dropped so the next visit builds them again against the
		/// new connection. The revision holder is kept because its session events are wired once.
		/// </summary>
		private void SqlDB_ConnectionClosed()
		{
			// Clearing this makes the close and save prompts skip themselves, because both test
			// for null first.
			_Properties = null;

			_ActiveDirectory = null;
			_MailBoxes = null;
			_MainSettings = null;
			_Logs = null;
			_ProjectBinder = null;
			_EnterpriseSearch = null;

			// If a hidden group is still active, its control stays in Panel2 until the user
			// selects another group.
			HideShowGroups(false);
		}

		/// <summary>
		/// One switch for the connected state. It covers the group visibility and the menu items
		/// that need a database. File &gt; Exit and Help always stay enabled.
		/// </summary>
		private void HideShowGroups(bool visible)
		{
			// Seven groups follow the connection state. The connection group is never hidden, so
			// the user can always reconnect.
			navBarGroupActiveDirectory.Visible = visible;
			navBarGroupLogs.Visible = visible;
			navBarGroupMainSettings.Visible = visible;
			navBarGroupMailBoxes.Visible = visible;
			navBarGroupProjectBinder.Visible = visible;
			navBarGroupSearch.Visible = visible;
			navBarGroupRevision.Visible = visible;

			// Separators are toggled along with the items they sit next to, so File shows only
			// Exit while disconnected.
			menuFileSaveConnection.Enabled = visible;
			menuFileSep1.Enabled = visible;
			menuFileSaveSettings.Enabled = visible;
			menuFileSep2.Enabled = visible;
			menuAction.Enabled = visible;
			menuReporting.Enabled = visible;
		}

		/// <summary>
		/// Section controls are built lazily on first visit and then reused, so their state
		/// survives switching groups. If a group has no selected link, the first link is selected.
		/// That raises SelectedLinkChanged, which assumes the control already exists, so the
		/// control must be created before the link is set.
		/// </summary>
		private void navBarConfiguration_ActiveGroupChanged(object sender, DevExpress.XtraNavBar.NavBarGroupEventArgs e)
		{
			// Layout is suspended so that adding, docking and selecting happen as one visual
			// change. The finally resumes it even if a control constructor throws.
			this.SuspendLayout();
			this.Cursor = Cursors.WaitCursor;

			try
			{
				// The cursor reset sits after the finally, so an exception here leaves the wait
				// cursor showing.
				if ( e.Group == navBarGroupConnection )
				{
					// The database control is reused without a null check because the constructor
					// always creates it.
					ReplaceControl(_Database);
					if (navBarGroupConnection.SelectedLink == null)
					{
						// Each item belongs to a single group here, so Links[0] is that item's
						// only link.
						navBarGroupConnection.SelectedLink = navBarItemDatabaseConnect.Links[0];
					}
				}
				else if ( e.Group == navBarGroupMainSettings )
				{
					// New controls are built with no arguments. They rely on the static
					// PropertyColl being set, which holds because these groups are hidden until a
					// connection exists.
					if (_MainSettings == null)
					{
						_MainSettings = new MainSettings();
					}
					ReplaceControl(_MainSettings);
					if (navBarGroupMainSettings.SelectedLink == null)
					{
						navBarGroupMainSettings.SelectedLink = navBarItemExchangeArchiving.Links[0];
					}
				}
				else if ( e.Group == navBarGroupActiveDirectory )
				{
					if (_ActiveDirectory == null)
					{
						_ActiveDirectory = new ActiveDirectory();
					}
					ReplaceControl(_ActiveDirectory);
					if (navBarGroupActiveDirectory.SelectedLink == null)
					{
						navBarGroupActiveDirectory.SelectedLink = navBarItemADUsers.Links[0];
					}
				}
				else if ( e.Group == navBarGroupMailBoxes )
				{
					if (_MailBoxes == null)
					{
                        // refresh mailbox management list
                        this.mailBoxManagementList1.Reset();

						// The list is reset only when a new Mailboxes control is created, for
						// example after a reconnect. Later visits keep the list as it was.
						_MailBoxes = new Mailboxes();
                        _MailBoxes.ManagementList = this.mailBoxManagementList1;
                        // The list and the Mailboxes control hold each other so a selection in
                        // either one updates the other.
                        this.mailBoxManagementList1.Mailboxes = _MailBoxes;

						// Subscribed only at creation, so each new Mailboxes control gets exactly
						// one handler.
						_MailBoxes.SelectionCommitToRevision += new MailBoxManagementList.SelectionCommitToRevision_EventHandler(MailBoxes_SelectionCommitToRevision);
					}
					ReplaceControl(_MailBoxes);
					// Runs on every visit, not just the first, so the list's current selection is
					// reflected in the newly shown control each time.
					mailBoxManagementList1.SelectedInView();
				}
				else if ( e.Group == navBarGroupProjectBinder )
				{
					// The license lookup runs on every visit to this group, so a license change
					// takes effect the next time the group is opened.
					ValvoLio.License.Common.LincenseKeyInformation keyInformation = ValvoLio.License.Client.License.ProductLocallyInstalled;
					// Project Binder is blocked when no local license is found, when the product
					// id is empty, or when the product id is "4". In that case a read-only text
					// box showing the hint is placed in the panel.
					bool licenseCheck = keyInformation == null || string.IsNullOrEmpty(keyInformation.ProductID) || keyInformation.ProductID == "4";
					if (licenseCheck)
					{
						navBarItemProjectBinder.Hint = "Feature is not available with this license.";
						navBarItemProjectBinder.Enabled = false;
						// A new text box is built on each blocked visit and placed through
						// ReplaceControl. Nothing else keeps a reference to it.
						TextBox text = new TextBox();
						text.Enabled = false;
						text.Multiline = true;
						text.BorderStyle = BorderStyle.None;
						text.Text = string.Format("\r\n\t{0}", navBarItemProjectBinder.Hint);
						text.BackColor = splitContainerControl1.Panel2.BackColor;
						// No link is selected in this branch, so SelectedLinkChanged does not run
						// for Project Binder.
						ReplaceControl(text);
					}
					else
					{
						// The hint and item state are reset here, so a license that becomes valid
						// later brings the item back without a restart.
						navBarItemProjectBinder.Hint = "";
						navBarItemProjectBinder.Enabled = true;
						if (_ProjectBinder == null)
						{
							_ProjectBinder = new ProjectBinder();
						}
						ReplaceControl(_ProjectBinder);
						if (navBarGroupProjectBinder.SelectedLink == null)
						{
							navBarGroupProjectBinder.SelectedLink = navBarItemProjectBinder.Links[0];
						}
					}
				}
				else if ( e.Group == navBarGroupLogs )
				{
					if (_Logs == null)
					{
						_Logs = new Logs();
						// The five row-count handlers are attached only when the Logs control is
						// created, so captions update from then on and each event has one
						// subscriber per control.
						_Logs.ActiveDirectoryLog.RowCountChanged += new Common.RowCountChanged_EventHandler(ActiveDirectoryLog_RowCountChanged);
						_Logs.GeneralLog.RowCountChanged += new Common.RowCountChanged_EventHandler(GeneralLog_RowCountChanged);
						_Logs.MessageIndexing.RowCountChanged += new Common.RowCountChanged_EventHandler(MessageIndexing_RowCountChanged);
						_Logs.ApplicationEventLog.RowCountChanged += new Common.RowCountChanged_EventHandler(ApplicationEventLog_RowCountChanged);
						_Logs.MailboxLog.RowCountChanged += new Common.RowCountChanged_EventHandler(MailboxLog_RowCountChanged);
					}
					ReplaceControl(_Logs);
					if (navBarGroupLogs.SelectedLink == null)
					{
						navBarGroupLogs.SelectedLink = navBarItemLogGeneral.Links[0];
						// Set directly as well as through SelectedLink, so the Logs control shows
						// the General view even if no selection-change event arrives.
						_Logs.ControlLogs = Logs.LogsControl.General;
					}
				}
				else if ( e.Group == navBarGroupSearch )
				{
					if (_EnterpriseSearch == null)
					{
						// The search control's selection event uses the MessageGrid delegate type.
						// It feeds the second SelectionCommitToRevision handler below.
						_EnterpriseSearch = new EnterpriseSearch();
						_EnterpriseSearch.SelectionCommitToRevision += new MessageGrid.SelectionCommitToRevision_EventHandler(EnterpriseSearch_SelectionCommitToRevision);
					}
					ReplaceControl(_EnterpriseSearch);
					if (navBarGroupSearch.SelectedLink == null)
					{
						navBarGroupSearch.SelectedLink = navBarItemEnterpriseSearch.Links[0];
					}
				}
				else if ( e.Group == navBarGroupRevision )
				{
					// Only true if the field was set to null after construction. It normally stays
					// non-null.
					if (_RevisionHolder == null)
					{
						// The rebuilt holder would lack the session event subscriptions made in
						// the constructor, so locking would stop working for it.
						_RevisionHolder = new Revision.RevisionHolder();
					}
					ReplaceControl(_RevisionHolder);
					if (navBarGroupRevision.SelectedLink == null)
					{
						navBarGroupRevision.SelectedLink = navBarItemRevisionRequests.Links[0];
					}
				}
			}
			finally
			{
				// ResumeLayout(false) skips an immediate layout pass. Docking of the newly added
				// control takes effect on the next layout.
				this.ResumeLayout(false);
			}
			this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// Mailbox and search selections are queued into the revision holder's uncommitted list.
		/// The two overloads take different identifier types.
		/// </summary>
		private void MailBoxes_SelectionCommitToRevision(List<Vision.Common.StoreEntryID> entryID)
		{
			// Both handlers write into the same uncommitted list, so selections from mailboxes and
			// from search accumulate in one place.
			_RevisionHolder.Uncomitted.LoadList (entryID);
		}

		private void EnterpriseSearch_SelectionCommitToRevision(List<Vision.Common.Identifiers.MessageShortTermIdentifier> entryID)
		{
			_RevisionHolder.Uncomitted.LoadList (entryID);
		}
		/// <summary>
		/// Clear only detaches the previous control and does not dispose it. The section controls
		/// rely on this because they are cached in fields and shown again later.
		/// </summary>
		private void ReplaceControl(Control ctrl)
		{
			// Clearing before adding keeps Panel2 to one child, so the Fill docking never overlaps
			// two section controls.
			splitContainerControl1.Panel2.Controls.Clear();
			// A null argument leaves Panel2 empty.
			if (ctrl != null)
			{
				splitContainerControl1.Panel2.Controls.Add(ctrl);
				ctrl.Dock = System.Windows.Forms.DockStyle.Fill;
			}
		}

		/// <summary>
		/// Switches the sub-view inside the current section. Each branch dereferences its section
		/// field, which ActiveGroupChanged creates before selecting a link. A null field raises an
		/// exception here, and the catch turns it into a message box.
		/// </summary>
		private void navBarConfiguration_SelectedLinkChanged(object sender, DevExpress.XtraNavBar.ViewInfo.NavBarSelectedLinkChangedEventArgs e)
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;
				// Items with no branch, such as the database item, the mailbox item, Project
				// Binder and the search item, leave their section as it is.
				if (e.Link.Item == navBarItemADUsers )
				{
					_ActiveDirectory.ControlActiveDirectory = ActiveDirectory.ActiveDirectoryControl.Users;
				}
				else if (e.Link.Item == navBarItemADJournalAccounts )
				{
					_ActiveDirectory.ControlActiveDirectory = ActiveDirectory.ActiveDirectoryControl.JournalAccounts;
				}
				else if (e.Link.Item == navBarItemADExchangeServers )
				{
					_ActiveDirectory.ControlActiveDirectory = ActiveDirectory.ActiveDirectoryControl.Servers;
				}
				else if (e.Link.Item == navBarItemExchangeArchiving )
				{
					_MainSettings.ControlSettings = MainSettings.SettingsControl.Exchange;
				}
				else if (e.Link.Item == navBarItemFullTextIndex )
				{
					_MainSettings.ControlSettings = MainSettings.SettingsControl.FulltextIndex;
				}
				else if (e.Link.Item == navBarItemLogGeneral )
				{
					_Logs.ControlLogs = Logs.LogsControl.General;
				}
				else if (e.Link.Item == navBarItemLogActiveDirectory )
				{
					_Logs.ControlLogs = Logs.LogsControl.ActiveDirectory;
				}
				else if (e.Link.Item == navBarItemLogMailBoxes )
				{
					_Logs.ControlLogs = Logs.LogsControl.MailBoxLog;
				}
				else if (e.Link.Item == navBarItemLogMessageIndexed )
				{
					_Logs.ControlLogs = Logs.LogsControl.Indexing;
				}
				else if (e.Link.Item == navBarItemWindowEventLog )
				{
					_Logs.ControlLogs = Logs.LogsControl.ApplicationEventLog;
				}
				else if (e.Link.Item == navBarItemRevisionLog )
				{
					_RevisionHolder.RevisionControl = Revision.RevisionHolder.RevisionControlEnum.Log;
				}
				else if (e.Link.Item == navBarItemRevisionRequests )
				{
					_RevisionHolder.RevisionControl = Revision.RevisionHolder.RevisionControlEnum.Requests;
				}

			}
			catch (Exception ex)
			{
				// The cursor reset sits after the catch, so it runs whether or not a branch
				// throws.
				MessageBox.Show (ex.Message);
            }
			this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// Writes the session's connection string as the machine-wide setting, which other
		/// applications on this machine also read. The user is asked to confirm first.
		/// </summary>
		private void menuItem2_Click(object sender, System.EventArgs e)
		{
			// The wait cursor stays on while the confirmation box is open.
			this.Cursor = Cursors.WaitCursor;
			try
			{
				DialogResult result = MessageBox.Show("This will affect the behavior of associated applications on this machine!\r\nDo you wish to continue?", "", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
				if (result == DialogResult.Yes)
				{
					// The connection string the session is using is promoted to the stored one.
					// Nothing is written when the user answers No.
					BTBase.SetConnectionString(BTBase.TemporaryConnectionString);
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// If the save prompt or the save throws, closing is cancelled so pending changes are not
		/// lost.
		/// </summary>
		private void MainForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Runs for every close path, including File > Exit, the window's close button and
			// system shutdown requests.
			this.Cursor = Cursors.WaitCursor;
			try
			{
				CheckForUpdate();
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message);
				// Cancelling keeps the form open, so the user can retry the save or fix the
				// problem first.
				e.Cancel =true;
			}
			this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// Asks only when a connection exists and its properties are marked dirty. Answering No
		/// discards the pending changes on exit.
		/// </summary>
		private void CheckForUpdate()
		{
			// Dirty is read only when a connection exists. Without one, the form closes with no
			// prompt.
			if (_Properties != null &&  _Properties.Dirty)
			{
				DialogResult result = MessageBox.Show ("Changes are pending! Would you like to save settings?", "", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
				if (result == DialogResult.Yes)
				{
					_Properties.Update();
				}
			}
		}

		/// <summary>
		/// Unlike the close path, this calls UpdateAll rather than Update.
		/// </summary>
		private void menuFileSaveSettings_Click(object sender, System.EventArgs e)
		{
			// With no pending changes the command does nothing and shows no message.
			if (_Properties != null && _Properties.Dirty)
			{
				DialogResult result = MessageBox.Show("Would you like to save settings?", "", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
				if (result == DialogResult.Yes)
				{
					_Properties.UpdateAll();
				}
			}
		}

		private void menuFileExit_Click(object sender, System.EventArgs e)
		{
			// Close raises Closing, so the pending-changes prompt in MainForm_Closing still
			// applies here.
			Close();
		}

		/// <summary>
		/// Adds entries to the shared contextMenu1, not to the menu parameter. The item is selected
		/// first so the view matches the log the commands act on. The Windows event log gets no
		/// Clear handler, so Clear is added only when a handler was set.
		/// </summary>
		private void LogPopups(ContextMenu menu, DevExpress.XtraNavBar.NavBarItem item)
		{
			// Each handler starts as null and is set only for a recognised log item. Clear stays
			// null for the Windows event log, which is what skips the Clear entry.
			System.EventHandler refresh = null;
			System.EventHandler export = null;
			System.EventHandler clear = null;
			if (item == navBarItemLogGeneral)
			{
				// Setting the selected link raises SelectedLinkChanged, which switches _Logs to
				// the matching view before any menu command runs.
				this.navBarItemLogGeneral.NavBar.SelectedLink = navBarItemLogGeneral.Links[0];
				refresh = new EventHandler(RefreshGeneralLog);
				export = new EventHandler(ExportGeneralLog);
				clear = new EventHandler(ClearGeneralLog);
			}
			else if (item == navBarItemLogActiveDirectory)
			{
				this.navBarItemLogActiveDirectory.NavBar.SelectedLink = navBarItemLogActiveDirectory.Links[0];
				refresh = new EventHandler(RefreshADLog);
				export = new EventHandler(ExportADLog);
				clear = new EventHandler(ClearADLog);
			}
			else if (item == navBarItemLogMailBoxes)
			{
				this.navBarItemLogMailBoxes.NavBar.SelectedLink = navBarItemLogMailBoxes.Links[0];
				refresh = new EventHandler(RefreshMailboxLog);
				export = new EventHandler(ExportMailboxLog);
				clear = new EventHandler(ClearMailBoxLog);
			}
			else if (item == navBarItemLogMessageIndexed)
			{
				this.navBarItemLogMessageIndexed.NavBar.SelectedLink = navBarItemLogMessageIndexed.Links[0];
				refresh = new EventHandler(RefreshMessageIndexingLog);
				export = new EventHandler(ExportMessageIndexingLog);
				clear = new EventHandler(ClearMessageIndexingLog);
			}
			else if (item == navBarItemWindowEventLog)
			{
				this.navBarItemWindowEventLog.NavBar.SelectedLink = navBarItemWindowEventLog.Links[0];
				refresh = new EventHandler(RefreshWindowsApplicationEventLog);
				export = new EventHandler(ExportWindowsApplicationEventLog);
			}
	
			// Refresh and Export are always added, separated by a divider, and Clear, when
			// present, comes last after Export.
			MenuItem menuRefresh = new MenuItem("Refresh", refresh);
			MenuItem menuExport = new MenuItem("Export", export);
            
			contextMenu1.MenuItems.Add(menuRefresh);
			contextMenu1.MenuItems.Add("-");
			contextMenu1.MenuItems.Add(menuExport);

			if (clear != null)
			{
				MenuItem menuClear = new MenuItem("Clear", clear);
				contextMenu1.MenuItems.Add(menuClear);
			}

		}

		private void contextMenu1_Popup(object sender, System.EventArgs e)
		{
			// The menu is rebuilt on every popup from the last hot-tracked item. Over any other
			// item it stays empty.
			contextMenu1.MenuItems.Clear();
			// Comparison is by reference against the hot-tracked item. The five log items and the
			// requests item are the only ones that get entries.
			if (_LastHotTrackLink == navBarItemLogGeneral)
			{
				LogPopups(contextMenu1, navBarItemLogGeneral);
			}
			else if (_LastHotTrackLink == navBarItemLogActiveDirectory)
			{
				LogPopups(contextMenu1, navBarItemLogActiveDirectory);
			}
			else if (_LastHotTrackLink == navBarItemLogMessageIndexed)
			{
				LogPopups(contextMenu1, navBarItemLogMessageIndexed);
			}
			else if (_LastHotTrackLink == navBarItemWindowEventLog)
			{
				LogPopups(contextMenu1, navBarItemWindowEventLog);
			}
			else if (_LastHotTrackLink == navBarItemLogMailBoxes)
			{
				LogPopups(contextMenu1, navBarItemLogMailBoxes);
			}
			else if (_LastHotTrackLink == navBarItemRevisionRequests)
			{
				RevisionPopUps(contextMenu1, navBarItemRevisionRequests);
			}
		}
		/// <summary>
		/// Unlike LogPopups, this adds to the menu parameter, which the popup handler passes as
		/// contextMenu1 anyway.
		/// </summary>
		private void RevisionPopUps( ContextMenu menu, DevExpress.XtraNavBar.NavBarItem item)
		{
			if (item == navBarItemRevisionRequests)
			{
				// Selecting the requests link first switches the revision holder to its Requests
				// view, matching the dialog being opened.
				this.navBarItemRevisionRequests.NavBar.SelectedLink = navBarItemRevisionRequests.Links[0];
				EventHandler click = new EventHandler(RevisionAdmins);
				MenuItem menuRefresh = new MenuItem("Administrators", click);
				menu.MenuItems.Add(menuRefresh);
			}
		}
		/// <summary>
		/// The administrators dialog is modal and owned by this form. Errors while creating or
		/// showing it are reported in a message box.
		/// </summary>
		private void RevisionAdmins(object sender, EventArgs e)
		{
			try
			{
				Vision.Configuration.Revision.RevisionAdmins form = new Vision.Configuration.Revision.RevisionAdmins();
				form.ShowDialog(this);
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}
		/// <summary>
		/// Each log type maps to its own control on the Logs section. Log types without a case are
		/// ignored.
		/// </summary>
		private void RefreshLog(Logs.LogsControl control)
		{
			// All five log cases go through one try, so a failing refresh shows its message and
			// the cursor still resets.
			this.Cursor = Cursors.WaitCursor;
			try
			{
				switch (control)
				{
					case Logs.LogsControl.ActiveDirectory:
						_Logs.ActiveDirectoryLog.RefreshLog();
						break;
					case Logs.LogsControl.General:
						_Logs.GeneralLog.RefreshLog();
						break;
					case Logs.LogsControl.Indexing:
						_Logs.MessageIndexing.RefreshLog();
						break;
					case Logs.LogsControl.ApplicationEventLog:
						_Logs.ApplicationEventLog.RefreshLog();
						break;
					case Logs.LogsControl.MailBoxLog:
						// The mailbox log is refreshed through RefreshLogs rather than RefreshLog.
						_Logs.MailboxLog.RefreshLogs();
                        break;
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			this.Cursor = Cursors.Default;
		}

		private void ExportLog(Logs.LogsControl control)
		{
			this.Cursor = Cursors.WaitCursor;
			// The dialog is shown outside the try. Cancelling skips the export and only resets the
			// cursor.
			DialogResult result = this.saveFileDialog1.ShowDialog(this);
			if (result == DialogResult.OK)
			{
				try
				{
					// The file name comes from the shared dialog, so each log control writes to
					// the path chosen just now.
					switch (control)
					{
						case Logs.LogsControl.ActiveDirectory:
							_Logs.ActiveDirectoryLog.Export(this.saveFileDialog1.FileName);
							break;
						case Logs.LogsControl.General:
							_Logs.GeneralLog.Export(this.saveFileDialog1.FileName);
							break;
						case Logs.LogsControl.Indexing:
							_Logs.MessageIndexing.Export(this.saveFileDialog1.FileName);
							break;
						case Logs.LogsControl.ApplicationEventLog:
							_Logs.ApplicationEventLog.Export(this.saveFileDialog1.FileName);
							break;
						case Logs.LogsControl.MailBoxLog:
							_Logs.MailboxLog.Export(this.saveFileDialog1.FileName);
							break;
					}
				}
				catch (Exception ex)
				{
					MessageBox.Show(ex.Message);
				}
			}
			this.Cursor = Cursors.Default;
		}
		/// <summary>
		/// Removal is permanent once confirmed. The application event log has no case here, so
		/// clearing it does nothing.
		/// </summary>
		private void ClearLog(Logs.LogsControl control)
		{
			this.Cursor = Cursors.WaitCursor;
			try
			{
				// The confirmation is asked before the log type is checked, so it also appears for
				// a log type that has no case below.
				DialogResult result = MessageBox.Show("This will clear the log permanently. Do you wish to continue?", "Clearing log", MessageBoxButtons.YesNo , MessageBoxIcon.Question);
				if (result == DialogResult.Yes)
				{
					switch (control)
					{
						case Logs.LogsControl.ActiveDirectory:
							_Logs.ActiveDirectoryLog.ClearLog();
							break;
						case Logs.LogsControl.General:
							_Logs.GeneralLog.ClearLog();
							break;
						case Logs.LogsControl.Indexing:
							_Logs.MessageIndexing.ClearLog();
							break;
						case Logs.LogsControl.MailBoxLog:
                            // Only the mailbox log is cleared with an argument, passing true.
                            _Logs.MailboxLog.ClearLogs(true);
							break;
					}
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			this.Cursor = Cursors.Default;
		}
		/// <summary>
		/// These one-line handlers adapt the EventHandler signature used by menu items to the
		/// shared ClearLog, RefreshLog and ExportLog methods, each with a fixed log type.
		/// </summary>
		private void ClearGeneralLog(object sender, EventArgs e)
		{
			ClearLog(Logs.LogsControl.General);
		}
		private void ClearADLog(object sender, EventArgs e)
		{
			ClearLog(Logs.LogsControl.ActiveDirectory);
		}
		private void ClearMailBoxLog(object sender, EventArgs e)
		{
			ClearLog(Logs.LogsControl.MailBoxLog);
		}
		private void ClearMessageIndexingLog(object sender, EventArgs e)
		{
			ClearLog(Logs.LogsControl.Indexing);
		}
		/// <summary>
		/// The Windows event log has Refresh and Export handlers but no Clear handler among these.
		/// </summary>
		private void RefreshWindowsApplicationEventLog(object sender, EventArgs e)
		{
			RefreshLog(Logs.LogsControl.ApplicationEventLog);
		}
		private void RefreshGeneralLog(object sender, EventArgs e)
		{
			RefreshLog(Logs.LogsControl.General);
		}
		private void RefreshADLog(object sender, EventArgs e)
		{
			RefreshLog(Logs.LogsControl.ActiveDirectory);
		}
		private void RefreshMailboxLog(object sender, EventArgs e)
		{
			RefreshLog(Logs.LogsControl.MailBoxLog);
		}
		private void RefreshMessageIndexingLog(object sender, EventArgs e)
		{
			RefreshLog(Logs.LogsControl.Indexing);
		}
		private void ExportWindowsApplicationEventLog(object sender, EventArgs e)
		{
			ExportLog(Logs.LogsControl.ApplicationEventLog);
		}
		private void ExportGeneralLog(object sender, EventArgs e)
		{
			ExportLog(Logs.LogsControl.General);
		}
		private void ExportADLog(object sender, EventArgs e)
		{
			ExportLog(Logs.LogsControl.ActiveDirectory);
		}
		private void ExportMailboxLog(object sender, EventArgs e)
		{
			ExportLog(Logs.LogsControl.MailBoxLog);
		}
		private void ExportMessageIndexingLog(object sender, EventArgs e)
		{
			ExportLog(Logs.LogsControl.Indexing);
		}
		/// <summary>
		/// Reset first, so moving off a link leaves no stale target for the context menu.
		/// </summary>
		private void navBarConfiguration_HotTrackedLinkChanged(object sender, DevExpress.XtraNavBar.NavBarLinkEventArgs e)
		{
			// A move onto empty space or a group header gives no item, leaving the field null so
			// the next popup shows an empty menu.
			_LastHotTrackLink = null;
			if (e.Link != null)
			{
				if (e.Link.Item != null)
				{
					_LastHotTrackLink = e.Link.Item;
				}
			}
		}

		/// <summary>
		/// Shows the view's row count instead of the count argument. Other log handlers use the
		/// argument.
		/// </summary>
		private void ActiveDirectoryLog_RowCountChanged(int count)
		{
			// The caption text is rebuilt whole each time, for example 25 rows gives "Active
			// Directory management (25)".
			navBarItemLogActiveDirectory.Caption = string.Format("Active Directory management ({0})", _Logs.ActiveDirectoryLog.RowCount);
		}

		private void GeneralLog_RowCountChanged(int count)
		{
			// Like the Active Directory handler, this reads the row count from the control rather
			// than the argument.
			navBarItemLogGeneral.Caption = string.Format("General ({0})", _Logs.GeneralLog.RowCount);
		}
		private void MessageIndexing_RowCountChanged(int count)
		{
			// The event's count is shown directly, so 130 gives "Content Indexing (130)".
			navBarItemLogMessageIndexed.Caption = string.Format("Content Indexing ({0})", count);
		}

		private void ApplicationEventLog_RowCountChanged(int count)
		{
			navBarItemWindowEventLog.Caption = string.Format("Windows Event log ({0})", count);
		}

        /// <summary>
        /// Only enabled while connected, because HideShowGroups toggles the whole Actions menu.
        /// </summary>
        private void menuActionShrinkDBLogFile_Click(object sender, System.EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;

            // The prompt runs before the try, so answering No skips the thread entirely and only
            // resets the cursor.
            DialogResult result = MessageBox.Show("This will shrink the transaction log!\r\nPlease be sure that a recent backup has been made!\r\nDo you wish to continue?", "Shrink transaction log?", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

            try
            {
                if (result == DialogResult.Yes)
                {
                    // Truncation runs on its own thread. Its start and end events toggle the menu
                    // item so a second run cannot start while one is in progress.
                    TruncateLogThread truncateLog = new TruncateLogThread();
                    // The handler is attached before StartThread, so the Starting event is not
                    // missed.
                    truncateLog.TruncateLogEvent += new TruncateLogThread.TruncateLogAction_EventHandler(Truncate_TruncateLogEvent);
                    // StartThread returns without waiting, so the cursor is reset while truncation
                    // is still running.
                    truncateLog.StartThread();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

            this.Cursor = Cursors.Default;
        }

        private void menuAction_Popup(object sender, System.EventArgs e)
        {

        }

        /// <summary>
        /// Any action other than Start turns the item back on.
        /// </summary>
        private void Truncate_TruncateLogEvent(object sender, TruncateLogThread.TruncateLogEventArgs e)
        {
            // Starting disables the item. Every other value, including any completion or error
            // value, re-enables it.
            if (e.Action == TruncateLogThread.TruncateLogEventEnum.Starting)
            {
                menuActionShrinkDBLogFile.Enabled = false;
            }
            else
            {
                menuActionShrinkDBLogFile.Enabled = true;
            }
        }

		/// <summary>
		/// The caption shows three grid counts, for mailboxes, folders and messages, in that order.
		/// </summary>
		private void MailboxLog_RowCountChanged(int count)
		{
			// Each count is read from its own grid view, for example 12 mailboxes, 3 folders and
			// 40 messages gives "Mailboxes (12), (3), (40)".
			navBarItemLogMailBoxes.Caption = string.Format("Mailboxes ({0}), ({1}), ({2})", 
				_Logs.MailboxLog.gridViewMailBoxLog.RowCount, 
				_Logs.MailboxLog.gridViewFolderLog.RowCount,
				_Logs.MailboxLog.gridViewMessageLog.RowCount);
		}

		/// <summary>
		/// The About dialog is modal and owned by this form, and any error while opening it is
		/// shown in a message box.
		/// </summary>
		private void menuItem2_Click_1(object sender, System.EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			try
			{
				About about = new About();
				about.ShowDialog (this);
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			this.Cursor = Cursors.Default;
		
		}

		/// <summary>
		/// OpenHelpFile catches its own errors, so these help handlers' catch blocks only see
		/// errors from outside it.
		/// </summary>
		private void menuItem3_Click(object sender, System.EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			try
			{
				ShowQuickGuide();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			this.Cursor = Cursors.Default;
		}

		private void menuItem4_Click(object sender, System.EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			try
			{
				ShowUserManual();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// HandleFirstTimeRun swallows its own exceptions, so this catch is reached only by errors
		/// outside that method.
		/// </summary>
		private void MainForm_Load(object sender, System.EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			try
			{
                // change working dir
				HandleFirstTimeRun();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			this.Cursor = Cursors.Default;
		}

		private void menuItem5_Click(object sender, System.EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			try
			{
				ShowAdminManual();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// The license dialog is modal. The Project Binder check reads the license again on the
		/// next visit to that group.
		/// </summary>
		private void menuItemLicense_Click(object sender, System.EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			try
			{
				LicenseAdmin license = new LicenseAdmin();
				license.ShowDialog(this);
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			this.Cursor = Cursors.Default;
		}

		private void navBarConfiguration_NavDragDrop(object sender, DevExpress.XtraNavBar.ViewInfo.NavBarDragDropEventArgs e)
		{
			if (e.Group == navBarGroupRevision)
			{
				e.Data.GetDataPresent(typeof(List<Vision.Common.Identifiers.MessageShortTermIdentifier>));
			}
		}

		private void navBarConfiguration_DragDrop(object sender, DragEventArgs e)
		{
		}

		/// <summary>
		/// Only lists of message identifiers, as dragged from search results, are accepted, as a
		/// copy.
		/// </summary>
		private void navBarConfiguration_DragEnter(object sender, DragEventArgs e)
		{
			// Any other payload leaves the effect unchanged, so the drop is refused.
			if (e.Data.GetDataPresent(typeof(List<Vision.Common.Identifiers.MessageShortTermIdentifier>)))
			{
				e.Effect = DragDropEffects.Copy;
			}
		}

		/// <summary>
		/// Only reachable while connected, because HideShowGroups enables the Reporting menu only
		/// then.
		/// </summary>
		private void menuReportingSetup_Click(object sender, System.EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			try
			{
				ReportingUserSetup setup = new ReportingUserSetup();
				setup.ShowDialog(this);
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			this.Cursor = Cursors.Default;
		}
	}
}
