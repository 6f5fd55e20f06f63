using System;
using ValvoLio.OL.Addin.Localization;
using ValvoLio.OL.Addin.UI.Previewers;

namespace ValvoLio.OL.Addin.UI
{
	
	internal partial class ItemsPages : System.Windows.Forms.UserControl
	{
		#region " Events "
		public event RequestWebService_EventHandler RequestWebService;
		
		public bool MessagesTabSelected
		{
			get
			{
				return (tabItems.SelectedTab == tabMessageSearch);
			}
		}
		
		public bool MessagesPreview
		{
			get
			{
				return (this.splitContainerMessagesPreview.PanelVisibility == DevExpress.XtraEditors.SplitPanelVisibility.Both);
			}
			set
			{
				bool bOldValue;
				
				bOldValue = this.MessagesPreview;
				this.splitContainerMessagesPreview.PanelVisibility = value ? DevExpress.XtraEditors.SplitPanelVisibility.Both : DevExpress.XtraEditors.SplitPanelVisibility.Panel1;
				
				if ((value) && (!bOldValue))
				{
					this.gridMessageList_FocusedRowChanged(this.gridMessageList,
					                                       new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs(System.Int32.MinValue, this.gridMessageList.FocusedRowHandle));
				}
			}
		}
		
		public int MessagesPreviewSplitterPosition
		{
			get
			{
				return this.splitContainerMessagesPreview.SplitterPosition;
			}
			set
			{
				this.splitContainerMessagesPreview.SplitterPosition = value;
			}
		}
		
		public bool MessagesPreviewHorizontal
		{
			get
			{
				return (!this.splitContainerMessagesPreview.Horizontal);
			}
			set
			{
				this.splitContainerMessagesPreview.Horizontal = (!value);
				
				if (value)
				{
					this.splitContainerMessagesPreview.Panel1.MinSize = 200;
				}
				else
				{
					this.splitContainerMessagesPreview.Panel1.MinSize = 400;
				}
			}
		}
		
		public bool AttachmentsPreview
		{
			get
			{
				return (this.splitContainerAttachmentsPreview.PanelVisibility == DevExpress.XtraEditors.SplitPanelVisibility.Both);
			}
			set
			{
				bool bOldValue;
				
				bOldValue = this.AttachmentsPreview;
				this.splitContainerAttachmentsPreview.PanelVisibility = value ? DevExpress.XtraEditors.SplitPanelVisibility.Both : DevExpress.XtraEditors.SplitPanelVisibility.Panel1;
				
				if ((value) && (!bOldValue))
				{
					this.gridAttachmentList_FocusedRowChanged(this.gridAttachmentList,
					                                          new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs(System.Int32.MinValue, this.gridAttachmentList.FocusedRowHandle));
				}
			}
		}
		
		public int AttachmentsPreviewSplitterPosition
		{
			get
			{
				return this.splitContainerAttachmentsPreview.SplitterPosition;
			}
			set
			{
				this.splitContainerAttachmentsPreview.SplitterPosition = value;
			}
		}
		
		public bool AttachmentsPreviewHorizontal
		{
			get
			{
				return (!this.splitContainerAttachmentsPreview.Horizontal);
			}
			set
			{
				this.splitContainerAttachmentsPreview.Horizontal = (!value);
				
				if (value)
				{
					this.splitContainerAttachmentsPreview.Panel1.MinSize = 200;
				}
				else
				{
					this.splitContainerAttachmentsPreview.Panel1.MinSize = 400;
				}
			}
		}
		
		public event AttachementMasterRowExpanding_EventHandler AttachmentsMasterRowExpanding;
		public event AttachementMasterRowExpanded_EventHandler AttachmentsMasterRowExpanded;
		public event AttachmentsDataViewChanged_EventHandler AttachmentsDataViewChanged;
		public event MessageDataViewChanged_EventHandler MessageDataViewChanged;
		public event MessageViewDoubleClick_EventHandler MessageViewDoubleClick;
		public event MessageViewMessageDataRequesting_EventHandler MessageViewMessageDataRequesting;
		public event MessageViewMessageRowNeedsSync_EventHandler MessageViewMessageRowNeedsSync;
		public event AttachmentViewDoubleClick_EventHandler AttachmentViewDoubleClick;
		public event System.EventHandler MessageSearchClick;
		public event System.EventHandler AttachmentSearchClick;
		public event ContextMenuPoppedUp_EventHandler MessageContextMenuPoppedUp;
		public event ContextMenuPoppedUp_EventHandler AttachmentContextMenuPoppedUp;
		#endregion
		
