/*
 * Builds a small Lucene index once per test class and checks searches over it. The tests cover
 * which items match each field, how hits are sorted and paged, the query text built from the
 * search model, and the writer's field length and flush limits. Archive writes three messages with
 * their attachments through CompundWriter and MessageIndexParser. SearchTests receives it as a
 * class fixture and queries it through SearchEngine, with Find turning a page of results into
 * short-term identifier strings.
 */
using System;
using System.IO;
using System.Linq;
using Lucene.Net.Index;
using Lucene.Net.Store;
using Vision.Common;
using Vision.Common.Storage;
using Vision.Content.Indexing.Searches;
using Xunit;

namespace Vision.Content.Indexing.Tests
{
	/// <summary>
	/// Three messages with a text, an HTML and an unfiltered attachment, indexed once: the searcher
	/// pool is process-wide and opens the index at the first search.
	/// </summary>
	public class Archive
	{
		public static readonly Vision.Content.Indexing.IndexTags.TextField[] NoFields = new Vision.Content.Indexing.IndexTags.TextField[0];
		public static readonly Guid Store = new Guid("3f2504e0-4f89-11d3-9a0c-0305e82c3301");
		public readonly MemoryConfiguration Config;
		public readonly FileIndexIndexStatus[] Statuses;

		public Archive()
		{
			// The index searchers write to the console when finalized, which fails once the test
			// domain's console stream is finalized before them.
			Console.SetOut(TextWriter.Null);
			// Each fixture gets a fresh folder, so no hits from another run can show up.
			string root = Path.Combine(Path.GetTempPath(), "vision-index-" + Guid.NewGuid().ToString("N"));
			System.IO.Directory.CreateDirectory(root);
			Config = new MemoryConfiguration(root);
			// "0" keeps the searches in this process rather than sending them to the remoting
			// search service.
			Config.SetTagValue(ConfigurationTags.SearchUseSearchService, "0");

			Address alice = new Address("Alice", "alice@example.com"), bob = new Address("Bob", "bob@example.com");
			Address carol = new Address("Carol", "carol@example.org"), dave = new Address("Dave", "dave@example.org");
			// All three bodies contain "budget". The messages were sent in January, February and
			// March 2020, so by date the order is 101, 102, 103.
			Message m1 = new Message(101, Store, Utc(2020, 1, 10), alice, new[] { bob }, "Quarterly budget", "The budget review is on Monday");
			Message m2 = new Message(102, Store, Utc(2020, 2, 15), carol, new[] { dave, new Address("Bob", "bob@example.com", Vision.Common.Enums.RECIPIENT.RECIPIENT_CC) }, "Holiday", "budget for the trip");
			Message m3 = new Message(103, Store, Utc(2020, 3, 20), alice, new[] { dave }, "Minutes", "budget approved");
			new Attachment(m1, 1, root, "notes.txt", "zebra crossing plan");
			// The test expects giraffe, which is visible text, to be found, and okapi, which sits
			// inside a script, not to be.
			new Attachment(m2, 2, root, "page.html", "<html><script>var okapi;</script><b>giraffe</b> &amp; friends</html>");
			new Attachment(m3, 3, root, "data.bin", "walrus");

			using (CompundWriter writer = new CompundWriter(Config))
			{
				MessageIndexParser parser = new MessageIndexParser(Config, writer);
				parser.Add(new[] { new MessageDefinition(m1, NoFields), new MessageDefinition(m2, NoFields), new MessageDefinition(m3, NoFields) });
				Statuses = parser.FileIndexIndexStatus;
			}
		}

		private static DateTime Utc(int year, int month, int day)
		{
			return new DateTime(year, month, day, 9, 0, 0, DateTimeKind.Utc);
		}

		public static string Id(long message)
		{
			return Vision.Common.Identifiers.MessageShortTermIdentifier.Construct(message, Store).ToString();
		}

		public static string Id(int attachment, long message)
		{
			return Vision.Common.Identifiers.AttachmentShortTermIdentifier.Construct(attachment, message, Store).ToString();
		}
	}

