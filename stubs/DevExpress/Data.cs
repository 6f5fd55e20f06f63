// Stand-in for the DevExpress WinForms suite (not served on NuGet): the DevExpress.Data enumerations
// its callers name.
namespace DevExpress.Data
{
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
