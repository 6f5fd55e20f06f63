/*
 * Shows attachment rows in a DevExpress grid, with a child level of related messages reached
 * through the AttachmentsMessages relation, which in turn nests two further message relations.
 * Assigning DataSource binds the grid to the dataset's Attachments table. The attachment view's
 * custom draw handler fills Path and From from the owning message row, found by MessageID and
 * StoreKey, and also draws icons and formats sizes. Cell drawing for the message level is handed
 * to a separate MessageGrid instance. Double-clicking the message level opens a message window,
 * and the context menu is rebuilt on each popup so that it offers Save as only while a row is
 * focused.
 */
namespace Vision.Configuration
{
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.IO;
    using System.Text;
    using System.Windows.Forms;
    using DevExpress.Data;
    using DevExpress.Utils;
    using DevExpress.XtraEditors;
    using DevExpress.XtraGrid;
    using DevExpress.XtraGrid.Columns;
    using DevExpress.XtraGrid.Views.Base;
    using DevExpress.XtraGrid.Views.Grid;
    using Vision.Common;
    using Vision.Common.Configuration;
    using Vision.Common.Data;
    using Vision.Common.Files;
    using Vision.Common.Identifiers;
    using Vision.Tiers.Presentation.Attachments;
    using Vision.Tiers.Presentation.Messages;

    public class AttachmentGrid : XtraUserControl
    {
        /// <summary>
        /// Dataset set only through DataSource; the attachment draw handler reads its Messages
        /// table to find each attachment's owning message.
        /// </summary>
        private AttachmentListDataSet _AttachmentData;
        private Panel panel1;
        private GridView gridAttachmentMessage;
        private GridColumn gridColAttachMessagePriority;
        private GridColumn gridColAttachMessageMessageClass;
        private GridColumn gridColAttachMessageAttachment;
        private GridColumn gridColAttachMessageSubject;
        private GridColumn gridColAttachMessageFrom;
        private GridColumn gridColAttachMessageTo;
        private GridColumn gridColAttachMessageSent;
        private GridColumn gridColAttachMessageReceived;
        private GridColumn gridColAttachMessageVersion;
        private GridColumn gridColAttachMessageOwner;
        private GridColumn gridColAttachMessagePath;
        private GridColumn gridColAttachMessageSize;
        private GridControl gridAttachments;
        private GridView gridAttachmentList;
        private GridColumn gridColAttachmentsAttachment;
        private GridColumn gridColAttachmentsName;
        private GridColumn gridColAttachmentsFrom;
        private GridColumn gridColAttachmentsPath;
        private GridColumn gridColAttachmentsSize;
        private GridColumn gridColMessageClass;
        private GridColumn gridColLevel1Attachment;
        public ImageList imageList1;
        public ImageList imageList2;
        private ContextMenu contextMenu1;
        private IContainer components;

        /// <summary>
        /// Used only to borrow its cell drawing for the nested message view; it is never added to
        /// this control's Controls.
        /// </summary>
        private MessageGrid _MessageGrid = new MessageGrid();

        public AttachmentGrid()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Gets or sets the data source.
        /// </summary>
        /// <value>The data source.</value>
        public AttachmentListDataSet DataSource
        {
            get { return _AttachmentData; }
            set
            {
                _AttachmentData = value;
                // The grid is bound to the dataset itself, so DataMember must name the table that
                // the main view shows.
                gridAttachments.DataSource = value;
                // When value is null, DataMember is left as it was, which at first is the
                // "attachment" set in InitializeComponent.
                if (value != null)
                {
                    gridAttachments.DataMember = value.Attachments.TableName;
                }
            }
        }