	public partial class SearchTests : IClassFixture<Archive>
	{
		/// <summary>
		/// xUnit creates one Archive for all the tests of this class, including the service test in
		/// the other part.
		/// </summary>
		private readonly Archive _Archive;

		public SearchTests(Archive archive)
		{
			_Archive = archive;
		}

		private string[] Find(SearchResultCollection results, int index = 0, int length = 10)
		{
			// Search(index, length) returns one page of hits. With the defaults that page is the
			// first ten hits, more than this index holds.
			return results.Search(index, length).Select(id => id.ToString()).ToArray();
		}

		private string[] Messages(MessageSearch search)
		{
			// Sorted by date sent in ascending order, which gives 101, 102, 103 in the expected
			// values below.
			return Find(new SearchEngine().QueryMessages(search, Archive.Store, _Archive.Config, true, true, SortFieldEnum.DateSend));
		}

		private string[] Attachments(AttachmentSearch search)
		{
			return Find(new SearchEngine().QueryAttachments(search, Archive.Store, _Archive.Config, true, true, SortFieldEnum.DateSend));
		}

		[Fact]
		public void IndexedItemsAreFoundByWordSenderRecipientDateAndAttachmentText()
		{
			int ok = (int)FileIndexStatusFlag.ok;
			Assert.Equal(new[] { ok, ok, (int)FileIndexStatusFlag.MetaDataOnlyNoText }, _Archive.Statuses.Select(s => s.Status));

			Assert.Equal(new[] { Archive.Id(101), Archive.Id(102), Archive.Id(103) }, Messages(new MessageSearch { SearchBodyText = "budget" }));
			Assert.Equal(new[] { Archive.Id(101), Archive.Id(103) }, Messages(new MessageSearch { Addresses = new AddressesSearch { From = new AddressSearch { SearchString = "alice" } } }));
			// Bob is a TO recipient of 101 and a CC recipient of 102.
			Assert.Equal(new[] { Archive.Id(101) }, Messages(new MessageSearch { Addresses = new AddressesSearch { To = new AddressSearch { SearchString = "bob" } } }));
			Assert.Equal(new[] { Archive.Id(102) }, Messages(new MessageSearch { DateSend = new DateSendSearch { DateAfterUTCTicks = new DateTime(2020, 2, 1).Ticks, DateBeforeUTCTicks = new DateTime(2020, 2, 28).Ticks } }));
			// Message searches don't look into attachment text: zebra appears only in the
			// attachment of 101.
			Assert.Empty(Messages(new MessageSearch { SearchBodyText = "zebra" }));

			Assert.Equal(new[] { Archive.Id(1, 101) }, Attachments(new AttachmentSearch { SearchString = "zebra" }));
			Assert.Equal(new[] { Archive.Id(2, 102) }, Attachments(new AttachmentSearch { SearchString = "giraffe" }));
			Assert.Empty(Attachments(new AttachmentSearch { SearchString = "okapi" }));
			// Without a filter for .bin only the attachment's name and extension are indexed.
			Assert.Empty(Attachments(new AttachmentSearch { SearchString = "walrus" }));
			Assert.Equal(new[] { Archive.Id(3, 103) }, Attachments(new AttachmentSearch { Extension = ".bin" }));
		}

