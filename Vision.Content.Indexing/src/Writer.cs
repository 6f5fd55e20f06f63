/*
 * Abstract base for index writers that holds the Setup and opens an IndexWriter on a file-system
 * directory. It chooses create or append mode, then applies compound-file, merge and buffering
 * settings read from Setup.
 */
using Lucene.Net.Index;
using Lucene.Net.Analysis.Standard;
using Lucene.Net.Analysis.Miscellaneous;
using Lucene.Net.Store;
using Lucene.Net.Util;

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

		internal virtual IndexWriter GetIndexWriter(string path, bool overwrite, bool compoundFile)
		{
			IndexWriter writer = null;

			// Without overwrite, an existing index is appended to and a missing one is created, so
			// the first call on an empty path still succeeds.
			if (!overwrite)
			{
				if (!DirectoryReader.IndexExists(FSDirectory.Open(path)))
				{
					writer = NewIndexWriter(path, true);
				}
				else
				{
					writer = NewIndexWriter(path, false);
				}
			}
			else
			{
				writer = NewIndexWriter(path, true);
			}

			// The casts to LogMergePolicy hold because NewIndexWriter always installs a
			// LogByteSizeMergePolicy.
			writer.Config.UseCompoundFile = compoundFile;
			((LogMergePolicy)writer.Config.MergePolicy).MergeFactor = _Setup.LuceneMergeFactor;
			// The buffered-document flush threshold comes from LuceneMinMergeDocs, which defaults
			// to 100.
			writer.Config.MaxBufferedDocs = _Setup.LuceneMinMergeDocs;
			((LogMergePolicy)writer.Config.MergePolicy).MaxMergeDocs = _Setup.LuceneMaxMergeDocs;
			return writer;
		}

		/// <summary>
		/// LuceneMaxFieldLength caps the tokens indexed per field; the merge policy is the one the
		/// settings above tune.
		/// </summary>
		private IndexWriter NewIndexWriter(string path, bool create)
		{
			IndexWriterConfig config = new IndexWriterConfig(LuceneVersion.LUCENE_48, new LimitTokenCountAnalyzer(new StandardAnalyzer(LuceneVersion.LUCENE_48), _Setup.LuceneMaxFieldLength));
			config.OpenMode = create ? OpenMode.CREATE : OpenMode.APPEND;
			config.MergePolicy = new LogByteSizeMergePolicy();
			return new IndexWriter(FSDirectory.Open(path), config);
		}
	}
}
