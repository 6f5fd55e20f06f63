using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using Vision.Common;
using Vision.Common.ActiveDirectory;
using Vision.Common.MBXManagement;
using Vision.Common.Storage;
using Vision.Service.ESM;
using Vision.Tiers.Business;
using Vision.Tiers.Business.Management;

namespace ValvoLio.Web.Tests
{
	/// <summary>
	/// Alice's mailbox on the Exchange stand-in (an HTML mail with an attachment and a plain-text mail)
	/// and Bob's (a plain-text mail with the same word), archived by the archiving service's mailbox job
	/// and indexed by its indexing start, and the site started on that archive by the host script (stubs/WebHost/start.sh) on its own loopback ports;
	/// the site signs Alice in (web.config).
	/// </summary>
	public class Site : IDisposable
	{
		private static readonly Guid Domain = new Guid("0c652652-1812-0e5d-3609-166f6b113d17");
		public readonly string Url = "http://127.0.0.1:8188/";
		public readonly string Word = "w" + Guid.NewGuid().ToString("N").Substring(0, 8);
		public readonly Guid StoreKey;
		public readonly byte[] RecordKey, BobRecordKey;
		public readonly ItemPrimaryKey2 StoreID;
		public readonly MessageEntryID Budget, Minutes;
		private readonly string _State = Path.Combine(Path.GetTempPath(), "vision-web-tests");

		public Site()
		{
			// The index searchers write to the console when finalized, which fails once the test
			// domain's console stream is finalized before them.
			Console.SetOut(TextWriter.Null);
			string root = Path.Combine(Path.GetTempPath(), "vision-web-" + Word), inbox = Path.Combine(root, "Seed", "alice", "Inbox");
			Directory.CreateDirectory(inbox);
			Directory.CreateDirectory(Path.Combine(root, "Seed", "bob", "Inbox"));
			File.WriteAllText(Path.Combine(root, "Seed", "bob", "Inbox", "agenda.eml"), Mail("Agenda " + Word, "text/plain", "Agenda of " + Word + ".", ""));
			File.WriteAllText(Path.Combine(inbox, "budget.eml"), Mail("Budget " + Word, "text/html", "<html><body><p>The budget " + Word + " is approved.</p></body></html>",
				"--b\r\nContent-Type: text/plain\r\nContent-Disposition: attachment; filename=\"notes.txt\"\r\n\r\n" + Encoding.UTF8.GetString(AttachmentData("Budget " + Word)) + "\r\n"));
			File.WriteAllText(Path.Combine(inbox, "minutes.eml"), Mail("Minutes " + Word, "text/plain", "Minutes of " + Word + " follow.", ""));
			Environment.SetEnvironmentVariable("EXCHANGE_MAPI_SEED", Path.Combine(root, "Seed"));
			using (BTConfiguration configuration = new BTConfiguration(true))
			{
				configuration.SetTagValue(ConfigurationTags.AppAttachmentDataLocation, root);
				configuration.SetTagValue(ConfigurationTags.FTIndexDataLocation, Path.Combine(root, "Index"));
				configuration.SetTagValue(ConfigurationTags.SearchUseSearchService, "0");
			}
			// As the console sets them: the directory's Exchange server archived with user log-on, Alice and Bob managed.
			foreach (ADExchangeServer server in new ADRoot("vision.local", "vision.local", "LDAP://").ExchangeServers)
				new BTExchangeServer().Insert(server, true, ADExchangeServerLogOnType.User);
			ADUser alice = ADUser.Initalize("sAMAccountName", "alice"), bob = ADUser.Initalize("sAMAccountName", "bob");
			new BTMBXManagement().Manage(new ADMBXManagementObject(alice, CheckState.Checked), Domain);
			new BTMBXManagement().Manage(new ADMBXManagementObject(bob, CheckState.Checked), Domain);
			Run(MBXJob.Start, () => MBXJob.IsRunning, MBXJob.WaitUntilStopped);
			Run(IndexJob.Start, () => IndexJob.IsRunning, IndexJob.WaitUntilStopped);

			StoreKey = new Guid(alice.ExchangeMailboxGUID);
			DataRow store = new BTStore(true).GetStore(StoreKey).Rows[0];
			StoreID = new ItemPrimaryKey2(Convert.ToInt32(store["Identifier"]));
			RecordKey = (byte[])store["RecordKey"];
			BobRecordKey = (byte[])new BTStore(true).GetStore(new Guid(bob.ExchangeMailboxGUID)).Rows[0]["RecordKey"];
			MessageEntryID[] archived = new BTFolder(true).GetExchangeMessageIdentifiersOnStore(StoreID, 0, int.MaxValue).Rows.Cast<DataRow>()
				.Select(r => new MessageEntryID(Convert.ToInt64(r["Identifier"]), (int)StoreID.Identifier)).ToArray();
			DataTable messages = new BTMessage(true).GetMessages(archived, StoreSource.Exchange);
			Func<string, MessageEntryID> subject = s => new MessageEntryID(Convert.ToInt64(messages.Rows.Cast<DataRow>()
				.Single(r => (string)r["Subject"] == s + " " + Word)["Identifier"]), (int)StoreID.Identifier);
			Budget = subject("Budget");
			Minutes = subject("Minutes");
			// Sessions made here sign Alice in, as the site does.
			Environment.SetEnvironmentVariable("WINDOWS_SIGNIN_ACCOUNT", "alice");

			// The site's searcher keeps the index location it first read, so a site left running on
			// another archive's index is started afresh.
			Host("stop");
			Assert(Host("").Contains("WEB_URL=" + Url), "the site did not start");
		}

