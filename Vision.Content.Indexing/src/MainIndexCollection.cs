/*
 * Lists the main index directories, meaning the subfolders of the configured index path whose
 * names start with "MainIndex", as full paths.
 */
using System;
using System.IO;
using Lucene.Net.Index;
using System.Collections.Generic;

namespace Vision.Content.Indexing
{    
    public class MainIndexCollection : System.IDisposable
    {
        internal const string MainIndexPrefix = "MainIndex";

        private Setup _Setup;

        private List<string> _List = new List<string>();
        internal string[] MainIndexes
        {
            // Returns a copy, so callers cannot change the stored list.
            get {return _List.ToArray();}
        }

        internal MainIndexCollection(Setup setup, bool fromSearcher)
        {
            _Setup = setup;
            DirectoryInfo di = new DirectoryInfo(_Setup.IndexPath);
            DirectoryInfo[] dis = di.GetDirectories(MainIndexPrefix + "*");
            foreach (DirectoryInfo dirInfo in dis)
            {
                _List.Add(dirInfo.FullName);
            }

            // Outside searching, an empty result is replaced by the path "<IndexPath>\MainIndex0",
            // which is only named here and not created; searchers get the list as found, possibly
            // empty.
            if (_List.Count == 0 && ! fromSearcher)
            {
                string indexPath = String.Format("{0}\\{1}{2}", setup.IndexPath, MainIndexPrefix , 0 );
                _List.Add(indexPath);
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            System.GC.SuppressFinalize(this);        
            _List.Clear();
        }

        #endregion
    }
}
