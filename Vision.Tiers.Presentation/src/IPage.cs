/*
 * Read-only shape of one page of tabular data, with its position and total item count.
 */
using System.Data;


namespace Vision.Tiers.Presentation
{
	public interface IPage
	{
		uint PageNumber { get; }
		uint PageCount { get; }
		ulong Items { get; }
		DataSet Page { get; }
	}
}
