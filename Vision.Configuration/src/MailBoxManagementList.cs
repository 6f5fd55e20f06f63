/*
 * Shows mailboxes in a grid that a text box can filter, and reports the focused mailbox row to
 * listeners. Data is loaded on demand. SelectedInView posts UpDateData to the UI message queue
 * only when the grid has no data source, and UpDateData fills it from BTStore.GetAll. Loading,
 * focus changes, filter changes and the Refresh menu item all go through ChangeMailboxSelection,
 * which raises MailBoxSelected with the focused DataRow. Reset and the Refresh button clear the
 * data source so that the next SelectedInView reloads. Context menu actions work on StoreID, which
 * is re-read from the focused row each time it is used.
 */
using System;
using System.Collections.Generic;
using System.Data;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Base;
using Vision.Tiers.Business;
using System.Windows.Forms;
using Vision.Common;

namespace Vision.Configuration
{
    public class MailBoxManagementList : DevExpress.XtraEditors.XtraUserControl
    {
        #region Components...

        private System.Windows.Forms.Panel panelBottom;
        private System.Windows.Forms.Panel panelTop;
        private DevExpress.XtraGrid.GridControl gridMailboxes;
        private DevExpress.XtraGrid.Views.Grid.GridView gridMailboxManagement;
        private DevExpress.XtraGrid.Columns.GridColumn gridMailboxManagementColIcon;
        private DevExpress.XtraGrid.Columns.GridColumn gridMailboxManagementColOwner;
        private DevExpress.XtraEditors.TextEdit textEdit1;
        private DevExpress.XtraEditors.SimpleButton cmdMailBoxSearchClear;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.CheckEdit chkSearchMode;
        private DevExpress.XtraEditors.StyleController styleController1;
        private Loading loading1;
        private DevExpress.XtraEditors.SimpleButton cmdRefresh;
        private ContextMenu contextMenu1;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private System.Windows.Forms.StatusBar statusBar1;
        private System.ComponentModel.IContainer components;
        #endregion

        #region Delegates event...

        /// <summary>
        /// The row is whatever GetDataRow returns for the focused handle. forceRefresh is true only
        /// when the Refresh context menu item raises the event.
        /// </summary>
        internal delegate void MailBoxSelected_EventHandler(DataRow row, Boolean forceRefresh);
        public delegate void SelectionCommitToRevision_EventHandler(List<StoreEntryID> entryID);
        internal delegate void ActiveMailBoxControlChanged_EventHandler();

        #endregion

        #region Events...

        /// <summary>
        /// Raised only by AddToUncommitedRevisionItems, always with a list that holds one entry
        /// built from StoreID.
        /// </summary>
        public event SelectionCommitToRevision_EventHandler SelectionCommitToRevision;
        internal event MailBoxSelected_EventHandler MailBoxSelected;
        internal event ActiveMailBoxControlChanged_EventHandler ActiveMailBoxControlChanged;
        #endregion

        #region Public propriety...

        /// <summary>
        /// Return count of mailboxes.
        /// </summary>
        public int Count
        {
            get
            {
                // Only a DataView source is counted. Any other source, including null, gives 0.
                if (gridMailboxManagement.DataSource is DataView)
                    return ((DataView)gridMailboxManagement.DataSource).Count;
                else
                    return 0;
            }
        }

        /// <summary>
        /// Get store identifier.
        /// </summary>
        public ItemPrimaryKey2 StoreID
        {
            get
            {
                ItemPrimaryKey2 ret = null;

                // Gives null when the view has no rows or no row is focused. Otherwise
                // StoreIdentifier is read through Convert.ToInt32, so a boxed integer or a numeric
                // string both work.
                if (Count > 0)
                {
                    DataRow row = gridMailboxManagement.GetDataRow(gridMailboxManagement.FocusedRowHandle);

                    if (row != null)
                        ret = new ItemPrimaryKey2(Convert.ToInt32(row["StoreIdentifier"]));
                }

                return ret;
            }

        }

        #endregion

