/*
 * Offers the search entry points over the full-text index. Each query method wraps a non-empty
 * query in a SearchResultCollection, optionally narrowed to one store, and returns an empty
 * collection otherwise. The class also measures the on-disk size of the main indexes and reads a
 * registry value that switches search logging.
 */
using System;
using System.Data.SqlTypes;
using System.Diagnostics;

using Lucene.Net.Documents;
using Lucene.Net.Index;
using Lucene.Net.Search;
using Lucene.Net.Search.Spans;
using Lucene.Net.Analysis;
using Lucene.Net.Analysis.Standard;
using Lucene.Net.QueryParsers.Classic;
using Lucene.Net.Store;
using Lucene.Net.Util;

using Microsoft.Win32;

using Vision.Common.Storage;
using Vision.Content.Indexing.IndexTags;
using Vision.Content.Indexing.Searches;
using Vision.Content.Indexing.Keys;
using Vision.Common;

namespace Vision.Content.Indexing 
{
    public class SearchEngine : IDisposable
    {
        /// <summary>
        /// Walks the main index folders found on disk, without the default folder a writer would
        /// add, and sums the file lengths of those that hold an index. The sum starts at -1, so no
        /// index gives -1, while files of 100 and 50 bytes give 149. An error skips the rest of
        /// that folder, or of the whole walk.
        /// </summary>
        public long IndexSize(Vision.Common.IConfiguration conf)
        {  
            long size = -1;

            try
            {
                MainIndexCollection mic = new MainIndexCollection(new Setup(conf), true);
                foreach( string indexPath in mic.MainIndexes) 
                {
                    try
                    {
                        if (DirectoryReader.IndexExists(FSDirectory.Open(indexPath)))
                        {
                            FSDirectory directory = FSDirectory.Open( indexPath );                     
                            try
                            {
                              foreach(string file in directory.ListAll() )
                                  size = size + directory.FileLength(file);
                            }
                            catch {}                        
                        }
                    }
                    catch(Exception) {}
                }
            }
            catch{}
            return size;
        }

        /// <summary>
        /// True only when the registry value "Searches Log" under the service's HKLM key is greater
        /// than 1; a missing key or value counts as 0, and the cast expects a DWORD.
        /// </summary>
        internal static bool LoggingEnabled
        {
            get 
            {
                bool ret = false;
                using (RegistryKey test = Registry.LocalMachine.OpenSubKey(@"Software\ValvoLio\Fulltext Index") )                
                {
                    if (test != null)
                    {
                        int loggingEnabled = (int) test.GetValue("Searches Log" , 0);
                        if (loggingEnabled > 1)
                        {
                            ret = true;                    
                        }
                    }
                }
                return ret;
            }
        }

        /// <summary>
        /// Writes an information entry to the event log only when the same value is exactly 1.
        /// </summary>
        public static void Log(string text)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"Software\ValvoLio\Fulltext Index") )
            {
                if (key != null)
                {
                    int loggingEnabled = (int) key.GetValue("Searches Log" , 0);
                    if (loggingEnabled == 1)
                    {
                        System.Diagnostics.EventLog.WriteEntry("ValvoLio Indexing Service" , text , EventLogEntryType.Information);
                    }
                }
            }
        }

        public SearchEngine(){ }
        
        public SearchResultCollection QueryMessages(MessageSearch search, IConfiguration conf )
        {
            // A null search or an empty query returns an empty collection instead of searching.
            if (search != null && search.Query.Length > 0)
            {   
                string query = search.Query;
                MessageSearch ms = new MessageSearch();

                return new SearchResultCollection(query, conf);
            }
            return new SearchResultCollection();
        }
        

        public SearchResultCollection QueryMessages(MessageSearch search, Guid storeKey, 
            IConfiguration conf)
        {
            // Sorting defaults to Setup's DefaultSortOperator, descending, with no sort field.
            return QueryMessages(search,storeKey, conf, new Setup(conf).DefaultSortOperator, false, SortFieldEnum.None);
        }

        public SearchResultCollection QueryMessages(MessageSearch search, Guid storeKey, 
            IConfiguration conf, 
            bool sorted,            
            bool acsending,
            SortFieldEnum sortField)
        {
            if (search != null && search.Query.Length > 0)
            {   
                string query = search.Query;

                // StoreSearch supplies a store restriction that AppendQuery combines with the
                // caller's query.
                StoreSearch ss = new StoreSearch(storeKey);
                query = ss.AppendQuery(ss.Query , query);


                return new SearchResultCollection(query, conf , sorted, acsending, sortField);
            }
            return new SearchResultCollection();
        }

        public SearchResultCollection QueryAttachments(AttachmentSearch search, IConfiguration conf)
        {
            // search must not be null here; only an empty query is turned into an empty result.
            if (search.Query.Length > 0)
            {
                string query = search.Query;

                return new SearchResultCollection(query, conf);
            }
            return new SearchResultCollection();
        }

        public SearchResultCollection QueryAttachments(AttachmentSearch search, Guid storeKey, IConfiguration conf)
        {
            return QueryAttachments(search , storeKey, conf, new Setup(conf).DefaultSortOperator , false , SortFieldEnum.None);
        }


        public SearchResultCollection QueryAttachments(AttachmentSearch search, Guid storeKey, IConfiguration conf,
                                                        bool sorted,
                                                        bool acsending,
                                                        SortFieldEnum sortField)
        {
            if (search.Query.Length > 0)
            {
                string query = search.Query;

                StoreSearch ss = new StoreSearch(storeKey);
                query = ss.AppendQuery(ss.Query , query);

                return new SearchResultCollection(query, conf, sorted, acsending, sortField);
            }
            return new SearchResultCollection();
        }


   

        /// <summary>
        /// Builds a classic parser with "source" as the default field and the standard analyzer;
        /// terms are joined by OR unless the configuration asks for And.
        /// </summary>
        private QueryParser GetQueryParser(IConfiguration config)
        {                        
            QueryParser qp = new QueryParser(LuceneVersion.LUCENE_48, "source" , new StandardAnalyzer(LuceneVersion.LUCENE_48) );
            
            Setup s = new Setup(config);            
            if (s.DefaultSearchOperator == FullTextSearchOperator.And)
            {
                qp.DefaultOperator = QueryParser.AND_OPERATOR;
            }

            return qp;
        }


        #region IDisposable Members

        /// <summary>
        /// Holds no resources, so there is nothing to release.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion
    }
}