		#region " Properties "
		public Vision.Common.Data.MessageListDataSet MessageData
		{
			get
			{
				return _MessageData;
			}
			set
			{
				this.MessagePreviewer.NavigateBlank();
				
				_UpdatingDataSource = true;
				
				try
				{
					_MessageData = value;
					
					this.gridMessages.DataSource = value;
					
					if (value != null)
					{
						this.gridMessages.DataMember = value.Messages.TableName;
					}
				}
				finally
				{
					_UpdatingDataSource = false;
				}
			}
		}
		
		public Vision.Common.Data.AttachmentListDataSet AttachmentData
		{
			get
			{
				return _AttachmentData;
			}
			set
			{
				_UpdatingDataSource = true;
				
				try
				{
					_AttachmentData = value;
					
					this.gridAttachmentList.BeginDataUpdate();
					this.gridAttachments.DataSource = value;
					
					if (value != null)
					{
						this.gridAttachments.DataMember = value.Attachments.TableName;
					}
				}
				finally
				{
					this.gridAttachmentList.EndDataUpdate();
					_UpdatingDataSource = false;
				}
			}
		}
		
		public Vision.Common.Data.AttachmentListDataSet3_2 AttachmentData3_2
		{
			get
			{
				return _AttachmentData3_2;
			}
			set
			{
				_AttachmentData3_2 = value;
			}
		}
		
		public IMessageItemImages ItemImages
		{
			get
			{
				lock(this)
				{
					return _ItemImages;
				}
			}
			set
			{
				lock(this)
				{
					_ItemImages = value;
				}
			}
		}
		
		private System.Data.DataRow LastFocusedMessageRow
		{
			get
			{
				return _LastFocusedMessageRow;
			}
		}
		
		public System.Data.DataRow LastFocusedAttachmentRow
		{
			get
			{
				return _LastFocusedAttachmentRow;
			}
		}
		
