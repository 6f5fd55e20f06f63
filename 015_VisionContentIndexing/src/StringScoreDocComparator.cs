using System;
using Lucene.Net.Search;
using Lucene.Net.Index;


namespace Vision.Content.Indexing
{
	public class StringScoreDocComparator : ScoreDocComparator
	{

		string[] _Values;

		public StringScoreDocComparator(IndexReader reader, String fieldName)
		{

			// Enumeration starts at the field's first term and stops once the terms move on to
			// another field.
			TermEnum enumerator = reader.Terms(new Term(fieldName, ""));
			_Values = new string[reader.MaxDoc()];

			if (reader.MaxDoc() > 0)
			{
				TermDocs termDocs = reader.TermDocs();

				try
				{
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
							int value = termDocs.Doc();
							// If a document has several terms in the field, the last one wins.
							// Documents without one keep null, which sorts first.
							_Values[value] = term.text;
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

		/* Returns the constant representing the type of
		* sorting we are doing: SortField.CUSTOM. */
		public int SortType()
		{
			return SortField.CUSTOM;
		}
		/* Returns the actual field values we are sorting by. */
		public System.IComparable SortValue(ScoreDoc i)
		{
			return _Values[i.doc];
		}

		/* Compares the field values of the two documents
		* in logical string order. */
		public int Compare(ScoreDoc i, ScoreDoc j)
		{
			return StringLogicalComparer.Default.Compare(_Values[i.doc], _Values[j.doc]);
		}
	}
}
