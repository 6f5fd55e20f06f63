/*
 * Drives the site that the Site fixture started, over HTTP and SOAP, acting as Alice. It checks
 * the search pages, GetBinary, the status pages, the Service.asmx methods and the serializer's XML
 * against the mails the fixture archived. IClassFixture gives every test of the class one shared
 * Site, so the archive, the word and the identifiers are built only once. Each test makes its own
 * Browser, and that Browser's cookies tie successive calls together, which the search paging and
 * the open-then-read stream calls need. The constructor derives the short-term message and
 * attachment identifiers and the SOAP token fragments that the tests send back to the site.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using ValvoLio.Web.Serializer;
using Vision.Common.Data;
using Vision.Common.Identifiers;
using Vision.Tiers.Presentation.Attachments;
using Vision.Tiers.Presentation.Logins;
using Vision.Tiers.Presentation.Messages;
using Xunit;

namespace ValvoLio.Web.Tests
{
	public class WebApplicationTests : IClassFixture<Site>
	{
		private static readonly XNamespace Ns = Site.Browser.Ns;
		private readonly Site _Site;
		/// <summary>
		/// _Message and _Attachment are the uid values the pages put in their links. _Token and
		/// _AttachmentToken are SOAP parameter fragments that name the Budget message, and its
		/// attachment 0, by message identifier and store key.
		/// </summary>
		private readonly string _Message, _Attachment, _Token, _AttachmentToken;

		public WebApplicationTests(Site site)
		{
			_Site = site;
			// Every identifier built here refers to the Budget mail, because it is the only mail
			// with an attachment.
			long id = site.Budget.MesssageID.Identifier;
			_Message = MessageShortTermIdentifier.Construct(id, site.StoreKey).ToString();
			// Attachment number 0 is the first and only attachment of the Budget mail, notes.txt.
			_Attachment = AttachmentShortTermIdentifier.Construct(0, id, site.StoreKey).ToString();
			_Token = "<token><MessageID>" + id + "</MessageID><StoreKey>" + site.StoreKey + "</StoreKey></token>";
			// The attachment token is the message token with an AttachmentID element inserted
			// before the closing tag, so the two stay in step.
			_AttachmentToken = _Token.Replace("</token>", "<AttachmentID>0</AttachmentID></token>");
		}

		/// <summary>
		/// Searches the newest of Alice's stores (the fixture's) on the search page.
		/// </summary>
		private static string Search(Site.Browser browser, params string[] fields)
		{
			string page = browser.Get("Default.aspx");
			string stores = Regex.Match(page, "<select name=\"ddSearchIn\".*?</select>", RegexOptions.Singleline).Value;
			// The last option of the store list is taken as the fixture's store, and its value is
			// posted back as ddSearchIn.
			string store = Regex.Matches(stores, "<option value=\"(\\d+)\"").Cast<Match>().Last().Groups[1].Value;
			// Browser.Post adds the page's own hidden, text and chosen fields from the Get above,
			// and the fields given here take their place where the names match.
			return browser.Post("Default.aspx", new[] { "ddSearchIn", store, "btnSearch_msg", "Search" }.Concat(fields).ToArray());
		}

		/// <summary>
		/// SearchMessages' parameters: the fixture's word in the store with the Exchange record key.
		/// </summary>
		private string SearchWord(byte[] id, int pageSize)
		{
			// The store id goes as Base64, the form a SOAP byte array takes. With Alice's
			// RecordKey this finds both of her mails, since both bodies contain the word.
			return "<search><SearchBodyText>" + _Site.Word + "</SearchBodyText></search><id>" + Convert.ToBase64String(id) +
				"</id><storeType>Exchange</storeType><pageSize>" + pageSize + "</pageSize>";
		}

		private static string Text(HttpWebResponse response)
		{
			return Encoding.UTF8.GetString(Site.Browser.Bytes(response));
		}

		[Fact]
		public void SearchPageFindsMessagesByWordAndSenderAndPreviewShowsOne()
		{
			Site.Browser browser = new Site.Browser(_Site.Url);
			// Both mails contain the word, but only Budget also contains "budget", so the result
			// lists Budget with its Preview link and leaves out Minutes.
			string found = Search(browser, "txtSearchText_msg", "budget " + _Site.Word);
			Assert.Contains("Preview.aspx?uid=" + _Message + "\" target=\"_blank\">Budget " + _Site.Word + "<", found);
			Assert.DoesNotContain("Minutes " + _Site.Word, found);
			// Both mails are from Alice, so a search by sender finds both.
			found = Search(browser, "txtFrom_msg", "alice");
			Assert.Contains("Budget " + _Site.Word, found);
			Assert.Contains("Minutes " + _Site.Word, found);
			// An empty search text gives the empty-result message.
			Assert.Contains("No messages found.", Search(browser, "txtSearchText_msg", ""));

			// A postback from the tab strip with argument 1 switches to the attachment search, and
			// the next Post reads its form from the page this call returns.
			browser.Post("Default.aspx", "__EVENTTARGET", "RadTabStrip2", "__EVENTARGUMENT", "1");
			string attachments = browser.Post("Default.aspx", "btnSearch_msg", "Search", "txtExt", "txt");
			// The attachment row links to a postback to gridAtt with the attachment uid as its
			// argument; the quotes are matched HTML-encoded, as the page writes them.
			Assert.Contains("__doPostBack(&#39;gridAtt&#39;,&#39;" + _Attachment + "&#39;)\">notes.txt</a>", attachments);
			// Posting that event answers with the attachment's own text rather than a page.
			Assert.Equal("Notes about Budget " + _Site.Word, browser.Post("Default.aspx", "__EVENTTARGET", "gridAtt", "__EVENTARGUMENT", _Attachment));

			string preview = browser.Get("Preview.aspx?uid=" + _Message);
			Assert.Contains("<p>The budget " + _Site.Word + " is approved.</p>", preview);
			Assert.Contains("href=\"Preview.aspx?download=" + _Attachment + "\"", preview);
			// 28 is the attachment's length: 12 bytes of "Notes about ", 7 of "Budget " and 9 of
			// the word (w plus eight hex digits).
			Assert.Contains("notes.txt (28 Bytes)", preview);
			Assert.Equal("Notes about Budget " + _Site.Word, browser.Get("Preview.aspx?download=" + _Attachment));
		}

		[Fact]
		public void GetBinaryServesAttachmentsAndMessagePartsByType()
		{
			Site.Browser browser = new Site.Browser(_Site.Url);
			byte[] data = Site.AttachmentData("Budget " + _Site.Word);
			Assert.Equal(data, Site.Browser.Bytes(browser.Request("GetBinary.aspx?Type=1&UID=" + _Attachment)));
			Assert.Equal(data, Site.Browser.Bytes(browser.Request("WS/GetBinary.aspx?Type=1&UID=" + _Attachment)));
			// With Compress=1 the same bytes come gzip-compressed. ReadBytes(100) asks for more
			// than the 28 there are, so it returns all of them.
			using (GZipStream unzipped = new GZipStream(browser.Request("WS/GetBinary.aspx?Type=1&Compress=1&UID=" + _Attachment).GetResponseStream(), CompressionMode.Decompress))
				Assert.Equal(data, new BinaryReader(unzipped).ReadBytes(100));
			// Type 10 on the message gives its HTML body exactly as it stood in the mail.
			Assert.Equal("<html><body><p>The budget " + _Site.Word + " is approved.</p></body></html>", Text(browser.Request("WS/GetBinary.aspx?Type=10&UID=" + _Message)));
			// Type 6 gives the message as XML; elements are matched by local name, so their
			// namespace does not matter.
			XDocument full = XDocument.Parse(Text(browser.Request("WS/GetBinary.aspx?Type=6&UID=" + _Message)));
			Assert.Equal("notes.txt", full.Root.Elements().Single(e => e.Name.LocalName == "attachment").Elements().Single(e => e.Name.LocalName == "DisplayName").Value);
			// Type 9 on the attachment gives its related messages; the count header says there is
			// one, the Budget mail.
			HttpWebResponse related = browser.Request("WS/GetBinary.aspx?Type=9&UID=" + _Attachment);
			Assert.Equal("1", related.Headers["count"]);
			Assert.Contains("<RelatedAttachmentChecksum>", Text(related));
			// With no Type or UID the page answers with an empty body.
			Assert.Empty(Site.Browser.Bytes(browser.Request("WS/GetBinary.aspx")));
			// Type 7 with a message uid is refused with status 400.
			Assert.Equal(HttpStatusCode.BadRequest, browser.Request("WS/GetBinary.aspx?Type=7&UID=" + _Message).StatusCode);
		}

		[Fact]
		public void StatusPagesListMailboxesAndDrawPies()
		{
			Site.Browser browser = new Site.Browser(_Site.Url);
			// The mailbox list shows Alice by her UPN from the directory.
			Assert.Contains("<td><font size=\"2\">alice@vision.local</font></td>", browser.Get("AppStatus/MailBoxStatus.aspx"));
			// Each pie page draws from the totals and colors in its query, and both must come back
			// as 100 by 100 JPEG images.
			foreach (string pie in new[] { "MessagePieChart.aspx?Total=10&Indexed=6&TotalColor=Red&IndexedColor=Green", "AttachmentStat.aspx?Total=10&Real=4&TotalColor=Red&RealColor=Blue" })
			{
				HttpWebResponse response = browser.Request("AppStatus/" + pie);
				Assert.Equal("image/jpeg", response.ContentType);
				using (Bitmap image = new Bitmap(new MemoryStream(Site.Browser.Bytes(response))))
					Assert.Equal(new Size(100, 100), image.Size);
			}
			// A zero total makes the chart page fail. The request follows the redirect, so
			// ResponseUri is the error page's address.
			HttpWebResponse failed = browser.Request("AppStatus/MessagePieChart.aspx?Total=0");
			Assert.Equal("/Default/Error.aspx", failed.ResponseUri.AbsolutePath);
			Assert.Contains("An error has occured", Text(failed));
		}

		[Fact]
		public void WebServiceListsStoresSearchesAndOpensItems()
		{
			Site.Browser browser = new Site.Browser(_Site.Url);
			XElement stores = browser.Soap("StoreList", "");
			// The first child of each store element holds the store identifier, and the fixture's
			// store must be among them.
			Assert.Contains(Site.Browser.Page(stores).Root.Elements().Select(s => s.Elements().First().Value), id => id == _Site.StoreID.ToString());
			Assert.Equal(Site.Browser.Page(stores).Root.Elements().Count().ToString(), stores.Element(Ns + "TotalCount").Value);

			// With a page size of 1 the search finds 2 messages, and this first page holds 1 of
			// them.
			XElement first = browser.Soap("SearchMessages", SearchWord(_Site.RecordKey, 1));
			Assert.Equal(new[] { "2", "1" }, new[] { first.Element(Ns + "TotalCount").Value, first.Element(Ns + "PageCount").Value });
			// NextMessageSearchPage takes no parameters, so it continues the search kept in this
			// browser's session and gives the other message.
			XElement second = browser.Soap("NextMessageSearchPage", "");
			// The test does not fix which page comes first: the two first identifiers are sorted
			// numerically and then compared with Budget's and Minutes'.
			Assert.Equal(new[] { _Site.Budget.MesssageID.Identifier.ToString(), _Site.Minutes.MesssageID.Identifier.ToString() },
				new[] { first, second }.Select(p => Site.Browser.Page(p).Root.Elements().First().Elements().First().Value).OrderBy(long.Parse));

			XElement data = Site.Browser.Page(browser.Soap("GetMessageData1", _Token)).Root.Elements().First();
			// From is the display name in the mail's From header.
			Assert.Equal("Alice Archer", data.Elements().Single(e => e.Name.LocalName == "From").Value);
			Assert.Contains("<DisplayName>notes.txt</DisplayName>", Site.Browser.Page(browser.Soap("OpenMessage", _Token)).ToString());
			// ReadAttachment only works after the attachment was opened in the same session.
			browser.Soap("OpenAttachment", _AttachmentToken);
			XElement read = browser.Soap("ReadAttachment", _AttachmentToken + "<size>100</size>");
			// Read is the number of bytes read: all 28, since 100 were asked for.
			Assert.Equal("28", read.Element(Ns + "Read").Value);
			using (Stream unzipped = Site.Browser.Unzip(read))
				Assert.Equal("Notes about Budget " + _Site.Word, new StreamReader(unzipped).ReadToEnd());
			XElement related = Site.Browser.Page(browser.Soap("GetReleatedMessages1", _AttachmentToken)).Root.Elements().First();
			// The attachment's related messages are just the one mail that holds it.
			Assert.Equal(_Site.Budget.MesssageID.Identifier.ToString(), related.Elements().Single(e => e.Name.LocalName == "Identifier").Value);
			// WhoAmi answers with the name of the account that runs the tests.
			Assert.Equal(Environment.UserName, browser.Soap("WhoAmi", "").Value);
			// The store is named by its Exchange record key, not by the archive's store key.
			Assert.Contains("Store not found", Assert.ThrowsAny<Exception>(() => browser.Soap("SearchMessages", SearchWord(_Site.StoreKey.ToByteArray(), 1))).Message);
		}

		/// <summary>
		/// Bob's mail with the word is not Alice's to read: searching his store gives her no message.
		/// </summary>
		[Fact]
		public void WebServiceSearchOfAnotherUsersStoreFindsNoMessage()
		{
			// The page size of 5 has room for Bob's mail, so a TotalCount of 0 comes from the
			// search itself and not from paging.
			XElement found = new Site.Browser(_Site.Url).Soap("SearchMessages", SearchWord(_Site.BobRecordKey, 5));
			Assert.Equal("0", found.Element(Ns + "TotalCount").Value);
		}

		/// <summary>
		/// An attachment or message property stream is read only after it was opened, and is gone
		/// after its end was read or the streams were cleared.
		/// </summary>
		[Fact]
		public void StreamsAreReadOnlyWhileOpen()
		{
			Site.Browser browser = new Site.Browser(_Site.Url);
			string read = _AttachmentToken + "<size>100</size>";
			// This browser's session has not opened the attachment yet, so the read fails.
			Assert.Contains("Not found", Assert.ThrowsAny<Exception>(() => browser.Soap("ReadAttachment", read)).Message);
			browser.Soap("OpenAttachment", _AttachmentToken);
			// This read takes all 28 bytes and leaves the stream at its end.
			browser.Soap("ReadAttachment", read);
			// A read at the end gives 0 bytes and removes the stream, so the read after it fails
			// again.
			Assert.Equal("0", browser.Soap("ReadAttachment", read).Element(Ns + "Read").Value);
			Assert.Contains("Not found", Assert.ThrowsAny<Exception>(() => browser.Soap("ReadAttachment", read)).Message);
			browser.Soap("OpenAttachment", _AttachmentToken);
			// Clearing also removes a stream that was opened but never read.
			browser.Soap("ClearAttachmentStreams", "");
			Assert.Contains("Not found", Assert.ThrowsAny<Exception>(() => browser.Soap("ReadAttachment", read)).Message);

			// The text body, as the business tier keeps it (PR_BODY_A's tag).
			string body = "<tag>" + 0x1000001E + "</tag>" + _Token;
			browser.Soap("OpenMessageStream", body);
			// The expected text is the HTML body's paragraph without its tags. It comes as UTF-16,
			// hence Encoding.Unicode, and 1000 bytes is more than it needs.
			XElement text = browser.Soap("ReadMessageStream", body + "<size>1000</size>");
			using (Stream unzipped = Site.Browser.Unzip(text))
				Assert.Equal("The budget " + _Site.Word + " is approved.", new StreamReader(unzipped, Encoding.Unicode).ReadToEnd());
			browser.Soap("ClearMessageStreams", "");
			Assert.Contains("Not found", Assert.ThrowsAny<Exception>(() => browser.Soap("ReadMessageStream", body + "<size>1000</size>")).Message);
		}

		[Fact]
		public void SerializerWritesWhatTheItemDataSetsRead()
		{
			// Login signs in the account named by WINDOWS_SIGNIN_ACCOUNT, which the fixture set to
			// alice.
			PTSession alice = PTSession.Login();
			PTMessage budget = alice.OpenMessage(_Site.Budget, true);
			MemoryStream list = new MemoryStream();
			MessageWriter messages = new MessageWriter(list);
			// Budget is added with index 0 and Minutes with index 1, yet the rows read back start
			// with Minutes. So the order End writes is not the order of the Add calls.
			messages.Add(budget, "\\Inbox", true, 0, "");
			messages.Add(alice.OpenMessage(_Site.Minutes, true), "\\Inbox", true, 1, "");
			messages.End("Subject", false);
			MessageListDataSet readMessages = new MessageListDataSet();
			list.Position = 0;
			// The typed data set reads the XML back, so the writer's table and column names must
			// match its schema.
			readMessages.ReadXml(list);
			Assert.Equal(new[] { "Minutes " + _Site.Word, "Budget " + _Site.Word }, readMessages.Messages.Rows.Cast<DataRow>().Select(r => r["Subject"]));
			// One MAPIMessages row is expected for each message.
			Assert.Equal(2, readMessages.MAPIMessages.Rows.Count);

			// Single fails unless Budget has exactly one attachment.
			PTAttachment notes = budget.Attachments.Cast<PTAttachment>().Single();
			MemoryStream page = new MemoryStream();
			AttachmentWriter3_2 attachments = new AttachmentWriter3_2(page);
			attachments.Add(notes, 0, "");
			attachments.End();
			AttachmentListDataSet3_2 readAttachments = new AttachmentListDataSet3_2();
			page.Position = 0;
			readAttachments.ReadXml(page);
			Assert.Equal(new object[] { "notes.txt", notes.Checksum }, new[] { readAttachments.Attachments.Rows[0]["DisplayName"], readAttachments.Attachments.Rows[0]["Checksum"] });
			// The attachment page also lists the message that holds each attachment, linked to it
			// by the attachment's checksum.
			Assert.Equal(new object[] { _Site.Budget.MesssageID.Identifier, notes.Checksum },
				new[] { readAttachments.Messages.Rows[0]["Identifier"], readAttachments.Messages.Rows[0]["RelatedAttachmentChecksum"] });

			MemoryStream stores = new MemoryStream();
			// FillStoreDataList returns how many stores it wrote. That count must equal the rows
			// read back, and Alice's fixture store must be among those rows.
			uint count = new ValvoLio.Web.Serializer.Serializer().FillStoreDataList(stores, alice.Stores, alice.ExternalAssociatedStores);
			StoreListDataSet readStores = new StoreListDataSet();
			stores.Position = 0;
			readStores.ReadXml(stores);
			Assert.Equal((int)count, readStores.Stores.Rows.Count);
			Assert.Contains(readStores.Stores.Rows.Cast<DataRow>(), r => (int)r["StoreID"] == (int)_Site.StoreID.Identifier);
		}
	}
}
