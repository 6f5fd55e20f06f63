/*
 * Maintains a Lucene index in a "MainIndex0" folder under the configured index path. The
 * constructor deletes leftover lock files there before opening the writer. AddDoc upserts
 * documents by their "key" field and commits once a configured count is reached. Before each
 * write, Optimize can force-merge the index down to one segment. MergeSubIndexes folds "SubIndex*"
 * folders into the main index, and Dispose or the finalizer releases the writer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lucene.Net.Index;
using Lucene.Net.Analysis.Standard;
using Lucene.Net.Analysis;
using Lucene.Net.Documents;
using System.IO;
using Vision.Common;
using Lucene.Net.Store;

namespace Vision.Content.Indexing
{
    public class CompundWriter : Writer, IDisposable
    {
        IndexWriter _Writer = null;
        /// <summary>
        /// Counts documents written since the last commit; AddDoc resets it to zero whenever it
        /// commits.
        /// </summary>
        int _Added = 0;
        string _IndexName = "MainIndex0";  
        string _Index = "";

        public CompundWriter(IConfiguration config)
            : base(new Setup(config))
        {
            // Joins the configured path and folder name with a backslash, so an IndexPath of
            // C:\idx gives C:\idx\MainIndex0.
            _Index = string.Format("{0}\\{1}", Setup.IndexPath, _IndexName);
            if (System.IO.Directory.Exists(_Index))
            {
                // Stale lock files are removed before the writer opens. A file that disappears
                // between listing and deletion is ignored, but other deletion errors propagate out
                // of the constructor.
                foreach (string file in System.IO.Directory.GetFiles(_Index, "*.lock"))
                {

                    try
                    {
                        File.Delete(file);
                    }
                    catch (FileNotFoundException) { }
                    catch (DirectoryNotFoundException) { }
                }
            }

            _Writer = GetIndexWriter(_Index, false, Setup.LuceneUseCompundFiles);
        }

        ~CompundWriter()
        {
            Dispose();
        }


        public void AddDoc(Document doc)
        {
            // Running Optimize before every add means a pending force-merge happens on the first
            // write after the flag is set or the date passes.
            Optimize();

            // UpdateDocument deletes every document whose "key" term equals this value and then
            // adds the new one, so repeated keys replace earlier entries. Documents without a key
            // are only appended.
            IIndexableField hier = doc.GetField("key");
            if (hier != null)
            {
                Term term = new Term("key", hier.GetStringValue());
                _Writer.UpdateDocument(term, doc);
            }
            else
            {
                _Writer.AddDocument(doc);
            }

            // Commits every LuceneWriterFlushLimit documents, so searchers opened meanwhile see them.
            if (++_Added >= Setup.LuceneWriterFlushLimit)
            {
                _Writer.Commit();
                _Added = 0;
            }
        }

        public void Optimize()
        {

            if (Setup.LuceneOptimizeBeforeWrite || DateTime.Now > Setup.NextIndexOptimizeDate)
            {
                // Clearing the flag before merging makes a flag-triggered merge run once rather
                // than on every add.
                Setup.LuceneOptimizeBeforeWrite = false;

                Console.WriteLine("Optimizing");
                _Writer.ForceMerge(1);
                Console.WriteLine("Optimized");
                Setup.LastIndexOptimizeDate = DateTime.Now;
            }
        }

        void Close()
        {
            // Nulling _Writer under the lock lets a second call skip disposal, and any exception
            // from disposing the writer is swallowed.
            lock (this)
            {
                if (_Writer != null)
                {
                    Console.WriteLine("Closing writer");
                    try { _Writer.Dispose(); }
                    catch { }
                    _Writer = null;
                    Console.WriteLine("Writer closed");


                }
                GC.Collect();
            }
        }

        /// <summary>
        /// Reads subindexes and merges them into the main index.
        /// </summary>
        public void MergeSubIndexes()
        {
            List<FSDirectory> subidx = new List<FSDirectory>();
            List<string> toDelete = new List<string>();
            toDelete.AddRange(System.IO.Directory.GetDirectories(Setup.IndexPath, "SubIndex*"));
            foreach (string dir in toDelete)
            {
                var luceneIdx = FSDirectory.Open(dir);
                subidx.Add(luceneIdx);
            }

            if (subidx.Count > 0)
            {
                // All matching sub-index folders are added in a single call. When none exist, the
                // main index is left unchanged.
                _Writer.AddIndexes(subidx.ToArray());
                // Sub-index folders are released and deleted only after the merge call returns; a
                // folder that can't be deleted raises its error, as a later merge would add its
                // documents again.
                foreach (FSDirectory luceneIdx in subidx)
                    luceneIdx.Dispose();
                foreach (string dir in toDelete)
                    System.IO.Directory.Delete(dir, true);
            }
        }

        public void Dispose()
        {
            // Suppressing finalization first keeps the finalizer from running Close again after an
            // explicit Dispose.
            GC.SuppressFinalize(this);
            Close();            
        }
    }
}
