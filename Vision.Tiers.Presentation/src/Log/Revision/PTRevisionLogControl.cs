/*
 * A user control that shows a revision log as a tree, the messages affected by the focused entry
 * in a grid, and the focused message in a message view. Focusing a tree node fills the reason memo
 * and binds the grid to that entry's affected items. Focusing a grid row passes that row's message
 * to the view, showing body and attachments only for request or completion entries. While Up or
 * Down is held the row handler does nothing, and the key-up handler runs it once for the row left
 * focused. A tree context menu opens only over an entry node and shows its login details.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Grid;

using Vision.Tiers.Business.Localization;
using Vision.Common.Storage;

namespace Vision.Tiers.Presentation.Log.Revision
{
	public class PTRevisionLogControl : DevExpress.XtraEditors.XtraUserControl
	{
		private System.ComponentModel.IContainer components;
		private DevExpress.XtraEditors.SplitContainerControl splitContainerControl1;
		private DevExpress.XtraEditors.SplitContainerControl splitContainerControl2;
		private DevExpress.XtraTreeList.TreeList treeListLog;
		private DevExpress.XtraTreeList.Columns.TreeListColumn colHeader;
		private DevExpress.XtraGrid.GridControl gridControlMessageEntries;
		private DevExpress.XtraGrid.Views.Grid.GridView gridViewMessageEntries;
		private DevExpress.XtraGrid.Columns.GridColumn gridMessageEntryColSent;
		private DevExpress.XtraGrid.Columns.GridColumn gridMessageEntryColFrom;
		private DevExpress.XtraGrid.Columns.GridColumn gridMessageEntryTo;
		private Vision.Tiers.Presentation.Messages.PTMessageView ptMessageView1;
		private DevExpress.XtraEditors.MemoEdit memoReason;
		private DevExpress.XtraGrid.Columns.GridColumn gridMessageEntryColSubject;
		private DevExpress.XtraEditors.LabelControl lblLogEntries;
		private DevExpress.XtraEditors.LabelControl lblMessage;
		private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
		private System.Windows.Forms.ToolStripMenuItem loginDetailsToolStripMenuItem;

		public PTRevisionLogControl()
		{
			InitializeComponent();
		}

		private void gridViewMessageEntries_FocusedRowChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs e)
		{
			// Tag holds the last key pressed in the grid, so held arrow keys skip reloading the
			// message view; KeyUp clears Tag and calls this handler once for the final row.
			if (gridViewMessageEntries.Tag is int)
				if ((int)gridViewMessageEntries.Tag == (int)Keys.Down || (int)gridViewMessageEntries.Tag == (int)Keys.Up)
					return;

			this.Cursor = Cursors.WaitCursor;
			try
			{
				// The entry comes from the tree's focused node, not from the grid row.
				PTRevisionEntry entry = treeListLog.GetDataRecordByNode(treeListLog.FocusedNode) as PTRevisionEntry;
				ptMessageView1.ShowBody = ((entry.Type == RevisionLogEntry.Request) || entry.Type == RevisionLogEntry.Completion);
				ptMessageView1.ShowAttachments = ptMessageView1.ShowBody;

				Messages.PTMessage message = gridViewMessageEntries.GetRow(e.FocusedRowHandle) as Messages.PTMessage;
				// Assigns only when the view has no source or holds a different message, so
				// refocusing the same message does not reload it.
				if ((ptMessageView1.Source != null) && !ptMessageView1.Source.Equals(message))
					ptMessageView1.Source = message;
				else if (ptMessageView1.Source == null)
					ptMessageView1.Source = message;
			}
			catch (Exception exc)
			{
				MessageBox.Show(exc.ToString());
			}
			// Reached after the catch too, so the cursor is reset even when an error was shown.
			this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// Binds a new PTRevisionHistory each call; the tree nests a record under the one whose
		/// IdentifierNumeric equals its SessionID.
		/// </summary>
		public override void Refresh()
		{
			treeListLog.BeginUnboundLoad();
			try
			{
				PTRevisionHistory history = new PTRevisionHistory();

				treeListLog.KeyFieldName = "IdentifierNumeric";
				treeListLog.ParentFieldName = "SessionID";

				// reassign the control's datasource
				treeListLog.DataSource = history;
			}
			catch
			{
				throw;
			}
			finally
			{
				// Runs in finally so the tree leaves its unbound-load state even if building the
				// history throws.
				treeListLog.EndUnboundLoad();
			}
			base.Refresh();
		}

		private void treeListLog_FocusedNodeChanged(object sender, DevExpress.XtraTreeList.FocusedNodeChangedEventArgs e)
		{		
			this.Cursor = Cursors.WaitCursor;
			gridViewMessageEntries.BeginDataUpdate();
			try
			{
				PTRevisionEntry entry = (PTRevisionEntry)treeListLog.GetDataRecordByNode(e.Node);
				// The memo shows the localized Reason caption, a line break, then the entry's
				// description.
				string prefix = String.Format("{0}:\r\n", Localized.GetText(Localized.TextString.Reason));
				memoReason.Text = prefix + entry.Description;
				gridControlMessageEntries.DataSource = entry.AffectedItems;
			}
			catch (Exception exc)
			{
				MessageBox.Show(this, exc.Message);
			}
			// These run after the catch, so the grid update is always closed; MoveFirst focuses
			// the first row, the newest by the descending Sent sort.
			gridViewMessageEntries.EndDataUpdate();
			gridViewMessageEntries.MoveFirst();
			this.Cursor = Cursors.Default;
		}

		private void gridViewMessageEntries_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			gridViewMessageEntries.Tag = e.KeyValue;
		}

		private void gridViewMessageEntries_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			gridViewMessageEntries.Tag = null;
			// Int32.MinValue is passed as the previous handle; the handler reads only the focused
			// row handle.
			gridViewMessageEntries_FocusedRowChanged(sender, 
				new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs(Int32.MinValue, gridViewMessageEntries.FocusedRowHandle));
		}

		private void gridViewMessageEntries_CustomDrawFooterCell(object sender, DevExpress.XtraGrid.Views.Grid.FooterCellCustomDrawEventArgs e)
		{
			e.Info.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;

			Rectangle rect = e.Bounds;
			SolidBrush backBrush = e.Cache.GetSolidBrush(Color.Black);
			ControlPaint.DrawBorder(e.Graphics, rect, Color.Black, System.Windows.Forms.ButtonBorderStyle.None);

			// Stays empty when the grid has no rows, so the footer then shows no count.
			string number = "";
			if (gridViewMessageEntries.RowCount > 0)
				number = string.Format("{0} {1}", gridViewMessageEntries.RowCount, Localized.GetText(Localized.TextString.Results));
			e.Appearance.DrawString(e.Cache, number, rect);
			// Handled stops the grid from painting its own footer text over this one.
			e.Handled = true;
		}

		private void contextMenuStrip1_Opening(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// The menu is cancelled unless the mouse is over a node whose record is a
			// PTRevisionEntry; Tag is cleared first so an earlier entry is never reused.
			e.Cancel = true;
			contextMenuStrip1.Tag = null;

			DevExpress.XtraTreeList.TreeListHitInfo info = treeListLog.CalcHitInfo(treeListLog.PointToClient(Control.MousePosition));
			if (info.Node != null)
			{
				PTRevisionEntry entry = treeListLog.GetDataRecordByNode(info.Node) as PTRevisionEntry;
				if (entry != null)
				{
					contextMenuStrip1.Tag = entry;
					e.Cancel = false;
				}
			}
		}

		private void loginDetailsToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Reads the entry stored in Tag by the Opening handler and shows its details
				// modally.
				PTRevisionEntry entry = contextMenuStrip1.Tag as PTRevisionEntry;
				if (entry != null)
				{
					Logins.PTActiveDirectoryObjectDetails adLogin = new Logins.PTActiveDirectoryObjectDetails(entry.LoginID, entry.Header);
                    adLogin.ShowDialog(this);
				}
			}
			catch(Exception exc)
			{
				MessageBox.Show(exc.Message);
			}
		}

		#region Component Designer generated code

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.splitContainerControl1 = new DevExpress.XtraEditors.SplitContainerControl();
			this.splitContainerControl2 = new DevExpress.XtraEditors.SplitContainerControl();
			this.treeListLog = new DevExpress.XtraTreeList.TreeList();
			this.colHeader = new DevExpress.XtraTreeList.Columns.TreeListColumn();
			this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.loginDetailsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.lblLogEntries = new DevExpress.XtraEditors.LabelControl();
			this.memoReason = new DevExpress.XtraEditors.MemoEdit();
			this.gridControlMessageEntries = new DevExpress.XtraGrid.GridControl();
			this.gridViewMessageEntries = new DevExpress.XtraGrid.Views.Grid.GridView();
			this.gridMessageEntryColSent = new DevExpress.XtraGrid.Columns.GridColumn();
			this.gridMessageEntryColSubject = new DevExpress.XtraGrid.Columns.GridColumn();
			this.gridMessageEntryColFrom = new DevExpress.XtraGrid.Columns.GridColumn();
			this.gridMessageEntryTo = new DevExpress.XtraGrid.Columns.GridColumn();
			this.lblMessage = new DevExpress.XtraEditors.LabelControl();
			this.ptMessageView1 = new Vision.Tiers.Presentation.Messages.PTMessageView();
			((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1)).BeginInit();
			this.splitContainerControl1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.splitContainerControl2)).BeginInit();
			this.splitContainerControl2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.treeListLog)).BeginInit();
			this.contextMenuStrip1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.memoReason.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridControlMessageEntries)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridViewMessageEntries)).BeginInit();
			this.SuspendLayout();
			// 
			// splitContainerControl1
			// 
			this.splitContainerControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainerControl1.FixedPanel = DevExpress.XtraEditors.SplitFixedPanel.None;
			this.splitContainerControl1.Horizontal = false;
			this.splitContainerControl1.Location = new System.Drawing.Point(0, 0);
			this.splitContainerControl1.Name = "splitContainerControl1";
			// 
			// splitContainerControl1.Panel1
			// 
			this.splitContainerControl1.Panel1.Controls.Add(this.splitContainerControl2);
			this.splitContainerControl1.Panel1.MinSize = 125;
			this.splitContainerControl1.Panel1.Text = "Panel1";
			// 
			// splitContainerControl1.Panel2
			// 
			this.splitContainerControl1.Panel2.Controls.Add(this.ptMessageView1);
			this.splitContainerControl1.Panel2.MinSize = 50;
			this.splitContainerControl1.Panel2.Text = "Panel2";
			this.splitContainerControl1.Size = new System.Drawing.Size(500, 400);
			this.splitContainerControl1.SplitterPosition = 280;
			this.splitContainerControl1.TabIndex = 0;
			this.splitContainerControl1.Text = "splitContainerControl1";
			// 
			// splitContainerControl2
			// 
			this.splitContainerControl2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainerControl2.FixedPanel = DevExpress.XtraEditors.SplitFixedPanel.None;
			this.splitContainerControl2.Location = new System.Drawing.Point(0, 0);
			this.splitContainerControl2.Name = "splitContainerControl2";
			// 
			// splitContainerControl2.Panel1
			// 
			this.splitContainerControl2.Panel1.Controls.Add(this.treeListLog);
			this.splitContainerControl2.Panel1.Controls.Add(this.lblLogEntries);
			this.splitContainerControl2.Panel1.Controls.Add(this.memoReason);
			this.splitContainerControl2.Panel1.MinSize = 50;
			this.splitContainerControl2.Panel1.Text = "Panel1";
			// 
			// splitContainerControl2.Panel2
			// 
			this.splitContainerControl2.Panel2.Controls.Add(this.gridControlMessageEntries);
			this.splitContainerControl2.Panel2.Controls.Add(this.lblMessage);
			this.splitContainerControl2.Panel2.MinSize = 50;
			this.splitContainerControl2.Panel2.Text = "Panel2";
			this.splitContainerControl2.Size = new System.Drawing.Size(500, 280);
			this.splitContainerControl2.SplitterPosition = 248;
			this.splitContainerControl2.TabIndex = 0;
			this.splitContainerControl2.Text = "splitContainerControl2";
			// 
			// treeListLog
			// 
			this.treeListLog.Appearance.FooterPanel.Options.UseTextOptions = true;
			this.treeListLog.Appearance.FooterPanel.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
			this.treeListLog.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
																									   this.colHeader});
			this.treeListLog.ContextMenuStrip = this.contextMenuStrip1;
			this.treeListLog.Dock = System.Windows.Forms.DockStyle.Fill;
			this.treeListLog.KeyFieldName = "";
			this.treeListLog.Location = new System.Drawing.Point(0, 25);
			this.treeListLog.Name = "treeListLog";
			this.treeListLog.OptionsBehavior.Editable = false;
			this.treeListLog.OptionsBehavior.ResizeNodes = false;
			this.treeListLog.OptionsSelection.EnableAppearanceFocusedCell = false;
			this.treeListLog.OptionsView.ShowColumns = false;
			this.treeListLog.OptionsView.ShowFocusedFrame = false;
			this.treeListLog.OptionsView.ShowIndicator = false;
			this.treeListLog.ParentFieldName = "";
			this.treeListLog.Size = new System.Drawing.Size(248, 190);
			this.treeListLog.TabIndex = 3;
			this.treeListLog.FocusedNodeChanged += new DevExpress.XtraTreeList.FocusedNodeChangedEventHandler(this.treeListLog_FocusedNodeChanged);
			// 
			// colHeader
			// 
			this.colHeader.Caption = "Header";
			this.colHeader.FieldName = "Header";
			this.colHeader.Name = "colHeader";
			this.colHeader.Visible = true;
			this.colHeader.VisibleIndex = 0;
			this.colHeader.Width = 238;
			// 
			// contextMenuStrip1
			// 
			this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
																							   this.loginDetailsToolStripMenuItem});
			this.contextMenuStrip1.Name = "contextMenuStrip1";
			this.contextMenuStrip1.Size = new System.Drawing.Size(134, 26);
			this.contextMenuStrip1.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip1_Opening);
			// 
			// loginDetailsToolStripMenuItem
			// 
			this.loginDetailsToolStripMenuItem.Name = "loginDetailsToolStripMenuItem";
			this.loginDetailsToolStripMenuItem.Size = new System.Drawing.Size(133, 22);
			this.loginDetailsToolStripMenuItem.Text = "Login details";
			this.loginDetailsToolStripMenuItem.Click += new System.EventHandler(this.loginDetailsToolStripMenuItem_Click);
			// 
			// lblLogEntries
			// 
			this.lblLogEntries.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
			this.lblLogEntries.Dock = System.Windows.Forms.DockStyle.Top;
			this.lblLogEntries.Location = new System.Drawing.Point(0, 0);
			this.lblLogEntries.Name = "lblLogEntries";
			this.lblLogEntries.Padding = new System.Windows.Forms.Padding(2);
			this.lblLogEntries.Size = new System.Drawing.Size(248, 25);
			this.lblLogEntries.TabIndex = 16;
			this.lblLogEntries.Text = "Log entries";
			// 
			// memoReason
			// 
			this.memoReason.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.memoReason.Location = new System.Drawing.Point(0, 215);
			this.memoReason.Name = "memoReason";
			this.memoReason.Properties.ReadOnly = true;
			this.memoReason.Size = new System.Drawing.Size(248, 65);
			this.memoReason.TabIndex = 14;
			// 
			// gridControlMessageEntries
			// 
			this.gridControlMessageEntries.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gridControlMessageEntries.Location = new System.Drawing.Point(0, 25);
			this.gridControlMessageEntries.LookAndFeel.UseWindowsXPTheme = true;
			this.gridControlMessageEntries.MainView = this.gridViewMessageEntries;
			this.gridControlMessageEntries.Name = "gridControlMessageEntries";
			this.gridControlMessageEntries.Size = new System.Drawing.Size(246, 255);
			this.gridControlMessageEntries.TabIndex = 15;
			this.gridControlMessageEntries.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
																													 this.gridViewMessageEntries});
			// 
			// gridViewMessageEntries
			// 
			this.gridViewMessageEntries.Appearance.FooterPanel.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(247)), ((System.Byte)(245)), ((System.Byte)(241)));
			this.gridViewMessageEntries.Appearance.FooterPanel.Options.UseBackColor = true;
			this.gridViewMessageEntries.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
																										  this.gridMessageEntryColSent,
																										  this.gridMessageEntryColSubject,
																										  this.gridMessageEntryColFrom,
																										  this.gridMessageEntryTo});
			this.gridViewMessageEntries.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.RowFocus;
			this.gridViewMessageEntries.GridControl = this.gridControlMessageEntries;
			this.gridViewMessageEntries.Name = "gridViewMessageEntries";
			this.gridViewMessageEntries.OptionsBehavior.Editable = false;
			this.gridViewMessageEntries.OptionsCustomization.AllowFilter = false;
			this.gridViewMessageEntries.OptionsCustomization.AllowGroup = false;
			this.gridViewMessageEntries.OptionsDetail.EnableMasterViewMode = false;
			this.gridViewMessageEntries.OptionsMenu.EnableColumnMenu = false;
			this.gridViewMessageEntries.OptionsMenu.EnableFooterMenu = false;
			this.gridViewMessageEntries.OptionsMenu.EnableGroupPanelMenu = false;
			this.gridViewMessageEntries.OptionsNavigation.EnterMoveNextColumn = true;
			this.gridViewMessageEntries.OptionsSelection.EnableAppearanceFocusedCell = false;
			this.gridViewMessageEntries.OptionsSelection.UseIndicatorForSelection = false;
			this.gridViewMessageEntries.OptionsView.ShowDetailButtons = false;
			this.gridViewMessageEntries.OptionsView.ShowFooter = true;
			this.gridViewMessageEntries.OptionsView.ShowGroupPanel = false;
			this.gridViewMessageEntries.OptionsView.ShowIndicator = false;
			this.gridViewMessageEntries.OptionsView.ShowVertLines = false;
			this.gridViewMessageEntries.PaintStyleName = "WindowsXP";
			this.gridViewMessageEntries.SortInfo.AddRange(new DevExpress.XtraGrid.Columns.GridColumnSortInfo[] {
																												   new DevExpress.XtraGrid.Columns.GridColumnSortInfo(this.gridMessageEntryColSent, DevExpress.Data.ColumnSortOrder.Descending)});
			this.gridViewMessageEntries.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.gridViewMessageEntries_FocusedRowChanged);
			this.gridViewMessageEntries.CustomDrawFooterCell += new DevExpress.XtraGrid.Views.Grid.FooterCellCustomDrawEventHandler(this.gridViewMessageEntries_CustomDrawFooterCell);
			this.gridViewMessageEntries.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gridViewMessageEntries_KeyDown);
			this.gridViewMessageEntries.KeyUp += new System.Windows.Forms.KeyEventHandler(this.gridViewMessageEntries_KeyUp);
			// 
			// gridMessageEntryColSent
			// 
			this.gridMessageEntryColSent.Caption = "Sent";
			this.gridMessageEntryColSent.DisplayFormat.FormatString = "d";
			this.gridMessageEntryColSent.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
			this.gridMessageEntryColSent.FieldName = "DateSent";
			this.gridMessageEntryColSent.Name = "gridMessageEntryColSent";
			this.gridMessageEntryColSent.SummaryItem.SummaryType = DevExpress.Data.SummaryItemType.Count;
			this.gridMessageEntryColSent.UnboundType = DevExpress.Data.UnboundColumnType.DateTime;
			this.gridMessageEntryColSent.Visible = true;
			this.gridMessageEntryColSent.VisibleIndex = 0;
			this.gridMessageEntryColSent.Width = 99;
			// 
			// gridMessageEntryColSubject
			// 
			this.gridMessageEntryColSubject.Caption = "Subject";
			this.gridMessageEntryColSubject.FieldName = "Subject";
			this.gridMessageEntryColSubject.Name = "gridMessageEntryColSubject";
			this.gridMessageEntryColSubject.Visible = true;
			this.gridMessageEntryColSubject.VisibleIndex = 1;
			// 
			// gridMessageEntryColFrom
			// 
			this.gridMessageEntryColFrom.Caption = "From";
			this.gridMessageEntryColFrom.FieldName = "From";
			this.gridMessageEntryColFrom.Name = "gridMessageEntryColFrom";
			this.gridMessageEntryColFrom.Visible = true;
			this.gridMessageEntryColFrom.VisibleIndex = 2;
			this.gridMessageEntryColFrom.Width = 231;
			// 
			// gridMessageEntryTo
			// 
			this.gridMessageEntryTo.Caption = "To";
			this.gridMessageEntryTo.FieldName = "To";
			this.gridMessageEntryTo.Name = "gridMessageEntryTo";
			this.gridMessageEntryTo.Visible = true;
			this.gridMessageEntryTo.VisibleIndex = 3;
			// 
			// lblMessage
			// 
			this.lblMessage.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
			this.lblMessage.Dock = System.Windows.Forms.DockStyle.Top;
			this.lblMessage.Location = new System.Drawing.Point(0, 0);
			this.lblMessage.Name = "lblMessage";
			this.lblMessage.Padding = new System.Windows.Forms.Padding(2);
			this.lblMessage.Size = new System.Drawing.Size(246, 25);
			this.lblMessage.TabIndex = 18;
			this.lblMessage.Text = "Messages";
			// 
			// ptMessageView1
			// 
			this.ptMessageView1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ptMessageView1.Location = new System.Drawing.Point(0, 0);
			this.ptMessageView1.Name = "ptMessageView1";
			this.ptMessageView1.Size = new System.Drawing.Size(500, 114);
			this.ptMessageView1.Source = null;
			this.ptMessageView1.TabIndex = 0;
			// 
			// PTRevisionLogControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.splitContainerControl1);
			this.Name = "PTRevisionLogControl";
			this.Size = new System.Drawing.Size(500, 400);
			((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1)).EndInit();
			this.splitContainerControl1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.splitContainerControl2)).EndInit();
			this.splitContainerControl2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.treeListLog)).EndInit();
			this.contextMenuStrip1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.memoReason.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridControlMessageEntries)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridViewMessageEntries)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
