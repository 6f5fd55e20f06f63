using System;
using Lucene.Net.Index;
using Lucene.Net.Search;

namespace Vision.Content.Indexing
{
	/// <summary>
	/// Loads one DateTime per document from the field's terms so that search hits can be sorted by
	/// date.
	/// </summary>
	public class DateScoreDocComparator : ScoreDocComparator
	{
		private DateTime[] _Values;
		private int _FromBase = -1;

		public DateScoreDocComparator(IndexReader reader, string fieldName, int fromBase) : base()
		{
			_FromBase = fromBase;

			// The empty term text places the enumerator on the first term of this field, because
			// terms sort by field and then by text.
			TermEnum enumerator = reader.Terms(new Lucene.Net.Index.Term(fieldName, ""));
			// The array is indexed by document number, so a document with no term in the field
			// keeps DateTime.MinValue.
			this._Values = new DateTime[reader.MaxDoc()];
			if (reader.MaxDoc() > 0) {
				TermDocs termDocs = reader.TermDocs();
				try {
					if (enumerator.Term() == null) {
						// If no term sorts at or after this field, construction fails instead of
						// giving every document MinValue.
						throw new System.ApplicationException("no terms in field " + fieldName);
					}
					do {
						Term term = enumerator.Term();
						// Terms of later fields follow this field's terms, so the first term from
						// another field ends the scan.
						if (term.Field() != fieldName) {
							break;
						}

						termDocs.Seek(enumerator);
						while (termDocs.Next())
						{
                            long val = 0;
                            // Term text is read as a tick count. Text that does not parse gives 0
                            // ticks, which is DateTime.MinValue.
                            long.TryParse(term.text, out val);
							int doc = termDocs.Doc();
							this._Values[doc] = new System.DateTime(val);
						}
					} while (enumerator.Next());

				} finally {
					termDocs.Close();
				}
			}
		}

		public  int SortType()
		{
			// 9 is Lucene.Net's SortField.CUSTOM, which tells the searcher to use SortValue and
			// Compare.
			return 9;
		}

		public IComparable SortValue(ScoreDoc i)
		{
			return _Values[i.doc];
		}

		/// <summary>
		/// Earlier dates sort first, and equal dates compare as 0.
		/// </summary>
		public  int Compare(ScoreDoc i, ScoreDoc j)
		{
			if (_Values[i.doc] < _Values[j.doc])
			{
				return -1;
			}
			else if (_Values[i.doc] > _Values[j.doc])
			{
				return 1;
			}
			else
			{
				return 0;
			}
		}
	}

}
