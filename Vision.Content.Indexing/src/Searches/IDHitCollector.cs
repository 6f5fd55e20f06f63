/*
 * Lucene collector that keeps one hit per distinct numeric "identifier" field value, the first one
 * collected, and exposes those hits by position. SetNextReader must run before Collect on each
 * segment so that segment-local numbers become index-wide. The searcher given to the constructor
 * loads documents in both Collect and the indexer.
 */
using System;
using System.Collections;
using Lucene.Net.Documents;
using Lucene.Net.Search;

namespace Vision.Content.Indexing.Searches
{
	public class IDHitCollector : ICollector
	{
		// Fields
		private Hashtable _List = new Hashtable();
		private Hashtable _Identifiers = new Hashtable();
		private IndexSearcher _Searcher;
		private int _DocBase;


		// Method
		public IDHitCollector(IndexSearcher seacher)
		{
			this._Searcher = seacher;
		}

		public IDHitCollector()
		{
		}

		// Method
		public void SetScorer(Scorer scorer)
		{
		}

		public void SetNextReader(Lucene.Net.Index.AtomicReaderContext context)
		{
			this._DocBase = context.DocBase;
		}

		public bool AcceptsDocsOutOfOrder
		{
			get
			{
				return false;
			}
		}

		public void Collect(int doc)
		{
			// Turns a segment-relative number into an index-wide one. For example, doc 3 in a
			// segment with base 100 becomes 103, which is the number Searcher.Doc expects.
			doc += this._DocBase;
			Lucene.Net.Documents.Document document = this._Searcher.Doc(doc);
			Lucene.Net.Index.IIndexableField field = document.GetField("identifier");
			// Convert.ToInt64 throws on a value that is not numeric.
			long key = Convert.ToInt64(field.GetStringValue());
			if (!this._Identifiers.ContainsKey(key))
			{
				this._Identifiers.Add(key, null);
				// Keys run 0, 1, 2 and so on, so the table acts as an ordered list indexed by hit
				// position.
				this._List.Add(this._List.Count, doc);
			}
		}


		// Properties
		public int Count
		{
			get
			{
				return this._List.Count;
			}
		}

		public Document this[int index]
		{
			get
			{
				return this._Searcher.Doc((int) this._List[index]);
			}
		}
	}
}
