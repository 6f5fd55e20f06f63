using System;
using Lucene.Net.Search;
using Lucene.Net.Index;

namespace Vision.Content.Indexing
{     
    /// <summary>
    /// Loads one long per document up front. Documents without a term in the field keep 0 and sort
    /// as 0.
    /// </summary>
    public class LongScoreDocComparator : ScoreDocComparator
    {         
        private long[] _Values;

        /// <summary>
        /// -1 means decimal parsing. Any other value is passed as the base to Convert.ToInt64,
        /// which accepts only 2, 8, 10 or 16.
        /// </summary>
        private int _FromBase = -1;

        public LongScoreDocComparator(IndexReader reader,  string fieldName, int fromBase)
        {
            _FromBase = fromBase;

            // Positions at the first term of the field. The loop ends at the first term of another
            // field.
            TermEnum enumerator = reader.Terms (new Term (fieldName, ""));

            _Values = new long [reader.MaxDoc ()];
            if (reader.MaxDoc() > 0)
            {
                TermDocs termDocs = reader.TermDocs();
                try
                {
                    // Throws when the enumeration holds no term at or after this field.
                    if (enumerator.Term() == null)
                        throw new ApplicationException("no terms in field " + fieldName);

                    do
                    {
                        Term term = enumerator.Term();

                        if (term.Field() != fieldName)
                            break;

                        termDocs.Seek(enumerator);
                        while (termDocs.Next())
                        {
                            long value = 0;
                            if (_FromBase > -1)
                            {
                                // A term that is not a number in the chosen base throws and fails
                                // the whole sort.
                                value = Convert.ToInt64(term.text, _FromBase) ;
                            }
                            else
                            {
                                value = Convert.ToInt64(term.text) ;
                            }                            
                            
                                                        
                            int docID = termDocs.Doc();
                            // A document with several terms keeps the value of the last one in
                            // term order.
                            _Values[docID] = value;
                        }
                    }
                    while (enumerator.Next());
                }                        
                finally
                {
                        termDocs.Close();
                }
            }
        }

        public int SortType()
        {
            return SortField.CUSTOM;
        }

        public IComparable SortValue(ScoreDoc i)
        {
            return (IComparable) _Values[i.doc];
        }

        public int Compare(ScoreDoc i, ScoreDoc j)
        {
            return _Values[i.doc].CompareTo(_Values[j.doc]);
        }
    }

    public class LongSortComparatorSource : SortComparatorSource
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

        public ScoreDocComparator NewComparator(IndexReader reader, string fieldname)
        {
            return new LongScoreDocComparator(reader, fieldname , _FromBase);
        }
    }
} 
