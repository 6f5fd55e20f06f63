/*
 * Displays the table returned by BTMBXManagement.GetExceptionLog in a read-only grid, with the
 * focused row's stack trace decoded into a memo box below. RefreshLog wraps that table in a
 * DataSet and binds it, and SelectedInView loads it on first display. ClearLog calls
 * BTMBXManagement.ClearExceptionLog and then reloads so the grid reflects the cleared log. A
 * custom draw handler rewrites the date and object type cells, and row count changes are forwarded
 * to RowCountChanged subscribers.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Text;
using DevExpress.XtraEditors;
using DevExpress.XtraTab;
using DevExpress.XtraGrid;
using Vision.Tiers.Business.Management;

namespace Vision.Configuration
{
	internal class LogActiveDirectory : DevExpress.XtraEditors.XtraUserControl
	{
		private Vision.Configuration.Common.RowCountChanged_EventHandler RowCountChangedEvent;
		public event Vision.Configuration.Common.RowCountChanged_EventHandler RowCountChanged
		{
			add { RowCountChangedEvent += value; }
			remove { RowCountChangedEvent -= value; }
		}
		public int RowCount
		{
			get { return this.gridViewADLog.RowCount ; }
		}

		private DevExpress.XtraGrid.Columns.GridColumn gridColDN;
		private DevExpress.XtraGrid.Columns.GridColumn gridColDomain;
		private DevExpress.XtraEditors.PanelControl panelBottom;
		private DevExpress.XtraEditors.MemoEdit txtStackTrace;
		private DevExpress.XtraEditors.LabelControl labelControl1;
		private System.Windows.Forms.Panel panelTop;
		private DevExpress.XtraGrid.GridControl gridADLog;
		private DevExpress.XtraGrid.Views.Grid.GridView gridViewADLog;
		private DevExpress.XtraGrid.Columns.GridColumn gridColDate;
		private DevExpress.XtraGrid.Columns.GridColumn gridColMessage;
		private DevExpress.XtraGrid.Columns.GridColumn gridColType;
		private DevExpress.XtraGrid.Columns.GridColumn gridColObjectType;
		private System.Windows.Forms.Splitter splitter2;
		private System.ComponentModel.Container components = null;

		public LogActiveDirectory()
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
			this.gridColDN = new DevExpress.XtraGrid.Columns.GridColumn();
			this.gridColDomain = new DevExpress.XtraGrid.Columns.GridColumn();
			this.panelBottom = new DevExpress.XtraEditors.PanelControl();
			this.txtStackTrace = new DevExpress.XtraEditors.MemoEdit();
			this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
			this.panelTop = new System.Windows.Forms.Panel();
			this.gridADLog = new DevExpress.XtraGrid.GridControl();
			this.gridViewADLog = new DevExpress.XtraGrid.Views.Grid.GridView();
			this.gridColDate = new DevExpress.XtraGrid.Columns.GridColumn();
			this.gridColMessage = new DevExpress.XtraGrid.Columns.GridColumn();
			this.gridColType = new DevExpress.XtraGrid.Columns.GridColumn();
			this.gridColObjectType = new DevExpress.XtraGrid.Columns.GridColumn();
			this.splitter2 = new System.Windows.Forms.Splitter();
			((System.ComponentModel.ISupportInitialize)(this.panelBottom)).BeginInit();
			this.panelBottom.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.txtStackTrace.Properties)).BeginInit();
			this.panelTop.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.gridADLog)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridViewADLog)).BeginInit();
			this.SuspendLayout();
			// 
			// gridColDN
			// 
			this.gridColDN.Caption = "DN";
			this.gridColDN.FieldName = "DN";
			this.gridColDN.Name = "gridColDN";
			this.gridColDN.Visible = true;
			this.gridColDN.VisibleIndex = 1;
			// 
			// gridColDomain
			// 
			this.gridColDomain.Caption = "Domain";
			this.gridColDomain.FieldName = "Domain";
			this.gridColDomain.Name = "gridColDomain";
			this.gridColDomain.Visible = true;
			this.gridColDomain.VisibleIndex = 5;
			// 
			// panelBottom
			// 
			this.panelBottom.Controls.Add(this.txtStackTrace);
			this.panelBottom.Controls.Add(this.labelControl1);
			this.panelBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelBottom.Location = new System.Drawing.Point(0, 350);
			this.panelBottom.Name = "panelBottom";
			this.panelBottom.Size = new System.Drawing.Size(368, 130);
			this.panelBottom.TabIndex = 5;
			this.panelBottom.Text = "panelControl1";
			// 
			// txtStackTrace
			// 
			this.txtStackTrace.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.txtStackTrace.Location = new System.Drawing.Point(2, 40);
			this.txtStackTrace.Name = "txtStackTrace";
			this.txtStackTrace.Properties.ReadOnly = true;
			this.txtStackTrace.Size = new System.Drawing.Size(364, 88);
			this.txtStackTrace.TabIndex = 0;
			// 
			// labelControl1
			// 
			this.labelControl1.Location = new System.Drawing.Point(8, 16);
			this.labelControl1.Name = "labelControl1";
			this.labelControl1.TabIndex = 0;
			this.labelControl1.Text = "Stack trace:";
			// 
			// panelTop
			// 
			this.panelTop.Controls.Add(this.gridADLog);
			this.panelTop.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelTop.Location = new System.Drawing.Point(0, 0);
			this.panelTop.Name = "panelTop";
			this.panelTop.Size = new System.Drawing.Size(368, 347);
			this.panelTop.TabIndex = 4;
			// 
			// gridADLog
			// 
			this.gridADLog.Dock = System.Windows.Forms.DockStyle.Fill;
			// 
			// gridADLog.EmbeddedNavigator
			// 
			this.gridADLog.EmbeddedNavigator.Name = "";
			this.gridADLog.Location = new System.Drawing.Point(0, 0);
			this.gridADLog.MainView = this.gridViewADLog;
			this.gridADLog.Name = "gridADLog";
			this.gridADLog.Size = new System.Drawing.Size(368, 347);
			this.gridADLog.TabIndex = 0;
			this.gridADLog.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
																									  this.gridViewADLog});
			// 
			// gridViewADLog
			// 
			this.gridViewADLog.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
																								 this.gridColDate,
																								 this.gridColDN,
																								 this.gridColMessage,
																								 this.gridColType,
																								 this.gridColObjectType,
																								 this.gridColDomain});
			this.gridViewADLog.GridControl = this.gridADLog;
			this.gridViewADLog.Name = "gridViewADLog";
			this.gridViewADLog.OptionsBehavior.Editable = false;
			this.gridViewADLog.OptionsCustomization.AllowColumnMoving = false;
			this.gridViewADLog.OptionsSelection.EnableAppearanceFocusedCell = false;
			this.gridViewADLog.OptionsView.ShowGroupPanel = false;
			this.gridViewADLog.OptionsView.ShowIndicator = false;
			this.gridViewADLog.OptionsView.ShowVertLines = false;
			this.gridViewADLog.PaintStyleName = "WindowsXP";
			this.gridViewADLog.RowCountChanged += new System.EventHandler(this.gridViewADLog_RowCountChanged);
			this.gridViewADLog.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.gridViewLog_FocusedRowChanged);
			this.gridViewADLog.CustomDrawCell += new DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventHandler(this.gridViewLog_CustomDrawCell);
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
			// gridColMessage
			// 
			this.gridColMessage.Caption = "Message";
			this.gridColMessage.FieldName = "Message";
			this.gridColMessage.Name = "gridColMessage";
			this.gridColMessage.Visible = true;
			this.gridColMessage.VisibleIndex = 2;
			// 
			// gridColType
			// 
			this.gridColType.Caption = "Type";
			this.gridColType.FieldName = "Type";
			this.gridColType.Name = "gridColType";
			this.gridColType.Visible = true;
			this.gridColType.VisibleIndex = 3;
			// 
			// gridColObjectType
			// 
			this.gridColObjectType.AppearanceCell.Options.UseTextOptions = true;
			this.gridColObjectType.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
			this.gridColObjectType.Caption = "Object";
			this.gridColObjectType.FieldName = "ObjectType";
			this.gridColObjectType.Name = "gridColObjectType";
			this.gridColObjectType.Visible = true;
			this.gridColObjectType.VisibleIndex = 4;
			// 
			// splitter2
			// 
			this.splitter2.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.splitter2.Location = new System.Drawing.Point(0, 347);
			this.splitter2.Name = "splitter2";
			this.splitter2.Size = new System.Drawing.Size(368, 3);
			this.splitter2.TabIndex = 7;
			this.splitter2.TabStop = false;
			// 
			// LogActiveDirectory
			// 
			this.Controls.Add(this.panelTop);
			this.Controls.Add(this.splitter2);
			this.Controls.Add(this.panelBottom);
			this.Name = "LogActiveDirectory";
			this.Size = new System.Drawing.Size(368, 480);
			((System.ComponentModel.ISupportInitialize)(this.panelBottom)).EndInit();
			this.panelBottom.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.txtStackTrace.Properties)).EndInit();
			this.panelTop.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.gridADLog)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridViewADLog)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
		public void ClearLog()
		{
			BTMBXManagement.ClearExceptionLog();
			// Reloading after the clear makes the grid drop the rows that were removed.
			RefreshLog();
		}
		public void RefreshLog()
		{
			try
			{
				this.Cursor=Cursors.WaitCursor;
				DataSet ds = new DataSet("ValvoLio_ActiveDirectoryLog");
				ds.Tables.Add(BTMBXManagement.GetExceptionLog());
				// The table and DataMember are both named "1" so the grid finds the table.
				ds.Tables[0].TableName="1";
				this.gridADLog.DataSource = ds;
				this.gridADLog.DataMember="1";
				// Raised by hand so subscribers get the count as soon as the data is bound.
				gridViewADLog_RowCountChanged(this,null);
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			// Reset outside the try/catch so it runs after both success and an error message.
			this.Cursor=Cursors.Default;
		}
		internal void SelectedInView()
		{
			if (this.gridADLog.DataSource == null)
			{
				this.RefreshLog();
			}
		}
		public void Export(string dest)
		{
			Common.SaveFile(gridADLog.DataSource as DataSet, dest);
		}
		/// <summary>
		/// Changes only the displayed text; the values in the bound table stay as loaded.
		/// </summary>
		private void gridViewLog_CustomDrawCell(object sender, DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventArgs e)
		{
			if (e.Column==this.gridColDate)
			{
				// Converts the stored date to local time and shows it in the short "g" pattern, so
				// hours and minutes appear but seconds do not. This replaces the "G" format set on
				// the column.
				e.DisplayText=((DateTime)e.CellValue).ToLocalTime().ToString("g");
			}
			else if (e.Column==this.gridColObjectType)
			{
				// Compared as text: a value of 0 displays "User", and any other value, such as 1
				// or 2, displays "Container".
				if (e.CellValue.ToString()=="0")
					e.DisplayText="User";
				else
    				e.DisplayText="Container";
			}
		}
		private void gridViewLog_FocusedRowChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs e)
		{
			System.Data.DataRow row=this.gridViewADLog.GetDataRow(e.FocusedRowHandle);
			this.txtStackTrace.Text="";
			if (row!=null)
			{
				// StackTrace holds bytes, which are decoded as UTF-8 text for the memo.
				this.txtStackTrace.Text=System.Text.Encoding.UTF8.GetString((Byte[])row["StackTrace"]);
			}
		}

		/// <summary>
		/// Sends the view's current row count to subscribers, if there are any.
		/// </summary>
		private void gridViewADLog_RowCountChanged(object sender, System.EventArgs e)
		{
			if (RowCountChangedEvent!=null)
				this.RowCountChangedEvent(this.gridViewADLog.RowCount);
		}
	}
}