		public bool FocusingOnAttachments
		{
			get
			{
				if (_FocusView == this.gridAttachmentList)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
		}
		
		internal bool IsView3_2
		{
			get
			{
				return _IsView3_2;
			}
			set
			{
				_IsView3_2 = value;
				
				if ((value) && (_AttachmentData3_2 != null))
				{
					this.gridAttachments.DataSource = _AttachmentData3_2;
					this.gridAttachments.DataMember = _AttachmentData3_2.Attachments.TableName;
				}
				else if ((value) && (_AttachmentData != null))
				{
					this.gridAttachments.DataSource = _AttachmentData;
					this.gridAttachments.DataMember = _AttachmentData.Attachments.TableName;
				}
				
				gridColAttachmentsFrom.Visible = !value;
				gridColAttachmentsPath.Visible = !value;
				
				gridColMessagesVersion.OptionsColumn.AllowEdit = value;
				gridColMessagesVersion.OptionsColumn.ReadOnly = !value;
			}
		}
		
		#endregion
		
		#region " Fields "
		private static object LockCheck = new object();
		
		private bool _UpdatingDataSource = false;
		
		private DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit _LookUpEdit = null;
		private System.Collections.Generic.List<Version> _Versions = new System.Collections.Generic.List<Version>(1000);
		private bool _IsView3_2 = false;
		
		private DevExpress.XtraGrid.Views.Base.BaseView _FocusView = null;
		
		private System.Data.DataRow _LastFocusedMessageRow = null;
		private int _LastFocusedMessageRowHandle = System.Int32.MinValue;
		
		private System.Data.DataRow _LastFocusedAttachmentRow = null;
		
		private Vision.Common.Data.MessageListDataSet _MessageData = null;
		private Vision.Common.Data.AttachmentListDataSet _AttachmentData = null;     // Used for 3.0, 3.1
		private Vision.Common.Data.AttachmentListDataSet3_2 _AttachmentData3_2 = null; // Used for 3.2 and higher
		
		private IMessageItemImages _ItemImages = null;
		private System.Collections.Generic.Dictionary<System.Data.DataRow, MessageViewMessageDataRequestingEventArgs> _CachedVersions = new System.Collections.Generic.Dictionary<System.Data.DataRow, MessageViewMessageDataRequestingEventArgs>();
		#endregion
		
		#region " Controls "
		public System.Windows.Forms.ImageList imageList1;
		public System.Windows.Forms.TabPage tabMessageSearch;
		public System.Windows.Forms.StatusBar messageItemStatus;
		public System.Windows.Forms.GroupBox groupBox2;
		public System.Windows.Forms.GroupBox line1;
		public System.Windows.Forms.GroupBox groupBox1;
		public System.Windows.Forms.TabPage tabAttachmentSearch;
		public System.Windows.Forms.GroupBox groupBox3;
		public System.Windows.Forms.GroupBox groupBox4;
		public System.Windows.Forms.GroupBox groupBox5;
		public DevExpress.XtraGrid.Views.Grid.GridView gridMessageList;
		public System.Windows.Forms.StatusBarPanel messageItemStatusBarPanel1;
		public System.Windows.Forms.StatusBarPanel messageItemStatusBarPanel2;
		public System.Windows.Forms.StatusBarPanel messageItemStatusBarPanel3;
		public DevExpress.XtraGrid.Views.Grid.GridView gridAttachmentList;
		public System.Windows.Forms.StatusBarPanel attachmentItemStatusBarPanel1;
		public System.Windows.Forms.StatusBarPanel attachmentItemStatusBarPanel2;
		public System.Windows.Forms.StatusBarPanel attachmentItemStatusBarPanel3;
		public DevExpress.XtraEditors.TextEdit txtMessageSearchString;
		public DevExpress.XtraEditors.ComboBoxEdit cboMessageSearchTextSource;
		public DevExpress.XtraEditors.TextEdit txtMessageSearchSendTo;
		public DevExpress.XtraEditors.TextEdit txtMessageSearchSendFrom;
		public DevExpress.XtraEditors.LabelControl lblMessageSearchText;
		public DevExpress.XtraEditors.LabelControl lblMessageSearchTextSource;
		public DevExpress.XtraEditors.LabelControl lblMessageSearchSendTo;
		public DevExpress.XtraEditors.LabelControl lblMessageSearchSendFrom;
		public DevExpress.XtraEditors.DateEdit dateMessageSearchSendAfter;
		public DevExpress.XtraEditors.DateEdit dateMessageSearchSendBefore;
		public DevExpress.XtraEditors.SimpleButton cmdMessageSearch;
		public DevExpress.XtraEditors.SimpleButton cmdMessageSearchClear;
		public DevExpress.XtraEditors.SimpleButton cmdMessageSearchStop;
		public DevExpress.XtraEditors.TextEdit txtAttachmentSearchSendFrom;
		public DevExpress.XtraEditors.TextEdit txtAttachmentSearchSendTo;
		public DevExpress.XtraEditors.TextEdit txtAttachmentSearchText;
		public DevExpress.XtraEditors.TextEdit txtAttachmentSearchExtension;
		public DevExpress.XtraEditors.LabelControl lblAttachmentSearchSendFrom;
		public DevExpress.XtraEditors.LabelControl lblAttachmentSearchSendTo;
		public DevExpress.XtraEditors.LabelControl lblAttachmentSearchExtension;
		public DevExpress.XtraEditors.LabelControl lblAttachmentSearchText;
		public DevExpress.XtraEditors.SimpleButton cmdAttachmentSearchStop;
		public DevExpress.XtraEditors.SimpleButton cmdAttachmentSearchClear;
		public DevExpress.XtraEditors.SimpleButton cmdAttachmentSearch;
		public System.Windows.Forms.Panel panelMessageSearch;
		public System.Windows.Forms.Panel panelAttachmentSearch;
		public System.Windows.Forms.TabControl tabItems;
		public System.Windows.Forms.ImageList imageList2;
		public DevExpress.XtraGrid.Columns.GridColumn gridColAttachmentsAttachment;
		public DevExpress.XtraGrid.Columns.GridColumn gridColAttachmentsName;
		public DevExpress.XtraGrid.Columns.GridColumn gridColAttachmentsFrom;
		public DevExpress.XtraGrid.Columns.GridColumn gridColAttachmentsPath;
		public DevExpress.XtraGrid.Columns.GridColumn gridColAttachmentsSize;
		public DevExpress.XtraGrid.GridControl gridAttachments;
		public DevExpress.XtraGrid.Columns.GridColumn gridColMessagesPriority;
		public DevExpress.XtraGrid.Columns.GridColumn gridColMessagesMessageClass;
		public DevExpress.XtraGrid.Columns.GridColumn gridColMessagesAttachment;
		public DevExpress.XtraGrid.Columns.GridColumn gridColMessagesSubject;
		public DevExpress.XtraGrid.Columns.GridColumn gridColMessagesFrom;
		public DevExpress.XtraGrid.Columns.GridColumn gridColMessagesTo;
		public DevExpress.XtraGrid.Columns.GridColumn gridColMessagesSent;
		public DevExpress.XtraGrid.Columns.GridColumn gridColMessagesReceived;
		public DevExpress.XtraGrid.Columns.GridColumn gridColMessagesVersion;
		public DevExpress.XtraGrid.Columns.GridColumn gridColMessagesOwner;
		public DevExpress.XtraGrid.Columns.GridColumn gridColMessagesPath;
		public DevExpress.XtraGrid.Columns.GridColumn gridColMessagesSize;
		public Vision.Common.Data.AttachmentListDataSet attachmentsDataSet1;
		public DevExpress.XtraGrid.Columns.GridColumn gridColAttachmentsMessageClass;
		public System.Windows.Forms.CheckBox chkMessageSearchSendAfter;
		public System.Windows.Forms.StatusBar attachmentItemStatus;
		private DevExpress.XtraGrid.Columns.GridColumn gridColLevel1Attachment;
		public System.Windows.Forms.CheckBox chkMessageSearchSendBefore;
		public System.Windows.Forms.CheckBox chkAttachmentSearchSendAfter;
		public DevExpress.XtraEditors.DateEdit dateAttachmentSearchSendAfter;
		public System.Windows.Forms.CheckBox chkAttachmentSearchSendBefore;
		public DevExpress.XtraEditors.DateEdit dateAttachmentSearchSendBefore;
		internal System.Windows.Forms.CheckBox chkExtraCheckMessages;
		internal System.Windows.Forms.CheckBox chkExtraCheckAttachments;
		private System.Windows.Forms.ContextMenu contextMenu1;
		private System.Windows.Forms.ContextMenu contextMenu2;
		public DevExpress.XtraEditors.ComboBoxEdit cboMessageDateSendPeriod;
		public DevExpress.XtraEditors.ComboBoxEdit cboAttachmentDateSendPeriod;
		public DevExpress.XtraEditors.LabelControl lblMessageSearchPeriodFrom;
		public DevExpress.XtraEditors.LabelControl lblAttachmentSearchPeriodFrom;
		internal DevExpress.XtraGrid.Views.Grid.GridView gridAttachmentMessageList;
		private DevExpress.XtraGrid.Columns.GridColumn gridColAttachMessagePriority;
		private DevExpress.XtraGrid.Columns.GridColumn gridColAttachMessageAttachment;
		private DevExpress.XtraGrid.Columns.GridColumn gridColAttachMessageSubject;
		private DevExpress.XtraGrid.Columns.GridColumn gridColAttachMessageFrom;
		private DevExpress.XtraGrid.Columns.GridColumn gridColAttachMessageTo;
		private DevExpress.XtraGrid.Columns.GridColumn gridColAttachMessageSent;
		private DevExpress.XtraGrid.Columns.GridColumn gridColAttachMessageReceived;
		internal DevExpress.XtraGrid.Columns.GridColumn gridColAttachMessageVersion;
		private DevExpress.XtraGrid.Columns.GridColumn gridColAttachMessageOwner;
		private DevExpress.XtraGrid.Columns.GridColumn gridColAttachMessagePath;
		private DevExpress.XtraGrid.Columns.GridColumn gridColAttachMessageSize;
		public DevExpress.XtraGrid.GridControl gridMessages;
		private DevExpress.XtraEditors.Repository.RepositoryItemComboBox repositoryItemComboBox1;
		private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
		private DevExpress.XtraGrid.Columns.GridColumn gridColMessageGroupDummy;
		public DevExpress.XtraGrid.Columns.GridColumn gridColMessagesCC;
		public DevExpress.XtraGrid.Columns.GridColumn gridColMessagesBCC;
		private DevExpress.XtraGrid.Columns.GridColumn gridColAttachMessageBcc;
		private DevExpress.XtraGrid.Columns.GridColumn gridColAttachMessageCc;
		public DevExpress.XtraGrid.Columns.GridColumn gridColAttachMessagePointer;
		private DevExpress.XtraGrid.Columns.GridColumn gridColAttachMessageMessageClass;
		private DevExpress.XtraEditors.SplitContainerControl splitContainerMessagesPreview;
		private DevExpress.XtraEditors.SplitContainerControl splitContainerAttachmentsPreview;
		private IPreviewControl IPreviewAttachments;
		private MessagePreviewer AttachmentMessagePreviewer;
		private MessagePreviewer MessagePreviewer;
		private System.Windows.Forms.Panel panel1;
		private System.ComponentModel.IContainer components;
		#endregion
		
		#region " Public funtions "
		public ItemsPages()
		{
			InitializeComponent();
			
			cboMessageSearchTextSource.Properties.Items.Add(new MessageStringSearch(MessageStringSearchProperty.SubjectAndBody));
			cboMessageSearchTextSource.Properties.Items.Add(new MessageStringSearch(MessageStringSearchProperty.Subject));
			cboMessageSearchTextSource.Properties.Items.Add(new MessageStringSearch(MessageStringSearchProperty.Body));
			cboMessageSearchTextSource.SelectedIndex = 0;
			
			cboMessageDateSendPeriod.Properties.Items.Add(new Period(Period.PeriodType.None));
			cboMessageDateSendPeriod.Properties.Items.Add(new Period(Period.PeriodType.Today));
			cboMessageDateSendPeriod.Properties.Items.Add(new Period(Period.PeriodType.OneDay));
			cboMessageDateSendPeriod.Properties.Items.Add(new Period(Period.PeriodType.TwoDays));
			cboMessageDateSendPeriod.Properties.Items.Add(new Period(Period.PeriodType.ThreeDays));
			cboMessageDateSendPeriod.Properties.Items.Add(new Period(Period.PeriodType.OneWeek));
			cboMessageDateSendPeriod.Properties.Items.Add(new Period(Period.PeriodType.OneMonth));
			cboMessageDateSendPeriod.Properties.Items.Add(new Period(Period.PeriodType.ThreeMonth));
			cboMessageDateSendPeriod.Properties.Items.Add(new Period(Period.PeriodType.SixMonth));
			cboMessageDateSendPeriod.Properties.Items.Add(new Period(Period.PeriodType.OneYear));
			cboMessageDateSendPeriod.SelectedIndex = 0;
			
			cboAttachmentDateSendPeriod.Properties.Items.Add(new Period(Period.PeriodType.None));
			cboAttachmentDateSendPeriod.Properties.Items.Add(new Period(Period.PeriodType.Today));
			cboAttachmentDateSendPeriod.Properties.Items.Add(new Period(Period.PeriodType.OneDay));
			cboAttachmentDateSendPeriod.Properties.Items.Add(new Period(Period.PeriodType.TwoDays));
			cboAttachmentDateSendPeriod.Properties.Items.Add(new Period(Period.PeriodType.ThreeDays));
			cboAttachmentDateSendPeriod.Properties.Items.Add(new Period(Period.PeriodType.OneWeek));
			cboAttachmentDateSendPeriod.Properties.Items.Add(new Period(Period.PeriodType.OneMonth));
			cboAttachmentDateSendPeriod.Properties.Items.Add(new Period(Period.PeriodType.ThreeMonth));
			cboAttachmentDateSendPeriod.Properties.Items.Add(new Period(Period.PeriodType.SixMonth));
			cboAttachmentDateSendPeriod.Properties.Items.Add(new Period(Period.PeriodType.OneYear));
			cboAttachmentDateSendPeriod.SelectedIndex = 0;
			
			// Apply localization
			SetUpLocalization();
			
			dateAttachmentSearchSendAfter.DateTime = DateTime.Now;
			dateAttachmentSearchSendBefore.DateTime = DateTime.Now;
			dateMessageSearchSendBefore.DateTime = DateTime.Now;
			dateMessageSearchSendAfter.DateTime = DateTime.Now;
			
			// Default focus is on attachments.
			_FocusView = gridAttachmentList;
			
			DevExpress.XtraGrid.Localization.GridLocalizer.Active = new Localization.CustomGridLocalizer();
			DevExpress.XtraEditors.Controls.Localizer.Active = new Localization.CustomLocalizer();
			
			gridMessageList.GroupSummary[0].SummaryType = DevExpress.Data.SummaryItemType.Count;
			gridMessageList.GroupSummary[0].DisplayFormat = string.Format("{0}/{1}", "{0}", Localized.Word(Localized.Words.Rows).ToLower());
			
			// Fix column sorting
			ControlColFixedWidthSorting();
		}
		#endregion
		
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
	}
}
