using Lucene.Net.Search;
using Lucene.Net.Index;

namespace Vision.Content.Indexing
{
	public class StringSortComparatorSource : SortComparatorSource
	{
		public StringSortComparatorSource()
		{
		}

		/// <summary>
		/// Builds a fresh cache over the whole field for each reader.
		/// </summary>
		public ScoreDocComparator NewComparator(IndexReader reader, string fieldname)
		{
			return new StringScoreDocComparator(reader, fieldname);
		}
	}
}
