/*
 * Shows one mailbox's storage figures, the logins associated with it, and its access log. When the
 * assigned list raises MailBoxSelected, the handler builds a StoreHelper from the row. If that row
 * is a new mailbox, or a refresh is forced, it clears the screen, reads the counts and dates from
 * BTStore, then reloads the login list and the log grid. _StoreHelper holds the current mailbox
 * and is read by every refresh and button handler, so a mailbox must be selected before they run.
 * The Add and Remove buttons change login associations in the store one SID at a time, committing
 * each one. The log grid gets two text columns that are filled lazily while cells are drawn.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using Vision.Common.Identifiers;
using Vision.Common.Storage;
using Vision.Management;
using Vision.Tiers.Business;
using Vision.Tiers.Presentation.Attachments;
using Vision.Tiers.Presentation.Logins;
using Vision.Tiers.Presentation.Messages;
using DirectoryEntry = System.DirectoryServices.DirectoryEntry;

namespace Vision.Configuration
{
	public class MailBoxManagement : DevExpress.XtraEditors.XtraUserControl
	{
		#region " DesignerGenerated "
		
		/// <summary>
		/// The mailbox now on screen. It is null before the first selection and after each Clear,
		/// and the selection handler treats null as "the next non-null row must load".
		/// </summary>
		private StoreHelper _StoreHelper;
		private MailBoxManagementList _ManagementList;
		private DevExpress.XtraEditors.LabelControl labelControl2;
		private DevExpress.XtraEditors.LabelControl labelControl1;
		private DevExpress.XtraEditors.LabelControl labelControl5;
		private DevExpress.XtraEditors.LabelControl labelControl6;
		private DevExpress.XtraEditors.TextEdit txtItemCount;
		private DevExpress.XtraEditors.TextEdit txtItemCountIndexed;
		private DevExpress.XtraEditors.TextEdit txtAttachmentCountIndexed;
		private DevExpress.XtraEditors.TextEdit txtAttachmentCount;
		private DevExpress.XtraEditors.LabelControl labelControl3;
		private DevExpress.XtraEditors.LabelControl labelControl4;
		private DevExpress.XtraEditors.SimpleButton cmdAddAccount;
		private DevExpress.XtraEditors.SimpleButton cmdRemoveAccount;
		private DevExpress.XtraEditors.SimpleButton cmdAccountProperties;
		private DevExpress.XtraEditors.LabelControl labelControl7;
		private DevExpress.XtraEditors.StyleController styleController1;
		private DevExpress.XtraEditors.LabelControl labelControl24;
		private DevExpress.XtraEditors.TextEdit txtLastMessageImported;
		private DevExpress.XtraEditors.LabelControl labelControl10;
		private DevExpress.XtraEditors.TextEdit txtLastMessageIndexed;
		/// <summary>
		/// Holds the SIDs associated with the mailbox. RefreshExternalAccountsList replaces its
		/// whole List, while the Add and Remove buttons change single entries.
		/// </summary>
		private PTSecurityList ptSecurityList1;
		private DevExpress.XtraGrid.GridControl gridControlStoreLog;
		private GridView gridViewStoreLog;
		private GridColumn gridColDate;
		private GridColumn gridColType;
		private GridColumn gridColLogin;
		private GridColumn gridColData;
		private DevExpress.XtraEditors.PanelControl panelControl1;

		/// <summary>
		/// Owns styleController1, which is created with this container, so disposing the container
		/// in Dispose releases that controller too.
		/// </summary>
		private System.ComponentModel.IContainer components;
        private DevExpress.XtraEditors.PanelControl panelControl3;
		private DevExpress.XtraEditors.LabelControl labelControl9;
		
		/// <summary>
		/// Setting the list subscribes to its MailBoxSelected event. Setting it again adds another
		/// handler, and the previous list is not unsubscribed.
		/// </summary>
		public MailBoxManagementList ManagementList
		{
			set
			{
				_ManagementList = value;
				_ManagementList.MailBoxSelected += this.ManagementList_MailBoxSelected;
			}
			get
			{
				return _ManagementList;
			}
		}
		
		public MailBoxManagement()
		{
			
			//This call is required by the Designer.
			InitializeComponent();
			
		}
		
		//UserControl overrides dispose to clean up the component list.
		protected override void Dispose(bool disposing)
		{
			// The container is released only on an explicit Dispose, not from a finalizer, as the
			// standard dispose pattern requires.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		
		//Required by the Windows Form Designer
		
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
            this.ptSecurityList1 = new Vision.Tiers.Presentation.Logins.PTSecurityList();
            this.labelControl10 = new DevExpress.XtraEditors.LabelControl();
            this.txtLastMessageIndexed = new DevExpress.XtraEditors.TextEdit();
            this.labelControl24 = new DevExpress.XtraEditors.LabelControl();
            this.txtLastMessageImported = new DevExpress.XtraEditors.TextEdit();
            this.labelControl7 = new DevExpress.XtraEditors.LabelControl();
            this.cmdAccountProperties = new DevExpress.XtraEditors.SimpleButton();
            this.styleController1 = new DevExpress.XtraEditors.StyleController(this.components);
            this.cmdRemoveAccount = new DevExpress.XtraEditors.SimpleButton();
            this.cmdAddAccount = new DevExpress.XtraEditors.SimpleButton();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl6 = new DevExpress.XtraEditors.LabelControl();
            this.txtItemCountIndexed = new DevExpress.XtraEditors.TextEdit();
            this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
            this.txtAttachmentCount = new DevExpress.XtraEditors.TextEdit();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.txtAttachmentCountIndexed = new DevExpress.XtraEditors.TextEdit();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.txtItemCount = new DevExpress.XtraEditors.TextEdit();
            this.gridControlStoreLog = new DevExpress.XtraGrid.GridControl();
            this.gridViewStoreLog = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridColDate = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColType = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColLogin = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColData = new DevExpress.XtraGrid.Columns.GridColumn();
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.panelControl3 = new DevExpress.XtraEditors.PanelControl();
            this.labelControl9 = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.txtLastMessageIndexed.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtLastMessageImported.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.styleController1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtItemCountIndexed.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtAttachmentCount.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtAttachmentCountIndexed.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtItemCount.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridControlStoreLog)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewStoreLog)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl3)).BeginInit();
            this.panelControl3.SuspendLayout();
            this.SuspendLayout();
            // 
            // ptSecurityList1
            // 
            this.ptSecurityList1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.ptSecurityList1.Location = new System.Drawing.Point(15, 105);
            this.ptSecurityList1.Name = "ptSecurityList1";
            this.ptSecurityList1.Size = new System.Drawing.Size(505, 126);
            this.ptSecurityList1.TabIndex = 53;
            // 
            // labelControl10
            // 
            this.labelControl10.Appearance.Options.UseTextOptions = true;
            this.labelControl10.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.labelControl10.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.labelControl10.Location = new System.Drawing.Point(262, 40);
            this.labelControl10.Name = "labelControl10";
            this.labelControl10.Size = new System.Drawing.Size(93, 13);
            this.labelControl10.TabIndex = 52;
            this.labelControl10.Text = "Last index update :";
            // 
            // txtLastMessageIndexed
            // 
            this.txtLastMessageIndexed.Location = new System.Drawing.Point(361, 37);
            this.txtLastMessageIndexed.Name = "txtLastMessageIndexed";
            this.txtLastMessageIndexed.Properties.Appearance.Options.UseTextOptions = true;
            this.txtLastMessageIndexed.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.txtLastMessageIndexed.Properties.ReadOnly = true;
            this.txtLastMessageIndexed.Size = new System.Drawing.Size(120, 20);
            this.txtLastMessageIndexed.TabIndex = 51;
            // 
            // labelControl24
            // 
            this.labelControl24.Appearance.Options.UseTextOptions = true;
            this.labelControl24.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.labelControl24.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.labelControl24.Location = new System.Drawing.Point(295, 13);
            this.labelControl24.Name = "labelControl24";
            this.labelControl24.Size = new System.Drawing.Size(60, 13);
            this.labelControl24.TabIndex = 49;
            this.labelControl24.Text = "Last import :";
            // 
            // txtLastMessageImported
            // 
            this.txtLastMessageImported.Location = new System.Drawing.Point(361, 10);
            this.txtLastMessageImported.Name = "txtLastMessageImported";
            this.txtLastMessageImported.Properties.Appearance.Options.UseTextOptions = true;
            this.txtLastMessageImported.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.txtLastMessageImported.Properties.ReadOnly = true;
            this.txtLastMessageImported.Size = new System.Drawing.Size(120, 20);
            this.txtLastMessageImported.TabIndex = 48;
            // 
            // labelControl7
            // 
            this.labelControl7.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.labelControl7.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.labelControl7.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Style3D;
            this.labelControl7.Location = new System.Drawing.Point(9, 269);
            this.labelControl7.Name = "labelControl7";
            this.labelControl7.Size = new System.Drawing.Size(513, 4);
            this.labelControl7.TabIndex = 21;
            // 
            // cmdAccountProperties
            // 
            this.cmdAccountProperties.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.Style3D;
            this.cmdAccountProperties.Location = new System.Drawing.Point(193, 237);
            this.cmdAccountProperties.Name = "cmdAccountProperties";
            this.cmdAccountProperties.Size = new System.Drawing.Size(75, 23);
            this.cmdAccountProperties.StyleController = this.styleController1;
            this.cmdAccountProperties.TabIndex = 7;
            this.cmdAccountProperties.Text = "&Properties";
            this.cmdAccountProperties.Visible = false;
            // 
            // styleController1
            // 
            this.styleController1.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Style3D;
            this.styleController1.ButtonsStyle = DevExpress.XtraEditors.Controls.BorderStyles.Style3D;
            // 
            // cmdRemoveAccount
            // 
            this.cmdRemoveAccount.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.Style3D;
            this.cmdRemoveAccount.Location = new System.Drawing.Point(105, 237);
            this.cmdRemoveAccount.Name = "cmdRemoveAccount";
            this.cmdRemoveAccount.Size = new System.Drawing.Size(75, 23);
            this.cmdRemoveAccount.StyleController = this.styleController1;
            this.cmdRemoveAccount.TabIndex = 6;
            this.cmdRemoveAccount.Text = "&Remove";
            this.cmdRemoveAccount.Click += new System.EventHandler(this.cmdRemoveAccount_Click);
            // 
            // cmdAddAccount
            // 
            this.cmdAddAccount.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.Style3D;
            this.cmdAddAccount.Location = new System.Drawing.Point(17, 237);
            this.cmdAddAccount.Name = "cmdAddAccount";
            this.cmdAddAccount.Size = new System.Drawing.Size(75, 23);
            this.cmdAddAccount.StyleController = this.styleController1;
            this.cmdAddAccount.TabIndex = 5;
            this.cmdAddAccount.Text = "&Add";
            this.cmdAddAccount.Click += new System.EventHandler(this.cmdAddAccount_Click);
            // 
            // labelControl4
            // 
            this.labelControl4.Location = new System.Drawing.Point(15, 85);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new System.Drawing.Size(161, 13);
            this.labelControl4.TabIndex = 16;
            this.labelControl4.Text = "ValvoLio associated accounts:";
            // 
            // labelControl3
            // 
            this.labelControl3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.labelControl3.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.labelControl3.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Style3D;
            this.labelControl3.Location = new System.Drawing.Point(7, 69);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(513, 4);
            this.labelControl3.TabIndex = 14;
            // 
            // labelControl6
            // 
            this.labelControl6.Location = new System.Drawing.Point(152, 14);
            this.labelControl6.Name = "labelControl6";
            this.labelControl6.Size = new System.Drawing.Size(47, 13);
            this.labelControl6.TabIndex = 13;
            this.labelControl6.Text = "Indexed :";
            // 
            // txtItemCountIndexed
            // 
            this.txtItemCountIndexed.Location = new System.Drawing.Point(202, 11);
            this.txtItemCountIndexed.Name = "txtItemCountIndexed";
            this.txtItemCountIndexed.Properties.Appearance.Options.UseTextOptions = true;
            this.txtItemCountIndexed.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.txtItemCountIndexed.Properties.ReadOnly = true;
            this.txtItemCountIndexed.Size = new System.Drawing.Size(40, 20);
            this.txtItemCountIndexed.TabIndex = 1;
            // 
            // labelControl5
            // 
            this.labelControl5.Location = new System.Drawing.Point(7, 40);
            this.labelControl5.Name = "labelControl5";
            this.labelControl5.Size = new System.Drawing.Size(68, 13);
            this.labelControl5.TabIndex = 11;
            this.labelControl5.Text = "Attachments :";
            // 
            // txtAttachmentCount
            // 
            this.txtAttachmentCount.Location = new System.Drawing.Point(81, 37);
            this.txtAttachmentCount.Name = "txtAttachmentCount";
            this.txtAttachmentCount.Properties.Appearance.Options.UseTextOptions = true;
            this.txtAttachmentCount.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.txtAttachmentCount.Properties.ReadOnly = true;
            this.txtAttachmentCount.Size = new System.Drawing.Size(56, 20);
            this.txtAttachmentCount.TabIndex = 2;
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(152, 40);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(47, 13);
            this.labelControl1.TabIndex = 9;
            this.labelControl1.Text = "Indexed :";
            // 
            // txtAttachmentCountIndexed
            // 
            this.txtAttachmentCountIndexed.Location = new System.Drawing.Point(202, 37);
            this.txtAttachmentCountIndexed.Name = "txtAttachmentCountIndexed";
            this.txtAttachmentCountIndexed.Properties.Appearance.Options.UseTextOptions = true;
            this.txtAttachmentCountIndexed.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.txtAttachmentCountIndexed.Properties.ReadOnly = true;
            this.txtAttachmentCountIndexed.Size = new System.Drawing.Size(40, 20);
            this.txtAttachmentCountIndexed.TabIndex = 3;
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(21, 14);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(54, 13);
            this.labelControl2.TabIndex = 3;
            this.labelControl2.Text = "Messages :";
            // 
            // txtItemCount
            // 
            this.txtItemCount.Location = new System.Drawing.Point(81, 11);
            this.txtItemCount.Name = "txtItemCount";
            this.txtItemCount.Properties.Appearance.Options.UseTextOptions = true;
            this.txtItemCount.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.txtItemCount.Properties.ReadOnly = true;
            this.txtItemCount.Size = new System.Drawing.Size(56, 20);
            this.txtItemCount.TabIndex = 0;
            // 
            // gridControlStoreLog
            // 
            this.gridControlStoreLog.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridControlStoreLog.Location = new System.Drawing.Point(7, 7);
            this.gridControlStoreLog.MainView = this.gridViewStoreLog;
            this.gridControlStoreLog.Name = "gridControlStoreLog";
            this.gridControlStoreLog.Size = new System.Drawing.Size(514, 462);
            this.gridControlStoreLog.TabIndex = 1;
            this.gridControlStoreLog.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridViewStoreLog});
            this.gridControlStoreLog.DataSourceChanged += new System.EventHandler(this.gridControlStoreLog_DataSourceChanged);
            // 
            // gridViewStoreLog
            // 
            this.gridViewStoreLog.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gridColDate,
            this.gridColType,
            this.gridColLogin,
            this.gridColData});
            this.gridViewStoreLog.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.RowFocus;
            this.gridViewStoreLog.GridControl = this.gridControlStoreLog;
            this.gridViewStoreLog.Name = "gridViewStoreLog";
            this.gridViewStoreLog.OptionsBehavior.Editable = false;
            this.gridViewStoreLog.OptionsCustomization.AllowFilter = false;
            this.gridViewStoreLog.OptionsFilter.AllowMRUFilterList = false;
            this.gridViewStoreLog.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.gridViewStoreLog.OptionsView.ShowGroupPanel = false;
            this.gridViewStoreLog.OptionsView.ShowIndicator = false;
            this.gridViewStoreLog.OptionsView.ShowVertLines = false;
            this.gridViewStoreLog.PaintStyleName = "WindowsXP";
            this.gridViewStoreLog.CustomColumnDisplayText += new DevExpress.XtraGrid.Views.Base.CustomColumnDisplayTextEventHandler(this.gridViewStoreLog_CustomColumnDisplayText);
            this.gridViewStoreLog.CustomDrawCell += new DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventHandler(this.gridViewStoreLog_CustomDrawCell);
            // 
            // gridColDate
            // 
            this.gridColDate.Caption = "Date";
            this.gridColDate.DisplayFormat.FormatString = "g";
            this.gridColDate.FieldName = "Date";
            this.gridColDate.Name = "gridColDate";
            this.gridColDate.SortMode = DevExpress.XtraGrid.ColumnSortMode.DisplayText;
            this.gridColDate.Visible = true;
            this.gridColDate.VisibleIndex = 0;
            this.gridColDate.Width = 98;
            // 
            // gridColType
            // 
            this.gridColType.AppearanceCell.Options.UseTextOptions = true;
            this.gridColType.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.gridColType.Caption = "Type";
            this.gridColType.FieldName = "Type";
            this.gridColType.Name = "gridColType";
            this.gridColType.SortMode = DevExpress.XtraGrid.ColumnSortMode.DisplayText;
            this.gridColType.UnboundType = DevExpress.Data.UnboundColumnType.String;
            this.gridColType.Visible = true;
            this.gridColType.VisibleIndex = 2;
            this.gridColType.Width = 138;
            // 
            // gridColLogin
            // 
            this.gridColLogin.Caption = "Login";
            this.gridColLogin.FieldName = "SidString";
            this.gridColLogin.Name = "gridColLogin";
            this.gridColLogin.SortMode = DevExpress.XtraGrid.ColumnSortMode.DisplayText;
            this.gridColLogin.Visible = true;
            this.gridColLogin.VisibleIndex = 1;
            this.gridColLogin.Width = 138;
            // 
            // gridColData
            // 
            this.gridColData.Caption = "Information";
            this.gridColData.FieldName = "Information";
            this.gridColData.Name = "gridColData";
            this.gridColData.SortMode = DevExpress.XtraGrid.ColumnSortMode.DisplayText;
            this.gridColData.Visible = true;
            this.gridColData.VisibleIndex = 3;
            this.gridColData.Width = 138;
            // 
            // panelControl1
            // 
            this.panelControl1.Controls.Add(this.gridControlStoreLog);
            this.panelControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelControl1.Location = new System.Drawing.Point(0, 309);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Padding = new System.Windows.Forms.Padding(7);
            this.panelControl1.Size = new System.Drawing.Size(528, 476);
            this.panelControl1.TabIndex = 2;
            // 
            // panelControl3
            // 
            this.panelControl3.Controls.Add(this.labelControl9);
            this.panelControl3.Controls.Add(this.ptSecurityList1);
            this.panelControl3.Controls.Add(this.labelControl2);
            this.panelControl3.Controls.Add(this.labelControl10);
            this.panelControl3.Controls.Add(this.txtItemCount);
            this.panelControl3.Controls.Add(this.txtLastMessageIndexed);
            this.panelControl3.Controls.Add(this.txtAttachmentCountIndexed);
            this.panelControl3.Controls.Add(this.labelControl24);
            this.panelControl3.Controls.Add(this.labelControl1);
            this.panelControl3.Controls.Add(this.txtLastMessageImported);
            this.panelControl3.Controls.Add(this.txtAttachmentCount);
            this.panelControl3.Controls.Add(this.labelControl7);
            this.panelControl3.Controls.Add(this.labelControl5);
            this.panelControl3.Controls.Add(this.cmdAccountProperties);
            this.panelControl3.Controls.Add(this.txtItemCountIndexed);
            this.panelControl3.Controls.Add(this.cmdRemoveAccount);
            this.panelControl3.Controls.Add(this.labelControl6);
            this.panelControl3.Controls.Add(this.cmdAddAccount);
            this.panelControl3.Controls.Add(this.labelControl3);
            this.panelControl3.Controls.Add(this.labelControl4);
            this.panelControl3.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelControl3.Location = new System.Drawing.Point(0, 0);
            this.panelControl3.Name = "panelControl3";
            this.panelControl3.Size = new System.Drawing.Size(528, 309);
            this.panelControl3.TabIndex = 4;
            // 
            // labelControl9
            // 
            this.labelControl9.Location = new System.Drawing.Point(9, 288);
            this.labelControl9.Name = "labelControl9";
            this.labelControl9.Size = new System.Drawing.Size(53, 13);
            this.labelControl9.TabIndex = 54;
            this.labelControl9.Text = "Log entries";
            // 
            // MailBoxManagement
            // 
            this.Controls.Add(this.panelControl1);
            this.Controls.Add(this.panelControl3);
            this.Name = "MailBoxManagement";
            this.Size = new System.Drawing.Size(528, 785);
            ((System.ComponentModel.ISupportInitialize)(this.txtLastMessageIndexed.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtLastMessageImported.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.styleController1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtItemCountIndexed.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtAttachmentCount.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtAttachmentCountIndexed.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtItemCount.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridControlStoreLog)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewStoreLog)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl3)).EndInit();
            this.panelControl3.ResumeLayout(false);
            this.panelControl3.PerformLayout();
            this.ResumeLayout(false);
		}
		#endregion
		
		/// <summary>
		/// Resets the figures and the account list and forgets the current mailbox. The caller sets
		/// _StoreHelper again afterwards.
		/// </summary>
		private void Clear()
		{
			txtAttachmentCount.Text = "";
			txtAttachmentCountIndexed.Text = "";
			txtItemCount.Text = "";
			txtItemCountIndexed.Text = "";
			_StoreHelper = null;
			
			// A new empty list is assigned in place of the old one instead of clearing the
			// existing list.
			ptSecurityList1.List = new List<System.Security.Principal.SecurityIdentifier>();
		}
		
		/// <summary>
		/// Reloads the screen only when a different mailbox is selected, the first one is selected,
		/// or forceRefresh is set. Selecting the same mailbox again keeps the current figures. A
		/// null row clears and disables the control.
		/// </summary>
		private void ManagementList_MailBoxSelected(DataRow row, bool forceRefresh)
		{
			// Records whether the figures, logins and log must be reloaded once the branch below
			// has decided.
			bool select = false;
			
			if (row != null) {
				// Enabled is set again here because a null selection disables the control.
				Enabled = true;
				
				// A helper is built for every non-null row, even when it is then discarded because
				// the mailbox has not changed.
				StoreHelper helper = new StoreHelper(row);
				if (_StoreHelper == null) {
					Clear();
					select = true;
					_StoreHelper = helper;
				} else {
					// Mailboxes are compared by their identifier value, not by the StoreHelper
					// instance, because a new helper is built for every selection.
					if (!(helper.Identifier.Identifier.Equals(_StoreHelper.Identifier.Identifier))) {
						Clear();
						_StoreHelper = helper;
						select = true;
					} else {
						if (forceRefresh) {
							Clear();
							_StoreHelper = helper;
							select = true;
						} else {
							select = false;
						}
					}
				}
			} else {
				// Clear also nulls _StoreHelper, so the next non-null row always counts as a first
				// selection and reloads.
				Clear();
				Enabled = false;
			}
			
			if (select) {
				// Read paths here open the store with true and never commit. The button handlers
				// open it with false and call Commit.
				using (BTStore mailbox = new BTStore(true)) {
					long itemCount;
					long indexedItemCount;
					long attachmentCount;
					long indexedAttachmentCount;
					DateTime lastMessageImported;
					DateTime lastMessageIndexed;
					
					// All six figures for the mailbox come back from this single call as out
					// values.
					mailbox.GetStatics(_StoreHelper.Identifier, out itemCount, out indexedItemCount, out attachmentCount, out indexedAttachmentCount, out lastMessageImported, out lastMessageIndexed);
					txtItemCount.Text = itemCount.ToString();
					
					decimal pct;
					// Both counts must be positive. This guards the division against zero items.
					// Example: 37 of 40 indexed gives 92.5, which is truncated to "92%".
					if (itemCount > 0 && indexedItemCount > 0)
					{
						pct = (Convert.ToDecimal(indexedItemCount) / Convert.ToDecimal(itemCount)) * 100M;
						txtItemCountIndexed.Text = ((long)pct).ToString() + "%";
					}
					else
					{
						txtItemCountIndexed.Text = "0%";
					}

					txtAttachmentCount.Text = attachmentCount.ToString();
					// Same rule as for messages. Example: 3 of 7 attachments indexed gives
					// 42.857…, which is shown as "42%". Zero attachments, or zero indexed, shows
					// "0%".
					if (attachmentCount > 0 && indexedAttachmentCount > 0)
					{
						pct = (Convert.ToDecimal(indexedAttachmentCount) / Convert.ToDecimal(attachmentCount)) * 100M;
						txtAttachmentCountIndexed.Text = ((long)pct).ToString() + "%";
					}
					else
					{
						txtAttachmentCountIndexed.Text = "0%";
					}

					// DateTime.MinValue means no import or index has happened yet, so the box is
					// left blank.
					txtLastMessageImported.Text = lastMessageImported > DateTime.MinValue ? lastMessageImported.ToLocalTime().ToString("G") : "";
					txtLastMessageIndexed.Text = lastMessageIndexed > DateTime.MinValue ? lastMessageIndexed.ToLocalTime().ToString("G") : "";

					// Both refresh methods read _StoreHelper, which every path that sets select to
					// true has already assigned.
					RefreshExternalAccountsList();

					RefreshStoreLog();
				}
			}
		}

		/// <summary>
		/// Replaces the grid's data source with a new table for the current mailbox. Information
		/// and SidString values cached in the earlier table are dropped with it.
		/// </summary>
		private void RefreshStoreLog()
		{
			using (BTStore store = new BTStore(true))
			{
				// BeginUpdate is paired with EndUpdate in the finally block so the grid is not
				// left locked if loading fails.
				gridControlStoreLog.BeginUpdate();

				try
				{
					// The grid handlers read the Type, Data and SID columns of this table, and
					// Date is rewritten below, so the table must contain all four.
					DataTable table = store.GetLogEntries(this._StoreHelper.Identifier);
					// These columns start as DBNull. CustomDrawCell fills them on demand.
					table.Columns.Add(new DataColumn("Information", typeof(string)));
					table.Columns.Add(new DataColumn("SidString", typeof(string)));

					foreach (DataRow row in table.Rows)
					{
						// Log dates are converted to local time once, before binding, so the "g"
						// display format and sorting both use local time.
						row["Date"] = ((DateTime)row["Date"]).ToLocalTime();
					}

					// Binding happens after the extra columns and local dates are in place, so the
					// grid sees the final schema and values.
					gridControlStoreLog.DataSource = table;
				}
				catch
				{
					throw;
				}
				finally
				{
					gridControlStoreLog.EndUpdate();
				}
			}
		}

		/// <summary>
		/// Rebuilds the login list from the store's AuthorizationAndAutoSubscribe associations for
		/// the current mailbox.
		/// </summary>
		private void RefreshExternalAccountsList()
		{
			using (BTStore mailbox = new BTStore(true)) {
				DataTable table = mailbox.GetAssociatedLogins(_StoreHelper.Identifier, Vision.Common.Storage.LoginAssociation.AuthorizationAndAutoSubscribe);
				List<System.Security.Principal.SecurityIdentifier> list = new List<System.Security.Principal.SecurityIdentifier>();
				
				foreach (DataRow row in table.Rows) {
					// Data holds the SID in binary form starting at offset 0, the same layout
					// AddLogin writes.
					var tmp = new System.Security.Principal.SecurityIdentifier((byte[])row["Data"], 0);
					list.Add(tmp);
				}
				
				// The list is assigned only after every row has been parsed. A row whose bytes are
				// not a valid SID throws before the visible list changes.
				ptSecurityList1.List = list;
			}
		}
		
		/// <summary>
		/// Each selected SID is removed and committed in its own store, then dropped from the list.
		/// If one fails, the ones before it stay removed and the rest are skipped.
		/// </summary>
		private void cmdRemoveAccount_Click(object sender, System.EventArgs e)
		{
			// The wait cursor is restored after the try block, including when an error has been
			// shown.
			Cursor = Cursors.WaitCursor;
			
			try {
				// Delete is called after the commit succeeds, so the list never loses an entry the
				// store still holds.
				foreach (System.Security.Principal.SecurityIdentifier sid in ptSecurityList1.Selected) {
					using (var store = new BTStore(false)) {
						store.RemoveLogin(sid, _StoreHelper.Identifier, LoginAssociation.AuthorizationAndAutoSubscribe);
						store.Commit();
					}
					ptSecurityList1.Delete(sid);
				}
				
			} catch (System.Exception ex) {
				// Any exception, from the store or from the list, ends up here as a plain message
				// box. No reload of the list follows.
				MessageBox.Show(ex.Message);
			}
			
			Cursor = Cursors.Default;
		}
		
		private void cmdAddAccount_Click(object sender, System.EventArgs e)
		{
			Cursor = Cursors.WaitCursor;
			
			try {
				// The lookup dialog supplies the SIDs to add. Any result other than OK adds
				// nothing.
				var dlg = new ADUserGroupLookup(false, false);
				DialogResult result = dlg.ShowDialog(this);
				
				if (result == DialogResult.OK) {
					// Each SID gets its own store and commit, so accounts already added stay added
					// if a later one fails.
					foreach (System.Security.Principal.SecurityIdentifier sid in dlg.Selected) {
						using (var store = new BTStore(false)) {
							// The account is bound by SID to read its names. If an attribute is
							// missing, the SID string is used in its place.
							using (var entry = new DirectoryEntry(string.Format("LDAP://<SID={0}>", sid.ToString()))) {
								string displayName;
								// Count is checked as well as Contains, so an attribute that is
								// present but has no values also falls back to the SID string.
								if (entry.Properties.Contains("cn") && entry.Properties["cn"].Count > 0)
								{
									displayName = entry.Properties["cn"].Value.ToString();
								}
								else
								{
									displayName = sid.ToString();
								}

								string name;
								if (entry.Properties.Contains("sAMAccountName") && entry.Properties["sAMAccountName"].Count > 0)
								{
										name = entry.Properties["sAMAccountName"].Value.ToString();
								}
								else
								{
									name = sid.ToString();
								}

								string domainSimpleName;
								// The domain simple name is read from cn here, the same attribute
								// used for displayName.
								if (entry.Properties.Contains("cn") && entry.Properties["cn"].Count > 0)
								{
									domainSimpleName = entry.Properties["cn"].Value.ToString();
								}
								else
								{
									domainSimpleName = sid.ToString();
								}

								// The store takes the SID in binary form. BinaryLength sizes the
								// buffer exactly.
								var binarySid = new byte[sid.BinaryLength];
								sid.GetBinaryForm(binarySid, 0);
								
								// The association kind matches the one RefreshExternalAccountsList
								// reads and cmdRemoveAccount removes, so an added account shows up
								// in this list and can be removed from it.
								store.AddLogin(
									_StoreHelper.Identifier,
									binarySid,
									LoginOrigin.ActiveDirectory,
									name,
									domainSimpleName, LoginAssociation.AuthorizationAndAutoSubscribe);
							}

							store.Commit();
							// The account is added to the visible list only after its commit, and
							// one account is committed at a time.
							ptSecurityList1.Add(sid);
						}
					}
				}
				
			} catch (System.Exception ex) {
				MessageBox.Show(ex.Message);
			}
			
			Cursor = Cursors.Default;
		}

		private void gridViewStoreLog_CustomDrawCell(object sender, DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventArgs e)
		{
			// GetDataRow returns null for handles that are not data rows, so those cells keep
			// their default text.
			DataRow row = this.gridViewStoreLog.GetDataRow(e.RowHandle);
			if (row != null)
			{
				// The Information and SidString columns are added empty by RefreshStoreLog and
				// filled lazily here, the first time a cell is drawn. The result is written back
				// to the row, so each entry is resolved once, not on every repaint.
				StoreLogEntryType type = (StoreLogEntryType)(byte)row["Type"];
				byte[] data = (byte[])row["Data"];
				byte[] sidData = (byte[])row["SID"];
				// Field names are compared in lower case, so each case label must be the
				// lower-case form of a column's FieldName.
				switch (e.Column.FieldName.ToLower())
				{
					case "information":
						var info = row["Information"];
						if (info == DBNull.Value)
						{
							try
							{
								switch (type)
								{
									case StoreLogEntryType.AttachmentRequested:
										// Requested entries hold a short-term identifier in Data.
										// The attachment or message is loaded to read its display
										// name or subject, which can throw if it no longer loads.
										info = PTAttachment.Initialize(new AttachmentShortTermIdentifier(data)).DisplayName;
										break;
									case StoreLogEntryType.MessageRequested:
										info = PTMessage.Initialize(new MessageShortTermIdentifier(data)).Subject;
										break;
									case StoreLogEntryType.MessageSearch:
									case StoreLogEntryType.AttachmentSearch:
										// Search entries keep the query text in Data as UTF-8
										// bytes.
										info = System.Text.Encoding.UTF8.GetString(data);
										break;
									default:
										// Entry types not listed above get a fixed marker instead
										// of raw bytes.
										info = "<Unknown data>";
										break;
								}
							}
							catch
							{
								// Any failure while rebuilding the text, such as a bad identifier
								// or a message that can no longer be loaded, is shown as a marker
								// instead of breaking the paint of the whole grid.
								info = "<Corrupt data>";
							}
							
							row["Information"] = info;
						}
						
						// By this point info is no longer DBNull, because the branch above
						// replaced it and stored the result.
						e.DisplayText = info.ToString();
						break;
					case "sidstring":
						var login = row["SidString"];
						if (login == DBNull.Value)
						{
							try
							{
								// The SID column holds the binary SID starting at offset 0. Bytes
								// that do not form a valid SID throw here and reach the outer
								// catch.
								var sid = new System.Security.Principal.SecurityIdentifier(sidData, 0);
								try
								{
									// Translating the SID asks the directory for an account name.
									// If the account is gone or the domain cannot be reached, the
									// SID string is shown instead.
									var acct = (System.Security.Principal.NTAccount)sid.Translate(typeof(System.Security.Principal.NTAccount));
									login = acct.Value;
								}
								catch
								{
									login = sid.ToString();
								}
							}
							catch
							{
								// This is reached when the stored bytes do not form a valid SID.
								login = "<Corrupt data>";
							}
							row["SidString"] = login;
						}
						
						e.DisplayText = login.ToString();
						break; 
				}
			}
		}

		private void gridControlStoreLog_DataSourceChanged(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Type is stored as a byte enum and shown as text. Values not listed here keep their
		/// default display.
		/// </summary>
		private void gridViewStoreLog_CustomColumnDisplayText(object sender, DevExpress.XtraGrid.Views.Base.CustomColumnDisplayTextEventArgs e)
		{
			DataRow row = this.gridViewStoreLog.GetDataRow(e.RowHandle);
			if (row != null)
			{
				// The boxed Type value is unboxed as a byte, so the column must hold byte values.
				// Any other integer type would make this cast throw.
				StoreLogEntryType type = (StoreLogEntryType)(byte)row["Type"];
				// Only the Type column's text is changed here. Information and SidString get their
				// text in CustomDrawCell, and other columns keep their default display.
				switch (e.Column.FieldName.ToLower())
				{
					case "type":
						switch (type)
						{
							case StoreLogEntryType.AttachmentRequested:
								e.DisplayText = "Requested attachment";
								break;
							case StoreLogEntryType.MessageRequested:
								e.DisplayText = "Requested message";
								break;
							case StoreLogEntryType.AttachmentSearch:
								e.DisplayText = "Searched attachments";
								break;
							case StoreLogEntryType.MessageSearch:
								e.DisplayText = "Searched messages";
								break;
						}
						break;
				}
			}
		}
	}
}
