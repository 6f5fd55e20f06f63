/*
 * Declares the delegate signature for handlers that receive a SearchEngineNotificationEventArg.
 */
using Lucene.Net.Analysis.Standard;
using Lucene.Net.Documents;
using Lucene.Net.Index;
using Lucene.Net.QueryParsers.Classic;
using Lucene.Net.Search;
using Document = Lucene.Net.Documents.Document;
using Field = Lucene.Net.Documents.Field;

namespace Vision.Content.Indexing.Searches
{
	public delegate void SearchEngineNotification_EventHandler(SearchEngineNotificationEventArg e);
}
