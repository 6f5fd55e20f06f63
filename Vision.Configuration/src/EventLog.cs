/*
 * Shows entries from the local machine's Windows Application event log whose source begins with
 * "valvolio" in a read-only grid sorted newest first, with the focused entry's message in a memo
 * box below. RefreshLog builds a DataTable from the log, wraps it in a DataSet and binds it to the
 * grid, while SelectedInView loads it only on first display. Row count changes are forwarded to
 * RowCountChanged subscribers, and Export hands the bound DataSet to Common.SaveFile.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Security.AccessControl;

using DevExpress.XtraEditors;
using DevExpress.XtraTab;
using DevExpress.XtraGrid;

namespace Vision.Configuration
{
	internal class EventLog : DevExpress.XtraEditors.XtraUserControl
	{
		/// <summary>
		/// Backing delegate for RowCountChanged; it stays null until a handler is attached, which
		/// is why the forwarding handler checks it before invoking.
		/// </summary>
		private Vision.Configuration.Common.RowCountChanged_EventHandler RowCountChangedEvent;
		public event Vision.Configuration.Common.RowCountChanged_EventHandler RowCountChanged
		{
			add { RowCountChangedEvent += value; }
			remove { RowCountChangedEvent -= value; }
		}
		/// <summary>
		/// Read from the grid view, not from the bound table.
		/// </summary>
		public int RowCount
		{
			get { return this.gridViewLog.RowCount ; }
		}


		private System.Windows.Forms.Panel panelTop;
		private DevExpress.XtraGrid.GridControl gridControl1;
		private DevExpress.XtraGrid.Views.Grid.GridView gridViewLog;
		private DevExpress.XtraGrid.Columns.GridColumn gridColDate;
		private System.Windows.Forms.Splitter splitter1;
		private DevExpress.XtraEditors.PanelControl panelBottom;
		private DevExpress.XtraEditors.LabelControl labelControl1;
		private DevExpress.XtraGrid.Columns.GridColumn gridColEntryType;
		private DevExpress.XtraGrid.Columns.GridColumn gridColSource;
		private DevExpress.XtraGrid.Columns.GridColumn gridColUserName;
		private DevExpress.XtraGrid.Columns.GridColumn gridColMachineName;
		private DevExpress.XtraEditors.MemoEdit txtStackTrace;
		private System.ComponentModel.Container components = null;

		public EventLog()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null)
				components.Dispose();

			base.Dispose( disposing );
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.panelTop = new System.Windows.Forms.Panel();
			this.gridControl1 = new DevExpress.XtraGrid.GridControl();
			this.gridViewLog = new DevExpress.XtraGrid.Views.Grid.GridView();
			this.gridColDate = new DevExpress.XtraGrid.Columns.GridColumn();
			this.gridColEntryType = new DevExpress.XtraGrid.Columns.GridColumn();
			this.gridColSource = new DevExpress.XtraGrid.Columns.GridColumn();
			this.gridColUserName = new DevExpress.XtraGrid.Columns.GridColumn();
			this.gridColMachineName = new DevExpress.XtraGrid.Columns.GridColumn();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.panelBottom = new DevExpress.XtraEditors.PanelControl();
			this.txtStackTrace = new DevExpress.XtraEditors.MemoEdit();
			this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
			this.panelTop.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.gridControl1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridViewLog)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.panelBottom)).BeginInit();
			this.panelBottom.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.txtStackTrace.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// panelTop
			// 
			this.panelTop.Controls.Add(this.gridControl1);
			this.panelTop.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelTop.Location = new System.Drawing.Point(0, 0);
			this.panelTop.Name = "panelTop";
			this.panelTop.Size = new System.Drawing.Size(488, 368);
			this.panelTop.TabIndex = 1;
			// 
			// gridControl1
			// 
			this.gridControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			// 
			// gridControl1.EmbeddedNavigator
			// 
			this.gridControl1.EmbeddedNavigator.Name = "";
			this.gridControl1.Location = new System.Drawing.Point(0, 0);
			this.gridControl1.MainView = this.gridViewLog;
			this.gridControl1.Name = "gridControl1";
			this.gridControl1.Size = new System.Drawing.Size(488, 368);
			this.gridControl1.TabIndex = 0;
			this.gridControl1.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
																										 this.gridViewLog});
			// 
			// gridViewLog
			// 
			this.gridViewLog.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
																							   this.gridColDate,
																							   this.gridColEntryType,
																							   this.gridColSource,
																							   this.gridColUserName,
																							   this.gridColMachineName});
			this.gridViewLog.GridControl = this.gridControl1;
			this.gridViewLog.Name = "gridViewLog";
			this.gridViewLog.OptionsBehavior.Editable = false;
			this.gridViewLog.OptionsCustomization.AllowColumnMoving = false;
			this.gridViewLog.OptionsSelection.EnableAppearanceFocusedCell = false;
			this.gridViewLog.OptionsView.ShowGroupPanel = false;
			this.gridViewLog.OptionsView.ShowIndicator = false;
			this.gridViewLog.OptionsView.ShowVertLines = false;
			this.gridViewLog.PaintStyleName = "WindowsXP";
			this.gridViewLog.SortInfo.AddRange(new DevExpress.XtraGrid.Columns.GridColumnSortInfo[] {
																										new DevExpress.XtraGrid.Columns.GridColumnSortInfo(this.gridColDate, DevExpress.Data.ColumnSortOrder.Descending)});
			this.gridViewLog.RowCountChanged += new System.EventHandler(this.gridViewLog_RowCountChanged);
			this.gridViewLog.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.gridViewLog_FocusedRowChanged);
			// 
			// gridColDate
			// 
			this.gridColDate.Caption = "Date";
			this.gridColDate.DisplayFormat.FormatString = "G";
			this.gridColDate.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
			this.gridColDate.FieldName = "Date";
			this.gridColDate.Name = "gridColDate";
			this.gridColDate.Visible = true;
			this.gridColDate.VisibleIndex = 0;
			// 
			// gridColEntryType
			// 
			this.gridColEntryType.Caption = "Type";
			this.gridColEntryType.FieldName = "EntryType";
			this.gridColEntryType.Name = "gridColEntryType";
			this.gridColEntryType.Visible = true;
			this.gridColEntryType.VisibleIndex = 1;
			// 
			// gridColSource
			// 
			this.gridColSource.Caption = "Source";
			this.gridColSource.FieldName = "Source";
			this.gridColSource.Name = "gridColSource";
			this.gridColSource.Visible = true;
			this.gridColSource.VisibleIndex = 2;
			// 
			// gridColUserName
			// 
			this.gridColUserName.Caption = "User";
			this.gridColUserName.FieldName = "UserName";
			this.gridColUserName.Name = "gridColUserName";
			this.gridColUserName.Visible = true;
			this.gridColUserName.VisibleIndex = 3;
			// 
			// gridColMachineName
			// 
			this.gridColMachineName.Caption = "Machine";
			this.gridColMachineName.FieldName = "MachineName";
			this.gridColMachineName.Name = "gridColMachineName";
			this.gridColMachineName.Visible = true;
			this.gridColMachineName.VisibleIndex = 4;
			// 
			// splitter1
			// 
			this.splitter1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.splitter1.Location = new System.Drawing.Point(0, 368);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(488, 3);
			this.splitter1.TabIndex = 4;
			this.splitter1.TabStop = false;
			// 
			// panelBottom
			// 
			this.panelBottom.Controls.Add(this.txtStackTrace);
			this.panelBottom.Controls.Add(this.labelControl1);
			this.panelBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelBottom.Location = new System.Drawing.Point(0, 371);
			this.panelBottom.Name = "panelBottom";
			this.panelBottom.Size = new System.Drawing.Size(488, 125);
			this.panelBottom.TabIndex = 5;
			this.panelBottom.Text = "panelControl1";
			// 
			// txtStackTrace
			// 
			this.txtStackTrace.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.txtStackTrace.Location = new System.Drawing.Point(2, 40);
			this.txtStackTrace.Name = "txtStackTrace";
			this.txtStackTrace.Properties.ReadOnly = true;
			this.txtStackTrace.Size = new System.Drawing.Size(484, 83);
			this.txtStackTrace.TabIndex = 2;
			// 
			// labelControl1
			// 
			this.labelControl1.Location = new System.Drawing.Point(8, 16);
			this.labelControl1.Name = "labelControl1";
			this.labelControl1.TabIndex = 0;
			this.labelControl1.Text = "Message:";
			// 
			// EventLog
			// 
			this.Controls.Add(this.panelTop);
			this.Controls.Add(this.splitter1);
			this.Controls.Add(this.panelBottom);
			this.Name = "EventLog";
			this.Size = new System.Drawing.Size(488, 496);
			this.panelTop.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.gridControl1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridViewLog)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.panelBottom)).EndInit();
			this.panelBottom.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.txtStackTrace.Properties)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
		/// <summary>
		/// Scans every entry of the local Application log and copies those whose source starts with
		/// "valvolio" into a new table. The comparison is in lower case, so "ValvoLio" also
		/// matches. When nothing matches, the table is empty but has all its columns. Index is
		/// stored in the table but has no grid column.
		/// </summary>
		private DataTable GetLogTable()
		{
			DataTable retval=new DataTable();
			retval.Columns.Add("Index",System.Type.GetType("System.Int32"));
			retval.Columns.Add("EntryType",System.Type.GetType("System.String"));
			retval.Columns.Add("Date",System.Type.GetType("System.DateTime"));
			retval.Columns.Add("Source",System.Type.GetType("System.String"));
			retval.Columns.Add("UserName",System.Type.GetType("System.String"));
			retval.Columns.Add("MachineName",System.Type.GetType("System.String"));
			retval.Columns.Add("Message",System.Type.GetType("System.String"));

			using (System.Diagnostics.EventLog myLog=new System.Diagnostics.EventLog()) 
			{
				// "." addresses the local machine.
				myLog.MachineName=".";
				myLog.Log="Application";
				DataRow row;
				foreach(System.Diagnostics.EventLogEntry entry in myLog.Entries)
				{
					if (entry.Source.ToLower().StartsWith("valvolio"))
					{
						row=retval.NewRow();
						row["Index"]=entry.Index;
						row["EntryType"]=entry.EntryType.ToString();
						row["Date"]=entry.TimeGenerated;
						row["Source"]=entry.Source;
						row["UserName"]=entry.UserName;
						row["MachineName"]=entry.MachineName;
						row["Message"]=entry.Message;
						retval.Rows.Add(row);
					}
				}
			}
			return retval;
		}

		public void RefreshLog()
		{
			try
			{
				this.Cursor=Cursors.WaitCursor;
				DataSet ds = new DataSet("ValvoLio_WindowsApplicationEventLog");
				ds.Tables.Add(GetLogTable());
				// The table name must match the DataMember set below; both are "1".
				ds.Tables[0].TableName="1";
				this.gridControl1.DataSource = ds;
				this.gridControl1.DataMember="1";
				// Raised by hand so subscribers receive the new count right after binding.
				gridViewLog_RowCountChanged(this,null);
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			// Placed after the try/catch so the wait cursor is reset whether loading succeeded or
			// an error message was shown.
			this.Cursor=Cursors.Default;
		}
		/// <summary>
		/// Passes the bound DataSet. Before the first refresh the grid has no data source, so the
		/// cast yields null.
		/// </summary>
		public void Export(string dest)
		{
			Common.SaveFile(gridControl1.DataSource as DataSet, dest);
		}
		/// <summary>
		/// Loads the log only while no data is bound; later calls keep the existing rows until
		/// RefreshLog runs again.
		/// </summary>
		internal void SelectedInView()
		{
			if (this.gridViewLog.DataSource == null)
			{
				this.RefreshLog();
			}
		}
		private void gridViewLog_FocusedRowChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs e)
		{
			System.Data.DataRow row=this.gridViewLog.GetDataRow(e.FocusedRowHandle);
			// Cleared first so the memo stays empty when the focused handle maps to no data row.
			this.txtStackTrace.Text="";
			if (row!=null)
			{
				this.txtStackTrace.Text=row["Message"].ToString();
			}
		}

		private void gridViewLog_RowCountChanged(object sender, System.EventArgs e)
		{
			if (RowCountChangedEvent!=null)
				this.RowCountChangedEvent(this.gridViewLog.RowCount);
		}
	}
}
