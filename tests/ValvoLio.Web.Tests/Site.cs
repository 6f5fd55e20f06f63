using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;
using Vision.Common;
using Vision.Common.ActiveDirectory;
using Vision.Common.Enums;
using Vision.Common.Storage;
using Vision.Content.Indexing;
using Vision.MAPI.Wrap.Common;
using Vision.MAPI.XML;
using Vision.Tiers.Business;
using Vision.Tiers.Presentation;
using Vision.Tiers.Presentation.Logins;
using Vision.Tiers.Presentation.Messages;
using Vision.Tiers.Presentation.Stores;

namespace ValvoLio.Web.Tests
{
	/// <summary>
	/// Alice's archived mailbox (two indexed messages, the first with an attachment), added through
	/// the business tier, and the site started on it by the host script (stubs/WebHost/start.sh) on
	/// its own loopback ports; the site signs Alice in (web.config).
	/// </summary>
	public class Site : IDisposable
	{
		public readonly string Url = "http://127.0.0.1:8188/";
		public readonly string Word = "w" + Guid.NewGuid().ToString("N").Substring(0, 8);
		public readonly Guid StoreKey = Guid.NewGuid();
		public readonly ItemPrimaryKey2 StoreID, InboxID;
		public readonly MessageEntryID Budget, Minutes;
		private readonly SecurityIdentifier _Alice;
		private readonly string _State = Path.Combine(Path.GetTempPath(), "vision-web-tests");

		public Site()
		{
			// The index searchers write to the console when finalized, which fails once the test
			// domain's console stream is finalized before them.
			Console.SetOut(TextWriter.Null);
			// Attachments are indexed through the text filter stand-in.
			Filters.TextFilter.Register();
			string root = Path.Combine(Path.GetTempPath(), "vision-web-" + StoreKey.ToString("N"));
			PTConfiguration configuration = new PTConfiguration();
			configuration.SetTagValue(ConfigurationTags.AppAttachmentDataLocation, root);
			configuration.SetTagValue(ConfigurationTags.FTIndexDataLocation, Path.Combine(root, "Index"));
			configuration.SetTagValue(ConfigurationTags.SearchUseSearchService, "0");
			_Alice = new SecurityIdentifier(ADUser.Initalize("sAMAccountName", "alice").ObjectSid, 0);
			using (BTStore store = new BTStore())
			{
				store.AddExchangeStore(Binary(_Alice), LoginOrigin.Windows, "VISION\\alice", "Alice Archer", StoreKey.ToByteArray(), StoreKey.ToByteArray(), null,
					StoreSource.Exchange, LoginAssociation.Sender, out StoreID);
				store.Commit();
			}
			using (BTFolder folder = new BTFolder())
			{
				ItemPrimaryKey2 rootID;
				folder.AddExchangeFolder(null, StoreID, new byte[] { 1 }, null, null, "Root", null, null, FolderFlags.Root, "", out rootID);
				folder.AddExchangeFolder(rootID, StoreID, new byte[] { 2 }, new byte[] { 1 }, null, "Inbox", null, null, FolderFlags.None, "IPF.Note", out InboxID);
				folder.Commit();
			}
			Budget = AddMessage("Budget " + Word, "The budget " + Word + " is approved.", "notes.txt");
			Minutes = AddMessage("Minutes " + Word, "Minutes of " + Word + " follow.", null);

			Environment.SetEnvironmentVariable("WINDOWS_SIGNIN_ACCOUNT", "alice");
			PTSession alice = PTSession.Login();
			PTMessage[] pending = { alice.OpenMessage(Budget, true), alice.OpenMessage(Minutes, true) };
			FileIndexIndexStatus[] statuses;
			using (CompundWriter writer = new CompundWriter(configuration))
			{
				MessageIndexParser parser = new MessageIndexParser(configuration, writer);
				parser.Add(pending.Select(m => new MessageDefinition(m, new Vision.Content.Indexing.IndexTags.TextField[0])).ToArray());
				statuses = parser.FileIndexIndexStatus;
			}
			PTStore.SetItemIndexedStatus(pending.Select(m => m.EntryID2).ToArray(), statuses);
			// The site's searcher keeps the index location it first read, so a site left running on
			// another archive's index is started afresh.
			Host("stop");
			Assert(Host("").Contains("WEB_URL=" + Url), "the site did not start");
		}

		public static byte[] AttachmentData(string subject)
		{
			return Encoding.UTF8.GetBytes("Notes about " + subject);
		}

		private static byte[] Binary(SecurityIdentifier sid)
		{
			byte[] data = new byte[sid.BinaryLength];
			sid.GetBinaryForm(data, 0);
			return data;
		}

		private static void Assert(bool condition, string message)
		{
			if (!condition)
				throw new InvalidOperationException(message);
		}