		[Fact]
		public void ResultsAreSortedAsAskedAndPaged()
		{
			MessageSearch budget = new MessageSearch { SearchBodyText = "budget" };
			SearchResultCollection newestFirst = new SearchEngine().QueryMessages(budget, Archive.Store, _Archive.Config, true, false, SortFieldEnum.DateSend);
			// Sorted by date sent, newest first, with two hits per page. The first page is 103 and
			// 102, the second holds only 101, and a page starting at 3 is empty, while Count still
			// reports all three.
			Assert.Equal(new[] { Archive.Id(103), Archive.Id(102) }, Find(newestFirst, 0, 2));
			Assert.Equal(new[] { Archive.Id(101) }, Find(newestFirst, 2, 2));
			Assert.Empty(Find(newestFirst, 3, 2));
			Assert.Equal(3, newestFirst.Count);

			SearchResultCollection unsorted = new SearchEngine().QueryMessages(budget, Archive.Store, _Archive.Config, false, false, SortFieldEnum.None);
			// Unsorted, a page starting at 1 with length 5 holds the two hits left after the first
			// one.
			Assert.Equal(2, Find(unsorted, 1, 5).Length);
			Assert.Equal(3, unsorted.Count);

			// "Default sort on searches" (on unless set to 0) orders by date received, newest first.
			Assert.Equal(new[] { Archive.Id(103), Archive.Id(102), Archive.Id(101) }, Find(new SearchEngine().QueryMessages(budget, Archive.Store, _Archive.Config)));
			// A copy, so changing the default-sort tag leaves the shared fixture configuration as
			// it is for the other tests.
			MemoryConfiguration noDefaultSort = _Archive.Config.Copy();
			noDefaultSort.SetTagValue(ConfigurationTags.IndexDefaultSortOperator, "0");
			Assert.Equal(new[] { Archive.Id(101), Archive.Id(102), Archive.Id(103) }, Find(new SearchEngine().QueryMessages(budget, Archive.Store, noDefaultSort)));
		}

		[Fact]
		public void QueriesAreBuiltFromTheSearchModel()
		{
			// Body and subject with the same text are joined with OR; different texts are joined
			// with AND. Messages carry source 1 or 2, and attachments carry source 4.
			Assert.Equal("source:(1 OR 2) AND (text:(x) OR subject:(x))", new MessageSearch { SearchBodyText = "x", SearchSubjectText = "x" }.Query);
			Assert.Equal("source:(1 OR 2) AND (text:(x) AND subject:(y))", new MessageSearch { SearchBodyText = "x", SearchSubjectText = "y" }.Query);
			// With only a start date, the range stays open up to 30001212, and dates are written
			// as yyyyMMdd.
			Assert.Equal("source:(1 OR 2) AND datesent:[20200201 TO 30001212]", new MessageSearch { DateSend = new DateSendSearch { DateAfterUTCTicks = new DateTime(2020, 2, 1).Ticks } }.Query);
			// A date box ticked with no date given adds no date clause.
			Assert.Equal(new MessageSearch { SearchBodyText = "x" }.Query, new MessageSearch { SearchBodyText = "x", DateSend = new DateSendSearch() }.Query);
			Assert.Equal("source:(4) AND extension:(pdf)", new AttachmentSearch { Extension = ".pdf" }.Query);
			// An empty search builds an empty query and finds nothing.
			Assert.Equal("", new MessageSearch().Query);
			Assert.Equal(0, new SearchEngine().QueryMessages(new MessageSearch(), Archive.Store, _Archive.Config).Count);
		}

		[Fact]
		public void WriterCapsFieldLengthAndCommitsAtTheFlushLimit()
		{
			string root = Path.Combine(Path.GetTempPath(), "vision-index-" + Guid.NewGuid().ToString("N"));
			System.IO.Directory.CreateDirectory(root);
			MemoryConfiguration config = new MemoryConfiguration(root);
			// A field length of 3 keeps only "one two three" of the body. A flush limit of 1
			// commits after the single document.
			config.SetTagValue(ConfigurationTags.IndexLuceneMaxFieldLength, "3");
			config.SetTagValue(ConfigurationTags.IndexLuceneWriterFlushLimit, "1");
			Message message = new Message(1, Archive.Store, DateTime.UtcNow, new Address("A", "a@b.c"), new Address[0], "s", "one two three four");

			using (CompundWriter writer = new CompundWriter(config))
			{
				new MessageIndexParser(config, writer).Add(new MessageDefinition(message, Archive.NoFields));
				// Committed while the writer is still open.
				using (DirectoryReader reader = DirectoryReader.Open(FSDirectory.Open(Path.Combine(root, "Index", "MainIndex0"))))
				{
					// The writer keeps its main index in Index/MainIndex0 under the configured
					// root. The reader sees the document there even though the writer is still
					// open.
					Assert.Equal(1, reader.NumDocs);
					Assert.Equal(1, reader.DocFreq(new Term("text", "three")));
					Assert.Equal(0, reader.DocFreq(new Term("text", "four")));
				}
			}
		}
	}
}
