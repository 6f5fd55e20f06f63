/*
 * Sorts search hits by a long value parsed from the terms of one field. For each segment, Load
 * fills an array indexed by document id from the field's terms, and Compare orders the values
 * ascending. LongSortComparatorSource creates one such comparer per sort request, passing on its
 * chosen number base.
 */
using System;
using Lucene.Net.Search;
using Lucene.Net.Index;

namespace Vision.Content.Indexing
{     
    public class LongScoreDocComparator : TermValueComparer<long>
    {         
        private string _FieldName;

        private int _FromBase = -1;

        public LongScoreDocComparator(string fieldName, int numHits, int fromBase) : base(numHits)
        {
            _FieldName = fieldName;
            _FromBase = fromBase;
        }

        /// <summary>
        /// Documents without a term keep 0, and deleted documents are skipped through LiveDocs.
        /// When a document has several terms, the last one enumerated wins. An empty segment
        /// returns an empty array without looking at terms.
        /// </summary>
        protected override long[] Load(AtomicReader reader)
        {
            // Runs over the terms of the field only.
            Terms terms = reader.GetTerms (_FieldName);
            TermsEnum enumerator = terms == null ? null : terms.GetEnumerator ();

            long[] values = new long [reader.MaxDoc];
            if (reader.MaxDoc > 0)
            {
                DocsEnum termDocs = null;
                // Throws when the field holds no term.
                if (enumerator == null || !enumerator.MoveNext())
                    throw new ApplicationException("no terms in field " + _FieldName);

                do
                {
                    string text = enumerator.Term.Utf8ToString();

                    termDocs = enumerator.Docs(reader.LiveDocs, termDocs);
                    while (termDocs.NextDoc() != DocIdSetIterator.NO_MORE_DOCS)
                    {
                        long value = 0;
                        // With base 16, the term "ff" gives 255; otherwise the text is read as
                        // decimal. Convert.ToInt64 accepts only bases 2, 8, 10 and 16, and throws
                        // on text it cannot parse.
                        if (_FromBase > -1)
                        {
                            value = Convert.ToInt64(text, _FromBase) ;
                        }
                        else
                        {
                            value = Convert.ToInt64(text) ;
                        }                            
                        
                                                    
                        int docID = termDocs.DocID;
                        values[docID] = value;
                    }
                }
                while (enumerator.MoveNext());
            }
            return values;
        }

        protected override int Compare(long x, long y)
        {
            return x.CompareTo(y);
        }
    }

    public class LongSortComparatorSource : FieldComparerSource
    {
        private int _FromBase = -1;        
        public LongSortComparatorSource(int fromBase)
        {
            _FromBase = fromBase;
        }

        /// <summary>
        /// Leaves the base at -1, so terms are parsed as decimal.
        /// </summary>
        public LongSortComparatorSource()
        {            
        }

        /// <summary>
        /// sortPos and reversed are not passed to the comparer, whose Compare is always ascending.
        /// </summary>
        public override FieldComparer NewComparer(string fieldname, int numHits, int sortPos, bool reversed)
        {
            return new LongScoreDocComparator(fieldname, numHits , _FromBase);
        }
    }
} 
