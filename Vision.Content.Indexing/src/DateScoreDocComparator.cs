/*
 * Loads one date per document of a Lucene segment from a field whose term text is a tick count,
 * and orders documents by that date, earliest first. Load walks every term of the field and writes
 * the parsed date into an array indexed by document number. Compare then works on those values.
 */
using System;
using Lucene.Net.Index;
using Lucene.Net.Search;

namespace Vision.Content.Indexing
{
	public class DateScoreDocComparator : TermValueComparer<DateTime>
	{
		private string _FieldName;
		private int _FromBase = -1;

		public DateScoreDocComparator(string fieldName, int numHits, int fromBase) : base(numHits)
		{
			_FieldName = fieldName;
			_FromBase = fromBase;
		}

		protected override DateTime[] Load(AtomicReader reader)
		{
			string fieldName = _FieldName;
			Terms terms = reader.GetTerms(fieldName);
			TermsEnum enumerator = terms == null ? null : terms.GetEnumerator();
			DateTime[] values = new DateTime[reader.MaxDoc];
			// An empty segment returns the empty array without checking the field, so the no-terms
			// exception applies only when there are documents.
			if (reader.MaxDoc > 0) {
				DocsEnum termDocs = null;
				if (enumerator == null || !enumerator.MoveNext()) {
					// If the field has no terms, loading fails instead of giving every document
					// MinValue.
					throw new System.ApplicationException("no terms in field " + fieldName);
				}
				do {
					string text = enumerator.Term.Utf8ToString();
					termDocs = enumerator.Docs(reader.LiveDocs, termDocs);
					while (termDocs.NextDoc() != DocIdSetIterator.NO_MORE_DOCS)
					{
                        long val = 0;
                        // Text that does not parse leaves val at 0, which gives DateTime.MinValue,
                        // the same value a document with no term keeps.
                        long.TryParse(text, out val);
						int doc = termDocs.DocID;
						// A document with several terms in this field ends up with the date of the
						// last term enumerated.
						values[doc] = new System.DateTime(val);
					}
				} while (enumerator.MoveNext());
			}
			return values;
		}

		protected override int Compare(DateTime x, DateTime y)
		{
			if (x < y)
			{
				return -1;
			}
			else if (x > y)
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
