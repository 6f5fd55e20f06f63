using Lucene.Net.Index;
using Lucene.Net.Analysis.Standard;

namespace Vision.Content.Indexing
{
	public abstract class Writer
	{
	
		private Setup _Setup;
		
		internal Setup Setup
		{
			get
			{
				return _Setup;
			}
		}
		
		
		
		internal Writer(Setup setup)
		{
			_Setup = setup;
		}

		/// <summary>
		/// Without overwrite, an existing index is opened and appended to, or created if missing.
		/// With overwrite a new index is always created. LuceneMinMergeDocs sets the buffered
		/// document count.
		/// </summary>
		internal virtual IndexWriter GetIndexWriter(string path, bool overwrite, bool compoundFile)
		{
			IndexWriter writer = null;

			if (!overwrite)
			{
				if (!IndexReader.IndexExists(path))
				{
					writer = new IndexWriter(path, new StandardAnalyzer(), true);
				}
				else
				{
					writer = new IndexWriter(path, new StandardAnalyzer(), false);
				}
			}
			else
			{
				writer = new IndexWriter(path, new StandardAnalyzer(), true);
			}

			writer.SetUseCompoundFile(compoundFile);
			writer.SetMergeFactor(_Setup.LuceneMergeFactor);
			writer.SetMaxBufferedDocs(_Setup.LuceneMinMergeDocs);
			writer.SetMaxMergeDocs(_Setup.LuceneMaxMergeDocs);
			return writer;
		}
	}
}
