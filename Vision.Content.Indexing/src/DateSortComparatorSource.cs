using Lucene.Net.Index;
using Lucene.Net.Search;

namespace Vision.Content.Indexing
{
	/// <summary>
	/// Lucene asks this for a DateScoreDocComparator for each search and field it sorts on.
	/// </summary>
	public class DateSortComparatorSource : FieldComparerSource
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

		public override FieldComparer NewComparer(string fieldname, int numHits, int sortPos, bool reversed)
		{
			return new DateScoreDocComparator(fieldname, numHits, _FromBase);
		}
	}
}