		public static byte[] AttachmentData(string subject)
		{
			return Encoding.UTF8.GetBytes("Notes about " + subject);
		}

		/// <summary>
		/// A mail from Alice to Bob: its body part, then the other parts given.
		/// </summary>
		private static string Mail(string subject, string type, string body, string parts)
		{
			return "From: Alice Archer <alice@exchange.local>\r\nTo: Bob Baker <bob@exchange.local>\r\nSubject: " + subject +
				"\r\nDate: Mon, 07 Dec 2026 10:00:00 +0000\r\nContent-Type: multipart/mixed; boundary=\"b\"\r\n\r\n--b\r\nContent-Type: " + type +
				"\r\n\r\n" + body + "\r\n" + parts + "--b--\r\n";
		}

		/// <summary>
		/// Starts the job as the service's timer does and waits until its run is over.
		/// </summary>
		private static void Run(Action start, Func<bool> isRunning, Action waitUntilStopped)
		{
			start();
			SpinWait.SpinUntil(isRunning, 2000);
			waitUntilStopped();
		}

		private static void Assert(bool condition, string message)
		{
			if (!condition)
				throw new InvalidOperationException(message);
		}

		/// <summary>
		/// Runs the host script with this site's ports and folder; gives its output.
		/// </summary>
		private string Host(string argument)
		{
			ProcessStartInfo start = new ProcessStartInfo("bash", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../stubs/WebHost/start.sh") + " " + argument);
			start.UseShellExecute = false;
			start.RedirectStandardOutput = true;
			start.EnvironmentVariables["WEB_PORT"] = "8188";
			start.EnvironmentVariables["WEB_FASTCGI_PORT"] = "9188";
			start.EnvironmentVariables["WEB_STATE"] = _State;
			using (Process process = Process.Start(start))
			{
				string output = process.StandardOutput.ReadToEnd();
				Assert(process.WaitForExit(180000), "the host script did not finish");
				return output;
			}
		}

		public void Dispose()
		{
			Host("stop");
		}

		/// <summary>
		/// A browser's session: pages are read with its cookies, and a form is posted with the hidden
		/// fields of the page it was read from.
		/// </summary>
		public class Browser
		{
			public static readonly XNamespace Ns = "http://valvolio.example/webservices/valvolio";
			private readonly CookieContainer _Cookies = new CookieContainer();
			private readonly string _Url;
			private string _Page;

			public Browser(string url)
			{
				_Url = url;
			}

			public HttpWebResponse Request(string path, string contentType = null, byte[] body = null, string soapAction = null)
			{
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create(_Url + path);
				request.CookieContainer = _Cookies;
				request.Timeout = 120000;
				if (soapAction != null)
					request.Headers.Add("SOAPAction", soapAction);
				if (body != null)
				{
					request.Method = "POST";
					request.ContentType = contentType;
					using (Stream stream = request.GetRequestStream())
						stream.Write(body, 0, body.Length);
				}
				try
				{
					return (HttpWebResponse)request.GetResponse();
				}
				catch (WebException e) when (e.Response != null)
				{
					return (HttpWebResponse)e.Response;
				}
			}

			public static byte[] Bytes(HttpWebResponse response)
			{
				using (response)
				using (MemoryStream data = new MemoryStream())
				{
					response.GetResponseStream().CopyTo(data);
					return data.ToArray();
				}
			}

			public string Get(string path)
			{
				return _Page = Encoding.UTF8.GetString(Bytes(Request(path)));
			}

			/// <summary>
			/// Posts what a browser posts: the hidden and text inputs, the checked boxes and the chosen
			/// (or first) option of each list, with the given fields instead.
			/// </summary>
			public string Post(string path, params string[] fields)
			{
				List<string> form = new List<string>(fields);
				foreach (Match input in Regex.Matches(_Page, "<input ([^>]*)>|<select name=\"(\\w+)\"(.*?)</select>", RegexOptions.Singleline))
				{
					string name = Attribute(input.Value, "name"), type = Attribute(input.Value, "type");
					if (Array.IndexOf(fields, name) >= 0 || input.Groups[1].Success && !(type == "hidden" || type == "text" || input.Value.Contains("checked")))
						continue;
					Match option = Regex.Match(input.Groups[3].Value, "<option value=\"(\\d+)\" selected");
					form.Add(name);
					form.Add(!input.Groups[1].Success ? (option.Success ? option.Groups[1].Value : "0") : Attribute(input.Value, "value") ?? (type == "checkbox" ? "on" : ""));
				}
				string body = String.Join("&", Enumerable.Range(0, form.Count / 2).Select(i => form[2 * i] + "=" + Uri.EscapeDataString(form[2 * i + 1])));
				return _Page = Encoding.UTF8.GetString(Bytes(Request(path, "application/x-www-form-urlencoded", Encoding.UTF8.GetBytes(body))));
			}

			private static string Attribute(string tag, string name)
			{
				Match value = Regex.Match(tag, " " + name + "=\"([^\"]*)\"");
				return value.Success ? WebUtility.HtmlDecode(value.Groups[1].Value) : null;
			}

			/// <summary>
			/// Calls a web method of Service.asmx; gives its result element, or throws the SOAP fault's text.
			/// </summary>
			public XElement Soap(string method, string parameters)
			{
				string envelope = "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body><" +
					method + " xmlns=\"" + Ns + "\">" + parameters + "</" + method + "></soap:Body></soap:Envelope>";
				XDocument response = XDocument.Parse(Encoding.UTF8.GetString(Bytes(Request("Service.asmx", "text/xml; charset=utf-8", Encoding.UTF8.GetBytes(envelope),
					"\"" + Ns + "/" + method + "\""))));
				XElement fault = response.Descendants("faultstring").FirstOrDefault();
				if (fault != null)
					throw new Exception(fault.Value);
				return response.Descendants(Ns + method + "Result").FirstOrDefault();
			}

			/// <summary>
			/// The data of a result's gzip-compressed Page element.
			/// </summary>
			public static Stream Unzip(XElement result)
			{
				return new GZipStream(new MemoryStream(Convert.FromBase64String(result.Element(Ns + "Page").Value)), CompressionMode.Decompress);
			}

			/// <summary>
			/// The XML of a page's gzip-compressed Page element.
			/// </summary>
			public static XDocument Page(XElement result)
			{
				using (Stream data = Unzip(result))
					return XDocument.Load(data);
			}
		}
	}
}