        public MailBoxManagementList()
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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panelBottom = new System.Windows.Forms.Panel();
            this.gridMailboxes = new DevExpress.XtraGrid.GridControl();
            this.contextMenu1 = new System.Windows.Forms.ContextMenu();
            this.gridMailboxManagement = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridMailboxManagementColIcon = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridMailboxManagementColOwner = new DevExpress.XtraGrid.Columns.GridColumn();
            this.statusBar1 = new System.Windows.Forms.StatusBar();
            this.loading1 = new Loading();
            this.panelTop = new System.Windows.Forms.Panel();
            this.cmdRefresh = new DevExpress.XtraEditors.SimpleButton();
            this.styleController1 = new DevExpress.XtraEditors.StyleController(this.components);
            this.chkSearchMode = new DevExpress.XtraEditors.CheckEdit();
            this.textEdit1 = new DevExpress.XtraEditors.TextEdit();
            this.cmdMailBoxSearchClear = new DevExpress.XtraEditors.SimpleButton();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.panelBottom.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridMailboxes)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridMailboxManagement)).BeginInit();
            this.panelTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.styleController1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkSearchMode.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit1.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // panelBottom
            // 
            this.panelBottom.Controls.Add(this.gridMailboxes);
            this.panelBottom.Controls.Add(this.statusBar1);
            this.panelBottom.Controls.Add(this.loading1);
            this.panelBottom.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelBottom.Location = new System.Drawing.Point(0, 64);
            this.panelBottom.Name = "panelBottom";
            this.panelBottom.Size = new System.Drawing.Size(200, 376);
            this.panelBottom.TabIndex = 1;
            // 
            // gridMailboxes
            // 
            this.gridMailboxes.ContextMenu = this.contextMenu1;
            this.gridMailboxes.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridMailboxes.Location = new System.Drawing.Point(0, 0);
            this.gridMailboxes.MainView = this.gridMailboxManagement;
            this.gridMailboxes.Name = "gridMailboxes";
            this.gridMailboxes.Size = new System.Drawing.Size(200, 354);
            this.gridMailboxes.TabIndex = 0;
            this.gridMailboxes.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridMailboxManagement});
            this.gridMailboxes.MouseDown += new System.Windows.Forms.MouseEventHandler(this.gridMailboxes_MouseDown);
            // 
            // contextMenu1
            // 
            this.contextMenu1.Popup += new System.EventHandler(this.contextMenu1_Popup);
            // 
            // gridMailboxManagement
            // 
            this.gridMailboxManagement.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gridMailboxManagementColIcon,
            this.gridMailboxManagementColOwner});
            this.gridMailboxManagement.GridControl = this.gridMailboxes;
            this.gridMailboxManagement.Name = "gridMailboxManagement";
            this.gridMailboxManagement.OptionsBehavior.Editable = false;
            this.gridMailboxManagement.OptionsFilter.AllowColumnMRUFilterList = false;
            this.gridMailboxManagement.OptionsFilter.AllowFilterEditor = false;
            this.gridMailboxManagement.OptionsFilter.AllowMRUFilterList = false;
            this.gridMailboxManagement.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.gridMailboxManagement.OptionsView.ShowColumnHeaders = false;
            this.gridMailboxManagement.OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.Never;
            this.gridMailboxManagement.OptionsView.ShowGroupPanel = false;
            this.gridMailboxManagement.OptionsView.ShowHorzLines = false;
            this.gridMailboxManagement.OptionsView.ShowIndicator = false;
            this.gridMailboxManagement.OptionsView.ShowVertLines = false;
            this.gridMailboxManagement.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.gridMailboxManagement_FocusedRowChanged);
            this.gridMailboxManagement.SelectionChanged += new DevExpress.Data.SelectionChangedEventHandler(this.gridMailboxManagement_SelectionChanged);
            this.gridMailboxManagement.ColumnFilterChanged += new System.EventHandler(this.gridMailboxManagement_ColumnFilterChanged);
            // 
            // gridMailboxManagementColIcon
            // 
            this.gridMailboxManagementColIcon.Caption = "Icon";
            this.gridMailboxManagementColIcon.Name = "gridMailboxManagementColIcon";
            // 
            // gridMailboxManagementColOwner
            // 
            this.gridMailboxManagementColOwner.Caption = "Mailbox";
            this.gridMailboxManagementColOwner.FieldName = "LoginDisplayName";
            this.gridMailboxManagementColOwner.Name = "gridMailboxManagementColOwner";
            this.gridMailboxManagementColOwner.Visible = true;
            this.gridMailboxManagementColOwner.VisibleIndex = 0;
            // 
            // statusBar1
            // 
            this.statusBar1.Location = new System.Drawing.Point(0, 354);
            this.statusBar1.Name = "statusBar1";
            this.statusBar1.Size = new System.Drawing.Size(200, 22);
            this.statusBar1.SizingGrip = false;
            this.statusBar1.TabIndex = 4;
            // 
            // loading1
            // 
            this.loading1.BackColor = System.Drawing.SystemColors.Control;
            this.loading1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.loading1.Enabled = false;
            this.loading1.Location = new System.Drawing.Point(0, 0);
            this.loading1.Name = "loading1";
            this.loading1.Size = new System.Drawing.Size(200, 376);
            this.loading1.TabIndex = 1;
            this.loading1.Visible = false;
            this.loading1.Load += new System.EventHandler(this.loading1_Load);
            // 
            // panelTop
            // 
            this.panelTop.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(245)))), ((int)(((byte)(241)))));
            this.panelTop.Controls.Add(this.cmdRefresh);
            this.panelTop.Controls.Add(this.chkSearchMode);
            this.panelTop.Controls.Add(this.textEdit1);
            this.panelTop.Controls.Add(this.cmdMailBoxSearchClear);
            this.panelTop.Controls.Add(this.labelControl1);
            this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelTop.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.panelTop.Location = new System.Drawing.Point(0, 0);
            this.panelTop.Name = "panelTop";
            this.panelTop.Size = new System.Drawing.Size(200, 64);
            this.panelTop.TabIndex = 0;
            // 
            // cmdRefresh
            // 
            this.cmdRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdRefresh.Appearance.Font = new System.Drawing.Font("Tahoma", 6.75F);
            this.cmdRefresh.Appearance.Options.UseFont = true;
            this.cmdRefresh.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.Style3D;
            this.cmdRefresh.Location = new System.Drawing.Point(72, 40);
            this.cmdRefresh.Name = "cmdRefresh";
            this.cmdRefresh.Size = new System.Drawing.Size(56, 20);
            this.cmdRefresh.StyleController = this.styleController1;
            this.cmdRefresh.TabIndex = 7;
            this.cmdRefresh.Text = "Re&fresh";
            this.cmdRefresh.Click += new System.EventHandler(this.cmdRefresh_Click);
            // 
            // styleController1
            // 
            this.styleController1.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Style3D;
            this.styleController1.ButtonsStyle = DevExpress.XtraEditors.Controls.BorderStyles.Style3D;
            // 
            // chkSearchMode
            // 
            this.chkSearchMode.Location = new System.Drawing.Point(8, 40);
            this.chkSearchMode.Name = "chkSearchMode";
            this.chkSearchMode.Properties.Caption = "Search mode";
            this.chkSearchMode.Size = new System.Drawing.Size(88, 19);
            this.chkSearchMode.TabIndex = 6;
            this.chkSearchMode.Visible = false;
            this.chkSearchMode.CheckedChanged += new System.EventHandler(this.chkStatusMode_CheckedChanged);
            // 
            // textEdit1
            // 
            this.textEdit1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textEdit1.Location = new System.Drawing.Point(8, 16);
            this.textEdit1.Name = "textEdit1";
            this.textEdit1.Size = new System.Drawing.Size(184, 20);
            this.textEdit1.TabIndex = 0;
            this.textEdit1.TextChanged += new System.EventHandler(this.textEdit1_TextChanged);
            // 
            // cmdMailBoxSearchClear
            // 
            this.cmdMailBoxSearchClear.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdMailBoxSearchClear.Appearance.Font = new System.Drawing.Font("Tahoma", 6.75F);
            this.cmdMailBoxSearchClear.Appearance.Options.UseFont = true;
            this.cmdMailBoxSearchClear.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.Style3D;
            this.cmdMailBoxSearchClear.Location = new System.Drawing.Point(136, 40);
            this.cmdMailBoxSearchClear.Name = "cmdMailBoxSearchClear";
            this.cmdMailBoxSearchClear.Size = new System.Drawing.Size(56, 20);
            this.cmdMailBoxSearchClear.StyleController = this.styleController1;
            this.cmdMailBoxSearchClear.TabIndex = 1;
            this.cmdMailBoxSearchClear.Text = "&Clear filter";
            this.cmdMailBoxSearchClear.Click += new System.EventHandler(this.cmdMailBoxSearchClear_Click);
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(8, 0);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(28, 13);
            this.labelControl1.TabIndex = 5;
            this.labelControl1.Text = "Filter:";
            // 
            // saveFileDialog1
            // 
            this.saveFileDialog1.DefaultExt = "xml";
            this.saveFileDialog1.Filter = "XML (*.xml)|*.xml";
            // 
            // MailBoxManagementList
            // 
            this.Controls.Add(this.panelBottom);
            this.Controls.Add(this.panelTop);
            this.Name = "MailBoxManagementList";
            this.Size = new System.Drawing.Size(200, 440);
            this.panelBottom.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridMailboxes)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridMailboxManagement)).EndInit();
            this.panelTop.ResumeLayout(false);
            this.panelTop.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.styleController1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkSearchMode.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit1.Properties)).EndInit();
            this.ResumeLayout(false);

        }

        private void gridMailboxManagement_SelectionChanged(object sender, DevExpress.Data.SelectionChangedEventArgs e)
        {

        }

        /// <summary>
        /// The load is skipped once the grid has a data source, so repeated calls cost nothing. The
        /// cursor is reset straight away because UpDateData is only queued here and runs later.
        /// </summary>
        internal void SelectedInView()
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;
                if (gridMailboxes.DataSource == null)
                    UpDateDataThreaded();
            }
            catch (System.Exception err)
            {
                MessageBox.Show(err.Message);
            }
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// With the data source set to null, the next SelectedInView call loads the data again.
        /// </summary>
        public void Reset()
        {
            gridMailboxes.DataSource = null;
        }

        #region Data control...

        /// <summary>
        /// BeginInvoke queues UpDateData on the grid's UI thread and returns at once. The load runs
        /// after the current event handler finishes, not on a worker thread.
        /// </summary>
        private void UpDateDataThreaded()
        {
            gridMailboxes.BeginInvoke(new System.Threading.ThreadStart(UpDateData));
        }

        /// <summary>
        /// The control is disabled and the grid updates are batched while loading. A load error is
        /// shown in a message box, and the control is still re-enabled and EndUpdate still called,
        /// so the BeginUpdate/EndUpdate pair stays balanced.
        /// </summary>
        private void UpDateData()
        {
            this.Enabled = false;
            gridMailboxes.BeginUpdate();
            this.Enabled = false;
            this.Cursor = Cursors.WaitCursor;
            try
            {
                using (BTStore cs = new BTStore(true))
                {
                    // BTStore is disposed by the using block as soon as GetAll returns.
                    gridMailboxes.DataSource = cs.GetAll();
                }
            }
            catch (System.Exception er)
            {
                MessageBox.Show(er.Message);
            }
            this.Enabled = true;
            gridMailboxes.EndUpdate();

            // RowCount counts the rows the view shows after its active filter, so it can be lower
            // than Count.
            statusBar1.Text = string.Format("Mailbox count: {0}", gridMailboxManagement.RowCount);

            // Raised with refresh false so listeners see the focused row of the data just loaded.
            ChangeMailboxSelection(false);
            this.Cursor = Cursors.Default;
        }

        private void gridMailboxManagement_FocusedRowChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs e)
        {
            ChangeMailboxSelection(false);
        }
        #endregion

        #region Event Filter...

        private void textEdit1_TextChanged(object sender, EventArgs e)
        {
            // Single quotes are doubled so the text stays a valid filter literal: typing a'b gives
            // [LoginDisplayName] LIKE '%a''b%'. Empty text removes the filter.
            if (textEdit1.Text != "")
                gridMailboxManagement.ActiveFilterString = string.Format("[LoginDisplayName] LIKE '%{0}%'", textEdit1.Text.Replace("'", "''"));
            else
                gridMailboxManagement.ActiveFilterString = "";
        }

        /// <summary>
        /// Setting the text runs textEdit1_TextChanged, which clears the grid filter.
        /// </summary>
        private void cmdMailBoxSearchClear_Click(object sender, EventArgs e)
        {
            textEdit1.Text = "";
        }

        /// <summary>
        /// Switches the Mailboxes control between search and management mode. Nothing happens until
        /// the Mailboxes property is set. chkSearchMode starts hidden.
        /// </summary>
        private void chkStatusMode_CheckedChanged(object sender, EventArgs e)
        {
            if (_Mailboxes != null)
            {
                if (chkSearchMode.Checked)
                    _Mailboxes.ControlMailBox = Mailboxes.MailBoxControl.Search;
                else
                    _Mailboxes.ControlMailBox = Mailboxes.MailBoxControl.Management;
            }
        }
        #endregion

        #region GridMailboxManagement...

        /// <summary>
        /// Set from outside through the Mailboxes property. It stays null until then.
        /// </summary>
        Mailboxes _Mailboxes = null;
        internal Mailboxes Mailboxes
        {
            get { return _Mailboxes; }
            set { _Mailboxes = value; }
        }

        /// <summary>
        /// A new filter can change which row is focused, so listeners are told again.
        /// </summary>
        private void gridMailboxManagement_ColumnFilterChanged(object sender, EventArgs e)
        {
            ChangeMailboxSelection(false);
        }

        /// <summary>
        /// Does nothing when MailBoxSelected has no subscribers. Exceptions thrown by subscribers
        /// are caught and shown, and the cursor is restored afterwards.
        /// </summary>
        private void ChangeMailboxSelection(bool refresh)
        {
            this.Cursor = Cursors.WaitCursor;
            try
            {

                if (MailBoxSelected != null)
                {
                    DataRow row = gridMailboxManagement.GetDataRow(gridMailboxManagement.FocusedRowHandle);
                    MailBoxSelected(row, refresh);
                }
            }
            catch (System.Exception er)
            {
                MessageBox.Show(er.Message);
            }
            this.Cursor = Cursors.Default;
        }
        #endregion

        #region Context menu...

        /// <summary>
        /// The data source must be cleared before SelectedInView, because SelectedInView only
        /// reloads when DataSource is null. Clearing the text also removes the filter.
        /// </summary>
        private void cmdRefresh_Click(object sender, EventArgs e)
        {
            gridMailboxes.DataSource = null;
            textEdit1.Text = "";
            SelectedInView();
        }

        /// <summary>
        /// The menu is rebuilt on every popup, and it stays empty when no store row is focused.
        /// gridMailboxes_MouseDown has already focused the clicked row, so the items act on that
        /// row.
        /// </summary>
        private void contextMenu1_Popup(object sender, EventArgs e)
        {

            contextMenu1.MenuItems.Clear();

            if (StoreID != null)
            {
                MenuItem m = new MenuItem("Refresh",
                    new EventHandler(RefreshMailBox));
                contextMenu1.MenuItems.Add(m);

                MenuItem m1 = new MenuItem("Reset sync. state",
                    new EventHandler(ResetMailBoxSyncState));
                contextMenu1.MenuItems.Add(m1);


                contextMenu1.MenuItems.Add("-");
                MenuItem m2 = new MenuItem("Add to uncommited compliance items",
                    new EventHandler(AddToUncommitedRevisionItems));
                contextMenu1.MenuItems.Add(m2);
            }

        }

        private void RefreshMailBox(object sender, EventArgs e)
        {
            // Passes true so listeners reload the mailbox rather than reuse what they hold.
            ChangeMailboxSelection(true);
        }

        /// <summary>
        /// Exceptions thrown by subscribers are shown in a message box instead of being passed on.
        /// </summary>
        private void AddToUncommitedRevisionItems(object sender, EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;
            try
            {
                if (SelectionCommitToRevision != null)
                {
                    List<StoreEntryID> ids = new List<StoreEntryID>();
                    ids.Add(new StoreEntryID(StoreID));
                    SelectionCommitToRevision(ids);
                }
            }
            catch (System.Exception er)
            {
                MessageBox.Show(er.Message);
            }
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// EmptyExchangeFolderSyncStates is called once with each value of its flag, and Commit
        /// follows both calls. Nothing happens when no store row is focused.
        /// </summary>
        private void ResetMailBoxSyncState(object sender, EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;
            try
            {
                if (StoreID != null)
                {
                    using (BTFolder fo = new BTFolder())
                    {
                        fo.EmptyExchangeFolderSyncStates(StoreID, true);
                        fo.EmptyExchangeFolderSyncStates(StoreID, false);
                        fo.Commit();
                    }
                }
            }
            catch (System.Exception er)
            {
                MessageBox.Show(er.Message);
            }
            this.Cursor = Cursors.Default;
        }

        #endregion

        private void loading1_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Any mouse button moves focus and selection to the row under the pointer, so the context
        /// menu and StoreID target the clicked row. Hits that return a negative row handle leave
        /// the focus unchanged.
        /// </summary>
        private void gridMailboxes_MouseDown(object sender, MouseEventArgs e)
        {
            DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitInfo hi =
                this.gridMailboxManagement.CalcHitInfo(e.X, e.Y);

            if (hi.RowHandle > -1)
            {
                gridMailboxManagement.FocusedRowHandle = hi.RowHandle;
                gridMailboxManagement.SelectRow(hi.RowHandle);
            }
        }


    }
}
