// Stand-in for the DevExpress WinForms suite (not served on NuGet): the grid views. A GridView lays
// its columns, options, sort and events onto its GridControl's DataGridView; row handles are the
// DataGridView's row indexes, and the footer strip shows the columns' summaries.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraGrid.Views.Base
{
	public delegate void FocusedRowChangedEventHandler(object sender, FocusedRowChangedEventArgs e);

	public class FocusedRowChangedEventArgs : EventArgs
	{
		public FocusedRowChangedEventArgs(int prevFocusedRowHandle, int focusedRowHandle)
		{
			PrevFocusedRowHandle = prevFocusedRowHandle;
			FocusedRowHandle = focusedRowHandle;
		}

		public int PrevFocusedRowHandle { get; private set; }
		public int FocusedRowHandle { get; private set; }
	}

	public delegate void RowCellCustomDrawEventHandler(object sender, RowCellCustomDrawEventArgs e);

	public class RowCellCustomDrawEventArgs : EventArgs
	{
		internal RowCellCustomDrawEventArgs(int rowHandle, GridColumn column, Graphics graphics, Rectangle bounds, object cellValue, string displayText)
		{
			RowHandle = rowHandle;
			Column = column;
			Graphics = graphics;
			Bounds = bounds;
			CellValue = cellValue;
			DisplayText = displayText;
		}

		public int RowHandle { get; private set; }
		public GridColumn Column { get; private set; }
		public Graphics Graphics { get; private set; }
		public Rectangle Bounds { get; private set; }
		public object CellValue { get; private set; }
		public string DisplayText { get; set; }
		public bool Handled { get; set; }
	}

	public enum ShowFilterPanelMode
	{
		Default,
		ShowAlways,
		Never
	}

	public enum ShowButtonModeEnum
	{
		Default,
		ShowAlways,
		ShowForFocusedRow,
		ShowForFocusedCell,
		ShowOnlyInEditor
	}

	public delegate void CustomColumnDisplayTextEventHandler(object sender, CustomColumnDisplayTextEventArgs e);

	public class CustomColumnDisplayTextEventArgs : EventArgs
	{
		internal CustomColumnDisplayTextEventArgs(int rowHandle, GridColumn column, object value, string displayText)
		{
			RowHandle = rowHandle;
			Column = column;
			Value = value;
			DisplayText = displayText;
		}

		public int RowHandle { get; private set; }
		public GridColumn Column { get; private set; }
		public object Value { get; private set; }
		public string DisplayText { get; set; }
	}

	public abstract class BaseView : Component, ISupportInitialize
	{
		private GridControl _GridControl;
		private int _InitCount;

		public string Name { get; set; } = "";
		public object Tag { get; set; }

		public GridControl GridControl
		{
			get{ return _GridControl;}
			set
			{
				if(_GridControl == value)
					return;
				_GridControl = value;
				OnGridControlChanged();
			}
		}

		protected bool Initializing
		{
			get{ return _InitCount > 0;}
		}

		public void BeginInit()
		{
			_InitCount++;
		}

		public void EndInit()
		{
			if(--_InitCount == 0)
				OnEndInit();
		}

		protected abstract void OnGridControlChanged();
		protected abstract void OnEndInit();
		internal abstract void Bind(object dataSource);
	}
}

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
	public class GridHitInfo
	{
		internal GridHitInfo(int rowHandle)
		{
			RowHandle = rowHandle;
		}

		public int RowHandle { get; private set; }
	}
}

namespace DevExpress.XtraGrid.Views.Grid
{
	public enum DrawFocusRectStyle
	{
		None,
		CellFocus,
		RowFocus,
		RowFullFocus
	}

	public delegate void FooterCellCustomDrawEventHandler(object sender, FooterCellCustomDrawEventArgs e);