		/// <summary>
		/// A message from Alice to Bob with a text body, an HTML body (RTF that wraps HTML) and maybe
		/// an attachment, readable by Alice, as the archiving service adds one.
		/// </summary>
		private MessageEntryID AddMessage(string subject, string body, string attachmentName)
		{
			XMLMessage xml = new XMLMessage();
			SSPropProblemArray problems = new SSPropProblemArray();
			xml.SetProps(new[] { new SSPropValue(PropTag.PR_SUBJECT_W, subject), new SSPropValue(PropTag.DisplayToW, "Bob Baker"),
				new SSPropValue(PropTag.SENDER_NAME_W, "Alice Archer"), new SSPropValue(PropTag.SENDER_EMAIL_ADDRESS_W, "alice@exchange.local"),
				new SSPropValue(PropTag.SENDER_ADDRTYPE_W, "SMTP") }, ref problems);
			xml.ModifyRecipients((uint)MODRECIP.MODRECIP_ADD, new AADRLIST { aEntries = new[] { new AADRENTRY { rgPropVals = new[] {
				new SSPropValue(PropTag.DISPLAY_NAME_W, "Bob Baker"), new SSPropValue(PropTag.SMTP_ADDRESS_W, "bob@exchange.local"),
				new SSPropValue(PropTag.RECIPIENT_TYPE, (int)RECIPIENT.MAPI_TO) } } } });
			uint number = 0;
			if (attachmentName != null)
			{
				IIAttach attach;
				xml.CreateAttach(Guid.Empty, 0, out number, out attach);
				attach.SetProps(new[] { new SSPropValue(PropTag.PR_ATTACH_METHOD, (int)ATTACH.ATTACH_BYVALUE), new SSPropValue(PropTag.PR_DISPLAY_NAME_W, attachmentName) },
					ref problems);
			}
			xml.SaveChanges(0);

			byte[] text = Encoding.Unicode.GetBytes(body);
			byte[] rtf = Encoding.ASCII.GetBytes(@"{\rtf1\ansi\fromhtml1 {\*\htmltag <html><body><p>}" + body + @"{\*\htmltag </p></body></html>}}");
			MemoryStream compressedRtf = new MemoryStream();
			foreach (uint value in new uint[] { (uint)rtf.Length + 12, (uint)rtf.Length, 0x414C454D, 0 })
				compressedRtf.Write(BitConverter.GetBytes(value), 0, 4);
			compressedRtf.Write(rtf, 0, rtf.Length);

			ItemPrimaryKey2 messageID, bodyID, rtfID, dataID;
			using (BTMessage message = new BTMessage())
			{
				message.Add(StoreID, InboxID, DateTime.UtcNow, DateTime.UtcNow, DateTime.UtcNow, subject, IMPORTANCE.IMPORTANCE_NORMAL, attachmentName != null,
					EDITORFORMAT.cfHTML, false, true, text.Length, "Alice Archer", "IPM.Note", out messageID);
				MessageEntryID entryID = new MessageEntryID(messageID, StoreID);
				ItemPrimaryKey2[] parts = message.AddExchangeXMLMessageParts(new XmlNode[] { xml.Message.Section, xml.NamedID, xml.Receivers.Section,
					xml.Senders.Section, xml.Attachments.Section, xml.Recipients.Section, xml.NamedProperties.Section, xml.Binaries })
					.Select(p => p.PartID).ToArray();
				message.AddData(new MemoryStream(text), PropTag.PR_BODY_W, ToolBox.GetChecksum(text), 0, out bodyID);
				message.AddData(new MemoryStream(compressedRtf.ToArray()), PropTag.PR_RTF_COMPRESSED, ToolBox.GetChecksum(compressedRtf.ToArray()), 0, out rtfID);
				message.AddExchangeData(entryID, Guid.NewGuid().ToByteArray(), new byte[] { 1 }, DateTime.UtcNow, Descriptor());
				message.LinkMAPIComponents(entryID, null, parts[0], parts[1], parts[2], parts[3], parts[4], parts[5], parts[6], parts[7], bodyID,
					DataType.PT_UNICODE, null, DataType.PT_UNSPECIFIED, rtfID);
				if (attachmentName != null)
				{
					byte[] data = AttachmentData(subject);
					using (BTAttachment attachment = new BTAttachment(message))
					{
						attachment.AddData(ToolBox.GetChecksum(data), new MemoryStream(data), ".txt", out dataID);
						attachment.Add(new AttachmentEntryID(new ItemPrimaryKey2((int)number), messageID, StoreID), dataID, attachmentName, ".txt",
							(uint)ATTACH.ATTACH_BYVALUE, "text/plain", "", "", -1, 0);
					}
				}
				message.IncrementMessageCounters(StoreID, 1, 1, false);
				message.Commit();
				return entryID;
			}
		}

		/// <summary>
		/// As Exchange keeps it: a header whose first word is its length, then a descriptor that lets
		/// Alice read.
		/// </summary>
		private byte[] Descriptor()
		{
			RawAcl dacl = new RawAcl(GenericAcl.AclRevision, 1);
			dacl.InsertAce(0, new CommonAce(AceFlags.None, AceQualifier.AccessAllowed, 0x1fffff, _Alice, false, null));
			RawSecurityDescriptor sd = new RawSecurityDescriptor(ControlFlags.DiscretionaryAclPresent, _Alice, _Alice, null, dacl);
			byte[] data = new byte[8 + sd.BinaryLength];
			data[0] = 8;
			sd.GetBinaryForm(data, 8);
			return data;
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
				XNamespace ns = Ns;
				string envelope = "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body><" +
					method + " xmlns=\"" + ns + "\">" + parameters + "</" + method + "></soap:Body></soap:Envelope>";
				XDocument response = XDocument.Parse(Encoding.UTF8.GetString(Bytes(Request("Service.asmx", "text/xml; charset=utf-8", Encoding.UTF8.GetBytes(envelope),
					"\"" + ns + "/" + method + "\""))));
				XElement fault = response.Descendants("faultstring").FirstOrDefault();
				if (fault != null)
					throw new Exception(fault.Value);
				return response.Descendants(ns + method + "Result").FirstOrDefault();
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
