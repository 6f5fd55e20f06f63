// Stand-in for the DevExpress WinForms suite (not served on NuGet): grid columns. Each shown column
// becomes a DataGridView column bound to the data field named by FieldName.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.XtraGrid
{
	public enum ColumnFilterMode
	{
		Value,
		DisplayText
	}

	public enum ColumnGroupInterval
	{
		Default,
		Value,
		Date,
		DateMonth,
		DateYear,
		DateRange,
		Alphabetical,
		DisplayText
	}

	/// <summary>
	/// Kept only: the DataGridView shows no groups.
	/// </summary>
	public class GridGroupSummaryItem : GridSummaryItem
	{
		/// <summary>
		/// The footer column argument is dropped here; DevExpress keeps it in
		/// ShowInGroupColumnFooter.
		/// </summary>
		public GridGroupSummaryItem(SummaryItemType summaryType, string fieldName, GridColumn showInGroupColumnFooter, string displayFormat)
		{
			SummaryType = summaryType;
			FieldName = fieldName;
			DisplayFormat = displayFormat;
		}

		public string FieldName { get; private set; }
	}

	public class GridGroupSummaryItemCollection : Collection<GridSummaryItem>
	{
		public void AddRange(GridSummaryItem[] items)
		{
			foreach(GridSummaryItem item in items)
				Add(item);
		}
	}

	public class GridSummaryItem
	{
		public SummaryItemType SummaryType { get; set; } = SummaryItemType.None;
		public string DisplayFormat { get; set; } = "{0}";
	}
}

namespace DevExpress.XtraGrid.Columns
{
	public class OptionsColumn
	{
		public bool AllowEdit { get; set; } = true;
		public bool AllowMove { get; set; } = true;
		public bool AllowSize { get; set; } = true;
		public DefaultBoolean AllowSort { get; set; } = DefaultBoolean.Default;
		public bool FixedWidth { get; set; }
		public bool ReadOnly { get; set; }
		public bool ShowCaption { get; set; } = true;
	}

	public class OptionsColumnFilter
	{
		public bool AllowAutoFilter { get; set; } = true;
		public bool AllowFilter { get; set; } = true;
	}

	public class GridColumn : Component
	{
		private string _Caption = "";
		private string _FieldName = "";
		private bool _Visible;
		private int _VisibleIndex = -1;
		private int _Width = 75;

		internal GridView View;
		internal DataGridViewColumn GridViewColumn;

		public string Name { get; set; } = "";
		public int MaxWidth { get; set; }
		public ColumnSortMode SortMode { get; set; }
		public UnboundColumnType UnboundType { get; set; }
		public FormatInfo DisplayFormat { get; private set; } = new FormatInfo();
		public GridSummaryItem SummaryItem { get; private set; } = new GridSummaryItem();
		public AppearanceObject AppearanceCell { get; private set; } = new AppearanceObject();
		public OptionsColumn OptionsColumn { get; private set; } = new OptionsColumn();
		public OptionsColumnFilter OptionsFilter { get; private set; } = new OptionsColumnFilter();
		public ColumnFilterMode FilterMode { get; set; }
		public ColumnGroupInterval GroupInterval { get; set; }
		public System.Drawing.StringAlignment ImageAlignment { get; set; }
		public int ImageIndex { get; set; } = -1;
		public int MinWidth { get; set; }
		public string ToolTip { get; set; } = "";

		public string Caption
		{
			get{ return _Caption;}
			set{ _Caption = value; Changed();}
		}

		public string FieldName
		{
			get{ return _FieldName;}
			set{ _FieldName = value; Changed();}
		}

		/// <summary>
		/// Showing a column without a place puts it last, as VisibleIndex int.MaxValue.
		/// </summary>
		public bool Visible
		{
			get{ return _Visible;}
			set
			{
				_Visible = value;
				if(value && _VisibleIndex < 0)
					_VisibleIndex = int.MaxValue;
				Changed();
			}
		}

		/// <summary>
		/// A place of 0 or more shows the column there; -1 hides it.
		/// </summary>
		public int VisibleIndex
		{
			get{ return _Visible ? _VisibleIndex : -1;}
			set
			{
				_VisibleIndex = value;
				_Visible = value >= 0;
				Changed();
			}
		}

		public int Width
		{
			get{ return GridViewColumn != null ? GridViewColumn.Width : _Width;}
			set{ _Width = value; Changed();}
		}

		private void Changed()
		{
			if(View != null)
				View.SyncColumns();
		}
	}

	public class GridColumnCollection : Collection<GridColumn>
	{
		private GridView _View;

		internal GridColumnCollection(GridView view)
		{
			_View = view;
		}

		public void AddRange(GridColumn[] columns)
		{
			foreach(GridColumn column in columns)
				Add(column);
		}

		protected override void InsertItem(int index, GridColumn item)
		{
			base.InsertItem(index, item);
			item.View = _View;
			_View.SyncColumns();
		}
	}

	public class GridColumnSortInfo
	{
		public GridColumnSortInfo(GridColumn column, ColumnSortOrder sortOrder)
		{
			Column = column;
			SortOrder = sortOrder;
		}

		public GridColumn Column { get; private set; }
		public ColumnSortOrder SortOrder { get; private set; }
	}

	public class GridColumnSortInfoCollection : Collection<GridColumnSortInfo>
	{
		private GridView _View;

		internal GridColumnSortInfoCollection(GridView view)
		{
			_View = view;
		}

		public void AddRange(GridColumnSortInfo[] infos)
		{
			foreach(GridColumnSortInfo info in infos)
				Add(info);
			// Only AddRange rebinds here, so a single Add leaves the rows unsorted until the next
			// bind; DevExpress re-sorts on any change to SortInfo.
			_View.Rebind();
		}
	}
}