	public class FooterCellCustomDrawEventArgs : EventArgs
	{
		internal FooterCellCustomDrawEventArgs(GraphicsCache cache, Rectangle bounds, GridColumn column, AppearanceObject appearance)
		{
			Cache = cache;
			Bounds = bounds;
			Column = column;
			Appearance = appearance;
			Info = new FooterCellInfoArgs(appearance);
		}

		public GraphicsCache Cache { get; private set; }
		public Graphics Graphics { get { return Cache.Graphics; } }
		public Rectangle Bounds { get; private set; }
		public GridColumn Column { get; private set; }
		public AppearanceObject Appearance { get; private set; }
		public FooterCellInfoArgs Info { get; private set; }
		public bool Handled { get; set; }
	}

	public class GridViewAppearances
	{
		public AppearanceObject FooterPanel { get; private set; } = new AppearanceObject();
		public AppearanceObject GroupRow { get; private set; } = new AppearanceObject();
		public AppearanceObject HorzLine { get; private set; } = new AppearanceObject();
		public AppearanceObject Row { get; private set; } = new AppearanceObject();
		public AppearanceObject RowSeparator { get; private set; } = new AppearanceObject();
	}

	public delegate void GridMenuItemClickEventHandler(object sender, GridMenuItemClickEventArgs e);

	/// <summary>
	/// The grid shows no column menus here, so this is never raised.
	/// </summary>
	public class GridMenuItemClickEventArgs : EventArgs
	{
	}

	/// <summary>
	/// The options that change the DataGridView; the others are kept only.
	/// </summary>
	public abstract class GridViewOptions
	{
		private GridView _View;

		internal GridViewOptions(GridView view)
		{
			_View = view;
		}

		protected bool Set(ref bool field, bool value)
		{
			field = value;
			_View.ApplyOptions();
			return value;
		}
	}

	public class GridOptionsBehavior : GridViewOptions
	{
		private bool _Editable = true;

		internal GridOptionsBehavior(GridView view) : base(view) {}

		public bool Editable { get { return _Editable; } set { Set(ref _Editable, value); } }
	}

	public class GridOptionsSelection : GridViewOptions
	{
		private bool _MultiSelect;

		internal GridOptionsSelection(GridView view) : base(view) {}

		public bool MultiSelect { get { return _MultiSelect; } set { Set(ref _MultiSelect, value); } }
		public bool EnableAppearanceFocusedCell { get; set; } = true;
		public bool UseIndicatorForSelection { get; set; } = true;
	}

	public class GridOptionsView : GridViewOptions
	{
		private bool _ShowFooter;
		private bool _ShowIndicator = true;
		private bool _ShowColumnHeaders = true;
		private bool _ShowHorzLines = true;
		private bool _ShowVertLines = true;

		internal GridOptionsView(GridView view) : base(view) {}

		public bool ShowFooter { get { return _ShowFooter; } set { Set(ref _ShowFooter, value); } }
		public bool ShowIndicator { get { return _ShowIndicator; } set { Set(ref _ShowIndicator, value); } }
		public bool ShowColumnHeaders { get { return _ShowColumnHeaders; } set { Set(ref _ShowColumnHeaders, value); } }
		public bool ShowHorzLines { get { return _ShowHorzLines; } set { Set(ref _ShowHorzLines, value); } }
		public bool ShowVertLines { get { return _ShowVertLines; } set { Set(ref _ShowVertLines, value); } }
		public bool ShowDetailButtons { get; set; } = true;
		public bool ShowGroupPanel { get; set; } = true;
		public bool ShowGroupedColumns { get; set; }
		public ShowFilterPanelMode ShowFilterPanelMode { get; set; }
	}

	public class GridOptionsFilter
	{
		public bool AllowColumnMRUFilterList { get; set; } = true;
		public bool AllowFilterEditor { get; set; } = true;
		public bool AllowMRUFilterList { get; set; } = true;
	}

	public class GridOptionsCustomization
	{
		public bool AllowColumnMoving { get; set; } = true;
		public bool AllowFilter { get; set; } = true;
		public bool AllowGroup { get; set; } = true;
	}

