using Lucene.Net.Index;
using Lucene.Net.Search;

namespace Vision.Content.Indexing
{
	/// <summary>
	/// Lucene asks this for a DateScoreDocComparator for each reader and field it sorts on.
	/// </summary>
	public class DateSortComparatorSource : SortComparatorSource
	{
		private int _FromBase = -1;

		public DateSortComparatorSource(int fromBase)
		{
			_FromBase = fromBase;
		}

		/// <summary>
		/// The default passes -1 as fromBase.
		/// </summary>
		public DateSortComparatorSource() : this(-1)
		{
		}

		public ScoreDocComparator NewComparator(IndexReader reader, string fieldname)
		{
			return new DateScoreDocComparator(reader, fieldname, _FromBase);
		}
	}
}
