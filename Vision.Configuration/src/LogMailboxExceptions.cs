/*
 * Loads one store's exception logs for the mailbox, its folders and its messages into three
 * read-only grids, one per tab, and shows the focused row's stack trace in a memo below them. The
 * caller sets StoreHelper first. SelectedInView or RefreshLogs then fetches the three tables from
 * the business tier, binds each to its grid, keeps them together in a DataSet for Export and
 * writes row counts into the tab captions. ClearLogs unbinds the grids and, when asked, deletes
 * the store's logs and reloads. All three views share one cell-draw handler, which shows dates in
 * local time and turns store ids into owner names cached in _Stores, and one focus handler, which
 * fills the stack-trace box.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Columns;
using Vision.Common;
using System.Text;

namespace Vision.Configuration
{
	/// <summary>
	/// Shows the exception logs of a mailbox, its folders and its messages.
	/// </summary>
	internal class LogMailboxExceptions : DevExpress.XtraEditors.XtraUserControl
	{
		private DevExpress.XtraEditors.PanelControl panelBottom;
		private DevExpress.XtraEditors.MemoEdit txtStackTrace;
		private DevExpress.XtraEditors.LabelControl labelControl1;
		/// <summary>
		/// The three views are internal, so other code in the same assembly can reach them. Each
		/// view is the main view of its own grid control on its own tab.
		/// </summary>
		internal DevExpress.XtraGrid.Views.Grid.GridView gridViewMailBoxLog;
		private DevExpress.XtraGrid.Columns.GridColumn gridColMailboxLogDate;
		private DevExpress.XtraGrid.Columns.GridColumn gridColMailboxLogMessage;
		private DevExpress.XtraGrid.Columns.GridColumn gridColMailboxLogType;
		internal DevExpress.XtraGrid.Views.Grid.GridView gridViewFolderLog;
		private DevExpress.XtraGrid.Columns.GridColumn gridColFolderLogDate;
		private DevExpress.XtraGrid.Columns.GridColumn gridColFolderMessage;
		private DevExpress.XtraGrid.Columns.GridColumn gridColFolderLogType;
		internal DevExpress.XtraGrid.Views.Grid.GridView gridViewMessageLog;
		private DevExpress.XtraGrid.Columns.GridColumn gridColMessageLogDate;
		private DevExpress.XtraGrid.Columns.GridColumn gridColMessageLogMessage;
		private DevExpress.XtraGrid.Columns.GridColumn gridColMessageLogType;
		private DevExpress.XtraGrid.Columns.GridColumn gridColFolderLogPath;
		private DevExpress.XtraGrid.Columns.GridColumn gridColMessageLogPath;
		private DevExpress.XtraGrid.Columns.GridColumn gridColMessageLogSubject;
		private DevExpress.XtraGrid.GridControl gridControlFolderLog;
		private DevExpress.XtraGrid.GridControl gridControlMessageLog;
		private DevExpress.XtraGrid.GridControl gridControlMailBoxLog;
		private DevExpress.XtraTab.XtraTabControl xtraTabControl1;
		private DevExpress.XtraTab.XtraTabPage tabPageMailbox;
		private DevExpress.XtraTab.XtraTabPage tabPageFolders;
		private DevExpress.XtraTab.XtraTabPage tabPageMessages;
		/// <summary>
		/// The owner columns bind to StoreID and get no Visible setting in InitializeComponent, so
		/// they start hidden until ShowOwnerColumn is set to true. Their DisplayText filter mode
		/// makes filtering match the resolved owner names rather than the raw ids.
		/// </summary>
		private DevExpress.XtraGrid.Columns.GridColumn gridColMailboxLogOwner;
		private DevExpress.XtraGrid.Columns.GridColumn gridColFolderLogOwner;
		private DevExpress.XtraGrid.Columns.GridColumn gridColMessageLogOwner;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Backing delegate for RowCountChanged, invoked directly by RefreshLogs after a successful
		/// load.
		/// </summary>
		private Common.RowCountChanged_EventHandler _RowCountChanged;
       
		public event Common.RowCountChanged_EventHandler RowCountChanged
		{
			add { _RowCountChanged += value ; }
			remove { _RowCountChanged -= value ; }
		}

		#region Proprietati

		/// <summary>
		/// Read by gridViewLog_CustomDrawCell on every owner cell, so it must match the columns'
		/// visibility.
		/// </summary>
		private bool _ShowOwnerCol;
		/// <summary>
		/// Holds the three most recently loaded tables. RefreshLogs sets it to null before each
		/// load.
		/// </summary>
		private System.Data.DataSet _DS;
		/// <summary>
		/// Identifier and Source select whose logs are loaded and which store ClearLogs(true)
		/// empties.
		/// </summary>
		private StoreHelper _StoreHelper;

		/// <summary>
		/// Helper-ul stocului pentru care se afiseaza exceptiile
		/// </summary>
		public StoreHelper StoreHelper
		{
			get
			{
				return _StoreHelper ;
			}
			set 
			{
				// Setting a new helper does not reload. SelectedInView reloads only while the
				// mailbox grid is unbound, so after a change the caller must call RefreshLogs.
				_StoreHelper = value;
			}
		}

		/// <summary>
		/// Arata/ascunde coloana "Owner"
		/// </summary>
		public bool ShowOwnerColumn
		{
			get
			{
				return _ShowOwnerCol;
			}
			set
			{
				// The flag is stored before the columns change because CustomDrawCell reads it to
				// decide whether to resolve owner names.
				_ShowOwnerCol = value;
				this.gridColMailboxLogOwner.Visible = value;
				this.gridColFolderLogOwner.Visible = value;
				this.gridColMessageLogOwner.Visible = value;
			}
		}

		private System.Windows.Forms.Splitter splitter1;
		/// <summary>
		/// Maps an int store id to a display name or "&lt;unknown&gt;". It is never cleared, so
		/// names survive every refresh.
		/// </summary>
		private System.Collections.Hashtable _Stores = new System.Collections.Hashtable();

		#endregion

		/// <summary>
		/// Only builds the controls. No data is fetched until RefreshLogs or SelectedInView runs.
		/// </summary>
		public LogMailboxExceptions()
		{
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.panelBottom = new DevExpress.XtraEditors.PanelControl();
			this.txtStackTrace = new DevExpress.XtraEditors.MemoEdit();
			this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
			this.gridControlMailBoxLog = new DevExpress.XtraGrid.GridControl();
			this.gridViewMailBoxLog = new DevExpress.XtraGrid.Views.Grid.GridView();
			this.gridColMailboxLogDate = new DevExpress.XtraGrid.Columns.GridColumn();
			this.gridColMailboxLogOwner = new DevExpress.XtraGrid.Columns.GridColumn();
			this.gridColMailboxLogMessage = new DevExpress.XtraGrid.Columns.GridColumn();
			this.gridColMailboxLogType = new DevExpress.XtraGrid.Columns.GridColumn();
			this.gridControlFolderLog = new DevExpress.XtraGrid.GridControl();
			this.gridViewFolderLog = new DevExpress.XtraGrid.Views.Grid.GridView();
			this.gridColFolderLogDate = new DevExpress.XtraGrid.Columns.GridColumn();
			this.gridColFolderLogOwner = new DevExpress.XtraGrid.Columns.GridColumn();
			this.gridColFolderMessage = new DevExpress.XtraGrid.Columns.GridColumn();
			this.gridColFolderLogType = new DevExpress.XtraGrid.Columns.GridColumn();
			this.gridColFolderLogPath = new DevExpress.XtraGrid.Columns.GridColumn();
			this.gridControlMessageLog = new DevExpress.XtraGrid.GridControl();
			this.gridViewMessageLog = new DevExpress.XtraGrid.Views.Grid.GridView();
			this.gridColMessageLogDate = new DevExpress.XtraGrid.Columns.GridColumn();
			this.gridColMessageLogOwner = new DevExpress.XtraGrid.Columns.GridColumn();
			this.gridColMessageLogMessage = new DevExpress.XtraGrid.Columns.GridColumn();
			this.gridColMessageLogType = new DevExpress.XtraGrid.Columns.GridColumn();
			this.gridColMessageLogPath = new DevExpress.XtraGrid.Columns.GridColumn();
			this.gridColMessageLogSubject = new DevExpress.XtraGrid.Columns.GridColumn();
			this.xtraTabControl1 = new DevExpress.XtraTab.XtraTabControl();
			this.tabPageMailbox = new DevExpress.XtraTab.XtraTabPage();
			this.tabPageFolders = new DevExpress.XtraTab.XtraTabPage();
			this.tabPageMessages = new DevExpress.XtraTab.XtraTabPage();
			this.splitter1 = new System.Windows.Forms.Splitter();
			((System.ComponentModel.ISupportInitialize)(this.panelBottom)).BeginInit();
			this.panelBottom.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.txtStackTrace.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridControlMailBoxLog)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridViewMailBoxLog)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridControlFolderLog)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridViewFolderLog)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridControlMessageLog)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridViewMessageLog)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.xtraTabControl1)).BeginInit();
			this.xtraTabControl1.SuspendLayout();
			this.tabPageMailbox.SuspendLayout();
			this.tabPageFolders.SuspendLayout();
			this.tabPageMessages.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelBottom
			// 
			this.panelBottom.Controls.Add(this.txtStackTrace);
			this.panelBottom.Controls.Add(this.labelControl1);
			this.panelBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelBottom.Location = new System.Drawing.Point(0, 408);
			this.panelBottom.Name = "panelBottom";
			this.panelBottom.Size = new System.Drawing.Size(712, 128);
			this.panelBottom.TabIndex = 5;
			this.panelBottom.Text = "panelControl1";
			// 
			// txtStackTrace
			// 
			this.txtStackTrace.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.txtStackTrace.Location = new System.Drawing.Point(2, 38);
			this.txtStackTrace.Name = "txtStackTrace";
			this.txtStackTrace.Properties.ReadOnly = true;
			this.txtStackTrace.Size = new System.Drawing.Size(708, 88);
			this.txtStackTrace.TabIndex = 1;
			// 
			// labelControl1
			// 
			this.labelControl1.Location = new System.Drawing.Point(8, 16);
			this.labelControl1.Name = "labelControl1";
			this.labelControl1.TabIndex = 0;
			this.labelControl1.Text = "Stack trace:";
			// 
			// gridControlMailBoxLog
			// 
			this.gridControlMailBoxLog.Dock = System.Windows.Forms.DockStyle.Fill;
			// 
			// gridControlMailBoxLog.EmbeddedNavigator
			// 
			this.gridControlMailBoxLog.EmbeddedNavigator.Name = "";
			this.gridControlMailBoxLog.Location = new System.Drawing.Point(0, 0);
			this.gridControlMailBoxLog.MainView = this.gridViewMailBoxLog;
			this.gridControlMailBoxLog.Name = "gridControlMailBoxLog";
			this.gridControlMailBoxLog.Size = new System.Drawing.Size(708, 381);
			this.gridControlMailBoxLog.TabIndex = 0;
			this.gridControlMailBoxLog.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
																												 this.gridViewMailBoxLog});
			// 
			// gridViewMailBoxLog
			// 
			this.gridViewMailBoxLog.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
																									  this.gridColMailboxLogDate,
																									  this.gridColMailboxLogOwner,
																									  this.gridColMailboxLogMessage,
																									  this.gridColMailboxLogType});
			this.gridViewMailBoxLog.GridControl = this.gridControlMailBoxLog;
			this.gridViewMailBoxLog.Name = "gridViewMailBoxLog";
			this.gridViewMailBoxLog.OptionsBehavior.Editable = false;
			this.gridViewMailBoxLog.OptionsCustomization.AllowColumnMoving = false;
			this.gridViewMailBoxLog.OptionsSelection.EnableAppearanceFocusedCell = false;
			this.gridViewMailBoxLog.OptionsView.ShowGroupPanel = false;
			this.gridViewMailBoxLog.OptionsView.ShowIndicator = false;
			this.gridViewMailBoxLog.OptionsView.ShowVertLines = false;
			this.gridViewMailBoxLog.PaintStyleName = "WindowsXP";
			this.gridViewMailBoxLog.TopRowChanged += new System.EventHandler(this.gridViewMailBoxLog_TopRowChanged);
			this.gridViewMailBoxLog.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.gridViewLog_FocusedRowChanged);
			this.gridViewMailBoxLog.CustomDrawCell += new DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventHandler(this.gridViewLog_CustomDrawCell);
			// 
			// gridColMailboxLogDate
			// 
			this.gridColMailboxLogDate.Caption = "Date";
			this.gridColMailboxLogDate.DisplayFormat.FormatString = "G";
			this.gridColMailboxLogDate.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
			this.gridColMailboxLogDate.FieldName = "Date";
			this.gridColMailboxLogDate.Name = "gridColMailboxLogDate";
			this.gridColMailboxLogDate.Visible = true;
			this.gridColMailboxLogDate.VisibleIndex = 0;
			// 
			// gridColMailboxLogOwner
			// 
			this.gridColMailboxLogOwner.AppearanceCell.Options.UseTextOptions = true;
			this.gridColMailboxLogOwner.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
			this.gridColMailboxLogOwner.Caption = "Owner";
			this.gridColMailboxLogOwner.FieldName = "StoreID";
			this.gridColMailboxLogOwner.FilterMode = DevExpress.XtraGrid.ColumnFilterMode.DisplayText;
			this.gridColMailboxLogOwner.Name = "gridColMailboxLogOwner";
			// 
			// gridColMailboxLogMessage
			// 
			this.gridColMailboxLogMessage.Caption = "Message";
			this.gridColMailboxLogMessage.FieldName = "Message";
			this.gridColMailboxLogMessage.Name = "gridColMailboxLogMessage";
			this.gridColMailboxLogMessage.Visible = true;
			this.gridColMailboxLogMessage.VisibleIndex = 1;
			// 
			// gridColMailboxLogType
			// 
			this.gridColMailboxLogType.Caption = "Type";
			this.gridColMailboxLogType.FieldName = "Type";
			this.gridColMailboxLogType.Name = "gridColMailboxLogType";
			this.gridColMailboxLogType.Visible = true;
			this.gridColMailboxLogType.VisibleIndex = 2;
			// 
			// gridControlFolderLog
			// 
			this.gridControlFolderLog.Dock = System.Windows.Forms.DockStyle.Fill;
			// 
			// gridControlFolderLog.EmbeddedNavigator
			// 
			this.gridControlFolderLog.EmbeddedNavigator.Name = "";
			this.gridControlFolderLog.Location = new System.Drawing.Point(0, 0);
			this.gridControlFolderLog.MainView = this.gridViewFolderLog;
			this.gridControlFolderLog.Name = "gridControlFolderLog";
			this.gridControlFolderLog.Size = new System.Drawing.Size(708, 389);
			this.gridControlFolderLog.TabIndex = 0;
			this.gridControlFolderLog.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
																												this.gridViewFolderLog});
			// 
			// gridViewFolderLog
			// 
			this.gridViewFolderLog.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
																									 this.gridColFolderLogDate,
																									 this.gridColFolderLogOwner,
																									 this.gridColFolderMessage,
																									 this.gridColFolderLogType,
																									 this.gridColFolderLogPath});
			this.gridViewFolderLog.GridControl = this.gridControlFolderLog;
			this.gridViewFolderLog.Name = "gridViewFolderLog";
			this.gridViewFolderLog.OptionsBehavior.Editable = false;
			this.gridViewFolderLog.OptionsCustomization.AllowColumnMoving = false;
			this.gridViewFolderLog.OptionsSelection.EnableAppearanceFocusedCell = false;
			this.gridViewFolderLog.OptionsView.ShowGroupPanel = false;
			this.gridViewFolderLog.OptionsView.ShowIndicator = false;
			this.gridViewFolderLog.OptionsView.ShowVertLines = false;
			this.gridViewFolderLog.PaintStyleName = "WindowsXP";
			this.gridViewFolderLog.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.gridViewLog_FocusedRowChanged);
			this.gridViewFolderLog.CustomDrawCell += new DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventHandler(this.gridViewLog_CustomDrawCell);
			// 
			// gridColFolderLogDate
			// 
			this.gridColFolderLogDate.Caption = "Date";
			this.gridColFolderLogDate.DisplayFormat.FormatString = "G";
			this.gridColFolderLogDate.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
			this.gridColFolderLogDate.FieldName = "Date";
			this.gridColFolderLogDate.Name = "gridColFolderLogDate";
			this.gridColFolderLogDate.Visible = true;
			this.gridColFolderLogDate.VisibleIndex = 0;
			// 
			// gridColFolderLogOwner
			// 
			this.gridColFolderLogOwner.AppearanceCell.Options.UseTextOptions = true;
			this.gridColFolderLogOwner.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
			this.gridColFolderLogOwner.Caption = "Owner";
			this.gridColFolderLogOwner.FieldName = "StoreID";
			this.gridColFolderLogOwner.FilterMode = DevExpress.XtraGrid.ColumnFilterMode.DisplayText;
			this.gridColFolderLogOwner.Name = "gridColFolderLogOwner";
			// 
			// gridColFolderMessage
			// 
			this.gridColFolderMessage.Caption = "Message";
			this.gridColFolderMessage.FieldName = "Message";
			this.gridColFolderMessage.Name = "gridColFolderMessage";
			this.gridColFolderMessage.Visible = true;
			this.gridColFolderMessage.VisibleIndex = 1;
			// 
			// gridColFolderLogType
			// 
			this.gridColFolderLogType.Caption = "Type";
			this.gridColFolderLogType.FieldName = "Type";
			this.gridColFolderLogType.Name = "gridColFolderLogType";
			this.gridColFolderLogType.Visible = true;
			this.gridColFolderLogType.VisibleIndex = 2;
			// 
			// gridColFolderLogPath
			// 
			this.gridColFolderLogPath.Caption = "Path";
			this.gridColFolderLogPath.FieldName = "FolderPath";
			this.gridColFolderLogPath.Name = "gridColFolderLogPath";
			this.gridColFolderLogPath.Visible = true;
			this.gridColFolderLogPath.VisibleIndex = 3;
			// 
			// gridControlMessageLog
			// 
			this.gridControlMessageLog.Dock = System.Windows.Forms.DockStyle.Fill;
			// 
			// gridControlMessageLog.EmbeddedNavigator
			// 
			this.gridControlMessageLog.EmbeddedNavigator.Name = "";
			this.gridControlMessageLog.Location = new System.Drawing.Point(0, 0);
			this.gridControlMessageLog.MainView = this.gridViewMessageLog;
			this.gridControlMessageLog.Name = "gridControlMessageLog";
			this.gridControlMessageLog.Size = new System.Drawing.Size(708, 389);
			this.gridControlMessageLog.TabIndex = 0;
			this.gridControlMessageLog.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
																												  this.gridViewMessageLog});
			// 
			// gridViewMessageLog
			// 
			this.gridViewMessageLog.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
																									  this.gridColMessageLogDate,
																									  this.gridColMessageLogOwner,
																									  this.gridColMessageLogMessage,
																									  this.gridColMessageLogType,
																									  this.gridColMessageLogPath,
																									  this.gridColMessageLogSubject});
			this.gridViewMessageLog.GridControl = this.gridControlMessageLog;
			this.gridViewMessageLog.Name = "gridViewMessageLog";
			this.gridViewMessageLog.OptionsBehavior.Editable = false;
			this.gridViewMessageLog.OptionsCustomization.AllowColumnMoving = false;
			this.gridViewMessageLog.OptionsSelection.EnableAppearanceFocusedCell = false;
			this.gridViewMessageLog.OptionsView.ShowGroupPanel = false;
			this.gridViewMessageLog.OptionsView.ShowIndicator = false;
			this.gridViewMessageLog.OptionsView.ShowVertLines = false;
			this.gridViewMessageLog.PaintStyleName = "WindowsXP";
			this.gridViewMessageLog.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.gridViewLog_FocusedRowChanged);
			this.gridViewMessageLog.CustomDrawCell += new DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventHandler(this.gridViewLog_CustomDrawCell);
			// 
			// gridColMessageLogDate
			// 
			this.gridColMessageLogDate.Caption = "Date";
			this.gridColMessageLogDate.DisplayFormat.FormatString = "G";
			this.gridColMessageLogDate.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
			this.gridColMessageLogDate.FieldName = "Date";
			this.gridColMessageLogDate.Name = "gridColMessageLogDate";
			this.gridColMessageLogDate.Visible = true;
			this.gridColMessageLogDate.VisibleIndex = 0;
			// 
			// gridColMessageLogOwner
			// 
			this.gridColMessageLogOwner.AppearanceCell.Options.UseTextOptions = true;
			this.gridColMessageLogOwner.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
			this.gridColMessageLogOwner.Caption = "Owner";
			this.gridColMessageLogOwner.FieldName = "StoreID";
			this.gridColMessageLogOwner.FilterMode = DevExpress.XtraGrid.ColumnFilterMode.DisplayText;
			this.gridColMessageLogOwner.Name = "gridColMessageLogOwner";
			// 
			// gridColMessageLogMessage
			// 
			this.gridColMessageLogMessage.Caption = "Message";
			this.gridColMessageLogMessage.FieldName = "Message";
			this.gridColMessageLogMessage.Name = "gridColMessageLogMessage";
			this.gridColMessageLogMessage.Visible = true;
			this.gridColMessageLogMessage.VisibleIndex = 1;
			// 
			// gridColMessageLogType
			// 
			this.gridColMessageLogType.Caption = "Type";
			this.gridColMessageLogType.FieldName = "Type";
			this.gridColMessageLogType.Name = "gridColMessageLogType";
			this.gridColMessageLogType.Visible = true;
			this.gridColMessageLogType.VisibleIndex = 2;
			// 
			// gridColMessageLogPath
			// 
			this.gridColMessageLogPath.Caption = "Path";
			this.gridColMessageLogPath.FieldName = "FolderPath";
			this.gridColMessageLogPath.Name = "gridColMessageLogPath";
			this.gridColMessageLogPath.Visible = true;
			this.gridColMessageLogPath.VisibleIndex = 3;
			// 
			// gridColMessageLogSubject
			// 
			this.gridColMessageLogSubject.Caption = "Subject";
			this.gridColMessageLogSubject.FieldName = "Subject";
			this.gridColMessageLogSubject.Name = "gridColMessageLogSubject";
			this.gridColMessageLogSubject.Visible = true;
			this.gridColMessageLogSubject.VisibleIndex = 4;
			// 
			// xtraTabControl1
			// 
			this.xtraTabControl1.Appearance.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(247)), ((System.Byte)(245)), ((System.Byte)(241)));
			this.xtraTabControl1.Appearance.Options.UseBackColor = true;
			this.xtraTabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.xtraTabControl1.Location = new System.Drawing.Point(0, 0);
			this.xtraTabControl1.Name = "xtraTabControl1";
			this.xtraTabControl1.PaintStyleName = "Standard";
			this.xtraTabControl1.SelectedTabPage = this.tabPageMailbox;
			this.xtraTabControl1.Size = new System.Drawing.Size(712, 405);
			this.xtraTabControl1.TabIndex = 0;
			this.xtraTabControl1.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
																							this.tabPageMailbox,
																							this.tabPageFolders,
																							this.tabPageMessages});
			this.xtraTabControl1.Text = "xtraTabControl1";
			this.xtraTabControl1.SelectedPageChanged += new DevExpress.XtraTab.TabPageChangedEventHandler(this.xtraTabControl1_SelectedPageChanged);
			// 
			// tabPageMailbox
			// 
			this.tabPageMailbox.Controls.Add(this.gridControlMailBoxLog);
			this.tabPageMailbox.Name = "tabPageMailbox";
			this.tabPageMailbox.Size = new System.Drawing.Size(708, 381);
			this.tabPageMailbox.Text = "Mailbox";
			// 
			// tabPageFolders
			// 
			this.tabPageFolders.Controls.Add(this.gridControlFolderLog);
			this.tabPageFolders.Name = "tabPageFolders";
			this.tabPageFolders.Size = new System.Drawing.Size(708, 389);
			this.tabPageFolders.Text = "Folders";
			// 
			// tabPageMessages
			// 
			this.tabPageMessages.Controls.Add(this.gridControlMessageLog);
			this.tabPageMessages.Name = "tabPageMessages";
			this.tabPageMessages.Size = new System.Drawing.Size(708, 389);
			this.tabPageMessages.Text = "Messages";
			// 
			// splitter1
			// 
			this.splitter1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.splitter1.Location = new System.Drawing.Point(0, 405);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(712, 3);
			this.splitter1.TabIndex = 6;
			this.splitter1.TabStop = false;
			// 
			// LogMailboxExceptions
			// 
			this.AutoScroll = true;
			this.AutoScrollMargin = new System.Drawing.Size(5, 5);
			this.AutoScrollMinSize = new System.Drawing.Size(5, 5);
			this.Controls.Add(this.xtraTabControl1);
			this.Controls.Add(this.splitter1);
			this.Controls.Add(this.panelBottom);
			this.Name = "LogMailboxExceptions";
			this.Size = new System.Drawing.Size(712, 536);
			((System.ComponentModel.ISupportInitialize)(this.panelBottom)).EndInit();
			this.panelBottom.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.txtStackTrace.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridControlMailBoxLog)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridViewMailBoxLog)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridControlFolderLog)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridViewFolderLog)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridControlMessageLog)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridViewMessageLog)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.xtraTabControl1)).EndInit();
			this.xtraTabControl1.ResumeLayout(false);
			this.tabPageMailbox.ResumeLayout(false);
			this.tabPageFolders.ResumeLayout(false);
			this.tabPageMessages.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Passes the whole DataSet, all three tables, to Common.SaveFile.
		/// </summary>
		public void Export(string dest)
		{
			// _DS exists only after a successful RefreshLogs. Before that, or after a failed load,
			// exporting shows "No data".
			if (_DS != null)
				Common.SaveFile(_DS, dest);
			else
				System.Windows.Forms.MessageBox.Show("No data");
		}

		/// <summary>
		/// With false, only unbinds the grids and leaves _DS, the captions and the stack-trace text
		/// as they were. With true, a StoreHelper is required; without one, the error goes to the
		/// message box and nothing is deleted.
		/// </summary>
		public void ClearLogs(bool deleteAll)
		{
			this.Cursor = Cursors.WaitCursor;
			try
			{
				
				// The grids are detached before any deletion, so they never show rows that are
				// being removed.
				this.gridControlMailBoxLog.DataSource = null;
				this.gridControlFolderLog.DataSource = null;
				this.gridControlMessageLog.DataSource = null;
				if (deleteAll)
				{
					using (Vision.Tiers.Business.BTStore store = new Vision.Tiers.Business.BTStore())
					{
						store.ClearExceptionLogs(_StoreHelper.Identifier);
						// The clear is not kept without Commit. The reload that follows then shows
						// the emptied logs.
						store.Commit();
					}
					// RefreshLogs catches its own load errors and sets the cursor back to Default
					// itself.
					this.RefreshLogs();
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			// The cursor is reset even after an error, because the exception is caught above.
			this.Cursor = Cursors.Default;
		}
		/// <summary>
		/// Unbind-only form used by RefreshLogs.
		/// </summary>
		public void ClearLogs()
		{
			this.ClearLogs(false);
		}		
	
		/// <summary>
		/// Unbinds everything, drops _DS and the stack-trace text, loads the three tables, then
		/// rewrites the three tab captions whether or not the load succeeded.
		/// </summary>
		public void RefreshLogs()
		{
			// ClearLogs() with false only detaches the three grids and never deletes anything.
			this.ClearLogs();
			this.Cursor = Cursors.WaitCursor;
			
			this.gridControlMailBoxLog.DataSource = null;
			this.gridControlFolderLog.DataSource = null;
			this.gridControlMessageLog.DataSource = null;
			this._DS = null;

			this.txtStackTrace.Text = "";
            
			// Without a StoreHelper the grids stay unbound and every caption shows 0.
			if (this.StoreHelper != null)
			{
				try
				{
					// All three fetches run before any table is bound, so if any of them throws,
					// no grid is bound and _DS stays null.
					System.Data.DataTable tblMailbox = Vision.Tiers.Business.BTStore.GetExceptionLog(_StoreHelper.Identifier, _StoreHelper.Source);
					System.Data.DataTable tblFolders = Vision.Tiers.Business.BTFolder.GetExceptionLog(_StoreHelper.Identifier, _StoreHelper.Source);
					System.Data.DataTable tblMessages = Vision.Tiers.Business.BTMessage.GetExceptionLog(_StoreHelper.Identifier, _StoreHelper.Source);
					tblMailbox.TableName="Store";
					tblFolders.TableName="Folders";
					tblMessages.TableName="Messages";
					// Each load builds fresh tables, so adding them to a new DataSet never clashes
					// with an earlier one. The table names become the section names in an exported
					// file.
					_DS = new System.Data.DataSet("ValvoLio_MailboxExceptions");
					_DS.Tables.Add(tblMailbox);
					_DS.Tables.Add(tblFolders);
					_DS.Tables.Add(tblMessages);

					this.gridControlMailBoxLog.DataSource = tblMailbox;
					this.gridControlFolderLog.DataSource = tblFolders;
					this.gridControlMessageLog.DataSource = tblMessages;
					// Listeners get -1 rather than a row count.
					if (this._RowCountChanged != null)
						this._RowCountChanged(-1);
				}
				catch(Exception ex)
				{
					System.Windows.Forms.MessageBox.Show(ex.Message);
				}
			}

			// A tab shows 0 when no store is set or loading failed, because its DataSource is
			// still null.
			this.tabPageMailbox.Text = String.Format("Mailbox ({0})", this.gridControlMailBoxLog.DataSource != null ? ((System.Data.DataTable)this.gridControlMailBoxLog.DataSource).Rows.Count : 0);
			// For example, with 3 folder rows loaded the caption reads "Folders (3)".
			this.tabPageFolders.Text = String.Format("Folders ({0})", this.gridControlFolderLog.DataSource != null ? ((System.Data.DataTable)this.gridControlFolderLog.DataSource).Rows.Count : 0);
			this.tabPageMessages.Text = String.Format("Messages ({0})", this.gridControlMessageLog.DataSource != null ? ((System.Data.DataTable)this.gridControlMessageLog.DataSource).Rows.Count : 0);
			this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// The caller invokes this when the control is shown.
		/// </summary>
		internal void SelectedInView()
		{
			// Logs are loaded lazily on first display. A null mailbox source also covers a failed
			// earlier load, so a failed load is retried.
			if (this.gridControlMailBoxLog.DataSource == null)
				this.RefreshLogs();
		}

		/// <summary>
		/// Changes only the displayed text. The DataTable values stay as loaded, so Export writes
		/// raw StoreID numbers and the stored dates.
		/// </summary>
		private void gridViewLog_CustomDrawCell(object sender, DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventArgs e)
		{
			if (e.CellValue is DateTime )
			{
				// DateTime cells are shown in local time using the short "g" pattern, which
				// replaces the column's "G" format. Values whose Kind is Unspecified are treated
				// as UTC by ToLocalTime.
				e.DisplayText = ((DateTime)e.CellValue).ToLocalTime().ToString("g");
			}
			else
			{
				// Owner names are looked up only while the owner column is shown. The cell's raw
				// StoreID is replaced by a display name.
				if (this.ShowOwnerColumn && e.Column.FieldName.ToLower() == "storeid")
				{
					try
					{
						// A DBNull StoreID makes Convert.ToInt32 throw, and the catch below shows
						// "<error>" for that cell.
						int storeId = Convert.ToInt32(e.CellValue);
						// _Stores caches one name per store id, so each id hits the store only
						// once while this control lives. "<unknown>" is cached too, so a store
						// with no main login is not queried again. A lookup that throws is not
						// cached and is retried on the next paint.
						if (_Stores[storeId] == null)
						{
							using (Vision.Tiers.Business.BTStore store = new Vision.Tiers.Business.BTStore())
							{
								// The numeric id is turned into the store's Guid key, which
								// GetMainLogin needs. A null row means no main login was found.
								Guid storeItemID = store.TranslateIdentifierToGuidKey(new Vision.Common.ItemPrimaryKey2(storeId));
								System.Data.DataRow row = store.GetMainLogin(storeItemID);
								if (row != null)
									_Stores[storeId] = row["DisplayName"];
								else _Stores[storeId] = "<unknown>";
							}
						}
						e.DisplayText = _Stores[storeId].ToString();
					}
					catch
					{
						e.DisplayText = "<error>";
					}
				}
			}
		}

		/// <summary>
		/// Shared by all three views, so the cast to GridView holds for whichever grid raised the
		/// event.
		/// </summary>
		private void gridViewLog_FocusedRowChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs e)
		{
			// GetDataRow returns null for a handle that has no data row, and SetStackTrace then
			// leaves the box empty.
			DataRow row = ((DevExpress.XtraGrid.Views.Grid.GridView)sender).GetDataRow(e.FocusedRowHandle);
			this.SetStackTrace(row);
		}

		/// <summary>
		/// Always clears the box first, so a null row leaves it empty rather than showing the
		/// previous trace.
		/// </summary>
		private void SetStackTrace(DataRow row)
		{
			this.txtStackTrace.Text = "";
			if (row != null)
			{
				// The StackTrace column holds bytes, and they are decoded as UTF-8 for display.
				this.txtStackTrace.Text = System.Text.Encoding.UTF8.GetString((byte[])row["StackTrace"]);
			}
		}

		/// <summary>
		/// Clearing first means a tab whose grid is unbound shows an empty box, because GetDataRow
		/// then yields null.
		/// </summary>
		private void xtraTabControl1_SelectedPageChanged(object sender, DevExpress.XtraTab.TabPageChangedEventArgs e)
		{
			this.txtStackTrace.Text = "";
			// Switching tabs shows the stack trace of the row focused in the newly selected grid.
			// If that grid has no data, the box is left empty.
			if (e.Page == this.tabPageMailbox)
			{
				SetStackTrace(this.gridViewMailBoxLog.GetDataRow(this.gridViewMailBoxLog.FocusedRowHandle));
			}
			else if (e.Page == this.tabPageFolders)
			{
				SetStackTrace(this.gridViewFolderLog.GetDataRow(this.gridViewFolderLog.FocusedRowHandle));
			}
			else if (e.Page == this.tabPageMessages)
			{
				SetStackTrace(this.gridViewMessageLog.GetDataRow(this.gridViewMessageLog.FocusedRowHandle));
			}
		}

		/// <summary>
		/// Attached only to the mailbox view, so sender and gridViewMailBoxLog are the same view.
		/// Scrolling re-reads the focused row's stack trace.
		/// </summary>
		private void gridViewMailBoxLog_TopRowChanged(object sender, System.EventArgs e)
		{
			DataRow row = ((DevExpress.XtraGrid.Views.Grid.GridView)sender).GetDataRow(this.gridViewMailBoxLog.FocusedRowHandle);
			this.SetStackTrace(row);
		}
	}
}
