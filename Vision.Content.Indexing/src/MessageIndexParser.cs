/*
 * Indexes messages one definition at a time and collects the status of every attachment indexed
 * along the way. Each definition gets a fresh MessageIndexTag built from the shared configuration
 * and writer, and is applied with its text fields. Its attachment statuses are then appended in
 * processing order.
 */
using System.Collections;
using Lucene.Net.Analysis;
using Lucene.Net.Analysis.Standard;
using Lucene.Net.Documents;
using Lucene.Net.Index;
using Lucene.Net.Store;
using Vision.Common.Storage;
using Vision.Content.Indexing.IndexTags;
using Vision.Common;

namespace Vision.Content.Indexing
{
    /// <summary>
    /// Summary description for MessageIndexParser.
    /// </summary>
    public class MessageIndexParser
    {
        public FileIndexIndexStatus[] FileIndexIndexStatus
        {
            // Returns a new typed array on each read, so later Add calls do not change arrays
            // already handed out.
            get{return (FileIndexIndexStatus[]) _FileIndexIndexStatusList.ToArray(typeof(FileIndexIndexStatus));}
        }

        private ArrayList _FileIndexIndexStatusList = new ArrayList();
        private IConfiguration _Config;
        private CompundWriter _Writer;

        public MessageIndexParser(IConfiguration config, CompundWriter writer)
        {
            _Config = config;
            _Writer = writer;
        }

        private void Add(MessageIndexTag mTag, MessageDefinition def)         
        {
            mTag.Apply(def.TextFields);
            foreach (FileIndexIndexStatus status in mTag.IndexedAttachments)
            {
                _FileIndexIndexStatusList.Add( status );
            }
        }

        public void Add(MessageDefinition def)  
        {
            MessageIndexTag mTag;
            mTag = new MessageIndexTag(def.Message , _Config, _Writer);             
            Add(mTag, def);            
        }

        /// <summary>
        /// An exception from one definition ends the loop, and statuses from earlier definitions
        /// stay in the list.
        /// </summary>
        public void Add(MessageDefinition[] defs)  
        {            
            foreach (MessageDefinition m in defs)
            {
                Add(m);
            }
        }
    }
}
