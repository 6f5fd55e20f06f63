using Lucene.Net.Analysis.Standard;
using Lucene.Net.Documents;
using Lucene.Net.Index;
using Lucene.Net.QueryParsers;
using Lucene.Net.Search;
using DateField = Lucene.Net.Documents.DateField;
using Document = Lucene.Net.Documents.Document;
using Field = Lucene.Net.Documents.Field;
using ManagedQuery = Vision.Common.Searches.Query;
using ManagedTerm = Vision.Common.Searches.Term;
using ManagedBooleanQuery = Vision.Common.Searches.BooleanQuery;
using Vision.Common.Searches;
using Vision.Common.Messaging;

namespace Vision.Content.Indexing.Searches
{
	/// <summary>
	/// Handlers receive only the event argument, with no sender.
	/// </summary>
	public delegate void SearchEngineNotification_EventHandler(SearchEngineNotificationEventArg e);
}
