using System;
using System.Data;
using System.Windows.Forms;
using DevExpress.XtraGrid.Columns;

namespace Vision.Configuration
{
	/// <summary>
	/// The event log entries that one of the programs writes under its event source (the general
	/// log of the business tier, the content indexing log), newest first, with the selected
	/// entry's message below the grid.
	/// </summary>
	internal class SourceEventLog : DevExpress.XtraEditors.XtraUserControl
	{
		private string _Source;
		private Common.RowCountChanged_EventHandler RowCountChangedEvent;
		private DevExpress.XtraGrid.GridControl gridLog = new DevExpress.XtraGrid.GridControl();
		internal DevExpress.XtraGrid.Views.Grid.GridView gridViewLog = new DevExpress.XtraGrid.Views.Grid.GridView();
		private DevExpress.XtraEditors.MemoEdit txtMessage = new DevExpress.XtraEditors.MemoEdit();

		public event Common.RowCountChanged_EventHandler RowCountChanged
		{
			add { RowCountChangedEvent += value; }
			remove { RowCountChangedEvent -= value; }
		}

		public SourceEventLog(string source)
		{
			_Source = source;
			gridLog.MainView = gridViewLog;
			gridLog.Dock = DockStyle.Fill;
			gridViewLog.OptionsBehavior.Editable = false;
			gridViewLog.Columns.AddRange(new GridColumn[] { Column("Date", "Date", 0), Column("EntryType", "Type", 1), Column("Message", "Message", 2) });
			gridViewLog.Columns[0].DisplayFormat.FormatString = "G";
			gridViewLog.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(gridViewLog_FocusedRowChanged);
			txtMessage.Properties.ReadOnly = true;
			txtMessage.Dock = DockStyle.Bottom;
			txtMessage.Height = 120;
			Controls.Add(gridLog);
			Controls.Add(txtMessage);
		}

		private static GridColumn Column(string field, string caption, int index)
		{
			GridColumn column = new GridColumn();
			column.FieldName = field;
			column.Caption = caption;
			column.VisibleIndex = index;
			column.Width = index == 2 ? 400 : 130;
			return column;
		}

		public int RowCount
		{
			get { return gridViewLog.RowCount; }
		}

		/// <summary>
		/// The log the source writes to; Application when the source is not registered.
		/// </summary>
		private string LogName
		{
			get { return System.Diagnostics.EventLog.SourceExists(_Source) ? System.Diagnostics.EventLog.LogNameFromSourceName(_Source, ".") : "Application"; }
		}

		public void RefreshLog()
		{
			Cursor = Cursors.WaitCursor;
			try
			{
				DataTable table = new DataTable("1");
				table.Columns.Add("Date", typeof(DateTime));
				table.Columns.Add("EntryType", typeof(string));
				table.Columns.Add("Message", typeof(string));
				using (System.Diagnostics.EventLog log = new System.Diagnostics.EventLog(LogName, "."))
				{
					foreach (System.Diagnostics.EventLogEntry entry in log.Entries)
					{
						if (string.Equals(entry.Source, _Source, StringComparison.OrdinalIgnoreCase))
						{
							table.Rows.Add(entry.TimeGenerated, entry.EntryType.ToString(), entry.Message);
						}
					}
				}
				DataSet ds = new DataSet("ValvoLio_" + _Source.Replace(' ', '_'));
				ds.Tables.Add(table);
				// The grid shows the data set's view of the table, not the table's own default view.
				ds.DefaultViewManager.DataViewSettings[table].Sort = "Date DESC";
				gridLog.DataSource = ds;
				gridLog.DataMember = "1";
				if (RowCountChangedEvent != null)
				{
					RowCountChangedEvent(RowCount);
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			Cursor = Cursors.Default;
		}

		internal void SelectedInView()
		{
			if (gridLog.DataSource == null)
			{
				RefreshLog();
			}
		}

		public void Export(string dest)
		{
			Common.SaveFile(gridLog.DataSource as DataSet, dest);
		}

		/// <summary>
		/// Clears the event log that the source writes to, then reloads.
		/// </summary>
		public void ClearLog()
		{
			using (System.Diagnostics.EventLog log = new System.Diagnostics.EventLog(LogName, "."))
			{
				log.Clear();
			}
			RefreshLog();
		}

		private void gridViewLog_FocusedRowChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs e)
		{
			DataRow row = gridViewLog.GetDataRow(e.FocusedRowHandle);
			txtMessage.Text = row != null ? row["Message"].ToString() : "";
		}
	}
}