        /// <summary>
        /// The level tree makes gridAttachmentMessage the template for rows reached through
        /// AttachmentsMessages, while gridAttachmentList stays the main view for the top-level
        /// attachment rows.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            GridLevelNode node1 = new GridLevelNode();
            GridLevelNode node2 = new GridLevelNode();
            GridLevelNode node3 = new GridLevelNode();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AttachmentGrid));
            this.gridAttachmentMessage = new GridView();
            this.gridColAttachMessagePriority = new GridColumn();
            this.gridColAttachMessageMessageClass = new GridColumn();
            this.gridColAttachMessageAttachment = new GridColumn();
            this.gridColAttachMessageSubject = new GridColumn();
            this.gridColAttachMessageFrom = new GridColumn();
            this.gridColAttachMessageTo = new GridColumn();
            this.gridColAttachMessageSent = new GridColumn();
            this.gridColAttachMessageReceived = new GridColumn();
            this.gridColAttachMessageVersion = new GridColumn();
            this.gridColAttachMessageOwner = new GridColumn();
            this.gridColAttachMessagePath = new GridColumn();
            this.gridColAttachMessageSize = new GridColumn();
            this.gridAttachments = new GridControl();
            this.gridAttachmentList = new GridView();
            this.gridColAttachmentsAttachment = new GridColumn();
            this.gridColAttachmentsName = new GridColumn();
            this.gridColAttachmentsFrom = new GridColumn();
            this.gridColAttachmentsPath = new GridColumn();
            this.gridColAttachmentsSize = new GridColumn();
            this.gridColMessageClass = new GridColumn();
            this.gridColLevel1Attachment = new GridColumn();
            this.panel1 = new Panel();
            this.imageList1 = new ImageList(this.components);
            this.imageList2 = new ImageList(this.components);
            this.contextMenu1 = new ContextMenu();
            ((ISupportInitialize)(this.gridAttachmentMessage)).BeginInit();
            ((ISupportInitialize)(this.gridAttachments)).BeginInit();
            ((ISupportInitialize)(this.gridAttachmentList)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // gridAttachmentMessage
            // 
            this.gridAttachmentMessage.Appearance.GroupRow.ForeColor = Color.FromArgb(((Int32)(55)), ((Int32)(104)), ((Int32)(185)));
            this.gridAttachmentMessage.Appearance.GroupRow.Options.UseForeColor = true;
            this.gridAttachmentMessage.Appearance.HorzLine.BackColor = Color.Gainsboro;
            this.gridAttachmentMessage.Appearance.HorzLine.BackColor2 = SystemColors.Window;
            this.gridAttachmentMessage.Appearance.HorzLine.BorderColor = Color.Gainsboro;
            this.gridAttachmentMessage.Appearance.HorzLine.ForeColor = Color.Gainsboro;
            this.gridAttachmentMessage.Appearance.HorzLine.Options.UseBackColor = true;
            this.gridAttachmentMessage.Appearance.HorzLine.Options.UseBorderColor = true;
            this.gridAttachmentMessage.Appearance.HorzLine.Options.UseForeColor = true;
            this.gridAttachmentMessage.Appearance.RowSeparator.BackColor = Color.WhiteSmoke;
            this.gridAttachmentMessage.Appearance.RowSeparator.BackColor2 = Color.WhiteSmoke;
            this.gridAttachmentMessage.Appearance.RowSeparator.BorderColor = Color.WhiteSmoke;
            this.gridAttachmentMessage.Appearance.RowSeparator.ForeColor = Color.WhiteSmoke;
            this.gridAttachmentMessage.Appearance.RowSeparator.Options.UseBackColor = true;
            this.gridAttachmentMessage.Appearance.RowSeparator.Options.UseBorderColor = true;
            this.gridAttachmentMessage.Appearance.RowSeparator.Options.UseForeColor = true;
            this.gridAttachmentMessage.Columns.AddRange(new GridColumn[] { this.gridColAttachMessagePriority, this.gridColAttachMessageMessageClass, this.gridColAttachMessageAttachment, this.gridColAttachMessageSubject, this.gridColAttachMessageFrom, this.gridColAttachMessageTo, this.gridColAttachMessageSent, this.gridColAttachMessageReceived, this.gridColAttachMessageVersion, this.gridColAttachMessageOwner, this.gridColAttachMessagePath, this.gridColAttachMessageSize });
            this.gridAttachmentMessage.FocusRectStyle = DrawFocusRectStyle.None;
            this.gridAttachmentMessage.GridControl = this.gridAttachments;
            this.gridAttachmentMessage.GroupFormat = "[#image]{1} {2}";
            this.gridAttachmentMessage.GroupPanelText = "Messages";
            this.gridAttachmentMessage.GroupSummary.AddRange(new GridSummaryItem[] { new DevExpress.XtraGrid.GridGroupSummaryItem(DevExpress.Data.SummaryItemType.Count, "Subject", (GridColumn)null, "({0} items)") });
            this.gridAttachmentMessage.Name = "gridAttachmentMessage";
            this.gridAttachmentMessage.OptionsBehavior.Editable = false;
            this.gridAttachmentMessage.OptionsFilter.AllowColumnMRUFilterList = false;
            this.gridAttachmentMessage.OptionsFilter.AllowFilterEditor = false;
            this.gridAttachmentMessage.OptionsFilter.AllowMRUFilterList = false;
            this.gridAttachmentMessage.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.gridAttachmentMessage.OptionsSelection.MultiSelect = true;
            this.gridAttachmentMessage.OptionsView.ShowGroupedColumns = true;
            this.gridAttachmentMessage.OptionsView.ShowGroupPanel = false;
            this.gridAttachmentMessage.OptionsView.ShowIndicator = false;
            this.gridAttachmentMessage.OptionsView.ShowVertLines = false;
            this.gridAttachmentMessage.SortInfo.AddRange(new GridColumnSortInfo[] { new GridColumnSortInfo(this.gridColAttachMessageSent, DevExpress.Data.ColumnSortOrder.Descending) });
            this.gridAttachmentMessage.DoubleClick += new EventHandler(this.gridAttachmentMessage_DoubleClick);
            this.gridAttachmentMessage.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.gridAttachmentMessage_FocusedRowChanged);
            this.gridAttachmentMessage.CustomDrawCell += new RowCellCustomDrawEventHandler(this.gridMessageList_CustomDrawCell);
            // 
            // gridColAttachMessagePriority
            // 
            this.gridColAttachMessagePriority.Caption = "Priority";
            this.gridColAttachMessagePriority.FieldName = "Importance";
            this.gridColAttachMessagePriority.ImageIndex = 0;
            this.gridColAttachMessagePriority.MinWidth = 10;
            this.gridColAttachMessagePriority.Name = "gridColAttachMessagePriority";
            this.gridColAttachMessagePriority.OptionsColumn.AllowSize = false;
            this.gridColAttachMessagePriority.OptionsColumn.FixedWidth = true;
            this.gridColAttachMessagePriority.OptionsColumn.ShowCaption = false;
            this.gridColAttachMessagePriority.OptionsFilter.AllowFilter = false;
            this.gridColAttachMessagePriority.ToolTip = "Importance";
            this.gridColAttachMessagePriority.Visible = true;
            this.gridColAttachMessagePriority.VisibleIndex = 0;
            this.gridColAttachMessagePriority.Width = 22;
            // 
            // gridColAttachMessageMessageClass
            // 
            this.gridColAttachMessageMessageClass.Caption = "MessageClass";
            this.gridColAttachMessageMessageClass.FieldName = "MessageClass";
            this.gridColAttachMessageMessageClass.ImageIndex = 1;
            this.gridColAttachMessageMessageClass.MinWidth = 22;
            this.gridColAttachMessageMessageClass.Name = "gridColAttachMessageMessageClass";
            this.gridColAttachMessageMessageClass.OptionsColumn.AllowEdit = false;
            this.gridColAttachMessageMessageClass.OptionsColumn.AllowSize = false;
            this.gridColAttachMessageMessageClass.OptionsColumn.FixedWidth = true;
            this.gridColAttachMessageMessageClass.OptionsColumn.ReadOnly = true;
            this.gridColAttachMessageMessageClass.OptionsColumn.ShowCaption = false;
            this.gridColAttachMessageMessageClass.OptionsFilter.AllowFilter = false;
            this.gridColAttachMessageMessageClass.Visible = true;
            this.gridColAttachMessageMessageClass.VisibleIndex = 1;
            this.gridColAttachMessageMessageClass.Width = 22;
            // 
            // gridColAttachMessageAttachment
            // 
            this.gridColAttachMessageAttachment.Caption = "Attachment";
            this.gridColAttachMessageAttachment.FieldName = "HasAttachments";
            this.gridColAttachMessageAttachment.ImageIndex = 2;
            this.gridColAttachMessageAttachment.MinWidth = 22;
            this.gridColAttachMessageAttachment.Name = "gridColAttachMessageAttachment";
            this.gridColAttachMessageAttachment.OptionsColumn.AllowEdit = false;
            this.gridColAttachMessageAttachment.OptionsColumn.AllowSize = false;
            this.gridColAttachMessageAttachment.OptionsColumn.FixedWidth = true;
            this.gridColAttachMessageAttachment.OptionsColumn.ShowCaption = false;
            this.gridColAttachMessageAttachment.OptionsFilter.AllowFilter = false;
            this.gridColAttachMessageAttachment.ToolTip = "Attachment";
            this.gridColAttachMessageAttachment.Visible = true;
            this.gridColAttachMessageAttachment.VisibleIndex = 2;
            this.gridColAttachMessageAttachment.Width = 22;
            // 
            // gridColAttachMessageSubject
            // 
            this.gridColAttachMessageSubject.Caption = "Subject";
            this.gridColAttachMessageSubject.FieldName = "Subject";
            this.gridColAttachMessageSubject.GroupInterval = DevExpress.XtraGrid.ColumnGroupInterval.Alphabetical;
            this.gridColAttachMessageSubject.Name = "gridColAttachMessageSubject";
            this.gridColAttachMessageSubject.OptionsFilter.AllowFilter = false;
            this.gridColAttachMessageSubject.ToolTip = "Subject";
            this.gridColAttachMessageSubject.Visible = true;
            this.gridColAttachMessageSubject.VisibleIndex = 3;
            this.gridColAttachMessageSubject.Width = 133;
            // 
            // gridColAttachMessageFrom
            // 
            this.gridColAttachMessageFrom.Caption = "From";
            this.gridColAttachMessageFrom.FieldName = "From";
            this.gridColAttachMessageFrom.Name = "gridColAttachMessageFrom";
            this.gridColAttachMessageFrom.OptionsFilter.AllowFilter = false;
            this.gridColAttachMessageFrom.ToolTip = "From";
            this.gridColAttachMessageFrom.Visible = true;
            this.gridColAttachMessageFrom.VisibleIndex = 4;
            this.gridColAttachMessageFrom.Width = 37;
            // 
            // gridColAttachMessageTo
            // 
            this.gridColAttachMessageTo.Caption = "To";
            this.gridColAttachMessageTo.FieldName = "To";
            this.gridColAttachMessageTo.Name = "gridColAttachMessageTo";
            // 
            // gridColAttachMessageSent
            // 
            this.gridColAttachMessageSent.Caption = "Sent";
            this.gridColAttachMessageSent.DisplayFormat.FormatString = "g";
            this.gridColAttachMessageSent.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.gridColAttachMessageSent.FieldName = "Sent";
            this.gridColAttachMessageSent.GroupInterval = DevExpress.XtraGrid.ColumnGroupInterval.DateRange;
            this.gridColAttachMessageSent.Name = "gridColAttachMessageSent";
            this.gridColAttachMessageSent.OptionsFilter.AllowFilter = false;
            this.gridColAttachMessageSent.ToolTip = "Sent";
            this.gridColAttachMessageSent.Visible = true;
            this.gridColAttachMessageSent.VisibleIndex = 5;
            this.gridColAttachMessageSent.Width = 41;
            // 
            // gridColAttachMessageReceived
            // 
            this.gridColAttachMessageReceived.Caption = "Received";
            this.gridColAttachMessageReceived.DisplayFormat.FormatString = "g";
            this.gridColAttachMessageReceived.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.gridColAttachMessageReceived.FieldName = "Received";
            this.gridColAttachMessageReceived.GroupInterval = DevExpress.XtraGrid.ColumnGroupInterval.DateRange;
            this.gridColAttachMessageReceived.Name = "gridColAttachMessageReceived";
            this.gridColAttachMessageReceived.OptionsFilter.AllowFilter = false;
            this.gridColAttachMessageReceived.ToolTip = "Received";
            this.gridColAttachMessageReceived.Visible = true;
            this.gridColAttachMessageReceived.VisibleIndex = 6;
            this.gridColAttachMessageReceived.Width = 41;
            // 
            // gridColAttachMessageVersion
            // 
            this.gridColAttachMessageVersion.Caption = "Ver.";
            this.gridColAttachMessageVersion.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.gridColAttachMessageVersion.FieldName = "Version";
            this.gridColAttachMessageVersion.Name = "gridColAttachMessageVersion";
            this.gridColAttachMessageVersion.OptionsColumn.FixedWidth = true;
            this.gridColAttachMessageVersion.OptionsFilter.AllowFilter = false;
            this.gridColAttachMessageVersion.ToolTip = "Version";
            this.gridColAttachMessageVersion.Visible = true;
            this.gridColAttachMessageVersion.VisibleIndex = 8;
            this.gridColAttachMessageVersion.Width = 40;
            // 
            // gridColAttachMessageOwner
            // 
            this.gridColAttachMessageOwner.Caption = "Owner";
            this.gridColAttachMessageOwner.FieldName = "Owner";
            this.gridColAttachMessageOwner.Name = "gridColAttachMessageOwner";
            this.gridColAttachMessageOwner.OptionsFilter.AllowFilter = false;
            this.gridColAttachMessageOwner.ToolTip = "Owner";
            this.gridColAttachMessageOwner.Visible = true;
            this.gridColAttachMessageOwner.VisibleIndex = 9;
            this.gridColAttachMessageOwner.Width = 68;
            // 
            // gridColAttachMessagePath
            // 
            this.gridColAttachMessagePath.Caption = "Path";
            this.gridColAttachMessagePath.FieldName = "Path";
            this.gridColAttachMessagePath.Name = "gridColAttachMessagePath";
            this.gridColAttachMessagePath.OptionsFilter.AllowFilter = false;
            this.gridColAttachMessagePath.ToolTip = "Path";
            this.gridColAttachMessagePath.Visible = true;
            this.gridColAttachMessagePath.VisibleIndex = 10;
            this.gridColAttachMessagePath.Width = 111;
            // 
            // gridColAttachMessageSize
            // 
            this.gridColAttachMessageSize.Caption = "Size";
            this.gridColAttachMessageSize.FieldName = "Size";
            this.gridColAttachMessageSize.Name = "gridColAttachMessageSize";
            this.gridColAttachMessageSize.OptionsFilter.AllowFilter = false;
            this.gridColAttachMessageSize.ToolTip = "Size";
            this.gridColAttachMessageSize.Visible = true;
            this.gridColAttachMessageSize.VisibleIndex = 7;
            this.gridColAttachMessageSize.Width = 37;
            // 
            // gridAttachments
            // 
            this.gridAttachments.ContextMenu = this.contextMenu1;
            this.gridAttachments.DataMember = "attachment";
            this.gridAttachments.Dock = DockStyle.Fill;
            this.gridAttachments.EmbeddedNavigator.Name = "";
            node1.LevelTemplate = this.gridAttachmentMessage;
            node2.RelationName = "MessagesExchangeMessages";
            node3.RelationName = "MessagesMAPIMessages";
            node1.Nodes.AddRange(new GridLevelNode[] { node2, node3 });
            node1.RelationName = "AttachmentsMessages";
            this.gridAttachments.LevelTree.Nodes.AddRange(new GridLevelNode[] { node1 });
            this.gridAttachments.Location = new Point(0, 0);
            this.gridAttachments.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Office2003;
            this.gridAttachments.LookAndFeel.UseDefaultLookAndFeel = false;
            this.gridAttachments.LookAndFeel.UseWindowsXPTheme = true;
            this.gridAttachments.MainView = this.gridAttachmentList;
            this.gridAttachments.Name = "gridAttachments";
            this.gridAttachments.Size = new Size(456, 336);
            this.gridAttachments.TabIndex = 2;
            this.gridAttachments.TabStop = false;
            this.gridAttachments.ViewCollection.AddRange(new BaseView[] { this.gridAttachmentList, this.gridAttachmentMessage });
            // 
            // gridAttachmentList
            // 
            this.gridAttachmentList.Appearance.GroupRow.ForeColor = Color.FromArgb(((Int32)(55)), ((Int32)(104)), ((Int32)(185)));
            this.gridAttachmentList.Appearance.GroupRow.Options.UseForeColor = true;
            this.gridAttachmentList.Appearance.HorzLine.BackColor = Color.Gainsboro;
            this.gridAttachmentList.Appearance.HorzLine.BackColor2 = SystemColors.Window;
            this.gridAttachmentList.Appearance.HorzLine.BorderColor = Color.Gainsboro;
            this.gridAttachmentList.Appearance.HorzLine.ForeColor = Color.Gainsboro;
            this.gridAttachmentList.Appearance.HorzLine.Options.UseBackColor = true;
            this.gridAttachmentList.Appearance.HorzLine.Options.UseBorderColor = true;
            this.gridAttachmentList.Appearance.HorzLine.Options.UseForeColor = true;
            this.gridAttachmentList.Appearance.Row.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((Byte)(0)));
            this.gridAttachmentList.Appearance.Row.Options.UseFont = true;
            this.gridAttachmentList.Appearance.RowSeparator.BackColor = Color.WhiteSmoke;
            this.gridAttachmentList.Appearance.RowSeparator.BackColor2 = Color.WhiteSmoke;
            this.gridAttachmentList.Appearance.RowSeparator.BorderColor = Color.WhiteSmoke;
            this.gridAttachmentList.Appearance.RowSeparator.ForeColor = Color.WhiteSmoke;
            this.gridAttachmentList.Appearance.RowSeparator.Options.UseBackColor = true;
            this.gridAttachmentList.Appearance.RowSeparator.Options.UseBorderColor = true;
            this.gridAttachmentList.Appearance.RowSeparator.Options.UseForeColor = true;
            this.gridAttachmentList.Columns.AddRange(new GridColumn[] { this.gridColAttachmentsAttachment, this.gridColAttachmentsName, this.gridColAttachmentsFrom, this.gridColAttachmentsPath, this.gridColAttachmentsSize, this.gridColMessageClass, this.gridColLevel1Attachment });
            this.gridAttachmentList.FixedLineWidth = 1;
            this.gridAttachmentList.FocusRectStyle = DrawFocusRectStyle.None;
            this.gridAttachmentList.GridControl = this.gridAttachments;
            this.gridAttachmentList.GroupFormat = "[#image]{1} {2}";
            this.gridAttachmentList.GroupSummary.AddRange(new GridSummaryItem[] { new DevExpress.XtraGrid.GridGroupSummaryItem(DevExpress.Data.SummaryItemType.Count, "Subject", (GridColumn)null, "({0} items)") });
            this.gridAttachmentList.Name = "gridAttachmentList";
            this.gridAttachmentList.OptionsBehavior.Editable = false;
            this.gridAttachmentList.OptionsFilter.AllowColumnMRUFilterList = false;
            this.gridAttachmentList.OptionsFilter.AllowFilterEditor = false;
            this.gridAttachmentList.OptionsFilter.AllowMRUFilterList = false;
            this.gridAttachmentList.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.gridAttachmentList.OptionsSelection.UseIndicatorForSelection = false;
            this.gridAttachmentList.OptionsView.ShowGroupedColumns = true;
            this.gridAttachmentList.OptionsView.ShowGroupPanel = false;
            this.gridAttachmentList.OptionsView.ShowIndicator = false;
            this.gridAttachmentList.OptionsView.ShowVertLines = false;
            this.gridAttachmentList.PaintStyleName = "WindowsXP";
            this.gridAttachmentList.Click += new EventHandler(this.gridAttachmentList_Click);
            this.gridAttachmentList.GridMenuItemClick += new DevExpress.XtraGrid.Views.Grid.GridMenuItemClickEventHandler(this.gridAttachmentList_GridMenuItemClick);
            this.gridAttachmentList.CustomDrawCell += new RowCellCustomDrawEventHandler(this.gridAttachmentList_CustomDrawCell);
            // 
            // gridColAttachmentsAttachment
            // 
            this.gridColAttachmentsAttachment.Caption = "Attachment";
            this.gridColAttachmentsAttachment.FieldName = "Extension";
            this.gridColAttachmentsAttachment.ImageAlignment = StringAlignment.Center;
            this.gridColAttachmentsAttachment.ImageIndex = 2;
            this.gridColAttachmentsAttachment.MinWidth = 22;
            this.gridColAttachmentsAttachment.Name = "gridColAttachmentsAttachment";
            this.gridColAttachmentsAttachment.OptionsColumn.AllowEdit = false;
            this.gridColAttachmentsAttachment.OptionsColumn.AllowMove = false;
            this.gridColAttachmentsAttachment.OptionsColumn.AllowSize = false;
            this.gridColAttachmentsAttachment.OptionsColumn.FixedWidth = true;
            this.gridColAttachmentsAttachment.OptionsColumn.ShowCaption = false;
            this.gridColAttachmentsAttachment.OptionsFilter.AllowFilter = false;
            this.gridColAttachmentsAttachment.ToolTip = "Attachment";
            this.gridColAttachmentsAttachment.Visible = true;
            this.gridColAttachmentsAttachment.VisibleIndex = 1;
            this.gridColAttachmentsAttachment.Width = 22;
            // 
            // gridColAttachmentsName
            // 
            this.gridColAttachmentsName.Caption = "Name";
            this.gridColAttachmentsName.FieldName = "DisplayName";
            this.gridColAttachmentsName.GroupInterval = DevExpress.XtraGrid.ColumnGroupInterval.Alphabetical;
            this.gridColAttachmentsName.Name = "gridColAttachmentsName";
            this.gridColAttachmentsName.OptionsFilter.AllowFilter = false;
            this.gridColAttachmentsName.SortMode = DevExpress.XtraGrid.ColumnSortMode.Value;
            this.gridColAttachmentsName.ToolTip = "Name";
            this.gridColAttachmentsName.Visible = true;
            this.gridColAttachmentsName.VisibleIndex = 2;
            this.gridColAttachmentsName.Width = 238;
            // 
            // gridColAttachmentsFrom
            // 
            this.gridColAttachmentsFrom.Caption = "From";
            this.gridColAttachmentsFrom.FieldName = "From";
            this.gridColAttachmentsFrom.Name = "gridColAttachmentsFrom";
            this.gridColAttachmentsFrom.OptionsFilter.AllowFilter = false;
            this.gridColAttachmentsFrom.ToolTip = "From";
            this.gridColAttachmentsFrom.Visible = true;
            this.gridColAttachmentsFrom.VisibleIndex = 4;
            this.gridColAttachmentsFrom.Width = 74;
            // 
            // gridColAttachmentsPath
            // 
            this.gridColAttachmentsPath.Caption = "Path";
            this.gridColAttachmentsPath.FieldName = "Path";
            this.gridColAttachmentsPath.Name = "gridColAttachmentsPath";
            this.gridColAttachmentsPath.OptionsFilter.AllowFilter = false;
            this.gridColAttachmentsPath.ToolTip = "Path";
            this.gridColAttachmentsPath.Visible = true;
            this.gridColAttachmentsPath.VisibleIndex = 5;
            this.gridColAttachmentsPath.Width = 158;
            // 
            // gridColAttachmentsSize
            // 
            this.gridColAttachmentsSize.Caption = "Size";
            this.gridColAttachmentsSize.FieldName = "Size";
            this.gridColAttachmentsSize.Name = "gridColAttachmentsSize";
            this.gridColAttachmentsSize.OptionsFilter.AllowAutoFilter = false;
            this.gridColAttachmentsSize.OptionsFilter.AllowFilter = false;
            this.gridColAttachmentsSize.ToolTip = "Size";
            this.gridColAttachmentsSize.Visible = true;
            this.gridColAttachmentsSize.VisibleIndex = 3;
            this.gridColAttachmentsSize.Width = 60;
            // 
            // gridColMessageClass
            // 
            this.gridColMessageClass.ImageAlignment = StringAlignment.Center;
            this.gridColMessageClass.ImageIndex = 1;
            this.gridColMessageClass.MinWidth = 10;
            this.gridColMessageClass.Name = "gridColMessageClass";
            this.gridColMessageClass.OptionsColumn.AllowEdit = false;
            this.gridColMessageClass.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.gridColMessageClass.OptionsColumn.FixedWidth = true;
            this.gridColMessageClass.OptionsColumn.ShowCaption = false;
            this.gridColMessageClass.Visible = true;
            this.gridColMessageClass.VisibleIndex = 0;
            this.gridColMessageClass.Width = 22;
            // 
            // gridColLevel1Attachment
            // 
            this.gridColLevel1Attachment.Caption = "Level1Attachment";
            this.gridColLevel1Attachment.FieldName = "gridColLevel1Attachment";
            this.gridColLevel1Attachment.Name = "gridColLevel1Attachment";
            this.gridColLevel1Attachment.UnboundType = DevExpress.Data.UnboundColumnType.Boolean;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.gridAttachments);
            this.panel1.Dock = DockStyle.Fill;
            this.panel1.Location = new Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(456, 336);
            this.panel1.TabIndex = 0;
            // 
            // imageList1
            // 
            this.imageList1.ImageSize = new Size(12, 12);
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = Color.Magenta;
            // 
            // imageList2
            // 
            this.imageList2.ColorDepth = ColorDepth.Depth24Bit;
            this.imageList2.ImageSize = new Size(13, 13);
            this.imageList2.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList2.ImageStream")));
            this.imageList2.TransparentColor = Color.Magenta;

            // 
            // contextMenu1
            // 
            contextMenu1.Popup += new EventHandler(contextMenu1_Popup);

            // 
            // AttachmentGrid
            // 
            this.Controls.Add(this.panel1);
            this.Name = "AttachmentGrid";
            this.Size = new Size(456, 336);
            ((ISupportInitialize)(this.gridAttachmentMessage)).EndInit();
            ((ISupportInitialize)(this.gridAttachments)).EndInit();
            ((ISupportInitialize)(this.gridAttachmentList)).EndInit();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Handles the CustomDrawCell event of the gridAttachmentList control.
        /// We use this to hook the CustomDrawCell event on the Attachment grid and
        /// then pick out the Path and From columns on attachments.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gridAttachmentList_CustomDrawCell(object sender, DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventArgs e)
        {
            // The attachment's own Path wins when it is present and non-empty; otherwise the path
            // of the owning message is shown instead.
            if (e.Column.FieldName == "Path")
            {
                DataRow attachmentRow = gridAttachmentList.GetDataRow(e.RowHandle);

                // Checking the column first avoids an ArgumentException on tables that have no
                // Path column, which then fall through to the message lookup.
                if (attachmentRow.Table.Columns.Contains("Path") == true)
                {
                    if (attachmentRow["Path"] != DBNull.Value && attachmentRow["Path"].ToString() != "")
                    {
                        string displayPath = attachmentRow["Path"].ToString();
                        e.DisplayText = displayPath;
                        return;
                    }
                }

                // Rows.Find with two values needs the Messages primary key to be exactly MessageID
                // then StoreKey, in that order; if no row matches, the grid's default text is
                // kept.
                DataRow messageRow = DataSource.Messages.Rows.Find(new object[] { attachmentRow["MessageID"], attachmentRow["StoreKey"] });
                if (messageRow != null)
                {
                    string displayPath = messageRow["Path"].ToString();
                    e.DisplayText = displayPath;
                }
            }
            else if (e.Column.FieldName == "From")
            {
                // From is always taken from the owning message row, so any From value stored on
                // the attachment row itself is never displayed.
                DataRow attachmentRow = gridAttachmentList.GetDataRow(e.RowHandle);
                DataRow messageRow = DataSource.Messages.Rows.Find(new object[] { attachmentRow["MessageID"], attachmentRow["StoreKey"] });
                if (messageRow != null)
                {
                    string displayFrom = messageRow["From"].ToString();
                    e.DisplayText = displayFrom;
                }
            }
            else if (e.CellValue != null && e.CellValue != System.DBNull.Value)
            {
                // This branch is reached only for non-null, non-DBNull cell values, so empty cells
                // keep the default painting.
                switch (e.Column.FieldName)
                {
                    case "MessageClass":
                        // The same image, index 3 of imageList2, is drawn whatever the class value
                        // is, and Handled stops the grid from painting the text over it.
                        e.Graphics.DrawImageUnscaled(imageList2.Images[3], e.Bounds);
                        e.Handled = true;
                        break;
                    case "Extension":
                        // The icon is picked from the extension text; Handled suppresses the raw
                        // extension string.
                        e.Graphics.DrawImageUnscaled(AttachmentIcon.Icon((e.CellValue).ToString()), e.Bounds);
                        e.Handled = true;
                        break;
                    case "Size":
                        // The cast needs the Size value to be boxed as Int64; any other numeric
                        // type throws InvalidCastException during painting.
                        string formattedSize = ToolBox.FormatSize((long)e.CellValue, 0);
                        e.DisplayText = formattedSize;
                        break;
                }
            }
        }

        /// <summary>
        /// Handles the CustomDrawCell event of the gridMessageList control.
        /// Drawing is delegated to the message grid.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gridMessageList_CustomDrawCell(object sender, DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventArgs e)
        {
            // The sender is the nested message view, so the MessageGrid code draws against this
            // grid's detail rows rather than its own list.
            _MessageGrid.gridMessageList_CustomDrawCell(sender, e);
        }

        private void gridAttachmentMessage_DoubleClick(object sender, EventArgs e)
        {
            // The wait cursor is reset after the catch, so it is restored whether the open
            // succeeds or an exception is shown.
            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            try
            {
                // The focused row is read from the attachment list view, not the message view that
                // raised the event. Negative handles, such as group rows or no focus, are skipped.
                if (this.gridAttachmentList.FocusedRowHandle > -1)
                {
                    DataRow row = this.gridAttachmentList.GetDataRow(this.gridAttachmentList.FocusedRowHandle);
                    // The (Guid) cast throws if StoreKey holds DBNull; that exception is caught
                    // and shown in a message box.
                    MessageShortTermIdentifier sti = MessageShortTermIdentifier.Construct(Convert.ToInt64(row["MessageID"]), (Guid)row["StoreKey"]);
                    PTMessage message = PTMessage.Initialize(sti);
                    PTMessageShow frm = new PTMessageShow(message);
                    frm.Show();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            this.Cursor = System.Windows.Forms.Cursors.Default;
        }

        /// <summary>
        /// Handles the FocusedRowChanged event of the gridAttachmentMessage control.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gridAttachmentMessage_FocusedRowChanged(object sender,
                                                             DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs
                                                                 e)
        {
        }

        private void gridAttachmentList_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Handles the GridMenuItemClick event of the gridAttachmentList control.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gridAttachmentList_GridMenuItemClick(object sender,
                                                                     DevExpress.XtraGrid.Views.Grid.GridMenuItemClickEventArgs
                                                                         e)
        {
        }

        /// <summary>
        /// Despite its name, this is the Click handler of the Save as item that contextMenu1_Popup
        /// creates.
        /// </summary>
        private void contextMenuSaveAs_Popup(object sender, EventArgs e)
        {
            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            try
            {
                if (this.gridAttachmentList.FocusedRowHandle > -1)
                {
                    DataRow lvsiAttachmentRow = this.gridAttachmentList.GetDataRow(this.gridAttachmentList.FocusedRowHandle);
                    // The three key values together identify the attachment: its identifier within
                    // the message, the message ID and the store key.
                    int attachmentIdentifier = Convert.ToInt32(lvsiAttachmentRow["Identifier"]);
                    long attachmentMessageID = Convert.ToInt64(lvsiAttachmentRow["MessageID"]);
                    Guid attachmentStoreKey = (Guid)lvsiAttachmentRow["StoreKey"];

                    AttachmentShortTermIdentifier sti = AttachmentShortTermIdentifier.Construct(attachmentIdentifier, attachmentMessageID, attachmentStoreKey);
                    PTAttachment ptAttachment = PTAttachment.Initialize(sti);
                    // Data is decoded as UTF-8 text and appended to Root with no separator added,
                    // so the result is a file path rather than the attachment's content.
                    string attachmentFile = ptAttachment.Root + Encoding.UTF8.GetString(ptAttachment.Data);
                    Common.SaveFile(attachmentFile, ptAttachment.DisplayName, this);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            this.Cursor = System.Windows.Forms.Cursors.Default;
        }


        private void contextMenu1_Popup(object sender, EventArgs e)
        {
            // Clearing first keeps repeated popups from piling up duplicate Save as items.
            contextMenu1.MenuItems.Clear();
            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            try
            {
                // With no focused data row the menu stays empty, so Save as cannot run without a
                // row to read.
                if (this.gridAttachmentList.FocusedRowHandle > -1)
                {
                    MenuItem contextMenuItem_SaveAs = new MenuItem("&Save as", new EventHandler(contextMenuSaveAs_Popup));
                    contextMenu1.MenuItems.Add(contextMenuItem_SaveAs);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            this.Cursor = System.Windows.Forms.Cursors.Default;
        }



    }
}
