/*
 * Shows a multi-select grid of PTMessage rows above an optional preview pane, and reports focus
 * and commit requests through two events. The DataSource setter rebinds the grid and then previews
 * the first row. Focus changes, the Preview toggle and arrow-key release all go through
 * gridMessageList_FocusedRowChanged, which fills ptMessageView1. The view's Tag is shared state:
 * the setter and KeyDown write it, the setter's finally and KeyUp clear it, and the focus handler
 * reads it to skip previews during a rebind or while an arrow key is held. CustomDrawCell swaps
 * the icon columns for images and strikes through rows flagged ENTRYFLAGS_NOTARCHIVE, which are
 * the same rows the context-menu command leaves out when it raises SelectionCommitToRevision.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Repository;
using DevExpress.Data;

using Vision.Common;
using Vision.Common.Enums;
using Vision.Common.Identifiers;
using Vision.Tiers.Presentation.Messages;
using Vision.Tiers.Presentation;
using Vision.Tiers.Business.Search;

namespace Vision.Configuration 
{
    /// <summary>
    /// The layout comes from InitializeComponent: the grid sits in the top panel of a vertical
    /// split and the preview control in the bottom one, and the grid's context menu holds the
    /// single commit command.
    /// </summary>
    public class MessageGrid : DevExpress.XtraEditors.XtraUserControl 
    {
        #region Events

        /// <summary>
        /// Event that takes a collection of ID's and adds them to the committed revision
        /// </summary>
        public event SelectionCommitToRevision_EventHandler SelectionCommitToRevision;

        /// <summary>
        /// Event that takes the ID of a selected message
        /// </summary>
        public event SelectionChanged_EventHandler SelectionChanged;


        #endregion

        #region Constructor

        
        public MessageGrid()
        {
            // Creates every child control and attaches all grid and menu handlers. DataSource,
            // Preview and each handler dereference these fields, so no other member can be used
            // before this runs.
            InitializeComponent();
        }

        #endregion

        #region Public members

        /// <summary>
        /// Message list filled onto the grid.
        /// </summary>
        public List<PTMessage> DataSource
        {
            // Returns the list last assigned, or null before any assignment.
            get { return _MessageData; }
            set
            { 
                // Tag 40 tells gridMessageList_FocusedRowChanged to skip previewing while the grid
                // rebinds, so no preview loads for rows that are about to be replaced. The finally
                // block always clears it, even if the bind throws.
                gridMessageList.Tag = 40;
                // Empties the preview first. If the new list has no rows, nothing below refills
                // it, so the pane stays blank.
                ptMessageView1.Source = null;

                 try
                {
                    // Batches the rebind so the grid repaints once at EndUpdate rather than once
                    // per change.
                    gridMessages.BeginUpdate();

                    // The field is set before the grid bind, so the getter already returns the new
                    // list even if binding throws.
                    _MessageData = value;
                    gridMessages.DataSource = value;

                    gridMessages.EndUpdate();
                }
                catch
                {
                    throw;
                }
                finally
                {
                    gridMessageList.Tag = null;
                }
                
                // With a null or empty list the view has no rows, so this block is skipped and the
                // preview stays cleared from above.
                if (gridMessageList.RowCount > 0)
                {
                    // Clear selection because the last focus is always applied
                    gridMessageList.ClearSelection();

                    // Focuses the first row in display order. The designer's default sort is
                    // DateSent descending, so unless the user re-sorts, the newest message is
                    // previewed.
                    gridMessageList.MoveFirst();
                    // Calls the handler directly with Int32.MinValue as the previous handle,
                    // because MoveFirst may not raise FocusedRowChanged when row 0 was already
                    // focused, and the Tag guard blocked the preview during the rebind.
                    gridMessageList_FocusedRowChanged(this, new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs(System.Int32.MinValue, gridMessageList.FocusedRowHandle));
                }
              
             }
        }

        /// <summary>
        /// Preview the message.
        /// </summary>
        public bool Preview
        {
            // Reads as true only when both panels show. Panel1 alone, or any other visibility
            // value, reads as false.
            get { return splitContainerControl1.PanelVisibility == DevExpress.XtraEditors.SplitPanelVisibility.Both; }
            set
            {             
                // Setting true runs the preview handler even when the pane was already visible, so
                // it also reloads the current message.
                if (value)
                {
                    splitContainerControl1.PanelVisibility = DevExpress.XtraEditors.SplitPanelVisibility.Both;

                    // Showing the pane again refreshes it right away for the focused row, since
                    // the handler returned early while the pane was hidden.
                    gridMessageList_FocusedRowChanged(this, new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs(System.Int32.MinValue, gridMessageList.FocusedRowHandle));
                }
                else
                {
                    // Clear the source before hiding so the pane holds no stale message when it is
                    // shown again.
                    ptMessageView1.Source = null;
                    // Panel1 holds the grid, so hiding the preview leaves the grid filling the
                    // whole split.
                    splitContainerControl1.PanelVisibility = DevExpress.XtraEditors.SplitPanelVisibility.Panel1;
                }
            }
        }

        #endregion

        #region Private members
        
        /// <summary>
        /// Backing list for DataSource. The same object is handed to gridMessages.DataSource.
        /// </summary>
        private List<PTMessage> _MessageData;

        #endregion

        #region Events methods

        /// <summary>
        /// Draw custom cell
        /// </summary>
        internal void gridMessageList_CustomDrawCell(object sender, DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventArgs e)
        {
            // Convert
            if (e.CellValue != DBNull.Value)
            {
                // Cases key on the bound field name, not the column name, so the Priority column
                // matches as Importance and the Attachment column as HasAttachments.
                switch (e.Column.FieldName)
                {
                    // Draws image 3 for every row whatever the value, so this column shows a fixed
                    // icon.
                    case "MessageClass":
                        // draw image
                        e.Graphics.DrawImageUnscaled(imageList2.Images[3], e.Bounds);
                        e.Handled = true;
                        break;

                    // When the value is false nothing is drawn, but the cell is still Handled, so
                    // no "False" text appears.
                    case "HasAttachments":
                        // draw image
                        if ((bool)e.CellValue)
                            e.Graphics.DrawImageUnscaled(imageList2.Images[4], e.Bounds);
                        e.Handled = true;
                        break;

                    // Only the display text changes; the cell is not marked Handled, so the grid
                    // still paints it, and sorting uses the underlying numeric size.
                    case "Size":
                        // convert the size
                        string sizestr = ToolBox.FormatSize(Convert.ToInt64(e.CellValue), 0);
                        e.DisplayText = sizestr;
                        break;

                    case "Importance":
                        // NORMAL or other importance values get no icon but are still marked
                        // Handled, so the raw enum text is never painted.
                        if ((IMPORTANCE)e.CellValue == IMPORTANCE.HIGH)
                        {
                            e.Graphics.DrawImageUnscaled(imageList2.Images[1], e.Bounds);
                        }
                        else if ((IMPORTANCE)e.CellValue == IMPORTANCE.LOW)
                        {
                            e.Graphics.DrawImageUnscaled(imageList2.Images[0], e.Bounds);
                        }
                        e.Handled = true;
                        break;
                }
            }

            // Runs for every cell, including those already marked Handled above, so the
            // strike-through line crosses the icon columns as well and spans the whole row.
            PTMessage source = gridMessageList.GetRow(e.RowHandle) as PTMessage;
            // Tests only the ENTRYFLAGS_NOTARCHIVE bit, so other flags set on the same row do not
            // affect it.
            if (source != null && (source.Flags & ENTRYFLAGS.ENTRYFLAGS_NOTARCHIVE) == ENTRYFLAGS.ENTRYFLAGS_NOTARCHIVE)
            {
                // The line runs through the vertical middle of the cell, inset one pixel at each
                // side. Adjacent cells join into one line across the row.
                e.Graphics.DrawLine(new Pen(Color.DarkRed), e.Bounds.Left + 1, e.Bounds.Y + (e.Bounds.Height / 2), e.Bounds.Right - 1, e.Bounds.Y + (e.Bounds.Height / 2));
            }

        }

        /// <summary>
        /// Selected Message changed
        /// </summary>
        private void gridMessageList_SelectionChanged(object sender, DevExpress.Data.SelectionChangedEventArgs e)
        {
            // Reports the focused row, not the whole selection. With several rows selected only
            // one id is sent, and nothing is raised when the focused handle holds no PTMessage.
            PTMessage source = this.gridMessageList.GetRow(this.gridMessageList.FocusedRowHandle) as PTMessage;
            if (source != null && this.SelectionChanged != null)
                this.SelectionChanged(source.EntryID);
        }

        /// <summary>
        /// Focused Message changed
        /// </summary>
        private void gridMessageList_FocusedRowChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs e)
        {
            // Only preview when adviced
            if (!Preview) return;

            // Tag doubles as a state flag: 40 is set only by the DataSource setter, and 38 is the
            // KeyValue of the Up arrow stored by gridMessageList_KeyDown. Down (40) shares its
            // value with the rebind marker, so both suppress the preview the same way.
            if (gridMessageList.Tag is int)
            {
                //DataSource added, do not update
                if ((int)gridMessageList.Tag == 40)
                {
                    return;
                }

                //preview updating
                if ((int)gridMessageList.Tag == 38)
                {
                    //update after key up or down!
                    return;
                }
            }

            // The cursor reset at the end is outside a finally block; the catch swallows every
            // exception, so it still runs unless MessageBox.Show itself throws.
            Cursor = Cursors.WaitCursor;

            // Runs when Preview is on and no browsing or rebind flag is set, whether called by the
            // grid or directly by DataSource, Preview or KeyUp.
            try
            {
                // Show item if one item is selected and being previewed at the moment
                PTMessage source = null;
                // Previews only when exactly one row is selected; with none or several selected
                // the pane is emptied.
                if (gridMessageList.RowCount > 0 && gridMessageList.GetSelectedRows().Length == 1) source = gridMessageList.GetRow(e.FocusedRowHandle) as PTMessage;
                if (source != null)
                {
                    // ptMessageView1 is given the row object itself, the same instance held in the
                    // bound list.
                    ptMessageView1.Source = source;
                }
                else
                {
                    ptMessageView1.Source = null;
                }


            }
            catch (Exception err)
            {
                // Unlike the other handlers, this shows the full exception text including the
                // stack trace, not just the message.
                MessageBox.Show(err.ToString());
            }

            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Grid Row Double Clicked
        /// </summary>
        private void gridMessageList_DoubleClick(object sender, System.EventArgs e)
        {
            // Hitting a group row or empty space leaves FocusedRowHandle negative, so the wait
            // cursor simply flips back.
            Cursor = Cursors.WaitCursor;

            try
            {
                // A negative handle means no data row is focused, such as a group row or an empty
                // grid, so double-clicking there opens nothing.
                if (this.gridMessageList.FocusedRowHandle > -1)
                {
                    // Message needs to open
                    PTMessage source = gridMessageList.GetRow(gridMessageList.FocusedRowHandle) as PTMessage;

                    // Each double-click opens a new modeless window. Show returns at once, so
                    // several messages can be open side by side.
                    PTMessageShow objPTMessageShow = new PTMessageShow(source);
                    objPTMessageShow.Show();
                }


            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);
            }


            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Add the current selection to the uncommited revision items
        /// </summary>
        private void addToUncommitedRevisionItemsToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            Cursor = Cursors.WaitCursor;

            // With no subscriber the menu item does nothing beyond flashing the wait cursor.
            if (this.SelectionCommitToRevision != null)
            {
                try
                {                

                    // Select new item
                    List<MessageShortTermIdentifier> ids = new List<MessageShortTermIdentifier>();
                    // Each selected handle is looked up separately. Handles whose row is not a
                    // PTMessage fail the cast and are skipped by the null check below.
                    foreach (int row in this.gridMessageList.GetSelectedRows())
                    {
                        PTMessage source = this.gridMessageList.GetRow(row) as PTMessage;
                        // Rows flagged ENTRYFLAGS_NOTARCHIVE are left out. These are the same rows
                        // CustomDrawCell strikes through, so the user can see which selected rows
                        // will be skipped.
                        if (source != null && (source.Flags & ENTRYFLAGS.ENTRYFLAGS_NOTARCHIVE) != ENTRYFLAGS.ENTRYFLAGS_NOTARCHIVE)
                        {
                            // Ids are added in the order GetSelectedRows returns the handles, not
                            // in display order.
                            ids.Add(source.EntryID);
                        }
                    }

                    // The event fires only when at least one eligible id remains; a selection of
                    // only not-archived rows does nothing.
                    if (ids.Count > 0)
                        this.SelectionCommitToRevision(ids); 
                }
                catch (Exception err)
                {
                    // The event is raised inside the try, so an exception thrown by a subscriber
                    // is also caught and shown here.
                    MessageBox.Show(err.Message);
                }
            }
            
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Attached to gridMessages in InitializeComponent but empty. All rebind work happens in
        /// the DataSource setter.
        /// </summary>
        private void gridMessages_DataSourceChanged(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Attached to the view in InitializeComponent and likewise empty.
        /// </summary>
        private void gridMessageList_DataSourceChanged(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Remember the key while browsing up or down, the preview waits for the key release
        /// </summary>
        private void gridMessageList_KeyDown(object sender, KeyEventArgs e)
        {
            // Reset first so that a key other than Up or Down clears any stale browsing flag and
            // lets focus changes preview again.
            gridMessageList.Tag = null;

            if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
            {
                // Stores the key value as a boxed int. The focus handler checks the Tag with "is
                // int", so a value of any other type would not block previews.
                gridMessageList.Tag = e.KeyValue;
            }
        }

        /// <summary>
        /// Update the preview after browsing up or down
        /// </summary>
        private void gridMessageList_KeyUp(object sender, KeyEventArgs e)
        {
            // Clear the flag before calling the handler, otherwise the stored 38 or 40 would make
            // it return early.
            gridMessageList.Tag = null;

            if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
            {
                // One preview for the row reached when the key is released, instead of one for
                // every row passed while the key repeats.
                gridMessageList_FocusedRowChanged(this, new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs(System.Int32.MinValue, gridMessageList.FocusedRowHandle));
            }
        }

     
        #endregion

        #region Designer

        /// <summary>
        /// components owns the context menu and the image list, which were created with it as their
        /// container. Child controls in Controls are released by base.Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// MultiSelect is on, which is why the focus handler checks for exactly one selected row.
        /// Editing is off, and the default sort is DateSent descending. Seven handlers are attached
        /// to gridMessageList and only the DataSourceChanged handler to gridMessages. The To column
        /// is created but never made visible.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MessageGrid));
            this.panel1 = new System.Windows.Forms.Panel();
            this.splitContainerControl1 = new DevExpress.XtraEditors.SplitContainerControl();
            this.gridMessages = new DevExpress.XtraGrid.GridControl();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.addToUncommitedRevisionItemsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.gridMessageList = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridColMessagesPriority = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColMessagesMessageClass = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColMessagesAttachment = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColMessagesSubject = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColMessagesFrom = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColMessagesTo = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColMessagesSent = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColMessagesReceived = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColMessagesVersion = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColMessagesOwner = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColMessagesPath = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColMessagesSize = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.ptMessageView1 = new Vision.Tiers.Presentation.Messages.PTMessageView();
            this.imageList2 = new System.Windows.Forms.ImageList(this.components);
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1)).BeginInit();
            this.splitContainerControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridMessages)).BeginInit();
            this.contextMenuStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridMessageList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.splitContainerControl1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(400, 432);
            this.panel1.TabIndex = 0;
            // 
            // splitContainerControl1
            // 
            this.splitContainerControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerControl1.Horizontal = false;
            this.splitContainerControl1.Location = new System.Drawing.Point(0, 0);
            this.splitContainerControl1.Name = "splitContainerControl1";
            this.splitContainerControl1.Panel1.Controls.Add(this.gridMessages);
            this.splitContainerControl1.Panel1.MinSize = 150;
            this.splitContainerControl1.Panel1.Text = "Panel1";
            this.splitContainerControl1.Panel2.Controls.Add(this.ptMessageView1);
            this.splitContainerControl1.Panel2.MinSize = 50;
            this.splitContainerControl1.Panel2.Text = "Panel2";
            this.splitContainerControl1.Size = new System.Drawing.Size(400, 432);
            this.splitContainerControl1.SplitterPosition = 376;
            this.splitContainerControl1.TabIndex = 3;
            this.splitContainerControl1.Text = "splitContainerControl1";
            // 
            // gridMessages
            // 
            this.gridMessages.ContextMenuStrip = this.contextMenuStrip1;
            this.gridMessages.DataMember = "message";
            this.gridMessages.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridMessages.Location = new System.Drawing.Point(0, 0);
            this.gridMessages.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Office2003;
            this.gridMessages.LookAndFeel.UseDefaultLookAndFeel = false;
            this.gridMessages.LookAndFeel.UseWindowsXPTheme = true;
            this.gridMessages.MainView = this.gridMessageList;
            this.gridMessages.Name = "gridMessages";
            this.gridMessages.Size = new System.Drawing.Size(400, 376);
            this.gridMessages.TabIndex = 2;
            this.gridMessages.TabStop = false;
            this.gridMessages.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridMessageList,
            this.gridView1});
            this.gridMessages.DataSourceChanged += new System.EventHandler(this.gridMessages_DataSourceChanged);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addToUncommitedRevisionItemsToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(235, 26);
            // 
            // addToUncommitedRevisionItemsToolStripMenuItem
            // 
            this.addToUncommitedRevisionItemsToolStripMenuItem.Name = "addToUncommitedRevisionItemsToolStripMenuItem";
            this.addToUncommitedRevisionItemsToolStripMenuItem.Size = new System.Drawing.Size(234, 22);
            this.addToUncommitedRevisionItemsToolStripMenuItem.Text = "Add to uncommited compliance items";
            this.addToUncommitedRevisionItemsToolStripMenuItem.Click += new System.EventHandler(this.addToUncommitedRevisionItemsToolStripMenuItem_Click);
            // 
            // gridMessageList
            // 
            this.gridMessageList.Appearance.GroupRow.ForeColor = System.Drawing.Color.FromArgb(55, 104, 185);
            this.gridMessageList.Appearance.GroupRow.Options.UseForeColor = true;
            this.gridMessageList.Appearance.HorzLine.BackColor = System.Drawing.Color.Gainsboro;
            this.gridMessageList.Appearance.HorzLine.BackColor2 = System.Drawing.SystemColors.Window;
            this.gridMessageList.Appearance.HorzLine.BorderColor = System.Drawing.Color.Gainsboro;
            this.gridMessageList.Appearance.HorzLine.ForeColor = System.Drawing.Color.Gainsboro;
            this.gridMessageList.Appearance.HorzLine.Options.UseBackColor = true;
            this.gridMessageList.Appearance.HorzLine.Options.UseBorderColor = true;
            this.gridMessageList.Appearance.HorzLine.Options.UseForeColor = true;
            this.gridMessageList.Appearance.RowSeparator.BackColor = System.Drawing.Color.WhiteSmoke;
            this.gridMessageList.Appearance.RowSeparator.BackColor2 = System.Drawing.Color.WhiteSmoke;
            this.gridMessageList.Appearance.RowSeparator.BorderColor = System.Drawing.Color.WhiteSmoke;
            this.gridMessageList.Appearance.RowSeparator.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.gridMessageList.Appearance.RowSeparator.Options.UseBackColor = true;
            this.gridMessageList.Appearance.RowSeparator.Options.UseBorderColor = true;
            this.gridMessageList.Appearance.RowSeparator.Options.UseForeColor = true;
            this.gridMessageList.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gridColMessagesPriority,
            this.gridColMessagesMessageClass,
            this.gridColMessagesAttachment,
            this.gridColMessagesSubject,
            this.gridColMessagesFrom,
            this.gridColMessagesTo,
            this.gridColMessagesSent,
            this.gridColMessagesReceived,
            this.gridColMessagesVersion,
            this.gridColMessagesOwner,
            this.gridColMessagesPath,
            this.gridColMessagesSize});
            this.gridMessageList.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.None;
            this.gridMessageList.GridControl = this.gridMessages;
            this.gridMessageList.GroupFormat = "[#image]{1} {2}";
            this.gridMessageList.GroupSummary.AddRange(new DevExpress.XtraGrid.GridSummaryItem[] {
            new DevExpress.XtraGrid.GridGroupSummaryItem(DevExpress.Data.SummaryItemType.Count, "Subject", ((DevExpress.XtraGrid.Columns.GridColumn)(null)), "({0} items)")});
            this.gridMessageList.Name = "gridMessageList";
            this.gridMessageList.OptionsBehavior.Editable = false;
            this.gridMessageList.OptionsFilter.AllowColumnMRUFilterList = false;
            this.gridMessageList.OptionsFilter.AllowFilterEditor = false;
            this.gridMessageList.OptionsFilter.AllowMRUFilterList = false;
            this.gridMessageList.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.gridMessageList.OptionsSelection.MultiSelect = true;
            this.gridMessageList.OptionsView.ShowGroupedColumns = true;
            this.gridMessageList.OptionsView.ShowGroupPanel = false;
            this.gridMessageList.OptionsView.ShowIndicator = false;
            this.gridMessageList.OptionsView.ShowVertLines = false;
            this.gridMessageList.PaintStyleName = "WindowsXP";
            this.gridMessageList.ShowButtonMode = DevExpress.XtraGrid.Views.Base.ShowButtonModeEnum.Default;
            this.gridMessageList.SortInfo.AddRange(new DevExpress.XtraGrid.Columns.GridColumnSortInfo[] {
            new DevExpress.XtraGrid.Columns.GridColumnSortInfo(this.gridColMessagesSent, DevExpress.Data.ColumnSortOrder.Descending)});
            this.gridMessageList.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.gridMessageList_FocusedRowChanged);
            this.gridMessageList.SelectionChanged += new DevExpress.Data.SelectionChangedEventHandler(this.gridMessageList_SelectionChanged);
            this.gridMessageList.DataSourceChanged += new System.EventHandler(this.gridMessageList_DataSourceChanged);
            this.gridMessageList.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gridMessageList_KeyDown);
            this.gridMessageList.CustomDrawCell += new DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventHandler(this.gridMessageList_CustomDrawCell);
            this.gridMessageList.DoubleClick += new System.EventHandler(this.gridMessageList_DoubleClick);
            this.gridMessageList.KeyUp += new System.Windows.Forms.KeyEventHandler(this.gridMessageList_KeyUp);
            // 
            // gridColMessagesPriority
            // 
            this.gridColMessagesPriority.Caption = "Priority";
            this.gridColMessagesPriority.FieldName = "Importance";
            this.gridColMessagesPriority.ImageIndex = 0;
            this.gridColMessagesPriority.MinWidth = 10;
            this.gridColMessagesPriority.Name = "gridColMessagesPriority";
            this.gridColMessagesPriority.OptionsColumn.AllowSize = false;
            this.gridColMessagesPriority.OptionsColumn.FixedWidth = true;
            this.gridColMessagesPriority.OptionsColumn.ShowCaption = false;
            this.gridColMessagesPriority.OptionsFilter.AllowFilter = false;
            this.gridColMessagesPriority.ToolTip = "Importance";
            this.gridColMessagesPriority.Visible = true;
            this.gridColMessagesPriority.VisibleIndex = 0;
            this.gridColMessagesPriority.Width = 22;
            // 
            // gridColMessagesMessageClass
            // 
            this.gridColMessagesMessageClass.Caption = "MessageClass";
            this.gridColMessagesMessageClass.FieldName = "MessageClass";
            this.gridColMessagesMessageClass.ImageIndex = 1;
            this.gridColMessagesMessageClass.MinWidth = 22;
            this.gridColMessagesMessageClass.Name = "gridColMessagesMessageClass";
            this.gridColMessagesMessageClass.OptionsColumn.AllowEdit = false;
            this.gridColMessagesMessageClass.OptionsColumn.AllowSize = false;
            this.gridColMessagesMessageClass.OptionsColumn.FixedWidth = true;
            this.gridColMessagesMessageClass.OptionsColumn.ReadOnly = true;
            this.gridColMessagesMessageClass.OptionsColumn.ShowCaption = false;
            this.gridColMessagesMessageClass.OptionsFilter.AllowFilter = false;
            this.gridColMessagesMessageClass.Visible = true;
            this.gridColMessagesMessageClass.VisibleIndex = 1;
            this.gridColMessagesMessageClass.Width = 22;
            // 
            // gridColMessagesAttachment
            // 
            this.gridColMessagesAttachment.Caption = "Attachment";
            this.gridColMessagesAttachment.FieldName = "HasAttachments";
            this.gridColMessagesAttachment.ImageIndex = 2;
            this.gridColMessagesAttachment.MinWidth = 22;
            this.gridColMessagesAttachment.Name = "gridColMessagesAttachment";
            this.gridColMessagesAttachment.OptionsColumn.AllowEdit = false;
            this.gridColMessagesAttachment.OptionsColumn.AllowSize = false;
            this.gridColMessagesAttachment.OptionsColumn.FixedWidth = true;
            this.gridColMessagesAttachment.OptionsColumn.ShowCaption = false;
            this.gridColMessagesAttachment.OptionsFilter.AllowFilter = false;
            this.gridColMessagesAttachment.ToolTip = "Attachment";
            this.gridColMessagesAttachment.Visible = true;
            this.gridColMessagesAttachment.VisibleIndex = 2;
            this.gridColMessagesAttachment.Width = 22;
            // 
            // gridColMessagesSubject
            // 
            this.gridColMessagesSubject.Caption = "Subject";
            this.gridColMessagesSubject.FieldName = "Subject";
            this.gridColMessagesSubject.GroupInterval = DevExpress.XtraGrid.ColumnGroupInterval.Alphabetical;
            this.gridColMessagesSubject.Name = "gridColMessagesSubject";
            this.gridColMessagesSubject.OptionsFilter.AllowFilter = false;
            this.gridColMessagesSubject.ToolTip = "Subject";
            this.gridColMessagesSubject.Visible = true;
            this.gridColMessagesSubject.VisibleIndex = 3;
            this.gridColMessagesSubject.Width = 133;
            // 
            // gridColMessagesFrom
            // 
            this.gridColMessagesFrom.Caption = "From";
            this.gridColMessagesFrom.FieldName = "From";
            this.gridColMessagesFrom.Name = "gridColMessagesFrom";
            this.gridColMessagesFrom.OptionsFilter.AllowFilter = false;
            this.gridColMessagesFrom.ToolTip = "From";
            this.gridColMessagesFrom.Visible = true;
            this.gridColMessagesFrom.VisibleIndex = 4;
            this.gridColMessagesFrom.Width = 37;
            // 
            // gridColMessagesTo
            // 
            this.gridColMessagesTo.Caption = "To";
            this.gridColMessagesTo.FieldName = "To";
            this.gridColMessagesTo.Name = "gridColMessagesTo";
            // 
            // gridColMessagesSent
            // 
            this.gridColMessagesSent.Caption = "Sent";
            this.gridColMessagesSent.DisplayFormat.FormatString = "g";
            this.gridColMessagesSent.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.gridColMessagesSent.FieldName = "DateSent";
            this.gridColMessagesSent.GroupInterval = DevExpress.XtraGrid.ColumnGroupInterval.DateRange;
            this.gridColMessagesSent.Name = "gridColMessagesSent";
            this.gridColMessagesSent.OptionsFilter.AllowFilter = false;
            this.gridColMessagesSent.ToolTip = "Sent";
            this.gridColMessagesSent.Visible = true;
            this.gridColMessagesSent.VisibleIndex = 5;
            this.gridColMessagesSent.Width = 41;
            // 
            // gridColMessagesReceived
            // 
            this.gridColMessagesReceived.Caption = "Received";
            this.gridColMessagesReceived.DisplayFormat.FormatString = "g";
            this.gridColMessagesReceived.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.gridColMessagesReceived.FieldName = "DateReceived";
            this.gridColMessagesReceived.GroupInterval = DevExpress.XtraGrid.ColumnGroupInterval.DateRange;
            this.gridColMessagesReceived.Name = "gridColMessagesReceived";
            this.gridColMessagesReceived.OptionsFilter.AllowFilter = false;
            this.gridColMessagesReceived.ToolTip = "Received";
            this.gridColMessagesReceived.Visible = true;
            this.gridColMessagesReceived.VisibleIndex = 6;
            this.gridColMessagesReceived.Width = 41;
            // 
            // gridColMessagesVersion
            // 
            this.gridColMessagesVersion.Caption = "Ver.";
            this.gridColMessagesVersion.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.gridColMessagesVersion.FieldName = "Version";
            this.gridColMessagesVersion.Name = "gridColMessagesVersion";
            this.gridColMessagesVersion.OptionsColumn.FixedWidth = true;
            this.gridColMessagesVersion.OptionsFilter.AllowFilter = false;
            this.gridColMessagesVersion.ToolTip = "Version";
            this.gridColMessagesVersion.Visible = true;
            this.gridColMessagesVersion.VisibleIndex = 8;
            this.gridColMessagesVersion.Width = 40;
            // 
            // gridColMessagesOwner
            // 
            this.gridColMessagesOwner.Caption = "Owner";
            this.gridColMessagesOwner.FieldName = "Owner";
            this.gridColMessagesOwner.Name = "gridColMessagesOwner";
            this.gridColMessagesOwner.OptionsFilter.AllowFilter = false;
            this.gridColMessagesOwner.ToolTip = "Owner";
            this.gridColMessagesOwner.Visible = true;
            this.gridColMessagesOwner.VisibleIndex = 9;
            this.gridColMessagesOwner.Width = 68;
            // 
            // gridColMessagesPath
            // 
            this.gridColMessagesPath.Caption = "Path";
            this.gridColMessagesPath.FieldName = "Path";
            this.gridColMessagesPath.Name = "gridColMessagesPath";
            this.gridColMessagesPath.OptionsFilter.AllowFilter = false;
            this.gridColMessagesPath.ToolTip = "Path";
            this.gridColMessagesPath.Visible = true;
            this.gridColMessagesPath.VisibleIndex = 10;
            this.gridColMessagesPath.Width = 111;
            // 
            // gridColMessagesSize
            // 
            this.gridColMessagesSize.Caption = "Size";
            this.gridColMessagesSize.FieldName = "Size";
            this.gridColMessagesSize.Name = "gridColMessagesSize";
            this.gridColMessagesSize.OptionsFilter.AllowFilter = false;
            this.gridColMessagesSize.ToolTip = "Size";
            this.gridColMessagesSize.Visible = true;
            this.gridColMessagesSize.VisibleIndex = 7;
            this.gridColMessagesSize.Width = 37;
            // 
            // gridView1
            // 
            this.gridView1.GridControl = this.gridMessages;
            this.gridView1.Name = "gridView1";
            // 
            // ptMessageView1
            // 
            this.ptMessageView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ptMessageView1.Location = new System.Drawing.Point(0, 0);
            this.ptMessageView1.Name = "ptMessageView1";
            this.ptMessageView1.Size = new System.Drawing.Size(400, 50);
            this.ptMessageView1.Source = null;
            this.ptMessageView1.TabIndex = 0;
            // 
            // imageList2
            // 
            this.imageList2.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList2.ImageStream")));
            this.imageList2.TransparentColor = System.Drawing.Color.Magenta;
            this.imageList2.Images.SetKeyName(0, "");
            this.imageList2.Images.SetKeyName(1, "");
            this.imageList2.Images.SetKeyName(2, "");
            this.imageList2.Images.SetKeyName(3, "");
            this.imageList2.Images.SetKeyName(4, "");
            // 
            // MessageGrid
            // 
            this.Controls.Add(this.panel1);
            this.Name = "MessageGrid";
            this.Size = new System.Drawing.Size(400, 432);
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1)).EndInit();
            this.splitContainerControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridMessages)).EndInit();
            this.contextMenuStrip1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridMessageList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Bound to Importance. Its 22-pixel fixed width fits the icon drawn by CustomDrawCell.
        /// </summary>
        private DevExpress.XtraGrid.Columns.GridColumn gridColMessagesPriority;

        private DevExpress.XtraGrid.Columns.GridColumn gridColMessagesMessageClass;

        private DevExpress.XtraGrid.Columns.GridColumn gridColMessagesAttachment;

        private DevExpress.XtraGrid.Columns.GridColumn gridColMessagesSubject;

        private DevExpress.XtraGrid.Columns.GridColumn gridColMessagesFrom;

        private DevExpress.XtraGrid.Columns.GridColumn gridColMessagesTo;

        private DevExpress.XtraGrid.Columns.GridColumn gridColMessagesSent;

        private DevExpress.XtraGrid.Columns.GridColumn gridColMessagesReceived;

        private DevExpress.XtraGrid.Columns.GridColumn gridColMessagesVersion;

        private DevExpress.XtraGrid.Columns.GridColumn gridColMessagesOwner;

        private DevExpress.XtraGrid.Columns.GridColumn gridColMessagesPath;

        /// <summary>
        /// Shows text from ToolBox.FormatSize via DisplayText, while sorting uses the raw numeric
        /// value.
        /// </summary>
        private DevExpress.XtraGrid.Columns.GridColumn gridColMessagesSize;

        /// <summary>
        /// Registered in ViewCollection but not set as MainView, and no handlers are attached to
        /// it.
        /// </summary>
        private DevExpress.XtraGrid.Views.Grid.GridView gridView1;

        /// <summary>
        /// Images come from the resource stream. CustomDrawCell uses indices 0 and 1 for low and
        /// high importance, 3 for message class and 4 for attachments.
        /// </summary>
        internal System.Windows.Forms.ImageList imageList2;

        private System.Windows.Forms.Panel panel1;

        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;

        /// <summary>
        /// Its Click handler builds the id list and raises SelectionCommitToRevision.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem addToUncommitedRevisionItemsToolStripMenuItem;

        private DevExpress.XtraGrid.GridControl gridMessages;

        /// <summary>
        /// The main view. Its Tag is the browsing and rebind flag read by
        /// gridMessageList_FocusedRowChanged.
        /// </summary>
        private DevExpress.XtraGrid.Views.Grid.GridView gridMessageList;

        private System.ComponentModel.IContainer components;

        private DevExpress.XtraEditors.SplitContainerControl splitContainerControl1;

        /// <summary>
        /// A null Source means an empty pane. DataSource, Preview and the focus handler all set it.
        /// </summary>
        private PTMessageView ptMessageView1;

        #endregion

        #region Delegates

        /// <summary>
        /// The list passed holds only ids of selected rows that are not flagged
        /// ENTRYFLAGS_NOTARCHIVE, and it is never empty.
        /// </summary>
        public delegate void SelectionCommitToRevision_EventHandler(List<MessageShortTermIdentifier> entryID);

        /// <summary>
        /// Raised from gridMessageList_SelectionChanged with the EntryID of the focused row.
        /// </summary>
        public delegate void SelectionChanged_EventHandler(MessageShortTermIdentifier entryID);
        #endregion
    }
}
