/*
 * Provides a two-tab search control, one tab for messages and one for attachments, each with a
 * filter form, a result grid, a page navigator and a hit count. A search click turns the form
 * fields into a query object through DefineMessageSearch or DefineAttachmentSearch. It runs the
 * query through SearchEngine, limited to the store's key when a store is set, and wraps the
 * results in a pager. The first page of entry IDs then goes to FillMessagePage or
 * FillAttachmentPage, which bind it to the grid. Moving a navigator later reuses that pager to
 * load another page through the same fill method. The store, the two pagers and one value cache
 * are shared by all these handlers, and the pager fields are assigned only by the search handlers.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Vision.Content.Indexing;
using Vision.Content.Indexing.Searches;
using Vision.Common;
using Vision.Tiers.Presentation;
using Vision.Tiers.Presentation.Messages;
using Vision.Tiers.Presentation.Attachments;
using Vision.Common.Data;
using Vision.Common.Storage;
using System.IO;
using ValvoLio.Web.Serializer;

namespace Vision.Configuration
{
	/// <summary>
	/// Holds no results of its own: the grids only ever show the page most recently loaded from a
	/// pager, and the pagers live in fields until the next search or control disposal.
	/// </summary>
	public class StoreSearchGrids : DevExpress.XtraEditors.XtraUserControl
	{
		/// <summary>
		/// Raised only from messageGrid1_SelectionCommitToRevision, which passes on the grid's list
		/// of selected message identifiers unchanged.
		/// </summary>
		public event MessageGrid.SelectionCommitToRevision_EventHandler SelectionCommitToRevision;
	
		private System.Windows.Forms.Panel panelMain;
		private DevExpress.XtraTab.XtraTabControl xtraTabControl1;
		private DevExpress.XtraTab.XtraTabPage xtraTabPage1;
		private DevExpress.XtraTab.XtraTabPage xtraTabPage2;
		private System.Windows.Forms.Panel panelMessageSearch;
		private System.Windows.Forms.CheckBox chkMessageSearchSendBefore;
		private System.Windows.Forms.CheckBox chkMessageSearchSendAfter;
		private DevExpress.XtraEditors.SimpleButton cmdMessageSearchStop;
		private DevExpress.XtraEditors.SimpleButton cmdMessageSearchClear;
		private DevExpress.XtraEditors.SimpleButton cmdMessageSearch;
		private DevExpress.XtraEditors.DateEdit dateMessageSearchSendBefore;
		private DevExpress.XtraEditors.DateEdit dateMessageSearchSendAfter;
		private DevExpress.XtraEditors.LabelControl lblMessageSearchSendFrom;
		private DevExpress.XtraEditors.LabelControl lblMessageSearchSendTo;
		private DevExpress.XtraEditors.LabelControl lblMessageSearchTextSource;
		private DevExpress.XtraEditors.LabelControl lblMessageSearchText;
		private DevExpress.XtraEditors.TextEdit txtMessageSearchSendFrom;
		private DevExpress.XtraEditors.TextEdit txtMessageSearchSendTo;
		private DevExpress.XtraEditors.ComboBoxEdit cboMessageSearchTextSource;
		private DevExpress.XtraEditors.TextEdit txtMessageSearchString;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.GroupBox line1;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Panel panelAttachmentSearch;
		private System.Windows.Forms.CheckBox chkAttachmentSearchSendBefore;
		private System.Windows.Forms.CheckBox chkAttachmentSearchSendAfter;
		private DevExpress.XtraEditors.DateEdit dateAttachmentSearchSendBefore;
		private DevExpress.XtraEditors.DateEdit dateAttachmentSearchSendAfter;
		private DevExpress.XtraEditors.SimpleButton cmdAttachmentSearchStop;
		private DevExpress.XtraEditors.SimpleButton cmdAttachmentSearchClear;
		private DevExpress.XtraEditors.SimpleButton cmdAttachmentSearch;
		private DevExpress.XtraEditors.LabelControl lblAttachmentSearchSendFrom;
		private DevExpress.XtraEditors.LabelControl lblAttachmentSearchSendTo;
		private DevExpress.XtraEditors.LabelControl lblAttachmentSearchExtension;
		private DevExpress.XtraEditors.LabelControl lblAttachmentSearchText;
		private DevExpress.XtraEditors.TextEdit txtAttachmentSearchExtension;
		private DevExpress.XtraEditors.TextEdit txtAttachmentSearchSendFrom;
		private DevExpress.XtraEditors.TextEdit txtAttachmentSearchSendTo;
		private DevExpress.XtraEditors.TextEdit txtAttachmentSearchText;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.GroupBox groupBox4;
		private System.Windows.Forms.GroupBox groupBox5;
		private System.Windows.Forms.Panel panel1;
		private AttachmentGrid attachmentGrid1;
		private DevExpress.XtraEditors.StyleController styleController1;
		private DevExpress.XtraEditors.DataNavigator dataMessagesNavigator;
		private DevExpress.XtraEditors.DataNavigator dataAttachmentsNavigator;
		private DevExpress.XtraEditors.PanelControl panelControl1;
		private MessageGrid messageGrid1;
		private DevExpress.XtraEditors.PanelControl panelMessageSearchGrid;
		private System.Windows.Forms.Panel panelMessagePager;
		private DevExpress.XtraEditors.LabelControl labelControl1;
		private DevExpress.XtraEditors.TextEdit txtMessageHits;
		private DevExpress.XtraEditors.LabelControl labelControl2;
		private DevExpress.XtraEditors.TextEdit txtAttachmentHits;
		private System.Windows.Forms.CheckBox checkPreview;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Pager for the latest attachment search; it stays null until cmdAttachmentSearch_Click
		/// succeeds far enough to assign it, and the attachment navigator handler reads it.
		/// </summary>
		private SearchResultsPager _CurrentAttachmentSearch;
		/// <summary>
		/// Pager for the latest message search, assigned only in cmdMessageSearch_Click and read by
		/// the message navigator handler.
		/// </summary>
		private SearchResultsPager _CurrentMessageSearch;
		/// <summary>
		/// One cache for both tabs: each search of either kind replaces it, so later pages of an
		/// earlier search on the other tab are filled through the newer cache.
		/// </summary>
		private PTValueCache _CurrentValueCache;	
		/// <summary>
		/// When null, both searches run unscoped and the fill methods pass a default StoreSource.
		/// </summary>
		private StoreHelper _Store;
		/// <summary>
		/// The setter unbinds grids and navigators but keeps the pagers, hit-count text and value
		/// cache as they were.
		/// </summary>
		internal StoreHelper Store
		{
			get
			{
				return _Store;
			}
			set
			{
				// Changing the store drops the grid and navigator bindings, so results from the
				// previous store are not shown against the new one.
				_Store = value;
				this.messageGrid1.DataSource = null;
				this.attachmentGrid1.DataSource = null;

				this.dataMessagesNavigator.DataSource = null;
				this.dataAttachmentsNavigator.DataSource = null;
			}
		}		
		/// <summary>
		/// Passes straight through to messageGrid1; setting it from code does not change the
		/// checkPreview tick, only the checkbox handler keeps the two in step.
		/// </summary>
		public bool Preview
		{
			get
			{
				return messageGrid1.Preview;
			}
			set
			{
				messageGrid1.Preview = value;
			}
		}
		private bool _SearchJournaledMessages = false;
		/// <summary>
		/// Read by both Define methods; when true every message and attachment query is limited to
		/// journaled entries.
		/// </summary>
		internal bool SearchJournaledMessages
		{
			get
			{
				return _SearchJournaledMessages;
			}
			set
			{
				_SearchJournaledMessages = value;
			}
		}
	
		public StoreSearchGrids()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// The combo stores MessageStringSearch wrappers rather than strings, so it shows each
			// item's localized ToString text while DefineMessageSearch reads the enum back through
			// Property.
			this.cboMessageSearchTextSource.Properties.Items.Add(new MessageStringSearch(MessageStringSearch.MessageStringSearchProperty.SubjectAndBody ));
			this.cboMessageSearchTextSource.Properties.Items.Add(new MessageStringSearch(MessageStringSearch.MessageStringSearchProperty.Subject ));
			this.cboMessageSearchTextSource.Properties.Items.Add(new MessageStringSearch(MessageStringSearch.MessageStringSearchProperty.Body ));
			// Index 0 is SubjectAndBody, which makes it the default text source.
			this.cboMessageSearchTextSource.SelectedIndex=0;
			
			// The designer values are overwritten so all four date editors start at the current
			// time.
			this.dateAttachmentSearchSendAfter.DateTime = System.DateTime.Now;
			this.dateAttachmentSearchSendBefore.DateTime = System.DateTime.Now;
			this.dateMessageSearchSendBefore.DateTime = System.DateTime.Now;
			this.dateMessageSearchSendAfter.DateTime = System.DateTime.Now;


		}
	
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The components container owns styleController1, which was created with it; the child
			// controls are released by the base Dispose through the control tree.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Designer Code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.panelMain = new System.Windows.Forms.Panel();
			this.xtraTabControl1 = new DevExpress.XtraTab.XtraTabControl();
			this.xtraTabPage1 = new DevExpress.XtraTab.XtraTabPage();
			this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
			this.panelMessageSearchGrid = new DevExpress.XtraEditors.PanelControl();
			this.messageGrid1 = new MessageGrid();
			this.panelMessagePager = new System.Windows.Forms.Panel();
			this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
			this.txtMessageHits = new DevExpress.XtraEditors.TextEdit();
			this.styleController1 = new DevExpress.XtraEditors.StyleController(this.components);
			this.dataMessagesNavigator = new DevExpress.XtraEditors.DataNavigator();
			this.panelMessageSearch = new System.Windows.Forms.Panel();
			this.checkPreview = new System.Windows.Forms.CheckBox();
			this.chkMessageSearchSendBefore = new System.Windows.Forms.CheckBox();
			this.chkMessageSearchSendAfter = new System.Windows.Forms.CheckBox();
			this.cmdMessageSearchStop = new DevExpress.XtraEditors.SimpleButton();
			this.cmdMessageSearchClear = new DevExpress.XtraEditors.SimpleButton();
			this.cmdMessageSearch = new DevExpress.XtraEditors.SimpleButton();
			this.dateMessageSearchSendBefore = new DevExpress.XtraEditors.DateEdit();
			this.dateMessageSearchSendAfter = new DevExpress.XtraEditors.DateEdit();
			this.lblMessageSearchSendFrom = new DevExpress.XtraEditors.LabelControl();
			this.lblMessageSearchSendTo = new DevExpress.XtraEditors.LabelControl();
			this.lblMessageSearchTextSource = new DevExpress.XtraEditors.LabelControl();
			this.lblMessageSearchText = new DevExpress.XtraEditors.LabelControl();
			this.txtMessageSearchSendFrom = new DevExpress.XtraEditors.TextEdit();
			this.txtMessageSearchSendTo = new DevExpress.XtraEditors.TextEdit();
			this.cboMessageSearchTextSource = new DevExpress.XtraEditors.ComboBoxEdit();
			this.txtMessageSearchString = new DevExpress.XtraEditors.TextEdit();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.line1 = new System.Windows.Forms.GroupBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.xtraTabPage2 = new DevExpress.XtraTab.XtraTabPage();
			this.attachmentGrid1 = new AttachmentGrid();
			this.panel1 = new System.Windows.Forms.Panel();
			this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
			this.txtAttachmentHits = new DevExpress.XtraEditors.TextEdit();
			this.dataAttachmentsNavigator = new DevExpress.XtraEditors.DataNavigator();
			this.panelAttachmentSearch = new System.Windows.Forms.Panel();
			this.chkAttachmentSearchSendBefore = new System.Windows.Forms.CheckBox();
			this.chkAttachmentSearchSendAfter = new System.Windows.Forms.CheckBox();
			this.dateAttachmentSearchSendBefore = new DevExpress.XtraEditors.DateEdit();
			this.dateAttachmentSearchSendAfter = new DevExpress.XtraEditors.DateEdit();
			this.cmdAttachmentSearchStop = new DevExpress.XtraEditors.SimpleButton();
			this.cmdAttachmentSearchClear = new DevExpress.XtraEditors.SimpleButton();
			this.cmdAttachmentSearch = new DevExpress.XtraEditors.SimpleButton();
			this.lblAttachmentSearchSendFrom = new DevExpress.XtraEditors.LabelControl();
			this.lblAttachmentSearchSendTo = new DevExpress.XtraEditors.LabelControl();
			this.lblAttachmentSearchExtension = new DevExpress.XtraEditors.LabelControl();
			this.lblAttachmentSearchText = new DevExpress.XtraEditors.LabelControl();
			this.txtAttachmentSearchExtension = new DevExpress.XtraEditors.TextEdit();
			this.txtAttachmentSearchSendFrom = new DevExpress.XtraEditors.TextEdit();
			this.txtAttachmentSearchSendTo = new DevExpress.XtraEditors.TextEdit();
			this.txtAttachmentSearchText = new DevExpress.XtraEditors.TextEdit();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this.groupBox5 = new System.Windows.Forms.GroupBox();
			this.panelMain.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.xtraTabControl1)).BeginInit();
			this.xtraTabControl1.SuspendLayout();
			this.xtraTabPage1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
			this.panelControl1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.panelMessageSearchGrid)).BeginInit();
			this.panelMessageSearchGrid.SuspendLayout();
			this.panelMessagePager.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.txtMessageHits.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.styleController1)).BeginInit();
			this.panelMessageSearch.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dateMessageSearchSendBefore.Properties.VistaTimeProperties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dateMessageSearchSendBefore.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dateMessageSearchSendAfter.Properties.VistaTimeProperties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dateMessageSearchSendAfter.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtMessageSearchSendFrom.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtMessageSearchSendTo.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cboMessageSearchTextSource.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtMessageSearchString.Properties)).BeginInit();
			this.line1.SuspendLayout();
			this.xtraTabPage2.SuspendLayout();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.txtAttachmentHits.Properties)).BeginInit();
			this.panelAttachmentSearch.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dateAttachmentSearchSendBefore.Properties.VistaTimeProperties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dateAttachmentSearchSendBefore.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dateAttachmentSearchSendAfter.Properties.VistaTimeProperties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dateAttachmentSearchSendAfter.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtAttachmentSearchExtension.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtAttachmentSearchSendFrom.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtAttachmentSearchSendTo.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtAttachmentSearchText.Properties)).BeginInit();
			this.groupBox4.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelMain
			// 
			this.panelMain.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(247)), ((System.Byte)(245)), ((System.Byte)(241)));
			this.panelMain.Controls.Add(this.xtraTabControl1);
			this.panelMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelMain.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.panelMain.Location = new System.Drawing.Point(0, 0);
			this.panelMain.Name = "panelMain";
			this.panelMain.Size = new System.Drawing.Size(608, 496);
			this.panelMain.TabIndex = 0;
			// 
			// xtraTabControl1
			// 
			this.xtraTabControl1.Appearance.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(247)), ((System.Byte)(245)), ((System.Byte)(241)));
			this.xtraTabControl1.Appearance.Options.UseBackColor = true;
			this.xtraTabControl1.AppearancePage.Header.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(247)), ((System.Byte)(245)), ((System.Byte)(241)));
			this.xtraTabControl1.AppearancePage.Header.Options.UseBackColor = true;
			this.xtraTabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.xtraTabControl1.Location = new System.Drawing.Point(0, 0);
			this.xtraTabControl1.Name = "xtraTabControl1";
			this.xtraTabControl1.PaintStyleName = "WindowsXP";
			this.xtraTabControl1.SelectedTabPage = this.xtraTabPage1;
			this.xtraTabControl1.Size = new System.Drawing.Size(608, 496);
			this.xtraTabControl1.TabIndex = 0;
			this.xtraTabControl1.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
																							this.xtraTabPage1,
																							this.xtraTabPage2});
			// 
			// xtraTabPage1
			// 
			this.xtraTabPage1.Controls.Add(this.panelControl1);
			this.xtraTabPage1.Controls.Add(this.panelMessageSearch);
			this.xtraTabPage1.Name = "xtraTabPage1";
			this.xtraTabPage1.Size = new System.Drawing.Size(604, 472);
			this.xtraTabPage1.Text = "Messages";
			// 
			// panelControl1
			// 
			this.panelControl1.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.panelControl1.Controls.Add(this.panelMessageSearchGrid);
			this.panelControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelControl1.Location = new System.Drawing.Point(0, 176);
			this.panelControl1.Name = "panelControl1";
			this.panelControl1.Size = new System.Drawing.Size(604, 296);
			this.panelControl1.TabIndex = 5;
			// 
			// panelMessageSearchGrid
			// 
			this.panelMessageSearchGrid.Appearance.BackColor = System.Drawing.SystemColors.Control;
			this.panelMessageSearchGrid.Appearance.Options.UseBackColor = true;
			this.panelMessageSearchGrid.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.panelMessageSearchGrid.Controls.Add(this.messageGrid1);
			this.panelMessageSearchGrid.Controls.Add(this.panelMessagePager);
			this.panelMessageSearchGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelMessageSearchGrid.Location = new System.Drawing.Point(0, 0);
			this.panelMessageSearchGrid.Name = "panelMessageSearchGrid";
			this.panelMessageSearchGrid.Size = new System.Drawing.Size(604, 296);
			this.panelMessageSearchGrid.TabIndex = 7;
			// 
			// messageGrid1
			// 
			this.messageGrid1.DataSource = null;
			this.messageGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.messageGrid1.Location = new System.Drawing.Point(0, 0);
			this.messageGrid1.Name = "messageGrid1";
			this.messageGrid1.Preview = false;
			this.messageGrid1.Size = new System.Drawing.Size(604, 272);
			this.messageGrid1.TabIndex = 6;
			this.messageGrid1.SelectionChanged += new MessageGrid.SelectionChanged_EventHandler(this.messageGrid1_SelectionChanged);
			this.messageGrid1.SelectionCommitToRevision += new MessageGrid.SelectionCommitToRevision_EventHandler(this.messageGrid1_SelectionCommitToRevision);
			// 
			// panelMessagePager
			// 
			this.panelMessagePager.Controls.Add(this.labelControl1);
			this.panelMessagePager.Controls.Add(this.txtMessageHits);
			this.panelMessagePager.Controls.Add(this.dataMessagesNavigator);
			this.panelMessagePager.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelMessagePager.Location = new System.Drawing.Point(0, 272);
			this.panelMessagePager.Name = "panelMessagePager";
			this.panelMessagePager.Size = new System.Drawing.Size(604, 24);
			this.panelMessagePager.TabIndex = 3;
			// 
			// labelControl1
			// 
			this.labelControl1.Appearance.Options.UseTextOptions = true;
			this.labelControl1.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
			this.labelControl1.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
			this.labelControl1.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
			this.labelControl1.Dock = System.Windows.Forms.DockStyle.Right;
			this.labelControl1.Location = new System.Drawing.Point(308, 0);
			this.labelControl1.Name = "labelControl1";
			this.labelControl1.Size = new System.Drawing.Size(32, 24);
			this.labelControl1.TabIndex = 2;
			this.labelControl1.Text = "Hits: ";
			// 
			// txtMessageHits
			// 
			this.txtMessageHits.Dock = System.Windows.Forms.DockStyle.Right;
			this.txtMessageHits.Enabled = false;
			this.txtMessageHits.Location = new System.Drawing.Point(340, 0);
			this.txtMessageHits.Name = "txtMessageHits";
			this.txtMessageHits.Properties.Appearance.Options.UseTextOptions = true;
			this.txtMessageHits.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
			this.txtMessageHits.Properties.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
			this.txtMessageHits.Properties.AppearanceDisabled.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(247)), ((System.Byte)(245)), ((System.Byte)(241)));
			this.txtMessageHits.Properties.AppearanceDisabled.Options.UseBackColor = true;
			this.txtMessageHits.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Style3D;
			this.txtMessageHits.Properties.ReadOnly = true;
			this.txtMessageHits.Size = new System.Drawing.Size(72, 22);
			this.txtMessageHits.StyleController = this.styleController1;
			this.txtMessageHits.TabIndex = 3;
			// 
			// styleController1
			// 
			this.styleController1.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Style3D;
			this.styleController1.ButtonsStyle = DevExpress.XtraEditors.Controls.BorderStyles.Style3D;
			// 
			// dataMessagesNavigator
			// 
			this.dataMessagesNavigator.Buttons.Append.Visible = false;
			this.dataMessagesNavigator.Buttons.CancelEdit.Visible = false;
			this.dataMessagesNavigator.Buttons.EndEdit.Visible = false;
			this.dataMessagesNavigator.Buttons.Remove.Visible = false;
			this.dataMessagesNavigator.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.Style3D;
			this.dataMessagesNavigator.Dock = System.Windows.Forms.DockStyle.Right;
			this.dataMessagesNavigator.Location = new System.Drawing.Point(412, 0);
			this.dataMessagesNavigator.Name = "dataMessagesNavigator";
			this.dataMessagesNavigator.Size = new System.Drawing.Size(192, 24);
			this.dataMessagesNavigator.StyleController = this.styleController1;
			this.dataMessagesNavigator.TabIndex = 1;
			this.dataMessagesNavigator.Text = "dataNavigator2";
			this.dataMessagesNavigator.TextLocation = DevExpress.XtraEditors.NavigatorButtonsTextLocation.End;
			this.dataMessagesNavigator.TextStringFormat = "Page {0} of {1}";
			this.dataMessagesNavigator.PositionChanged += new System.EventHandler(this.dataMessagesNavigator_PositionChanged);
			// 
			// panelMessageSearch
			// 
			this.panelMessageSearch.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(247)), ((System.Byte)(245)), ((System.Byte)(241)));
			this.panelMessageSearch.Controls.Add(this.checkPreview);
			this.panelMessageSearch.Controls.Add(this.chkMessageSearchSendBefore);
			this.panelMessageSearch.Controls.Add(this.chkMessageSearchSendAfter);
			this.panelMessageSearch.Controls.Add(this.cmdMessageSearchStop);
			this.panelMessageSearch.Controls.Add(this.cmdMessageSearchClear);
			this.panelMessageSearch.Controls.Add(this.cmdMessageSearch);
			this.panelMessageSearch.Controls.Add(this.dateMessageSearchSendBefore);
			this.panelMessageSearch.Controls.Add(this.dateMessageSearchSendAfter);
			this.panelMessageSearch.Controls.Add(this.lblMessageSearchSendFrom);
			this.panelMessageSearch.Controls.Add(this.lblMessageSearchSendTo);
			this.panelMessageSearch.Controls.Add(this.lblMessageSearchTextSource);
			this.panelMessageSearch.Controls.Add(this.lblMessageSearchText);
			this.panelMessageSearch.Controls.Add(this.txtMessageSearchSendFrom);
			this.panelMessageSearch.Controls.Add(this.txtMessageSearchSendTo);
			this.panelMessageSearch.Controls.Add(this.cboMessageSearchTextSource);
			this.panelMessageSearch.Controls.Add(this.txtMessageSearchString);
			this.panelMessageSearch.Controls.Add(this.groupBox2);
			this.panelMessageSearch.Controls.Add(this.line1);
			this.panelMessageSearch.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelMessageSearch.Location = new System.Drawing.Point(0, 0);
			this.panelMessageSearch.Name = "panelMessageSearch";
			this.panelMessageSearch.Size = new System.Drawing.Size(604, 176);
			this.panelMessageSearch.TabIndex = 1;
			// 
			// checkPreview
			// 
			this.checkPreview.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.checkPreview.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.checkPreview.Location = new System.Drawing.Point(497, 148);
			this.checkPreview.Name = "checkPreview";
			this.checkPreview.Size = new System.Drawing.Size(102, 24);
			this.checkPreview.TabIndex = 46;
			this.checkPreview.Text = "Preview:";
			this.checkPreview.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.checkPreview.CheckedChanged += new System.EventHandler(this.checkPreview_CheckedChanged);
			// 
			// chkMessageSearchSendBefore
			// 
			this.chkMessageSearchSendBefore.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.chkMessageSearchSendBefore.Location = new System.Drawing.Point(200, 144);
			this.chkMessageSearchSendBefore.Name = "chkMessageSearchSendBefore";
			this.chkMessageSearchSendBefore.Size = new System.Drawing.Size(102, 24);
			this.chkMessageSearchSendBefore.TabIndex = 9;
			this.chkMessageSearchSendBefore.Text = "Send before:";
			this.chkMessageSearchSendBefore.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// chkMessageSearchSendAfter
			// 
			this.chkMessageSearchSendAfter.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.chkMessageSearchSendAfter.Location = new System.Drawing.Point(0, 144);
			this.chkMessageSearchSendAfter.Name = "chkMessageSearchSendAfter";
			this.chkMessageSearchSendAfter.Size = new System.Drawing.Size(88, 24);
			this.chkMessageSearchSendAfter.TabIndex = 7;
			this.chkMessageSearchSendAfter.Text = "Send after:";
			this.chkMessageSearchSendAfter.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// cmdMessageSearchStop
			// 
			this.cmdMessageSearchStop.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.cmdMessageSearchStop.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.Style3D;
			this.cmdMessageSearchStop.Location = new System.Drawing.Point(524, 72);
			this.cmdMessageSearchStop.Name = "cmdMessageSearchStop";
			this.cmdMessageSearchStop.Size = new System.Drawing.Size(75, 23);
			this.cmdMessageSearchStop.StyleController = this.styleController1;
			this.cmdMessageSearchStop.TabIndex = 4;
			this.cmdMessageSearchStop.Text = "S&top";
			this.cmdMessageSearchStop.Visible = false;
			// 
			// cmdMessageSearchClear
			// 
			this.cmdMessageSearchClear.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.cmdMessageSearchClear.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.Style3D;
			this.cmdMessageSearchClear.Location = new System.Drawing.Point(524, 40);
			this.cmdMessageSearchClear.Name = "cmdMessageSearchClear";
			this.cmdMessageSearchClear.Size = new System.Drawing.Size(75, 23);
			this.cmdMessageSearchClear.StyleController = this.styleController1;
			this.cmdMessageSearchClear.TabIndex = 3;
			this.cmdMessageSearchClear.Text = "&Clear";
			this.cmdMessageSearchClear.Click += new System.EventHandler(this.cmdMessageSearchClear_Click);
			// 
			// cmdMessageSearch
			// 
			this.cmdMessageSearch.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.cmdMessageSearch.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.Style3D;
			this.cmdMessageSearch.Location = new System.Drawing.Point(524, 8);
			this.cmdMessageSearch.Name = "cmdMessageSearch";
			this.cmdMessageSearch.Size = new System.Drawing.Size(75, 23);
			this.cmdMessageSearch.StyleController = this.styleController1;
			this.cmdMessageSearch.TabIndex = 2;
			this.cmdMessageSearch.Text = "&Search";
			this.cmdMessageSearch.Click += new System.EventHandler(this.cmdMessageSearch_Click);
			// 
			// dateMessageSearchSendBefore
			// 
			this.dateMessageSearchSendBefore.EditValue = new System.DateTime(2007, 10, 31, 21, 4, 40, 937);
			this.dateMessageSearchSendBefore.Location = new System.Drawing.Point(308, 146);
			this.dateMessageSearchSendBefore.Name = "dateMessageSearchSendBefore";
			this.dateMessageSearchSendBefore.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Style3D;
			this.dateMessageSearchSendBefore.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
																																new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.dateMessageSearchSendBefore.Properties.VistaTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
																																					new DevExpress.XtraEditors.Controls.EditorButton()});
			this.dateMessageSearchSendBefore.Size = new System.Drawing.Size(96, 22);
			this.dateMessageSearchSendBefore.StyleController = this.styleController1;
			this.dateMessageSearchSendBefore.TabIndex = 10;
			// 
			// dateMessageSearchSendAfter
			// 
			this.dateMessageSearchSendAfter.EditValue = new System.DateTime(2007, 10, 31, 21, 4, 25, 390);
			this.dateMessageSearchSendAfter.Location = new System.Drawing.Point(96, 144);
			this.dateMessageSearchSendAfter.Name = "dateMessageSearchSendAfter";
			this.dateMessageSearchSendAfter.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Style3D;
			this.dateMessageSearchSendAfter.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
																																	new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.dateMessageSearchSendAfter.Properties.ShowWeekNumbers = true;
			this.dateMessageSearchSendAfter.Properties.VistaTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
																																					new DevExpress.XtraEditors.Controls.EditorButton()});
			this.dateMessageSearchSendAfter.Size = new System.Drawing.Size(96, 22);
			this.dateMessageSearchSendAfter.StyleController = this.styleController1;
			this.dateMessageSearchSendAfter.TabIndex = 8;
			// 
			// lblMessageSearchSendFrom
			// 
			this.lblMessageSearchSendFrom.Appearance.Options.UseTextOptions = true;
			this.lblMessageSearchSendFrom.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
			this.lblMessageSearchSendFrom.Location = new System.Drawing.Point(8, 104);
			this.lblMessageSearchSendFrom.Name = "lblMessageSearchSendFrom";
			this.lblMessageSearchSendFrom.Size = new System.Drawing.Size(31, 13);
			this.lblMessageSearchSendFrom.TabIndex = 6;
			this.lblMessageSearchSendFrom.Text = "From :";
			// 
			// lblMessageSearchSendTo
			// 
			this.lblMessageSearchSendTo.Appearance.Options.UseTextOptions = true;
			this.lblMessageSearchSendTo.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
			this.lblMessageSearchSendTo.Location = new System.Drawing.Point(8, 80);
			this.lblMessageSearchSendTo.Name = "lblMessageSearchSendTo";
			this.lblMessageSearchSendTo.Size = new System.Drawing.Size(19, 13);
			this.lblMessageSearchSendTo.TabIndex = 4;
			this.lblMessageSearchSendTo.Text = "To :";
			// 
			// lblMessageSearchTextSource
			// 
			this.lblMessageSearchTextSource.Appearance.Options.UseTextOptions = true;
			this.lblMessageSearchTextSource.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
			this.lblMessageSearchTextSource.Location = new System.Drawing.Point(8, 32);
			this.lblMessageSearchTextSource.Name = "lblMessageSearchTextSource";
			this.lblMessageSearchTextSource.Size = new System.Drawing.Size(17, 13);
			this.lblMessageSearchTextSource.TabIndex = 2;
			this.lblMessageSearchTextSource.Text = "In :";
			// 
			// lblMessageSearchText
			// 
			this.lblMessageSearchText.Location = new System.Drawing.Point(8, 8);
			this.lblMessageSearchText.Name = "lblMessageSearchText";
			this.lblMessageSearchText.Size = new System.Drawing.Size(63, 13);
			this.lblMessageSearchText.TabIndex = 0;
			this.lblMessageSearchText.Text = "Search text :";
			// 
			// txtMessageSearchSendFrom
			// 
			this.txtMessageSearchSendFrom.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.txtMessageSearchSendFrom.Location = new System.Drawing.Point(72, 104);
			this.txtMessageSearchSendFrom.Name = "txtMessageSearchSendFrom";
			this.txtMessageSearchSendFrom.Size = new System.Drawing.Size(428, 20);
			this.txtMessageSearchSendFrom.TabIndex = 6;
			// 
			// txtMessageSearchSendTo
			// 
			this.txtMessageSearchSendTo.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.txtMessageSearchSendTo.Location = new System.Drawing.Point(72, 80);
			this.txtMessageSearchSendTo.Name = "txtMessageSearchSendTo";
			this.txtMessageSearchSendTo.Size = new System.Drawing.Size(428, 20);
			this.txtMessageSearchSendTo.TabIndex = 5;
			// 
			// cboMessageSearchTextSource
			// 
			this.cboMessageSearchTextSource.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.cboMessageSearchTextSource.Location = new System.Drawing.Point(72, 32);
			this.cboMessageSearchTextSource.Name = "cboMessageSearchTextSource";
			this.cboMessageSearchTextSource.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Style3D;
			this.cboMessageSearchTextSource.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
																																new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.cboMessageSearchTextSource.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
			this.cboMessageSearchTextSource.Size = new System.Drawing.Size(428, 22);
			this.cboMessageSearchTextSource.StyleController = this.styleController1;
			this.cboMessageSearchTextSource.TabIndex = 1;
			// 
			// txtMessageSearchString
			// 
			this.txtMessageSearchString.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.txtMessageSearchString.Location = new System.Drawing.Point(72, 8);
			this.txtMessageSearchString.Name = "txtMessageSearchString";
			this.txtMessageSearchString.Size = new System.Drawing.Size(428, 20);
			this.txtMessageSearchString.TabIndex = 0;
			this.txtMessageSearchString.EditValueChanged += new System.EventHandler(this.txtMessageSearchString_EditValueChanged);
			// 
			// groupBox2
			// 
			this.groupBox2.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.groupBox2.Location = new System.Drawing.Point(7, 129);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(492, 8);
			this.groupBox2.TabIndex = 8;
			this.groupBox2.TabStop = false;
			// 
			// line1
			// 
			this.line1.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.line1.Controls.Add(this.groupBox1);
			this.line1.Location = new System.Drawing.Point(7, 65);
			this.line1.Name = "line1";
			this.line1.Size = new System.Drawing.Size(492, 8);
			this.line1.TabIndex = 45;
			this.line1.TabStop = false;
			// 
			// groupBox1
			// 
			this.groupBox1.Location = new System.Drawing.Point(0, 0);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(448, 8);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			// 
			// xtraTabPage2
			// 
			this.xtraTabPage2.Controls.Add(this.attachmentGrid1);
			this.xtraTabPage2.Controls.Add(this.panel1);
			this.xtraTabPage2.Controls.Add(this.panelAttachmentSearch);
			this.xtraTabPage2.Name = "xtraTabPage2";
			this.xtraTabPage2.Size = new System.Drawing.Size(604, 472);
			this.xtraTabPage2.Text = "Attachments";
			// 
			// attachmentGrid1
			// 
			this.attachmentGrid1.DataSource = null;
			this.attachmentGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.attachmentGrid1.Location = new System.Drawing.Point(0, 176);
			this.attachmentGrid1.Name = "attachmentGrid1";
			this.attachmentGrid1.Size = new System.Drawing.Size(604, 272);
			this.attachmentGrid1.TabIndex = 3;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.labelControl2);
			this.panel1.Controls.Add(this.txtAttachmentHits);
			this.panel1.Controls.Add(this.dataAttachmentsNavigator);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel1.Location = new System.Drawing.Point(0, 448);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(604, 24);
			this.panel1.TabIndex = 2;
			// 
			// labelControl2
			// 
			this.labelControl2.Appearance.Options.UseTextOptions = true;
			this.labelControl2.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
			this.labelControl2.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
			this.labelControl2.Dock = System.Windows.Forms.DockStyle.Right;
			this.labelControl2.Location = new System.Drawing.Point(318, 0);
			this.labelControl2.Name = "labelControl2";
			this.labelControl2.Size = new System.Drawing.Size(22, 13);
			this.labelControl2.TabIndex = 4;
			this.labelControl2.Text = "Hits:";
			// 
			// txtAttachmentHits
			// 
			this.txtAttachmentHits.Dock = System.Windows.Forms.DockStyle.Right;
			this.txtAttachmentHits.Enabled = false;
			this.txtAttachmentHits.Location = new System.Drawing.Point(340, 0);
			this.txtAttachmentHits.Name = "txtAttachmentHits";
			this.txtAttachmentHits.Properties.Appearance.Options.UseTextOptions = true;
			this.txtAttachmentHits.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
			this.txtAttachmentHits.Properties.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
			this.txtAttachmentHits.Properties.AppearanceDisabled.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(247)), ((System.Byte)(245)), ((System.Byte)(241)));
			this.txtAttachmentHits.Properties.AppearanceDisabled.Options.UseBackColor = true;
			this.txtAttachmentHits.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Style3D;
			this.txtAttachmentHits.Properties.ReadOnly = true;
			this.txtAttachmentHits.Size = new System.Drawing.Size(72, 22);
			this.txtAttachmentHits.StyleController = this.styleController1;
			this.txtAttachmentHits.TabIndex = 5;
			// 
			// dataAttachmentsNavigator
			// 
			this.dataAttachmentsNavigator.Buttons.Append.Visible = false;
			this.dataAttachmentsNavigator.Buttons.CancelEdit.Visible = false;
			this.dataAttachmentsNavigator.Buttons.EndEdit.Visible = false;
			this.dataAttachmentsNavigator.Buttons.Remove.Visible = false;
			this.dataAttachmentsNavigator.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.Style3D;
			this.dataAttachmentsNavigator.Dock = System.Windows.Forms.DockStyle.Right;
			this.dataAttachmentsNavigator.Location = new System.Drawing.Point(412, 0);
			this.dataAttachmentsNavigator.Name = "dataAttachmentsNavigator";
			this.dataAttachmentsNavigator.Size = new System.Drawing.Size(192, 24);
			this.dataAttachmentsNavigator.StyleController = this.styleController1;
			this.dataAttachmentsNavigator.TabIndex = 0;
			this.dataAttachmentsNavigator.Text = "dataNavigator1";
			this.dataAttachmentsNavigator.TextLocation = DevExpress.XtraEditors.NavigatorButtonsTextLocation.End;
			this.dataAttachmentsNavigator.TextStringFormat = "Page {0} of {1}";
			this.dataAttachmentsNavigator.PositionChanged += new System.EventHandler(this.dataAttachmentsNavigator_PositionChanged);
			// 
			// panelAttachmentSearch
			// 
			this.panelAttachmentSearch.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(247)), ((System.Byte)(245)), ((System.Byte)(241)));
			this.panelAttachmentSearch.Controls.Add(this.chkAttachmentSearchSendBefore);
			this.panelAttachmentSearch.Controls.Add(this.chkAttachmentSearchSendAfter);
			this.panelAttachmentSearch.Controls.Add(this.dateAttachmentSearchSendBefore);
			this.panelAttachmentSearch.Controls.Add(this.dateAttachmentSearchSendAfter);
			this.panelAttachmentSearch.Controls.Add(this.cmdAttachmentSearchStop);
			this.panelAttachmentSearch.Controls.Add(this.cmdAttachmentSearchClear);
			this.panelAttachmentSearch.Controls.Add(this.cmdAttachmentSearch);
			this.panelAttachmentSearch.Controls.Add(this.lblAttachmentSearchSendFrom);
			this.panelAttachmentSearch.Controls.Add(this.lblAttachmentSearchSendTo);
			this.panelAttachmentSearch.Controls.Add(this.lblAttachmentSearchExtension);
			this.panelAttachmentSearch.Controls.Add(this.lblAttachmentSearchText);
			this.panelAttachmentSearch.Controls.Add(this.txtAttachmentSearchExtension);
			this.panelAttachmentSearch.Controls.Add(this.txtAttachmentSearchSendFrom);
			this.panelAttachmentSearch.Controls.Add(this.txtAttachmentSearchSendTo);
			this.panelAttachmentSearch.Controls.Add(this.txtAttachmentSearchText);
			this.panelAttachmentSearch.Controls.Add(this.groupBox3);
			this.panelAttachmentSearch.Controls.Add(this.groupBox4);
			this.panelAttachmentSearch.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelAttachmentSearch.Location = new System.Drawing.Point(0, 0);
			this.panelAttachmentSearch.Name = "panelAttachmentSearch";
			this.panelAttachmentSearch.Size = new System.Drawing.Size(604, 176);
			this.panelAttachmentSearch.TabIndex = 1;
			// 
			// chkAttachmentSearchSendBefore
			// 
			this.chkAttachmentSearchSendBefore.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.chkAttachmentSearchSendBefore.Location = new System.Drawing.Point(200, 144);
			this.chkAttachmentSearchSendBefore.Name = "chkAttachmentSearchSendBefore";
			this.chkAttachmentSearchSendBefore.Size = new System.Drawing.Size(88, 24);
			this.chkAttachmentSearchSendBefore.TabIndex = 9;
			this.chkAttachmentSearchSendBefore.Text = "Send before:";
			this.chkAttachmentSearchSendBefore.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// chkAttachmentSearchSendAfter
			// 
			this.chkAttachmentSearchSendAfter.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.chkAttachmentSearchSendAfter.Location = new System.Drawing.Point(0, 144);
			this.chkAttachmentSearchSendAfter.Name = "chkAttachmentSearchSendAfter";
			this.chkAttachmentSearchSendAfter.Size = new System.Drawing.Size(88, 24);
			this.chkAttachmentSearchSendAfter.TabIndex = 7;
			this.chkAttachmentSearchSendAfter.Text = "Send after:";
			this.chkAttachmentSearchSendAfter.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// dateAttachmentSearchSendBefore
			// 
			this.dateAttachmentSearchSendBefore.EditValue = new System.DateTime(2007, 10, 31, 22, 11, 59, 0);
			this.dateAttachmentSearchSendBefore.Location = new System.Drawing.Point(296, 144);
			this.dateAttachmentSearchSendBefore.Name = "dateAttachmentSearchSendBefore";
			this.dateAttachmentSearchSendBefore.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Style3D;
			this.dateAttachmentSearchSendBefore.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
																																	new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.dateAttachmentSearchSendBefore.Properties.VistaTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
																																						new DevExpress.XtraEditors.Controls.EditorButton()});
			this.dateAttachmentSearchSendBefore.Size = new System.Drawing.Size(96, 22);
			this.dateAttachmentSearchSendBefore.StyleController = this.styleController1;
			this.dateAttachmentSearchSendBefore.TabIndex = 10;
			// 
			// dateAttachmentSearchSendAfter
			// 
			this.dateAttachmentSearchSendAfter.EditValue = new System.DateTime(2007, 10, 31, 22, 11, 26, 0);
			this.dateAttachmentSearchSendAfter.Location = new System.Drawing.Point(96, 144);
			this.dateAttachmentSearchSendAfter.Name = "dateAttachmentSearchSendAfter";
			this.dateAttachmentSearchSendAfter.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Style3D;
			this.dateAttachmentSearchSendAfter.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
																																		new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.dateAttachmentSearchSendAfter.Properties.VistaTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
																																						new DevExpress.XtraEditors.Controls.EditorButton()});
			this.dateAttachmentSearchSendAfter.Size = new System.Drawing.Size(96, 22);
			this.dateAttachmentSearchSendAfter.StyleController = this.styleController1;
			this.dateAttachmentSearchSendAfter.TabIndex = 8;
			// 
			// cmdAttachmentSearchStop
			// 
			this.cmdAttachmentSearchStop.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.cmdAttachmentSearchStop.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.Style3D;
			this.cmdAttachmentSearchStop.Location = new System.Drawing.Point(524, 72);
			this.cmdAttachmentSearchStop.Name = "cmdAttachmentSearchStop";
			this.cmdAttachmentSearchStop.Size = new System.Drawing.Size(75, 23);
			this.cmdAttachmentSearchStop.StyleController = this.styleController1;
			this.cmdAttachmentSearchStop.TabIndex = 4;
			this.cmdAttachmentSearchStop.Text = "S&top";
			this.cmdAttachmentSearchStop.Visible = false;
			// 
			// cmdAttachmentSearchClear
			// 
			this.cmdAttachmentSearchClear.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.cmdAttachmentSearchClear.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.Style3D;
			this.cmdAttachmentSearchClear.Location = new System.Drawing.Point(524, 40);
			this.cmdAttachmentSearchClear.Name = "cmdAttachmentSearchClear";
			this.cmdAttachmentSearchClear.Size = new System.Drawing.Size(75, 23);
			this.cmdAttachmentSearchClear.StyleController = this.styleController1;
			this.cmdAttachmentSearchClear.TabIndex = 3;
			this.cmdAttachmentSearchClear.Text = "&Clear";
			this.cmdAttachmentSearchClear.Click += new System.EventHandler(this.cmdAttachmentSearchClear_Click);
			// 
			// cmdAttachmentSearch
			// 
			this.cmdAttachmentSearch.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.cmdAttachmentSearch.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.Style3D;
			this.cmdAttachmentSearch.Location = new System.Drawing.Point(524, 8);
			this.cmdAttachmentSearch.Name = "cmdAttachmentSearch";
			this.cmdAttachmentSearch.Size = new System.Drawing.Size(75, 23);
			this.cmdAttachmentSearch.StyleController = this.styleController1;
			this.cmdAttachmentSearch.TabIndex = 2;
			this.cmdAttachmentSearch.Text = "&Search";
			this.cmdAttachmentSearch.Click += new System.EventHandler(this.cmdAttachmentSearch_Click);
			// 
			// lblAttachmentSearchSendFrom
			// 
			this.lblAttachmentSearchSendFrom.Appearance.Options.UseTextOptions = true;
			this.lblAttachmentSearchSendFrom.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
			this.lblAttachmentSearchSendFrom.Location = new System.Drawing.Point(8, 104);
			this.lblAttachmentSearchSendFrom.Name = "lblAttachmentSearchSendFrom";
			this.lblAttachmentSearchSendFrom.Size = new System.Drawing.Size(31, 13);
			this.lblAttachmentSearchSendFrom.TabIndex = 6;
			this.lblAttachmentSearchSendFrom.Text = "From :";
			// 
			// lblAttachmentSearchSendTo
			// 
			this.lblAttachmentSearchSendTo.Appearance.Options.UseTextOptions = true;
			this.lblAttachmentSearchSendTo.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
			this.lblAttachmentSearchSendTo.Location = new System.Drawing.Point(8, 80);
			this.lblAttachmentSearchSendTo.Name = "lblAttachmentSearchSendTo";
			this.lblAttachmentSearchSendTo.Size = new System.Drawing.Size(19, 13);
			this.lblAttachmentSearchSendTo.TabIndex = 4;
			this.lblAttachmentSearchSendTo.Text = "To :";
			// 
			// lblAttachmentSearchExtension
			// 
			this.lblAttachmentSearchExtension.Appearance.Options.UseTextOptions = true;
			this.lblAttachmentSearchExtension.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
			this.lblAttachmentSearchExtension.Location = new System.Drawing.Point(8, 32);
			this.lblAttachmentSearchExtension.Name = "lblAttachmentSearchExtension";
			this.lblAttachmentSearchExtension.Size = new System.Drawing.Size(54, 13);
			this.lblAttachmentSearchExtension.TabIndex = 2;
			this.lblAttachmentSearchExtension.Text = "Extension :";
			// 
			// lblAttachmentSearchText
			// 
			this.lblAttachmentSearchText.Location = new System.Drawing.Point(8, 8);
			this.lblAttachmentSearchText.Name = "lblAttachmentSearchText";
			this.lblAttachmentSearchText.Size = new System.Drawing.Size(63, 13);
			this.lblAttachmentSearchText.TabIndex = 0;
			this.lblAttachmentSearchText.Text = "Search text :";
			// 
			// txtAttachmentSearchExtension
			// 
			this.txtAttachmentSearchExtension.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.txtAttachmentSearchExtension.Location = new System.Drawing.Point(72, 32);
			this.txtAttachmentSearchExtension.Name = "txtAttachmentSearchExtension";
			this.txtAttachmentSearchExtension.Size = new System.Drawing.Size(428, 20);
			this.txtAttachmentSearchExtension.TabIndex = 1;
			// 
			// txtAttachmentSearchSendFrom
			// 
			this.txtAttachmentSearchSendFrom.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.txtAttachmentSearchSendFrom.Location = new System.Drawing.Point(72, 104);
			this.txtAttachmentSearchSendFrom.Name = "txtAttachmentSearchSendFrom";
			this.txtAttachmentSearchSendFrom.Size = new System.Drawing.Size(428, 20);
			this.txtAttachmentSearchSendFrom.TabIndex = 6;
			// 
			// txtAttachmentSearchSendTo
			// 
			this.txtAttachmentSearchSendTo.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.txtAttachmentSearchSendTo.Location = new System.Drawing.Point(72, 80);
			this.txtAttachmentSearchSendTo.Name = "txtAttachmentSearchSendTo";
			this.txtAttachmentSearchSendTo.Size = new System.Drawing.Size(428, 20);
			this.txtAttachmentSearchSendTo.TabIndex = 5;
			// 
			// txtAttachmentSearchText
			// 
			this.txtAttachmentSearchText.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.txtAttachmentSearchText.Location = new System.Drawing.Point(72, 8);
			this.txtAttachmentSearchText.Name = "txtAttachmentSearchText";
			this.txtAttachmentSearchText.Size = new System.Drawing.Size(428, 20);
			this.txtAttachmentSearchText.TabIndex = 0;
			// 
			// groupBox3
			// 
			this.groupBox3.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.groupBox3.Location = new System.Drawing.Point(7, 129);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(492, 8);
			this.groupBox3.TabIndex = 8;
			this.groupBox3.TabStop = false;
			// 
			// groupBox4
			// 
			this.groupBox4.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.groupBox4.Controls.Add(this.groupBox5);
			this.groupBox4.Location = new System.Drawing.Point(7, 65);
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.Size = new System.Drawing.Size(492, 8);
			this.groupBox4.TabIndex = 45;
			this.groupBox4.TabStop = false;
			// 
			// groupBox5
			// 
			this.groupBox5.Location = new System.Drawing.Point(0, 0);
			this.groupBox5.Name = "groupBox5";
			this.groupBox5.Size = new System.Drawing.Size(448, 8);
			this.groupBox5.TabIndex = 0;
			this.groupBox5.TabStop = false;
			// 
			// StoreSearchGrids
			// 
			this.Controls.Add(this.panelMain);
			this.Name = "StoreSearchGrids";
			this.Size = new System.Drawing.Size(608, 496);
			this.panelMain.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.xtraTabControl1)).EndInit();
			this.xtraTabControl1.ResumeLayout(false);
			this.xtraTabPage1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
			this.panelControl1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.panelMessageSearchGrid)).EndInit();
			this.panelMessageSearchGrid.ResumeLayout(false);
			this.panelMessagePager.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.txtMessageHits.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.styleController1)).EndInit();
			this.panelMessageSearch.ResumeLayout(false);
			this.panelMessageSearch.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.dateMessageSearchSendBefore.Properties.VistaTimeProperties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dateMessageSearchSendBefore.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dateMessageSearchSendAfter.Properties.VistaTimeProperties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dateMessageSearchSendAfter.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtMessageSearchSendFrom.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtMessageSearchSendTo.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cboMessageSearchTextSource.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtMessageSearchString.Properties)).EndInit();
			this.line1.ResumeLayout(false);
			this.xtraTabPage2.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.txtAttachmentHits.Properties)).EndInit();
			this.panelAttachmentSearch.ResumeLayout(false);
			this.panelAttachmentSearch.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.dateAttachmentSearchSendBefore.Properties.VistaTimeProperties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dateAttachmentSearchSendBefore.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dateAttachmentSearchSendAfter.Properties.VistaTimeProperties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dateAttachmentSearchSendAfter.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtAttachmentSearchExtension.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtAttachmentSearchSendFrom.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtAttachmentSearchSendTo.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtAttachmentSearchText.Properties)).EndInit();
			this.groupBox4.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void cmdMessageSearch_Click(object sender, System.EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			try
			{
				// A fresh engine and ConfigWrap are made for each click, so nothing carries over
				// from one search to the next except the fields set below.
				SearchEngine se = new SearchEngine();
			
				SearchResultCollection src = null;
				MessageSearch ms = this.DefineMessageSearch();
				if (_Store != null)
				{
					// With a store set, the query is limited to that store's key and its source
					// goes to the pager. Without a store, the unscoped overload is used and the
					// pager gets StoreSource.Invalid.
					src = se.QueryMessages(ms, _Store.Key, new ConfigWrap());
					_CurrentMessageSearch = new MessageResultPager(src, _Store.Source );
				}
				else
				{
					src = se.QueryMessages(ms, new ConfigWrap());
					_CurrentMessageSearch = new MessageResultPager(src,  StoreSource.Invalid  );
				}

				// A new value cache is created for each search. All pages of that result then
				// share it until the next search replaces it.
				_CurrentValueCache=new PTValueCache();
				
				// Only the current page's entry IDs are loaded into the grid. The rest of the
				// results stay in the pager until the user moves to them.
				Vision.Common.EntryID[] page =_CurrentMessageSearch.CurrentPage();

				// The navigator is bound to the pager's paging table, so one navigator row is one
				// result page. Moving it raises PositionChanged, which loads that page.
				this.dataMessagesNavigator.DataSource =_CurrentMessageSearch.PagingTable;
				// The hit count is the size of the whole result set, not of the page shown.
				this.txtMessageHits.Text= _CurrentMessageSearch.Results.Count.ToString();
				// The cache is replaced before this call, so the first page is built through the
				// new cache rather than the previous search's one.
				FillMessagePage(page);
				
				
			}
			catch(Exception ex)
			{
				// Any failure while searching is shown to the user as a message, and the cursor is
				// still reset below.
				MessageBox.Show(ex.Message);
			}

			// The cursor is reset after the try/catch, so it returns to normal whether the search
			// succeeded or showed an error.
			this.Cursor = Cursors.Default;
		}		
	
	
	/// <summary>
	/// Works the same way as the message search, with the attachment query, pager, navigator and
	/// grid; it also replaces the shared value cache used by the message tab.
	/// </summary>
	private void cmdAttachmentSearch_Click(object sender, System.EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			try
			{
				SearchEngine se = new SearchEngine();
			
				SearchResultCollection src = null;
				AttachmentSearch atts = this.DefineAttachmentSearch();
				if (_Store != null)
				{
					src = se.QueryAttachments(atts, _Store.Key, new ConfigWrap());
					_CurrentAttachmentSearch = new AttachmentResultPager(src, _Store.Source );
				}
				else
				{
					src = se.QueryAttachments(atts, new ConfigWrap());
					_CurrentAttachmentSearch = new AttachmentResultPager(src,  StoreSource.Invalid  );
				}

				_CurrentValueCache=new PTValueCache();
				
				Vision.Common.EntryID[] page =_CurrentAttachmentSearch.CurrentPage();

				this.dataAttachmentsNavigator.DataSource =_CurrentAttachmentSearch.PagingTable;
				this.txtAttachmentHits.Text= _CurrentAttachmentSearch.Results.Count.ToString();
				FillAttachmentPage(page);
				
				
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message);
			}

			this.Cursor = Cursors.Default;
		}
		
		private void txtMessageSearchString_EditValueChanged(object sender, EventArgs e)
		{
			
		}

		/// <summary>
		/// Reads only the message tab's controls and returns a fresh query; it does not touch the
		/// pager, the store or the grids.
		/// </summary>
		private MessageSearch DefineMessageSearch()
		{
			MessageSearch res = new MessageSearch();
			// An AddressesSearch is created only when at least one address box has text. From and
			// To are each set only when their own box is non-empty.
			if ((txtMessageSearchSendTo.Text!="") || (txtMessageSearchSendFrom.Text!=""))
			{
				res.Addresses=new AddressesSearch();
				if (txtMessageSearchSendFrom.Text!="")
				{
					res.Addresses.From = new AddressSearch();
					res.Addresses.From.SearchString = txtMessageSearchSendFrom.Text;
				}
				if (txtMessageSearchSendTo.Text!="")
				{
					res.Addresses.To = new AddressSearch();
					res.Addresses.To.SearchString = txtMessageSearchSendTo.Text;
				}
			}
			
			// The editor's text editing is disabled, so the selection can only be one of the three
			// wrappers; the cast runs even when the search box is empty.
			MessageStringSearch textSrc = (MessageStringSearch)this.cboMessageSearchTextSource.SelectedItem;

			// SearchString is always cleared. Message text goes only to the subject and body
			// fields. When the search box is empty, neither field is set here.
			res.SearchString="";

			// For example, with Subject chosen and "report" typed, SearchSubjectText becomes
			// "report" and SearchBodyText becomes an empty string.
			if (txtMessageSearchString.Text!="")
			{
				// The combo holds only the three MessageStringSearch items added in the
				// constructor, so every case of the enum is covered.
				switch (textSrc.Property)
				{
					case MessageStringSearch.MessageStringSearchProperty.Body:
						res.SearchBodyText = txtMessageSearchString.Text;
						res.SearchSubjectText="";
						break;
					case MessageStringSearch.MessageStringSearchProperty.Subject:
						res.SearchBodyText="";
						res.SearchSubjectText = txtMessageSearchString.Text;
						break;
					case MessageStringSearch.MessageStringSearchProperty.SubjectAndBody:
						res.SearchSubjectText = txtMessageSearchString.Text;
						res.SearchBodyText=txtMessageSearchString.Text;
						break;
				}
			}

			// A date filter exists only when at least one checkbox is ticked. An unticked bound
			// stays unset even though its date editor still holds a value.
			if (this.chkMessageSearchSendAfter.Checked || this.chkMessageSearchSendBefore.Checked)
			{
				res.DateSend=new DateSendSearch();
				if (this.chkMessageSearchSendAfter.Checked)
				{
					// The editor holds local time, and the search expects UTC ticks. For example,
					// 12:00 local at UTC+2 is stored as the ticks of 10:00 UTC.
					res.DateSend.DateAfterUTCTicks=this.dateMessageSearchSendAfter.DateTime.ToUniversalTime().Ticks;
				}
				if (this.chkMessageSearchSendBefore.Checked)
				{
					res.DateSend.DateBeforeUTCTicks=this.dateMessageSearchSendBefore.DateTime.ToUniversalTime().Ticks;
				}
			}

			// When enabled, this replaces ExtraFields with a single field test that requires
			// journaled to equal 1.
			if (this.SearchJournaledMessages)
			{
				FieldSearch fs = new FieldSearch();
				fs.Field = "journaled";
				fs.Text="1";			
				res.ExtraFields=new FieldSearch[] {fs};
			}	
				
			
			return res;
		}
		/// <summary>
		/// Builds the attachment query the same way as DefineMessageSearch, but there is no
		/// text-source choice: the typed text goes to SearchString, and the extension box feeds
		/// Extension.
		/// </summary>
		private AttachmentSearch DefineAttachmentSearch()
		{
			AttachmentSearch res = new AttachmentSearch();
			
			if ((this.txtAttachmentSearchSendTo.Text!="") || (txtAttachmentSearchSendFrom.Text!=""))
			{
				res.Addresses=new AddressesSearch();
				if (txtAttachmentSearchSendFrom.Text!="")
				{
					res.Addresses.From = new AddressSearch();
					res.Addresses.From.SearchString = txtAttachmentSearchSendFrom.Text;
				}
				if (txtAttachmentSearchSendTo.Text!="")
				{
					res.Addresses.To = new AddressSearch();
					res.Addresses.To.SearchString = txtAttachmentSearchSendTo.Text;
				}
			}
			// Unlike the address filters, text and extension are always assigned, and an empty box
			// is passed as an empty string.
			res.SearchString = txtAttachmentSearchText.Text;
			res.Extension = txtAttachmentSearchExtension.Text;
						
			// Same date rule as the message tab: a ticked box adds its bound as UTC ticks, and an
			// unticked one leaves that bound unset.
			if (this.chkAttachmentSearchSendAfter.Checked || this.chkAttachmentSearchSendBefore.Checked)
			{
				res.DateSend=new DateSendSearch();
				if (this.chkAttachmentSearchSendAfter.Checked)
				{
					res.DateSend.DateAfterUTCTicks=this.dateAttachmentSearchSendAfter.DateTime.ToUniversalTime().Ticks;
				}
				if (this.chkAttachmentSearchSendBefore.Checked)
				{
					res.DateSend.DateBeforeUTCTicks=this.dateAttachmentSearchSendBefore.DateTime.ToUniversalTime().Ticks;
				}
			}

			// This gives attachment queries the same journaled test as message queries.
			if (this.SearchJournaledMessages)
			{
				FieldSearch fs = new FieldSearch();
				fs.Field = "journaled";
				fs.Text="1";			
				res.ExtraFields = new FieldSearch[]{fs};
			}	
				

			return res;
		}	

		

		private void dataMessagesNavigator_PositionChanged(object sender, System.EventArgs e)
		{
			// The page number changes but the pager and value cache from the last search are kept,
			// so only the IDs of the new page are looked up.
			this.Cursor = Cursors.WaitCursor;
			try
			{
				// The navigator position is zero-based and PageNumber is one-based, so position 0
				// asks the pager for page 1 and position 4 asks for page 5.
				_CurrentMessageSearch.PageNumber = System.Convert.ToUInt32(this.dataMessagesNavigator.Position+1);

				Vision.Common.EntryID[] page =_CurrentMessageSearch.CurrentPage();
				FillMessagePage(page);
				
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			this.Cursor = Cursors.Default;

		}

		/// <summary>
		/// Mirrors the message navigator handler for the attachment pager and grid, with the same
		/// position-to-page conversion.
		/// </summary>
		private void dataAttachmentsNavigator_PositionChanged(object sender, System.EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			try
			{
				_CurrentAttachmentSearch.PageNumber = System.Convert.ToUInt32(this.dataAttachmentsNavigator.Position+1);

				Vision.Common.EntryID[] ids =_CurrentAttachmentSearch.CurrentPage();
				FillAttachmentPage(ids);
				
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			this.Cursor = Cursors.Default;

		}
		/// <summary>
		/// Turns one page of entry IDs into presentation messages and binds them to the message
		/// grid as a list.
		/// </summary>
		private void FillMessagePage(Vision.Common.EntryID[] ids)
		{
			// Without a store, the enumerator gets the default StoreSource rather than the Invalid
			// value used when the search was built.
			StoreSource source=default(StoreSource);
			if (this._Store!=null)
				source=this._Store.Source;

			// The array cast succeeds only when the pager's array really holds MessageEntryID
			// instances; otherwise it throws, and the calling handler catches the exception and
			// shows it in a message box.
			PTMessageEnumerator pte = new PTMessageEnumerator((MessageEntryID[])ids, _CurrentValueCache, source );

			// The enumerator is read to the end into a list, so the grid is bound to fully built
			// rows rather than to a lazy sequence.
			System.Collections.Generic.List<PTMessage> lst = new System.Collections.Generic.List<PTMessage>();
			foreach (Vision.Tiers.Presentation.Messages.PTMessage msg in pte )
			{
				lst.Add(msg);
			}
			this.messageGrid1.DataSource=lst;
		}
		/// <summary>
		/// Builds the attachment grid's data for one page by serializing presentation objects to
		/// XML and loading them into a typed dataset.
		/// </summary>
		private void FillAttachmentPage(Vision.Common.EntryID[] ids)
		{
			StoreSource source=default(StoreSource);
			if (this._Store!=null)
				source=this._Store.Source;

			// The same page array feeds both enumerators, and both use the value cache and store
			// source of the current search.
			PTAttachmentEnumerator pte = new PTAttachmentEnumerator((AttachmentEntryID[])ids, _CurrentValueCache, source );
			PTMessageEnumerator msge = new PTMessageEnumerator((Vision.Common.MessageEntryID[])ids, _CurrentValueCache, source );
		
			// Attachments and messages for the page are serialized to XML in memory, then read
			// back into the dataset the grid binds to.
			using (MemoryStream ms2 = new MemoryStream())
			{
				AttachmentWriter asw = new ValvoLio.Web.Serializer.AttachmentWriter(ms2);
				// Attachments are written first and messages second, all into one XML document in
				// the same stream.
				foreach (Vision.Tiers.Presentation.Attachments.PTAttachment att in pte )
				{
					asw.Add(att,0,"","");
				}
				foreach (Vision.Tiers.Presentation.Messages.PTMessage msg in msge )
				{
					asw.Add(msg,true,"");
				}
				// End is called before the rewind so the XML written to the stream is complete
				// when ReadXml starts.
				asw.End();
				// The stream must be rewound after writing, or ReadXml would start at the end and
				// load nothing.
				ms2.Position=0;
				AttachmentListDataSet ds2 = new AttachmentListDataSet();
				ds2.ReadXml(ms2);
				// ReadXml has already loaded the rows into the dataset, so the grid keeps its data
				// after the using block disposes the memory stream.
				this.attachmentGrid1.DataSource=ds2;
			}
		}

		/// <summary>
		/// Runs PTMessage.Initialize for the newly selected message under a wait cursor; the grid's
		/// rows and bindings are not changed.
		/// </summary>
		private void messageGrid1_SelectionChanged(Vision.Common.Identifiers.MessageShortTermIdentifier entryID)
		{
			
			this.Cursor=Cursors.WaitCursor;
			PTMessage.Initialize(entryID);
			this.Cursor=Cursors.Default;
			

		}
		
		private void cmdMessageSearchClear_Click(object sender, System.EventArgs e)
		{
			// Clear resets the text boxes and unticks the date bounds. The text source choice and
			// the dates themselves are left as they are.
			this.txtMessageHits.Text="";
			
			this.txtMessageSearchSendFrom.Text="";
			this.txtMessageSearchSendTo.Text="";
			this.txtMessageSearchString.Text="";
			
			this.chkMessageSearchSendAfter.Checked=false;
			this.chkMessageSearchSendBefore.Checked=false;

			// Only the bindings are dropped: _CurrentMessageSearch and the value cache remain
			// until the next search replaces them.
			this.messageGrid1.DataSource=null;
			this.dataMessagesNavigator.DataSource=null;
		}

		/// <summary>
		/// Resets the attachment form like the message Clear does, including the extension box; the
		/// date values stay, only their checkboxes are unticked.
		/// </summary>
		private void cmdAttachmentSearchClear_Click(object sender, System.EventArgs e)
		{
			this.txtAttachmentHits.Text="";
			
			this.txtAttachmentSearchSendFrom.Text="";
			this.txtAttachmentSearchSendTo.Text="";
			this.txtAttachmentSearchExtension.Text="";
			this.txtAttachmentSearchText.Text="";
			
			this.chkAttachmentSearchSendAfter.Checked=false;
			this.chkAttachmentSearchSendBefore.Checked=false;

			this.attachmentGrid1.DataSource=null;
			this.dataAttachmentsNavigator.DataSource=null;
		}

		private void messageGrid1_SelectionCommitToRevision(System.Collections.Generic.List<Vision.Common.Identifiers.MessageShortTermIdentifier> entryID)
		{
			// The selection is forwarded only when something is subscribed to the event.
			if (this.SelectionCommitToRevision!=null)
				this.SelectionCommitToRevision(entryID);
		}

		private void checkPreview_CheckedChanged(object sender, EventArgs e)
		{
			// Keeps the message grid's preview mode in step with the checkbox each time its state
			// changes.
			this.Preview = this.checkPreview.Checked;
		}
		/// <summary>
		/// Wraps a text-source choice so the combo can display a localized name and the search code
		/// can read back the enum value.
		/// </summary>
		internal class MessageStringSearch
		{
			/// <summary>
			/// Set once in the constructor and never changed, so each combo item always stands for
			/// one choice.
			/// </summary>
			private MessageStringSearchProperty _Property;
			public MessageStringSearchProperty Property
			{
				get
				{
					return _Property;
				}
			}

			internal MessageStringSearch(MessageStringSearchProperty property)
			{
				_Property=property;
			}

			/// <summary>
			/// The combo shows this localized text for each item.
			/// </summary>
			public override string ToString()
			{
				// Starts empty, so a value outside the three cases would show as a blank entry.
				string s="";

				switch (_Property)
				{
					case MessageStringSearchProperty.Subject :
						s = Localized.GetText("Subject");
						break;
					case MessageStringSearchProperty.Body:
						s = Localized.GetText("Body");
						break;
					case MessageStringSearchProperty.SubjectAndBody:
						s = Localized.GetText("Subject and body");
						break;
				}

				return s;
			}
			/// <summary>
			/// Declared order gives Subject 0, Body 1, SubjectAndBody 2, which differs from the
			/// combo order where SubjectAndBody is index 0, so the combo index cannot stand in for
			/// the enum value.
			/// </summary>
			public enum MessageStringSearchProperty
			{
				Subject,Body,SubjectAndBody 
			}
		}
	}
}
