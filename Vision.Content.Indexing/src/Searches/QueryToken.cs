/*
 * Pairs a Lucene query with its sort. Hashing uses only the query's text, so tokens that differ
 * only in sort hash alike.
 */
using Lucene.Net.Search;

namespace Vision.Content.Indexing.Searches
{
    internal class QueryToken
    {
        private Query _Query;
        private Sort _Sort;

        #region Properties
        internal Query Query
        {
            get { return _Query; }
        }
        internal Sort Sort
        {
            get { return _Sort; }
        }
        #endregion


        public QueryToken(Query q, Sort s)
        {
            _Query = q;
            _Sort = s;
        }
        public override int GetHashCode()
        {
            // Throws if the query is null.
            return _Query.ToString().GetHashCode();
        }
    }
}
