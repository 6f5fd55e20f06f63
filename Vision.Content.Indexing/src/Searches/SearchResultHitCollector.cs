/*
 * Collects search hits into SearchResult items for one page of results. In unsorted mode, Collect
 * keeps the hits from position _Index onward, up to _Length items, as they arrive. In sorted mode
 * it loads every hit, records its date in a DataTable, and leaves sorting and paging to Results.
 * Hits counts every collected document in both modes.
 */
using System.Collections.Generic;

using Lucene.Net.Analysis;
using Lucene.Net.Analysis.Standard;
using Lucene.Net.Documents;
using Lucene.Net.Index;
using Lucene.Net.QueryParsers.Classic;
using Lucene.Net.Search;
using System.Data;

namespace Vision.Content.Indexing.Searches
{
    internal class SearchResultHitCollector : ICollector
    {                 
        private Dictionary<int , SearchResult> _PlaceHolder = new Dictionary<int , SearchResult>();
        private SortFieldEnum _SortField = SortFieldEnum.None;

        public SearchResult[] Results
        {
            get 
            {

                // Rebuilt on every read: rows are ordered by the Date text ascending or
                // descending, the first _Index rows are skipped and up to _Length are taken. Index
                // 10 with length 5 returns sorted rows 10 to 14. In unsorted mode, the list filled
                // during collection is returned as is.
                if (_Sorted)
                {
                    _List.Clear();
                    int count = 0;                    
                    DataRow[] _ToReturn = _TableToSort.Select("", string.Format("Date {0}" , _Acsending ? "ASC" : "DESC" ) );
                    foreach (DataRow row in _ToReturn)
                    {
                        if (count >= _Index)
                        {
                            int doc = (int) row["Doc"];
                            if (_PlaceHolder.ContainsKey(doc))
                            {
                                _List.Add( _PlaceHolder[doc] );
                            }                            
                        }
                        if (_List.Count >= _Length)
                            break;

                        count++;
                    }
                } 
                

                return _List.ToArray();
            }
        } 




        public int Hits
        {
            get{return _Hits;}
        }

   
        private DataTable _TableToSort;

        private bool _Collect;
        private int _Hits;
        private int _Index;
        private int _Length;

        private string[] _ExtraFields;

        private IndexSearcher _Searcher;
        private int _DocBase;

        private List<SearchResult> _List;
        
        private bool _Sorted = false;
        private bool _Acsending = false;

        public SearchResultHitCollector(IndexSearcher seacher, int index, int length, 
            bool sorted,
            bool acsending,
            SortFieldEnum sortField,
            params string[] extraFields)
        {                                    
            _Searcher = seacher;
            _Index = index;
            _Length = length;
            _ExtraFields = extraFields;
            // Sets capacity only; the page size is enforced by Collect or Results.
            _List = new List<SearchResult>(length);

            _Acsending = acsending;
            _Sorted = sorted;
            _SortField = sortField;

            // The table exists only in sorted mode; Date is text, so ordering follows string
            // comparison.
            if (sorted)
            {
                _TableToSort = new DataTable();
                _TableToSort.Columns.Add("Date", typeof(string));
                _TableToSort.Columns.Add("Doc", typeof(int));
            }
        }



        /// <summary>
        /// Scores are not used; results come in collection order or date order.
        /// </summary>
        public void SetScorer(Scorer scorer)
        {
        }

        /// <summary>
        /// Documents arrive numbered within their index segment; the segment's base makes them index-wide.
        /// </summary>
        public void SetNextReader(AtomicReaderContext context)
        {
            _DocBase = context.DocBase;
        }

        /// <summary>
        /// Documents are then delivered in increasing order within each segment, which the unsorted
        /// paging relies on.
        /// </summary>
        public bool AcceptsDocsOutOfOrder
        {
            get { return false; }
        }

        public void Collect(int doc)
        {
            // Makes the id index-wide, so _Searcher.Doc loads the right document.
            doc += _DocBase;
            if (_Sorted)
            {
                /// hämta in dokumentet från dem
                /// berika med rätt sök data fält ... desc age 
                /// lägg in i placeholder samt i dataSetet

                Document document = _Searcher.Doc(doc);
                // A _SortField value of 0 sorts by datesent2 and any other value by datereceived2;
                // the chosen field is also added to the item's extra fields.
                string sortField = (int) _SortField == 0 ? "datesent2" : "datereceived2";
                string[] dateTime2 = document.GetValues(sortField);
                if (dateTime2 != null && dateTime2.Length > 0)
                {
                    _TableToSort.Rows.Add(new object[] {dateTime2[0] , doc } );
                }
                else
                {
                    // Hits without the date field get a fixed all-nines text, which is compared as
                    // text against the real dates.
                    _TableToSort.Rows.Add(new object[] {"99999999999999" , doc } );    
                }

                List<string> extraFields = new List<string>();
                extraFields.AddRange( (_ExtraFields != null) ? _ExtraFields : new string[0]);
                extraFields.Add(sortField);

                SearchResult item = SearchResult.Initialize(document, extraFields.ToArray());
                // A document seen twice keeps its first item, though another table row is added.
                if (! _PlaceHolder.ContainsKey(doc))
                {
                    _PlaceHolder.Add( doc, item );                     
                }
            }
            else
            {
                // Unsorted paging with index 20 and length 10: hits 0 to 19 are only counted and
                // hits 20 to 29 are loaded. Once the list is full, later hits are counted but
                // skipped.
                if (_Hits >= _Index)
                {
                    _Collect = true;
                }
                            
                if (_List.Count >= _Length)
                {
                    _Collect = false;
                }

                if (_Collect)
                {
                    Document document = _Searcher.Doc(doc);
                    SearchResult item = SearchResult.Initialize(document, (_ExtraFields != null) ? _ExtraFields : new string[0]);
                    _List.Add(item);
                }
            }

            // Counts every hit, including those in sorted mode and those skipped by paging.
            _Hits++;        
        }
    }
}