	public class GridOptionsDetail
	{
		public bool EnableMasterViewMode { get; set; } = true;
	}

	public class GridOptionsMenu
	{
		public bool EnableColumnMenu { get; set; } = true;
		public bool EnableFooterMenu { get; set; } = true;
		public bool EnableGroupPanelMenu { get; set; } = true;
	}

	public class GridOptionsNavigation
	{
		public bool EnterMoveNextColumn { get; set; }
	}

	public class GridView : BaseView
	{
		private int _FocusedRow = GridControl.InvalidRowHandle;
		private int _RowCount;
		private int _TopRow;
		private string _ActiveFilterString = "";

		public GridView()
		{
			Columns = new GridColumnCollection(this);
			SortInfo = new GridColumnSortInfoCollection(this);
			OptionsBehavior = new GridOptionsBehavior(this);
			OptionsSelection = new GridOptionsSelection(this);
			OptionsView = new GridOptionsView(this);
		}

		public event FocusedRowChangedEventHandler FocusedRowChanged;
		public event RowCellCustomDrawEventHandler CustomDrawCell;
		public event FooterCellCustomDrawEventHandler CustomDrawFooterCell;
		public event KeyEventHandler KeyDown;
		public event KeyEventHandler KeyUp;
		public event SelectionChangedEventHandler SelectionChanged;
		public event CustomColumnDisplayTextEventHandler CustomColumnDisplayText;
		public event GridMenuItemClickEventHandler GridMenuItemClick;
		public event EventHandler Click;
		public event EventHandler DoubleClick;
		public event EventHandler RowCountChanged;
		public event EventHandler TopRowChanged;
		public event EventHandler ColumnFilterChanged;
		public event EventHandler DataSourceChanged;

		public GridColumnCollection Columns { get; private set; }
		public GridColumnSortInfoCollection SortInfo { get; private set; }
		public GridViewAppearances Appearance { get; private set; } = new GridViewAppearances();
		public GridOptionsBehavior OptionsBehavior { get; private set; }
		public GridOptionsSelection OptionsSelection { get; private set; }
		public GridOptionsView OptionsView { get; private set; }
		public GridOptionsCustomization OptionsCustomization { get; private set; } = new GridOptionsCustomization();
		public GridOptionsDetail OptionsDetail { get; private set; } = new GridOptionsDetail();
		public GridOptionsMenu OptionsMenu { get; private set; } = new GridOptionsMenu();
		public GridOptionsNavigation OptionsNavigation { get; private set; } = new GridOptionsNavigation();
		public DrawFocusRectStyle FocusRectStyle { get; set; }
		public string PaintStyleName { get; set; } = "";
		public object Images { get; set; }
		public GridOptionsFilter OptionsFilter { get; private set; } = new GridOptionsFilter();
		public GridGroupSummaryItemCollection GroupSummary { get; private set; } = new GridGroupSummaryItemCollection();
		public ShowButtonModeEnum ShowButtonMode { get; set; }
		public int FixedLineWidth { get; set; } = 2;
		public string GroupFormat { get; set; } = "";
		public string GroupPanelText { get; set; } = "";

		public object DataSource
		{
			get{ return GridControl != null ? GridControl.DataSource : null;}
		}

		public int TopRowIndex
		{
			get{ return Grid != null ? Math.Max(Grid.FirstDisplayedScrollingRowIndex, 0) : 0;}
		}

