/*
 * Turns the search fields of two tabs, one for messages and one for attachments, into the search
 * objects the web service takes. It shows the found rows next to a preview of the message behind
 * the focused row. The search buttons clear a per-row cache of message data and raise events for
 * the host to run the search. Focusing a row asks the host for that message's data through
 * MessageViewMessageDataRequesting and hands it, with a web service from RequestWebService, to
 * that tab's previewer. InitializeComponent builds both tabs alike with the helpers Column and
 * Place.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using ValvoLio.OL.Addin.Localization;
using ValvoLio.OL.Addin.WebService.Archive;

namespace ValvoLio.OL.Addin.UI
{
	/// <summary>
	/// The search pages of the search window: a tab for messages and one for attachments, each with
	/// its search fields, its result grid and a preview of the focused item's message.
	/// </summary>
	internal partial class ItemsPages
	{
		#region " Searches "
		/// <summary>
		/// The message search the fields describe. The text goes to the subject, the body or both;
		/// a date bound counts only when its box is ticked, and a period sets the lower bound.
		/// </summary>
		public MessageSearch MessageSearch
		{
			get
			{
				MessageSearch search = new MessageSearch();
				// The version of the add-in's assembly goes with each search.
				search.ClientVersion = typeof(ItemsPages).Assembly.GetName().Version.ToString();
				search.SearchString = "";
				search.Addresses = Addresses(txtMessageSearchSendFrom.Text, txtMessageSearchSendTo.Text);
				// Empty text leaves both subject and body text unset. Otherwise the chosen source
				// picks the targets: Body sends the text only as body text, Subject sends it only
				// as subject text, and any other choice sends it as both.
				if (txtMessageSearchString.Text != "")
				{
					MessageStringSearchProperty source = ((MessageStringSearch)cboMessageSearchTextSource.SelectedItem).Property;
					search.SearchSubjectText = source != MessageStringSearchProperty.Body ? txtMessageSearchString.Text : "";
					search.SearchBodyText = source != MessageStringSearchProperty.Subject ? txtMessageSearchString.Text : "";
				}
				search.DateSend = DateSend((Period)cboMessageDateSendPeriod.SelectedItem, chkMessageSearchSendAfter, dateMessageSearchSendAfter,
					chkMessageSearchSendBefore, dateMessageSearchSendBefore);
				return search;
			}
		}

		/// <summary>
		/// The attachment search the fields describe; text and extension are always given.
		/// </summary>
		public AttachmentSearch AttachmentSearch
		{
			get
			{
				AttachmentSearch search = new AttachmentSearch();
				search.ClientVersion = typeof(ItemsPages).Assembly.GetName().Version.ToString();
				// Unlike the message search, an empty text or extension is sent as an empty
				// string, not left out.
				search.SearchString = txtAttachmentSearchText.Text;
				search.Extension = txtAttachmentSearchExtension.Text;
				search.Addresses = Addresses(txtAttachmentSearchSendFrom.Text, txtAttachmentSearchSendTo.Text);
				search.DateSend = DateSend((Period)cboAttachmentDateSendPeriod.SelectedItem, chkAttachmentSearchSendAfter, dateAttachmentSearchSendAfter,
					chkAttachmentSearchSendBefore, dateAttachmentSearchSendBefore);
				return search;
			}
		}

		/// <summary>
		/// Returns null when both boxes are empty, so the search carries no address part. Otherwise
		/// only a filled side gets an AddressSearch: a from of "sales" with an empty to sets From
		/// and leaves To unset.
		/// </summary>
		private static AddressesSearch Addresses(string from, string to)
		{
			if (from == "" && to == "")
				return null;
			AddressesSearch addresses = new AddressesSearch();
			if (from != "")
			{
				addresses.From = new AddressSearch();
				addresses.From.SearchString = from;
			}
			if (to != "")
			{
				addresses.To = new AddressSearch();
				addresses.To.SearchString = to;
			}
			return addresses;
		}

		/// <summary>
		/// The editors hold local time, the search takes UTC ticks.
		/// </summary>
		private static DateSendSearch DateSend(Period period, CheckBox after, DateEdit afterDate, CheckBox before, DateEdit beforeDate)
		{
			// Returns null when no period is picked and neither box is ticked. A period other than
			// None sets the lower bound and overrides the After box and date. The Before date
			// applies only when its box is ticked, whatever the period. For example, a period with
			// both boxes ticked sends the period's start and the Before date, and ignores the
			// After date.
			if (period.Type == Period.PeriodType.None && !after.Checked && !before.Checked)
				return null;
			DateSendSearch dates = new DateSendSearch();
			if (period.Type != Period.PeriodType.None)
				dates.DateAfterUTCTicks = period.SentAfter.ToUniversalTime().Ticks;
			else if (after.Checked)
				dates.DateAfterUTCTicks = afterDate.DateTime.ToUniversalTime().Ticks;
			if (before.Checked)
				dates.DateBeforeUTCTicks = beforeDate.DateTime.ToUniversalTime().Ticks;
			return dates;
		}
		#endregion

		#region " Handlers "
		private void cmdMessageSearch_Click(object sender, EventArgs e)
		{
			// The cache is keyed by data row, so clearing it before a search drops the message
			// data kept for the old result rows.
			_CachedVersions.Clear();
			if (MessageSearchClick != null)
				MessageSearchClick(this, e);
		}

		private void cmdAttachmentSearch_Click(object sender, EventArgs e)
		{
			_CachedVersions.Clear();
			if (AttachmentSearchClick != null)
				AttachmentSearchClick(this, e);
		}

		private void cmdMessageSearchClear_Click(object sender, EventArgs e)
		{
			txtMessageSearchString.Text = "";
			txtMessageSearchSendFrom.Text = "";
			txtMessageSearchSendTo.Text = "";
			chkMessageSearchSendAfter.Checked = false;
			chkMessageSearchSendBefore.Checked = false;
			cboMessageDateSendPeriod.SelectedIndex = 0;
			MessageData = null;
		}

		private void cmdAttachmentSearchClear_Click(object sender, EventArgs e)
		{
			txtAttachmentSearchText.Text = "";
			txtAttachmentSearchExtension.Text = "";
			txtAttachmentSearchSendFrom.Text = "";
			txtAttachmentSearchSendTo.Text = "";
			chkAttachmentSearchSendAfter.Checked = false;
			chkAttachmentSearchSendBefore.Checked = false;
			cboAttachmentDateSendPeriod.SelectedIndex = 0;
			AttachmentData = null;
			// Besides emptying both attachment tables, this clear also blanks the attachment
			// preview.
			AttachmentData3_2 = null;
			AttachmentMessagePreviewer.NavigateBlank();
		}

		/// <summary>
		/// Previews the focused message while the preview is shown; rows met before keep the data
		/// asked for them.
		/// </summary>
		private void gridMessageList_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
		{
			// The focus is recorded before the early return. This way, double clicks and
			// PreviewFocused see the right row even while the data source is being replaced or the
			// preview is hidden, when no preview is fetched.
			_FocusView = gridMessageList;
			_LastFocusedMessageRowHandle = e.FocusedRowHandle;
			_LastFocusedMessageRow = gridMessageList.GetDataRow(e.FocusedRowHandle);
			if (_UpdatingDataSource || !MessagesPreview)
				return;
			PreviewRow(MessagePreviewer, _LastFocusedMessageRow, "Identifier");
		}

		/// <summary>
		/// Previews the message the focused attachment came with.
		/// </summary>
		private void gridAttachmentList_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
		{
			_FocusView = gridAttachmentList;
			_LastFocusedAttachmentRow = gridAttachmentList.GetDataRow(e.FocusedRowHandle);
			if (_UpdatingDataSource || !AttachmentsPreview)
				return;
			PreviewRow(AttachmentMessagePreviewer, _LastFocusedAttachmentRow, "MessageID");
		}

		/// <summary>
		/// Previews the focused row of the tab shown, as new data leaves it focused without telling.
		/// </summary>
		public void PreviewFocused()
		{
			// The previous row handle passed is int.MinValue; the handlers read only the focused
			// handle.
			if (MessagesTabSelected)
				gridMessageList_FocusedRowChanged(gridMessageList, new FocusedRowChangedEventArgs(int.MinValue, gridMessageList.FocusedRowHandle));
			else
				gridAttachmentList_FocusedRowChanged(gridAttachmentList, new FocusedRowChangedEventArgs(int.MinValue, gridAttachmentList.FocusedRowHandle));
		}

		private void PreviewRow(MessagePreviewer previewer, DataRow row, string messageColumn)
		{
			// Blanking first means that a missing row, a missing handler or a failed request
			// leaves the previewer empty instead of showing the previous message.
			previewer.NavigateBlank();
			if (row == null || MessageViewMessageDataRequesting == null || RequestWebService == null)
				return;
			Cursor = Cursors.WaitCursor;
			try
			{
				MessageViewMessageDataRequestingEventArgs data;
				// On the first preview of a row, the handler fills the event data's MessageData,
				// and that data is kept for the row. Refocusing the row then previews it without
				// another request, though RequestWebService is still called each time.
				if (!_CachedVersions.TryGetValue(row, out data))
				{
					data = new MessageViewMessageDataRequestingEventArgs(Convert.ToInt64(row[messageColumn]), (Guid)row["StoreKey"]);
					MessageViewMessageDataRequesting(this, data);
					_CachedVersions[row] = data;
				}
				previewer.Preview(data.MessageData, RequestWebService(this));
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			// This line is reached whether or not the preview failed, because every exception is
			// caught above and shown in a message box.
			Cursor = Cursors.Default;
		}

		private void gridMessageList_DoubleClick(object sender, EventArgs e)
		{
			// Uses the last focused row, not the row under the pointer, and does nothing until a
			// row has been focused.
			if (_LastFocusedMessageRow != null && MessageViewDoubleClick != null)
				MessageViewDoubleClick(this, _LastFocusedMessageRow);
		}

		private void gridAttachmentList_DoubleClick(object sender, EventArgs e)
		{
			if (_LastFocusedAttachmentRow != null && AttachmentViewDoubleClick != null)
				AttachmentViewDoubleClick(this, _LastFocusedAttachmentRow);
		}

		/// <summary>
		/// The dates come as UTC ticks and are shown in local time.
		/// </summary>
		private void gridView_CustomColumnDisplayText(object sender, CustomColumnDisplayTextEventArgs e)
		{
			// Only the two tick columns holding long values are reformatted. Their ticks are read
			// as UTC, moved to local time and shown in the general short date and time format.
			if ((e.Column.FieldName == "SentUTCTicks" || e.Column.FieldName == "ReceivedUTCTicks") && e.Value is long)
				e.DisplayText = new DateTime((long)e.Value, DateTimeKind.Utc).ToLocalTime().ToString("g");
		}
		#endregion

		#region " Designer "
		/// <summary>
		/// Each tab adds its filling split container first, then its status bar, then its top
		/// search panel. Docking is laid out from the last added control, so the panel and the
		/// status bar take their edges and the split container fills what is left.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.tabItems = new TabControl();
			this.tabMessageSearch = new TabPage();
			this.tabAttachmentSearch = new TabPage();
			this.panelMessageSearch = new Panel();
			this.panelAttachmentSearch = new Panel();
			this.splitContainerMessagesPreview = new SplitContainerControl();
			this.splitContainerAttachmentsPreview = new SplitContainerControl();
			this.gridMessages = new DevExpress.XtraGrid.GridControl();
			this.gridMessageList = new GridView();
			this.gridAttachments = new DevExpress.XtraGrid.GridControl();
			this.gridAttachmentList = new GridView();
			this.MessagePreviewer = new MessagePreviewer();
			this.AttachmentMessagePreviewer = new MessagePreviewer();
			this.messageItemStatus = new StatusBar();
			this.messageItemStatusBarPanel1 = new StatusBarPanel();
			this.messageItemStatusBarPanel2 = new StatusBarPanel();
			this.messageItemStatusBarPanel3 = new StatusBarPanel();
			this.attachmentItemStatus = new StatusBar();
			this.attachmentItemStatusBarPanel1 = new StatusBarPanel();
			this.attachmentItemStatusBarPanel2 = new StatusBarPanel();
			this.attachmentItemStatusBarPanel3 = new StatusBarPanel();
			this.lblMessageSearchText = new LabelControl();
			this.txtMessageSearchString = new TextEdit();
			this.lblMessageSearchTextSource = new LabelControl();
			this.cboMessageSearchTextSource = new ComboBoxEdit();
			this.lblMessageSearchSendFrom = new LabelControl();
			this.txtMessageSearchSendFrom = new TextEdit();
			this.lblMessageSearchSendTo = new LabelControl();
			this.txtMessageSearchSendTo = new TextEdit();
			this.lblMessageSearchPeriodFrom = new LabelControl();
			this.cboMessageDateSendPeriod = new ComboBoxEdit();
			this.chkMessageSearchSendAfter = new CheckBox();
			this.dateMessageSearchSendAfter = new DateEdit();
			this.chkMessageSearchSendBefore = new CheckBox();
			this.dateMessageSearchSendBefore = new DateEdit();
			this.cmdMessageSearch = new SimpleButton();
			this.cmdMessageSearchClear = new SimpleButton();
			this.cmdMessageSearchStop = new SimpleButton();
			this.lblAttachmentSearchText = new LabelControl();
			this.txtAttachmentSearchText = new TextEdit();
			this.lblAttachmentSearchExtension = new LabelControl();
			this.txtAttachmentSearchExtension = new TextEdit();
			this.lblAttachmentSearchSendFrom = new LabelControl();
			this.txtAttachmentSearchSendFrom = new TextEdit();
			this.lblAttachmentSearchSendTo = new LabelControl();
			this.txtAttachmentSearchSendTo = new TextEdit();
			this.lblAttachmentSearchPeriodFrom = new LabelControl();
			this.cboAttachmentDateSendPeriod = new ComboBoxEdit();
			this.chkAttachmentSearchSendAfter = new CheckBox();
			this.dateAttachmentSearchSendAfter = new DateEdit();
			this.chkAttachmentSearchSendBefore = new CheckBox();
			this.dateAttachmentSearchSendBefore = new DateEdit();
			this.cmdAttachmentSearch = new SimpleButton();
			this.cmdAttachmentSearchClear = new SimpleButton();
			this.cmdAttachmentSearchStop = new SimpleButton();
			this.gridColMessagesPriority = Column("Importance", 20);
			this.gridColMessagesAttachment = Column("HasAttachments", 20);
			this.gridColMessagesSubject = Column("Subject", 220);
			this.gridColMessagesFrom = Column("From", 120);
			this.gridColMessagesTo = Column("To", 120);
			this.gridColMessagesCC = Column("Cc", 100);
			this.gridColMessagesBCC = Column("Bcc", 100);
			this.gridColMessagesSent = Column("SentUTCTicks", 110);
			this.gridColMessagesReceived = Column("ReceivedUTCTicks", 110);
			this.gridColMessagesVersion = Column("Version", 50);
			this.gridColMessagesOwner = Column("Owner", 100);
			this.gridColMessagesPath = Column("Path", 120);
			this.gridColMessagesSize = Column("Size", 60);
			this.gridColMessagesMessageClass = Column("MessageClass", 100);
			this.gridColMessageGroupDummy = Column("Root", 20);
			this.gridColAttachmentsAttachment = Column("Extension", 40);
			this.gridColAttachmentsName = Column("DisplayName", 220);
			this.gridColAttachmentsFrom = Column("From", 120);
			this.gridColAttachmentsPath = Column("Path", 120);
			this.gridColAttachmentsSize = Column("Size", 60);
			this.gridColAttachmentsMessageClass = Column("Method", 60);
			this.tabItems.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabItems
			// 
			this.tabItems.Dock = DockStyle.Fill;
			this.tabItems.Name = "tabItems";
			this.tabItems.TabPages.AddRange(new TabPage[] { this.tabMessageSearch, this.tabAttachmentSearch });
			// 
			// tabMessageSearch
			// 
			this.tabMessageSearch.Controls.Add(this.splitContainerMessagesPreview);
			this.tabMessageSearch.Controls.Add(this.messageItemStatus);
			this.tabMessageSearch.Controls.Add(this.panelMessageSearch);
			this.tabMessageSearch.Name = "tabMessageSearch";
			// 
			// panelMessageSearch
			// 
			this.panelMessageSearch.Dock = DockStyle.Top;
			this.panelMessageSearch.Height = 96;
			this.panelMessageSearch.Name = "panelMessageSearch";
			Place(this.panelMessageSearch, this.lblMessageSearchText, "lblMessageSearchText", 8, 10, 80);
			Place(this.panelMessageSearch, this.txtMessageSearchString, "txtMessageSearchString", 90, 8, 220);
			Place(this.panelMessageSearch, this.lblMessageSearchTextSource, "lblMessageSearchTextSource", 320, 10, 50);
			Place(this.panelMessageSearch, this.cboMessageSearchTextSource, "cboMessageSearchTextSource", 372, 8, 140);
			Place(this.panelMessageSearch, this.lblMessageSearchSendFrom, "lblMessageSearchSendFrom", 8, 38, 80);
			Place(this.panelMessageSearch, this.txtMessageSearchSendFrom, "txtMessageSearchSendFrom", 90, 36, 150);
			Place(this.panelMessageSearch, this.lblMessageSearchSendTo, "lblMessageSearchSendTo", 250, 38, 30);
			Place(this.panelMessageSearch, this.txtMessageSearchSendTo, "txtMessageSearchSendTo", 282, 36, 150);
			Place(this.panelMessageSearch, this.lblMessageSearchPeriodFrom, "lblMessageSearchPeriodFrom", 8, 66, 80);
			Place(this.panelMessageSearch, this.cboMessageDateSendPeriod, "cboMessageDateSendPeriod", 90, 64, 110);
			Place(this.panelMessageSearch, this.chkMessageSearchSendAfter, "chkMessageSearchSendAfter", 210, 64, 70);
			Place(this.panelMessageSearch, this.dateMessageSearchSendAfter, "dateMessageSearchSendAfter", 282, 64, 100);
			Place(this.panelMessageSearch, this.chkMessageSearchSendBefore, "chkMessageSearchSendBefore", 392, 64, 70);
			Place(this.panelMessageSearch, this.dateMessageSearchSendBefore, "dateMessageSearchSendBefore", 464, 64, 100);
			Place(this.panelMessageSearch, this.cmdMessageSearch, "cmdMessageSearch", 580, 6, 80);
			Place(this.panelMessageSearch, this.cmdMessageSearchClear, "cmdMessageSearchClear", 580, 34, 80);
			Place(this.panelMessageSearch, this.cmdMessageSearchStop, "cmdMessageSearchStop", 580, 62, 80);
			this.cmdMessageSearchStop.Enabled = false;
			this.cmdMessageSearch.Click += new EventHandler(this.cmdMessageSearch_Click);
			this.cmdMessageSearchClear.Click += new EventHandler(this.cmdMessageSearchClear_Click);
			// 
			// splitContainerMessagesPreview
			// 
			this.splitContainerMessagesPreview.Dock = DockStyle.Fill;
			this.splitContainerMessagesPreview.Name = "splitContainerMessagesPreview";
			this.splitContainerMessagesPreview.Panel1.Controls.Add(this.gridMessages);
			this.splitContainerMessagesPreview.Panel2.Controls.Add(this.MessagePreviewer);
			this.splitContainerMessagesPreview.SplitterPosition = 240;
			// 
			// gridMessages
			// 
			this.gridMessages.Dock = DockStyle.Fill;
			this.gridMessages.MainView = this.gridMessageList;
			this.gridMessages.Name = "gridMessages";
			this.gridMessageList.Name = "gridMessageList";
			this.gridMessageList.OptionsBehavior.Editable = false;
			this.gridMessageList.Columns.AddRange(new GridColumn[] { this.gridColMessagesPriority, this.gridColMessagesAttachment,
				this.gridColMessagesSubject, this.gridColMessagesFrom, this.gridColMessagesTo, this.gridColMessagesCC, this.gridColMessagesBCC,
				this.gridColMessagesSent, this.gridColMessagesReceived, this.gridColMessagesVersion, this.gridColMessagesOwner,
				this.gridColMessagesPath, this.gridColMessagesSize, this.gridColMessagesMessageClass, this.gridColMessageGroupDummy });
			this.gridColMessagesCC.Visible = false;
			this.gridColMessagesBCC.Visible = false;
			this.gridColMessagesVersion.Visible = false;
			this.gridColMessageGroupDummy.Visible = false;
			this.gridMessageList.GroupSummary.Add(new DevExpress.XtraGrid.GridGroupSummaryItem(DevExpress.Data.SummaryItemType.None, "Identifier", null, ""));
			this.gridMessageList.FocusedRowChanged += new FocusedRowChangedEventHandler(this.gridMessageList_FocusedRowChanged);
			this.gridMessageList.DoubleClick += new EventHandler(this.gridMessageList_DoubleClick);
			this.gridMessageList.CustomColumnDisplayText += new CustomColumnDisplayTextEventHandler(this.gridView_CustomColumnDisplayText);
			this.MessagePreviewer.Dock = DockStyle.Fill;
			this.MessagePreviewer.Name = "MessagePreviewer";
			// 
			// messageItemStatus
			// 
			this.messageItemStatus.Panels.AddRange(new StatusBarPanel[] { this.messageItemStatusBarPanel1, this.messageItemStatusBarPanel2, this.messageItemStatusBarPanel3 });
			this.messageItemStatus.ShowPanels = true;
			this.messageItemStatusBarPanel1.AutoSize = StatusBarPanelAutoSize.Spring;
			// 
			// tabAttachmentSearch
			// 
			this.tabAttachmentSearch.Controls.Add(this.splitContainerAttachmentsPreview);
			this.tabAttachmentSearch.Controls.Add(this.attachmentItemStatus);
			this.tabAttachmentSearch.Controls.Add(this.panelAttachmentSearch);
			this.tabAttachmentSearch.Name = "tabAttachmentSearch";
			// 
			// panelAttachmentSearch
			// 
			this.panelAttachmentSearch.Dock = DockStyle.Top;
			this.panelAttachmentSearch.Height = 96;
			this.panelAttachmentSearch.Name = "panelAttachmentSearch";
			Place(this.panelAttachmentSearch, this.lblAttachmentSearchText, "lblAttachmentSearchText", 8, 10, 80);
			Place(this.panelAttachmentSearch, this.txtAttachmentSearchText, "txtAttachmentSearchText", 90, 8, 220);
			Place(this.panelAttachmentSearch, this.lblAttachmentSearchExtension, "lblAttachmentSearchExtension", 320, 10, 60);
			Place(this.panelAttachmentSearch, this.txtAttachmentSearchExtension, "txtAttachmentSearchExtension", 382, 8, 60);
			Place(this.panelAttachmentSearch, this.lblAttachmentSearchSendFrom, "lblAttachmentSearchSendFrom", 8, 38, 80);
			Place(this.panelAttachmentSearch, this.txtAttachmentSearchSendFrom, "txtAttachmentSearchSendFrom", 90, 36, 150);
			Place(this.panelAttachmentSearch, this.lblAttachmentSearchSendTo, "lblAttachmentSearchSendTo", 250, 38, 30);
			Place(this.panelAttachmentSearch, this.txtAttachmentSearchSendTo, "txtAttachmentSearchSendTo", 282, 36, 150);
			Place(this.panelAttachmentSearch, this.lblAttachmentSearchPeriodFrom, "lblAttachmentSearchPeriodFrom", 8, 66, 80);
			Place(this.panelAttachmentSearch, this.cboAttachmentDateSendPeriod, "cboAttachmentDateSendPeriod", 90, 64, 110);
			Place(this.panelAttachmentSearch, this.chkAttachmentSearchSendAfter, "chkAttachmentSearchSendAfter", 210, 64, 70);
			Place(this.panelAttachmentSearch, this.dateAttachmentSearchSendAfter, "dateAttachmentSearchSendAfter", 282, 64, 100);
			Place(this.panelAttachmentSearch, this.chkAttachmentSearchSendBefore, "chkAttachmentSearchSendBefore", 392, 64, 70);
			Place(this.panelAttachmentSearch, this.dateAttachmentSearchSendBefore, "dateAttachmentSearchSendBefore", 464, 64, 100);
			Place(this.panelAttachmentSearch, this.cmdAttachmentSearch, "cmdAttachmentSearch", 580, 6, 80);
			Place(this.panelAttachmentSearch, this.cmdAttachmentSearchClear, "cmdAttachmentSearchClear", 580, 34, 80);
			Place(this.panelAttachmentSearch, this.cmdAttachmentSearchStop, "cmdAttachmentSearchStop", 580, 62, 80);
			this.cmdAttachmentSearchStop.Enabled = false;
			this.cmdAttachmentSearch.Click += new EventHandler(this.cmdAttachmentSearch_Click);
			this.cmdAttachmentSearchClear.Click += new EventHandler(this.cmdAttachmentSearchClear_Click);
			// 
			// splitContainerAttachmentsPreview
			// 
			this.splitContainerAttachmentsPreview.Dock = DockStyle.Fill;
			this.splitContainerAttachmentsPreview.Name = "splitContainerAttachmentsPreview";
			this.splitContainerAttachmentsPreview.Panel1.Controls.Add(this.gridAttachments);
			this.splitContainerAttachmentsPreview.Panel2.Controls.Add(this.AttachmentMessagePreviewer);
			this.splitContainerAttachmentsPreview.SplitterPosition = 240;
			// 
			// gridAttachments
			// 
			this.gridAttachments.Dock = DockStyle.Fill;
			this.gridAttachments.MainView = this.gridAttachmentList;
			this.gridAttachments.Name = "gridAttachments";
			this.gridAttachmentList.Name = "gridAttachmentList";
			this.gridAttachmentList.OptionsBehavior.Editable = false;
			this.gridAttachmentList.Columns.AddRange(new GridColumn[] { this.gridColAttachmentsAttachment, this.gridColAttachmentsName,
				this.gridColAttachmentsFrom, this.gridColAttachmentsPath, this.gridColAttachmentsSize, this.gridColAttachmentsMessageClass });
			this.gridColAttachmentsMessageClass.Visible = false;
			this.gridAttachmentList.FocusedRowChanged += new FocusedRowChangedEventHandler(this.gridAttachmentList_FocusedRowChanged);
			this.gridAttachmentList.DoubleClick += new EventHandler(this.gridAttachmentList_DoubleClick);
			this.AttachmentMessagePreviewer.Dock = DockStyle.Fill;
			this.AttachmentMessagePreviewer.Name = "AttachmentMessagePreviewer";
			this.IPreviewAttachments = this.AttachmentMessagePreviewer;
			// 
			// attachmentItemStatus
			// 
			this.attachmentItemStatus.Panels.AddRange(new StatusBarPanel[] { this.attachmentItemStatusBarPanel1, this.attachmentItemStatusBarPanel2, this.attachmentItemStatusBarPanel3 });
			this.attachmentItemStatus.ShowPanels = true;
			this.attachmentItemStatusBarPanel1.AutoSize = StatusBarPanelAutoSize.Spring;
			// 
			// ItemsPages
			// 
			this.Controls.Add(this.tabItems);
			this.Name = "ItemsPages";
			this.Size = new Size(680, 520);
			this.tabItems.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Every column starts visible with its field name and width, and is named "gridCol" plus
		/// the field, so "Subject" gives "gridColSubject"; some columns are hidden afterwards.
		/// </summary>
		private static GridColumn Column(string fieldName, int width)
		{
			GridColumn column = new GridColumn();
			column.FieldName = fieldName;
			column.Name = "gridCol" + fieldName;
			column.Width = width;
			column.Visible = true;
			return column;
		}

		/// <summary>
		/// Sets the name, position and width, and adds the control to the panel; the height stays
		/// the control's own.
		/// </summary>
		private static void Place(Control parent, Control control, string name, int x, int y, int width)
		{
			control.Name = name;
			control.Location = new Point(x, y);
			control.Width = width;
			parent.Controls.Add(control);
		}

		/// <summary>
		/// The texts of the page in the add-in's language.
		/// </summary>
		private void SetUpLocalization()
		{
			// Labels shared by both tabs are set in one chained assignment. The Cc, Bcc, ! and @
			// captions stay the same in every language.
			tabMessageSearch.Text = Localized.Word(Localized.Words.Messages);
			tabAttachmentSearch.Text = Localized.Word(Localized.Words.Attachments);
			lblMessageSearchText.Text = lblAttachmentSearchText.Text = Localized.Word(Localized.Words.Text);
			lblMessageSearchTextSource.Text = Localized.Word(Localized.Words.In);
			lblAttachmentSearchExtension.Text = Localized.Word(Localized.Words.Extension);
			lblMessageSearchSendFrom.Text = lblAttachmentSearchSendFrom.Text = Localized.Word(Localized.Words.From);
			lblMessageSearchSendTo.Text = lblAttachmentSearchSendTo.Text = Localized.Word(Localized.Words.To);
			lblMessageSearchPeriodFrom.Text = lblAttachmentSearchPeriodFrom.Text = Localized.Word(Localized.Words.Sent);
			chkMessageSearchSendAfter.Text = chkAttachmentSearchSendAfter.Text = Localized.Word(Localized.Words.After);
			chkMessageSearchSendBefore.Text = chkAttachmentSearchSendBefore.Text = Localized.Word(Localized.Words.Before);
			cmdMessageSearch.Text = cmdAttachmentSearch.Text = Localized.Word(Localized.Words.Search);
			cmdMessageSearchClear.Text = cmdAttachmentSearchClear.Text = Localized.Word(Localized.Words.Clear);
			cmdMessageSearchStop.Text = cmdAttachmentSearchStop.Text = Localized.Word(Localized.Words.Stop);
			gridColMessagesSubject.Caption = Localized.Word(Localized.Words.Subject);
			gridColMessagesFrom.Caption = gridColAttachmentsFrom.Caption = Localized.Word(Localized.Words.From);
			gridColMessagesTo.Caption = Localized.Word(Localized.Words.To);
			gridColMessagesCC.Caption = "Cc";
			gridColMessagesBCC.Caption = "Bcc";
			gridColMessagesSent.Caption = Localized.Word(Localized.Words.Sent);
			gridColMessagesReceived.Caption = Localized.Word(Localized.Words.Received);
			gridColMessagesVersion.Caption = Localized.Word(Localized.Words.Version);
			gridColMessagesOwner.Caption = Localized.Word(Localized.Words.Owner);
			gridColMessagesPath.Caption = gridColAttachmentsPath.Caption = Localized.Word(Localized.Words.Folder);
			gridColMessagesSize.Caption = gridColAttachmentsSize.Caption = Localized.Word(Localized.Words.Size);
			gridColMessagesMessageClass.Caption = Localized.Word(Localized.Words.Type);
			gridColAttachmentsName.Caption = Localized.Word(Localized.Words.Name);
			gridColMessagesPriority.Caption = "!";
			gridColMessagesAttachment.Caption = gridColAttachmentsAttachment.Caption = "@";
		}

		/// <summary>
		/// The narrow icon columns keep their width and sort by their values, not by what they show.
		/// </summary>
		private void ControlColFixedWidthSorting()
		{
			// The priority and attachment icon columns of the messages grid and the extension
			// column of the attachments grid get a fixed width and sort by value.
			foreach (GridColumn column in new GridColumn[] { gridColMessagesPriority, gridColMessagesAttachment, gridColAttachmentsAttachment })
			{
				column.OptionsColumn.FixedWidth = true;
				column.SortMode = DevExpress.XtraGrid.ColumnSortMode.Value;
			}
		}
		#endregion
	}
}
