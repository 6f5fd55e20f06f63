// Stand-in for Telerik UI for ASP.NET AJAX (a paid library, not used here): the grid, as an HTML table.
// Columns show properties of the data items; with custom paging the data source holds one page and a
// Prev/Next pager asks for the others; a row of a grid with detail tables expands into the table that
// DetailTableDataBind fills. The grid asks for its data (NeedDataSource) on the first request, on
// Rebind and after a page change, or on every request when its view state is off; otherwise the
// rendered cells stay in view state in between.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
	public class GridNeedDataSourceEventArgs : EventArgs
	{
		public GridNeedDataSourceEventArgs(bool isFromDetailTable)
		{
			IsFromDetailTable = isFromDetailTable;
		}

		public bool IsFromDetailTable { get; private set; }
	}

	public delegate void GridNeedDataSourceEventHandler(object sender, GridNeedDataSourceEventArgs e);

	public class GridPageChangedEventArgs : EventArgs
	{
		public GridPageChangedEventArgs(object commandArgument, int newPageIndex)
		{
			CommandArgument = commandArgument;
			NewPageIndex = newPageIndex;
		}

		public object CommandArgument { get; private set; }

		public int NewPageIndex { get; private set; }
	}

	public delegate void GridPageChangedEventHandler(object sender, GridPageChangedEventArgs e);

	public class GridDetailTableDataBindEventArgs : EventArgs
	{
		public GridDetailTableDataBindEventArgs(GridTableView detailTableView)
		{
			DetailTableView = detailTableView;
		}

		public GridTableView DetailTableView { get; private set; }
	}

	public delegate void GridDetailTableDataBindEventHandler(object sender, GridDetailTableDataBindEventArgs e);

	public abstract class GridColumn
	{
		public string UniqueName { get; set; }

		public string HeaderText { get; set; }

		public virtual GridColumn Clone()
		{
			return (GridColumn)MemberwiseClone();
		}

		internal abstract string CellHtml(object dataItem, Control owner);

		internal static string Format(string format, object value)
		{
			return String.IsNullOrEmpty(format) ? Convert.ToString(value) : String.Format(format, value);
		}

		internal static object[] Values(object dataItem, string[] fields)
		{
			return Array.ConvertAll(fields ?? new string[0], f => DataBinder.Eval(dataItem, f));
		}
	}

	/// <summary>
	/// The text of a property; as in the library, not HTML-encoded unless HtmlEncode is set.
	/// </summary>
	public class GridBoundColumn : GridColumn
	{
		public string DataField { get; set; }

		public string DataFormatString { get; set; }

		public bool HtmlEncode { get; set; }

		internal override string CellHtml(object dataItem, Control owner)
		{
			string text = Format(DataFormatString, DataBinder.Eval(dataItem, DataField));
			return HtmlEncode ? HttpUtility.HtmlEncode(text) : text;
		}
	}

	public class GridImageColumn : GridColumn
	{
		[TypeConverter(typeof(StringArrayConverter))]
		public string[] DataImageUrlFields { get; set; }

		public string DataImageUrlFormatString { get; set; }

		public string ImageUrl { get; set; }

		internal override string CellHtml(object dataItem, Control owner)
		{
			string url = DataImageUrlFields != null ? String.Format(DataImageUrlFormatString ?? "{0}", Values(dataItem, DataImageUrlFields)) : ImageUrl;
			return String.IsNullOrEmpty(url) ? "" : "<img src=\"" + HttpUtility.HtmlAttributeEncode(owner.ResolveUrl(url)) + "\" alt=\"\" />";
		}
	}

	public class GridHyperLinkColumn : GridColumn
	{
		public string DataTextField { get; set; }

		public string DataTextFormatString { get; set; }

		[TypeConverter(typeof(StringArrayConverter))]
		public string[] DataNavigateUrlFields { get; set; }

		public string DataNavigateUrlFormatString { get; set; }

		public string Text { get; set; }

		public string Target { get; set; }

		internal override string CellHtml(object dataItem, Control owner)
		{
			string text = String.IsNullOrEmpty(DataTextField) ? Text : Format(DataTextFormatString, DataBinder.Eval(dataItem, DataTextField));
			string url = String.Format(DataNavigateUrlFormatString ?? "{0}", Values(dataItem, DataNavigateUrlFields));
			return "<a href=\"" + HttpUtility.HtmlAttributeEncode(url) + "\"" + (String.IsNullOrEmpty(Target) ? "" : " target=\"" + Target + "\"") + ">" + text + "</a>";
		}
	}

	public class GridColumnCollection : List<GridColumn>
	{
	}

	public class GridTableViewCollection : List<GridTableView>
	{
	}

	public class GridDataItem
	{
		private string[] _KeyNames;
		private string[] _KeyValues;

		internal GridDataItem(int itemIndex, string[] keyNames, string[] keyValues)
		{
			ItemIndex = itemIndex;
			_KeyNames = keyNames;
			_KeyValues = keyValues;
		}

		public int ItemIndex { get; private set; }

		public object GetDataKeyValue(string keyName)
		{
			int i = Array.IndexOf(_KeyNames, keyName);
			return i < 0 ? null : _KeyValues[i];
		}
	}

	public class GridPagerStyle
	{
		public GridPagerStyle()
		{
			PagerTextFormat = "Change page: {4} &nbsp;Displaying page {0} of {1}, items {2} to {3} of {5}.";
		}

		/// <summary>
		/// {0} page, {1} pages, {2} first item, {3} last item, {4} the Prev/Next links, {5} items.
		/// </summary>
		public string PagerTextFormat { get; set; }
	}

	[ParseChildren(true), PersistChildren(false)]
	public class GridTableView
	{
		private GridColumnCollection _Columns = new GridColumnCollection();
		private GridTableViewCollection _DetailTables = new GridTableViewCollection();

		public GridTableView()
		{
			NoMasterRecordsText = "No records to display.";
			DataKeyNames = new string[0];
			Rows = new List<string[]>();
			Keys = new List<string[]>();
		}

		[PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public GridColumnCollection Columns
		{
			get { return _Columns; }
		}

		[PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public GridTableViewCollection DetailTables
		{
			get { return _DetailTables; }
		}

		[TypeConverter(typeof(StringArrayConverter))]
		public string[] DataKeyNames { get; set; }

		public string NoMasterRecordsText { get; set; }

		public object DataSource { get; set; }

		public GridDataItem ParentItem { get; internal set; }

		internal List<string[]> Rows { get; set; }

		internal List<string[]> Keys { get; set; }

		internal void Bind(Control owner)
		{
			Rows.Clear();
			Keys.Clear();
			if (!(DataSource is IEnumerable))
				return;
			foreach (object item in (IEnumerable)DataSource)
			{
				Rows.Add(Columns.ConvertAll(c => c.CellHtml(item, owner)).ToArray());
				// Each key is stored as the string from Convert.ToString, so GetDataKeyValue
				// returns a string here, whereas RadGrid gives the key back in its own type, such
				// as an int, and casts on its result behave differently.
				Keys.Add(Array.ConvertAll(DataKeyNames, k => Convert.ToString(DataBinder.Eval(item, k))));
			}
		}

		internal void Render(HtmlTextWriter writer, RadGrid grid, int first, int count, GridTableView detail, int expanded)
		{
			bool expandable = DetailTables.Count > 0;
			writer.RenderBeginTag(HtmlTextWriterTag.Table);
			writer.RenderBeginTag(HtmlTextWriterTag.Tr);
			if (expandable)
				writer.Write("<th></th>");
			foreach (GridColumn column in Columns)
				writer.Write("<th>" + column.HeaderText + "</th>");
			writer.RenderEndTag();
			if (Rows.Count == 0)
				writer.Write("<tr><td colspan=\"" + (Columns.Count + (expandable ? 1 : 0)) + "\">" + NoMasterRecordsText + "</td></tr>");
			for (int i = first; i < first + count && i < Rows.Count; i++)
			{
				writer.RenderBeginTag(HtmlTextWriterTag.Tr);
				if (expandable)
					writer.Write("<td><a href=\"" + grid.Page.ClientScript.GetPostBackClientHyperlink(grid.Commands, "Expand:" + i) + "\">" + (i == expanded ? "-" : "+") + "</a></td>");
				foreach (string cell in Rows[i])
					writer.Write("<td>" + cell + "</td>");
				writer.RenderEndTag();
				if (i == expanded && detail != null)
				{
					writer.Write("<tr><td></td><td colspan=\"" + Columns.Count + "\">");
					detail.Render(writer, grid, 0, detail.Rows.Count, null, -1);
					writer.Write("</td></tr>");
				}
			}
			writer.RenderEndTag();
		}
	}

	/// <summary>
	/// The grid's own links (pager, expand) post back to this child, as the library's command buttons
	/// do, so that a postback addressed to the grid itself is left to the page.
	/// </summary>
	internal class GridCommands : Control, IPostBackEventHandler
	{
		public void RaisePostBackEvent(string eventArgument)
		{
			((RadGrid)Parent).Command(eventArgument);
		}
	}

	[ParseChildren(true), PersistChildren(false)]
	public class RadGrid : WebControl, IPostBackEventHandler, INamingContainer
	{
		private GridCommands _Commands = new GridCommands { ID = "Commands" };
		private GridTableView _MasterTableView = new GridTableView();
		private GridPagerStyle _PagerStyle = new GridPagerStyle();
		private GridTableView _Detail;
		private bool _Rebind;

		public RadGrid() : base(HtmlTextWriterTag.Div)
		{
		}

		public event GridNeedDataSourceEventHandler NeedDataSource;

		public event GridPageChangedEventHandler PageIndexChanged;

		public event GridDetailTableDataBindEventHandler DetailTableDataBind;

		[PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public GridTableView MasterTableView
		{
			get { return _MasterTableView; }
		}

		public GridColumnCollection Columns
		{
			get { return MasterTableView.Columns; }
		}

		internal Control Commands
		{
			get { return _Commands; }
		}

		[PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public GridPagerStyle PagerStyle
		{
			get { return _PagerStyle; }
		}

		public bool AllowPaging { get; set; }

		public bool AllowCustomPaging { get; set; }

		public int PageSize
		{
			get { return ViewState["PageSize"] != null ? (int)ViewState["PageSize"] : 10; }
			set { ViewState["PageSize"] = value; }
		}

		public int VirtualItemCount
		{
			get { return ViewState["VirtualItemCount"] != null ? (int)ViewState["VirtualItemCount"] : 0; }
			set { ViewState["VirtualItemCount"] = value; }
		}

		public int CurrentPageIndex
		{
			get { return ViewState["CurrentPageIndex"] != null ? (int)ViewState["CurrentPageIndex"] : 0; }
			set { ViewState["CurrentPageIndex"] = value; }
		}

		private int Expanded
		{
			get { return ViewState["Expanded"] != null ? (int)ViewState["Expanded"] : -1; }
			set { ViewState["Expanded"] = value; }
		}

		public object DataSource
		{
			get { return MasterTableView.DataSource; }
			set { MasterTableView.DataSource = value; }
		}

		private int ItemCount
		{
			get { return AllowCustomPaging ? VirtualItemCount : MasterTableView.Rows.Count; }
		}

		private int PageCount
		{
			get { return Math.Max(1, (ItemCount + PageSize - 1) / PageSize); }
		}

		public void Rebind()
		{
			_Rebind = true;
		}

		protected override void OnInit(EventArgs e)
		{
			Controls.Add(_Commands);
			base.OnInit(e);
		}

		protected override void OnLoad(EventArgs e)
		{
			if (!Page.IsPostBack || !EnableViewState)
				_Rebind = true;
			base.OnLoad(e);
		}

		protected override void OnPreRender(EventArgs e)
		{
			if (_Rebind)
			{
				if (NeedDataSource != null)
					NeedDataSource(this, new GridNeedDataSourceEventArgs(false));
				MasterTableView.Bind(this);
				Expanded = -1;
			}
			if (Expanded >= 0 && Expanded < MasterTableView.Rows.Count && MasterTableView.DetailTables.Count > 0)
			{
				// Only the first detail table is bound and rendered under the open row, whereas
				// RadGrid shows every table of DetailTables under an expanded item.
				_Detail = MasterTableView.DetailTables[0];
				_Detail.ParentItem = new GridDataItem(Expanded, MasterTableView.DataKeyNames, MasterTableView.Keys[Expanded]);
				if (DetailTableDataBind != null)
					DetailTableDataBind(this, new GridDetailTableDataBindEventArgs(_Detail));
				_Detail.Bind(this);
			}
			// Registers the page's __doPostBack, which the links of the columns may call.
			Page.ClientScript.GetPostBackEventReference(this, "");
			base.OnPreRender(e);
		}

		/// <summary>
		/// Row events that the library's client raises; this grid raises none, the page handles what
		/// is posted to it.
		/// </summary>
		public void RaisePostBackEvent(string eventArgument)
		{
		}

		internal void Command(string eventArgument)
		{
			if (eventArgument.StartsWith("Expand:"))
			{
				int row = Int32.Parse(eventArgument.Substring(7));
				// A single row can be open at a time here: opening another row closes the last
				// one, and the same link closes its own row. RadGrid lets several items stay
				// expanded together.
				Expanded = row == Expanded ? -1 : row;
			}
			else if (eventArgument == "Prev" || eventArgument == "Next")
			{
				int page = CurrentPageIndex + (eventArgument == "Prev" ? -1 : 1);
				CurrentPageIndex = page;
				if (PageIndexChanged != null)
					PageIndexChanged(this, new GridPageChangedEventArgs(eventArgument, page));
				Rebind();
			}
		}

		protected override void LoadViewState(object savedState)
		{
			object[] state = (object[])savedState;
			base.LoadViewState(state[0]);
			MasterTableView.Rows = new List<string[]>((string[][])state[1]);
			MasterTableView.Keys = new List<string[]>((string[][])state[2]);
			string[] headers = (string[])state[3];
			for (int i = 0; i < headers.Length && i < Columns.Count; i++)
				Columns[i].HeaderText = headers[i];
			MasterTableView.NoMasterRecordsText = (string)state[4];
			PagerStyle.PagerTextFormat = (string)state[5];
		}

		protected override object SaveViewState()
		{
			return new object[] { base.SaveViewState(), MasterTableView.Rows.ToArray(), MasterTableView.Keys.ToArray(),
				Columns.ConvertAll(c => c.HeaderText).ToArray(), MasterTableView.NoMasterRecordsText, PagerStyle.PagerTextFormat };
		}

		protected override void RenderContents(HtmlTextWriter writer)
		{
			int first = AllowPaging && !AllowCustomPaging ? CurrentPageIndex * PageSize : 0;
			int count = AllowPaging && !AllowCustomPaging ? PageSize : MasterTableView.Rows.Count;
			MasterTableView.Render(writer, this, first, count, _Detail, Expanded);
			if (!AllowPaging)
				return;
			string links = (CurrentPageIndex > 0 ? "<a href=\"" + Page.ClientScript.GetPostBackClientHyperlink(_Commands, "Prev") + "\">Prev</a> " : "") +
				(CurrentPageIndex + 1 < PageCount ? "<a href=\"" + Page.ClientScript.GetPostBackClientHyperlink(_Commands, "Next") + "\">Next</a>" : "");
			int shown = Math.Min(count, MasterTableView.Rows.Count - first);
			int firstItem = CurrentPageIndex * PageSize + 1;
			writer.Write("<div>" + String.Format(PagerStyle.PagerTextFormat, CurrentPageIndex + 1, PageCount, shown > 0 ? firstItem : 0,
				shown > 0 ? firstItem + shown - 1 : 0, links, ItemCount) + "</div>");
		}
	}
}