		/// <summary>
		/// A filter in DataView syntax (the grid's "[Field] LIKE '%x%'" reads the same) on the rows of
		/// a bound table.
		/// </summary>
		public string ActiveFilterString
		{
			get{ return _ActiveFilterString;}
			set
			{
				// The filter takes effect only when the bound list is a DataView, such as a table
				// of a data set. Any other list stays unfiltered here, unlike DevExpress, which
				// filters any data source.
				_ActiveFilterString = value ?? "";
				ApplyFilter();
				if(ColumnFilterChanged != null)
					ColumnFilterChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// The DataGridView, while this view is its grid's main view; other views (detail levels)
		/// are kept only.
		/// </summary>
		private DataGridView Grid
		{
			get{ return GridControl != null && GridControl.MainView == this ? GridControl.Grid : null;}
		}

		public int RowCount
		{
			get{ return Grid != null ? Grid.Rows.Count : 0;}
		}

		public int FocusedRowHandle
		{
			get{ return Grid != null && Grid.CurrentCell != null ? Grid.CurrentCell.RowIndex : GridControl.InvalidRowHandle;}
			set
			{
				if(Grid == null || value < 0 || value >= Grid.Rows.Count)
					return;
				foreach(DataGridViewColumn column in Grid.Columns)
				{
					if(column.Visible)
					{
						Grid.CurrentCell = Grid.Rows[value].Cells[column.Index];
						return;
					}
				}
			}
		}

		/// <summary>
		/// The bound record: the list item, or a DataRowView for a table. Null for no such row.
		/// </summary>
		public object GetRow(int rowHandle)
		{
			return Grid != null && rowHandle >= 0 && rowHandle < Grid.Rows.Count ? Grid.Rows[rowHandle].DataBoundItem : null;
		}

		public DataRow GetDataRow(int rowHandle)
		{
			DataRowView view = GetRow(rowHandle) as DataRowView;
			return view != null ? view.Row : null;
		}

		/// <summary>
		/// The selected rows in multi-select mode, otherwise the focused row.
		/// </summary>
		public int[] GetSelectedRows()
		{
			List<int> rows = new List<int>();
			if(Grid != null && OptionsSelection.MultiSelect)
			{
				foreach(DataGridViewRow row in Grid.SelectedRows)
					rows.Add(row.Index);
			}
			else if(FocusedRowHandle >= 0)
			{
				rows.Add(FocusedRowHandle);
			}
			rows.Sort();
			return rows.ToArray();
		}

		public void MoveFirst()
		{
			FocusedRowHandle = 0;
		}

		public void ClearSelection()
		{
			if(Grid != null)
				Grid.ClearSelection();
		}

		/// <summary>
		/// Selects the row and, without multi-select, focuses it as well.
		/// </summary>
		public void SelectRow(int rowHandle)
		{
			if(Grid == null || rowHandle < 0 || rowHandle >= Grid.Rows.Count)
				return;
			if(!OptionsSelection.MultiSelect)
				FocusedRowHandle = rowHandle;
			Grid.Rows[rowHandle].Selected = true;
		}

		public ViewInfo.GridHitInfo CalcHitInfo(int x, int y)
		{
			return CalcHitInfo(new Point(x, y));
		}

		public ViewInfo.GridHitInfo CalcHitInfo(Point point)
		{
			DataGridView.HitTestInfo hit = Grid != null ? Grid.HitTest(point.X, point.Y) : DataGridView.HitTestInfo.Nowhere;
			// The hit info carries only the row here. DevExpress also reports the column and the
			// part of the view that was hit.
			return new ViewInfo.GridHitInfo(hit.RowIndex >= 0 ? hit.RowIndex : GridControl.InvalidRowHandle);
		}

		public void BeginDataUpdate()
		{
			if(GridControl != null)
				GridControl.BeginUpdate();
		}

		public void EndDataUpdate()
		{
			if(GridControl != null)
				GridControl.EndUpdate();
		}

		protected override void OnGridControlChanged()
		{
			DataGridView grid = Grid;
			if(grid == null)
				return;

			grid.CurrentCellChanged += Grid_CurrentCellChanged;
			grid.CellPainting += Grid_CellPainting;
			grid.KeyDown += delegate(object sender, KeyEventArgs e) { if(KeyDown != null) KeyDown(this, e); };
			grid.KeyUp += delegate(object sender, KeyEventArgs e) { if(KeyUp != null) KeyUp(this, e); };
			grid.Click += delegate(object sender, EventArgs e) { if(Click != null) Click(this, e); };
			grid.DoubleClick += delegate(object sender, EventArgs e) { if(DoubleClick != null) DoubleClick(this, e); };
			// This stub reports every change as a Refresh with InvalidRowHandle. DevExpress can
			// instead report an Add or Remove together with the row handle that changed.
			grid.SelectionChanged += delegate { if(SelectionChanged != null) SelectionChanged(this, new SelectionChangedEventArgs(CollectionChangeAction.Refresh, GridControl.InvalidRowHandle)); };
			grid.CellFormatting += Grid_CellFormatting;
			grid.DataBindingComplete += delegate { CheckRowCount(); };
			grid.RowsAdded += delegate { CheckRowCount(); };
			grid.RowsRemoved += delegate { CheckRowCount(); };
			grid.Scroll += delegate { CheckTopRow(); };
			GridControl.Footer.Paint += Footer_Paint;
			SyncColumns();
			ApplyOptions();
		}

		protected override void OnEndInit()
		{
			SyncColumns();
			ApplyOptions();
			Rebind();
		}

		/// <summary>
		/// Rebuilds the DataGridView columns from the shown columns, in VisibleIndex order.
		/// </summary>
		internal void SyncColumns()
		{
			if(Grid == null || Initializing)
				return;

			Grid.Columns.Clear();
			foreach(GridColumn column in Columns)
				column.GridViewColumn = null;

			foreach(GridColumn column in Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex))
			{
				DataGridViewTextBoxColumn gridColumn = new DataGridViewTextBoxColumn();
				gridColumn.Name = column.FieldName;
				gridColumn.DataPropertyName = column.FieldName;
				gridColumn.HeaderText = column.Caption != "" ? column.Caption : column.FieldName;
				gridColumn.Width = Math.Max(column.Width, gridColumn.MinimumWidth);
				gridColumn.DefaultCellStyle.Format = column.DisplayFormat.FormatString;
				HorzAlignment align = column.AppearanceCell.TextOptions.HAlignment;
				if(align != HorzAlignment.Default)
					gridColumn.DefaultCellStyle.Alignment = align == HorzAlignment.Far ? DataGridViewContentAlignment.MiddleRight : align == HorzAlignment.Center ? DataGridViewContentAlignment.MiddleCenter : DataGridViewContentAlignment.MiddleLeft;
				gridColumn.ToolTipText = column.ToolTip;
				gridColumn.MinimumWidth = Math.Max(column.MinWidth, 2);
				gridColumn.ReadOnly = column.OptionsColumn.ReadOnly || !column.OptionsColumn.AllowEdit;
				gridColumn.Resizable = column.OptionsColumn.AllowSize && !column.OptionsColumn.FixedWidth ? DataGridViewTriState.True : DataGridViewTriState.False;
				gridColumn.SortMode = column.OptionsColumn.AllowSort != DefaultBoolean.False ? DataGridViewColumnSortMode.Automatic : DataGridViewColumnSortMode.NotSortable;
				if(!column.OptionsColumn.ShowCaption)
					gridColumn.HeaderText = "";
				gridColumn.Tag = column;
				column.GridViewColumn = gridColumn;
				Grid.Columns.Add(gridColumn);
			}
		}

		internal void ApplyOptions()
		{
			if(Grid == null || Initializing)
				return;

			Grid.ReadOnly = !OptionsBehavior.Editable;
			Grid.MultiSelect = OptionsSelection.MultiSelect;
			Grid.RowHeadersVisible = OptionsView.ShowIndicator;
			Grid.ColumnHeadersVisible = OptionsView.ShowColumnHeaders;
			if(OptionsView.ShowHorzLines)
				Grid.CellBorderStyle = OptionsView.ShowVertLines ? DataGridViewCellBorderStyle.Single : DataGridViewCellBorderStyle.SingleHorizontal;
			else
				Grid.CellBorderStyle = OptionsView.ShowVertLines ? DataGridViewCellBorderStyle.SingleVertical : DataGridViewCellBorderStyle.None;
			GridControl.Footer.Visible = OptionsView.ShowFooter;
			GridControl.Footer.BackColor = Appearance.FooterPanel.Options.UseBackColor ? Appearance.FooterPanel.BackColor : SystemColors.Control;
		}

		internal void Rebind()
		{
			if(GridControl != null && !Initializing)
				GridControl.Bind();
		}

		/// <summary>
		/// A list that cannot sort itself is bound as a copy sorted by SortInfo; a binding list is
		/// sorted by the DataGridView on the first sort column.
		/// </summary>
		internal override void Bind(object dataSource)
		{
			IList list = dataSource as IList;
			if(SortInfo.Count > 0 && list != null && !(list is IBindingList))
			{
				PropertyDescriptorCollection properties = ListBindingHelper.GetListItemProperties(list);
				Array sorted = Array.CreateInstance(ListBindingHelper.GetListItemType(list), list.Count);
				list.CopyTo(sorted, 0);
				Array.Sort(sorted, Comparer<object>.Create(delegate(object a, object b) { return Compare(properties, a, b); }));
				dataSource = sorted;
			}
			Grid.DataMember = GridControl.BoundMember(dataSource);
			Grid.DataSource = dataSource;
			ApplyFilter();
			if(DataSourceChanged != null)
				DataSourceChanged(this, EventArgs.Empty);

			IBindingList bindingList = ListBindingHelper.GetList(Grid.DataSource, Grid.DataMember) as IBindingList;
			if(SortInfo.Count > 0 && bindingList != null && bindingList.SupportsSorting)
			{
				GridColumnSortInfo first = SortInfo[0];
				if(first.Column.GridViewColumn != null && first.SortOrder != ColumnSortOrder.None)
					Grid.Sort(first.Column.GridViewColumn, first.SortOrder == ColumnSortOrder.Descending ? ListSortDirection.Descending : ListSortDirection.Ascending);
			}
		}

		private int Compare(PropertyDescriptorCollection properties, object a, object b)
		{
			foreach(GridColumnSortInfo info in SortInfo)
			{
				PropertyDescriptor property = properties.Find(info.Column.FieldName, true);
				if(property == null || info.SortOrder == ColumnSortOrder.None)
					continue;
				int result = Comparer.Default.Compare(property.GetValue(a), property.GetValue(b));
				if(result != 0)
					return info.SortOrder == ColumnSortOrder.Descending ? -result : result;
			}
			return 0;
		}

		private void ApplyFilter()
		{
			DataView view = Grid != null ? ListBindingHelper.GetList(Grid.DataSource, Grid.DataMember) as DataView : null;
			if(view != null && view.RowFilter != _ActiveFilterString)
				view.RowFilter = _ActiveFilterString;
		}

		private void CheckRowCount()
		{
			GridControl.Footer.Invalidate();
			if(RowCount == _RowCount)
				return;
			_RowCount = RowCount;
			if(RowCountChanged != null)
				RowCountChanged(this, EventArgs.Empty);
		}

		private void CheckTopRow()
		{
			GridControl.Footer.Invalidate();
			if(TopRowIndex == _TopRow)
				return;
			_TopRow = TopRowIndex;
			if(TopRowChanged != null)
				TopRowChanged(this, EventArgs.Empty);
		}

		private void Grid_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
		{
			if(CustomColumnDisplayText == null || e.RowIndex < 0 || e.ColumnIndex < 0)
				return;
			string text = e.Value is IFormattable && e.CellStyle.Format != "" ? ((IFormattable)e.Value).ToString(e.CellStyle.Format, null) : Convert.ToString(e.Value);
			CustomColumnDisplayTextEventArgs args = new CustomColumnDisplayTextEventArgs(e.RowIndex, (GridColumn)Grid.Columns[e.ColumnIndex].Tag, e.Value, text);
			CustomColumnDisplayText(this, args);
			if(args.DisplayText != text)
			{
				e.Value = args.DisplayText;
				e.FormattingApplied = true;
			}
		}

		private void Grid_CurrentCellChanged(object sender, EventArgs e)
		{
			int row = FocusedRowHandle;
			if(row == _FocusedRow)
				return;
			int previous = _FocusedRow;
			_FocusedRow = row;
			if(FocusedRowChanged != null)
				FocusedRowChanged(this, new FocusedRowChangedEventArgs(previous, row));
		}

		private void Grid_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
		{
			if(CustomDrawCell == null || e.RowIndex < 0 || e.ColumnIndex < 0)
				return;

			e.PaintBackground(e.ClipBounds, (e.State & DataGridViewElementStates.Selected) != 0);
			RowCellCustomDrawEventArgs args = new RowCellCustomDrawEventArgs(e.RowIndex, (GridColumn)Grid.Columns[e.ColumnIndex].Tag,
				e.Graphics, e.CellBounds, e.Value, Convert.ToString(e.FormattedValue));
			CustomDrawCell(this, args);
			if(!args.Handled && args.DisplayText != Convert.ToString(e.FormattedValue))
			{
				// A new display text is drawn in place of the value.
				TextRenderer.DrawText(e.Graphics, args.DisplayText, e.CellStyle.Font, e.CellBounds, e.CellStyle.ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis);
				args.Handled = true;
			}
			e.Handled = args.Handled;
		}

		/// <summary>
		/// One footer cell under each shown column that has a summary.
		/// </summary>
		private void Footer_Paint(object sender, PaintEventArgs e)
		{
			using(GraphicsCache cache = new GraphicsCache(e.Graphics))
			{
				int x = (Grid.RowHeadersVisible ? Grid.RowHeadersWidth : 0) - Grid.HorizontalScrollingOffset;
				foreach(DataGridViewColumn gridColumn in Grid.Columns)
				{
					Rectangle bounds = new Rectangle(x, 0, gridColumn.Width, GridControl.Footer.Height);
					x += gridColumn.Width;
					GridColumn column = (GridColumn)gridColumn.Tag;
					if(column.SummaryItem.SummaryType == SummaryItemType.None)
						continue;

					AppearanceObject appearance = Appearance.FooterPanel.Clone();
					FooterCellCustomDrawEventArgs args = new FooterCellCustomDrawEventArgs(cache, bounds, column, appearance);
					if(CustomDrawFooterCell != null)
						CustomDrawFooterCell(this, args);
					if(!args.Handled)
						appearance.DrawString(cache, SummaryText(column.SummaryItem, gridColumn.Index), bounds);
				}
			}
		}

		private string SummaryText(GridSummaryItem item, int columnIndex)
		{
			if(item.SummaryType == SummaryItemType.Count)
				return string.Format(item.DisplayFormat, RowCount);

			List<object> values = Grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[columnIndex].Value).Where(v => v != null && v != DBNull.Value).ToList();
			// A Custom summary always shows empty text in this stub. In DevExpress, such a summary
			// gets its value from the view's CustomSummaryCalculate event, which this stub does
			// not have.
			if(values.Count == 0 || item.SummaryType == SummaryItemType.Custom)
				return "";

			object result;
			switch(item.SummaryType)
			{
				case SummaryItemType.Sum:
					result = values.Sum(v => Convert.ToDecimal(v));
					break;
				case SummaryItemType.Average:
					result = values.Average(v => Convert.ToDecimal(v));
					break;
				case SummaryItemType.Min:
					result = values.Min();
					break;
				default:
					result = values.Max();
					break;
			}
			return string.Format(item.DisplayFormat, result);
		}
	}
}
