/*
 * Sorts hits by a string field in logical order. For each segment it builds an array that maps
 * document ID to the field's term, and it compares those values with StringLogicalComparer, so
 * embedded numbers order numerically.
 */
using System;
using Lucene.Net.Search;
using Lucene.Net.Index;


namespace Vision.Content.Indexing
{
	public class StringScoreDocComparator : TermValueComparer<string>
	{

		string _FieldName;

		public StringScoreDocComparator(String fieldName, int numHits) : base(numHits)
		{
			_FieldName = fieldName;
		}

		protected override string[] Load(AtomicReader reader)
		{
			// Enumeration runs over the field's own terms.
			Terms terms = reader.GetTerms(_FieldName);
			TermsEnum enumerator = terms == null ? null : terms.GetEnumerator();
			// Documents without a term in the field keep null, and the comparer sorts null first.
			string[] values = new string[reader.MaxDoc];

			if (reader.MaxDoc > 0)
			{
				DocsEnum termDocs = null;

				// A segment that has documents but no terms for this field throws instead of
				// returning all nulls.
				if (enumerator == null || !enumerator.MoveNext())
					throw new ApplicationException("no terms in field " + _FieldName);

				do
				{
					string text = enumerator.Term.Utf8ToString();
					termDocs = enumerator.Docs(reader.LiveDocs, termDocs);
					while (termDocs.NextDoc() != DocIdSetIterator.NO_MORE_DOCS)
					{
						int docID = termDocs.DocID;
						// When a document has several terms, the last one in term order wins.
						// Deleted documents are skipped through LiveDocs.
						values[docID] = text;
					}
				}
				while (enumerator.MoveNext());
			}
			return values;
		}

		/* Compares the field values of the two documents
		* in logical string order. */
		protected override int Compare(string x, string y)
		{
			return StringLogicalComparer.Default.Compare(x, y);
		}
	}
}
