// Stand-in for the DevExpress WinForms suite (not served on NuGet): the DevExpress.Data enumerations
// its callers name.
using System;
using System.ComponentModel;

namespace DevExpress.Data
{
	public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);

	public class SelectionChangedEventArgs : EventArgs
	{
		public SelectionChangedEventArgs(CollectionChangeAction action, int controllerRow)
		{
			Action = action;
			ControllerRow = controllerRow;
		}

		public CollectionChangeAction Action { get; private set; }
		public int ControllerRow { get; private set; }
	}

	public enum ColumnSortOrder
	{
		None,
		Ascending,
		Descending
	}

	public enum SummaryItemType
	{
		Sum,
		Min,
		Max,
		Count,
		Average,
		Custom,
		None
	}

	public enum UnboundColumnType
	{
		Bound,
		Integer,
		Decimal,
		DateTime,
		String,
		Boolean,
		Object
	}
}
