using Lucene.Net.Search;
using Lucene.Net.Index;

namespace Vision.Content.Indexing
{
	public class StringSortComparatorSource : FieldComparerSource
	{
		public StringSortComparatorSource()
		{
		}

		/// <summary>
		/// Builds a fresh cache over the whole field for each index segment.
		/// </summary>
		public override FieldComparer NewComparer(string fieldname, int numHits, int sortPos, bool reversed)
		{
			return new StringScoreDocComparator(fieldname, numHits);
		}
	}
}
