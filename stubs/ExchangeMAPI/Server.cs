// Stand-in for Exchange and mapi32 (neither exists on this machine): the server's mailboxes, seeded
// from a folder of .eml files. Each sub-folder of the seed folder is a mailbox named after it (the
// last cn= of the user's legacyExchangeDN), "Public Folders" is the public store; below them each
// sub-folder is a mail folder ("Inbox" is the mailbox's own) and each .eml file a message. A MIME part
// of type application/x-ole-storage becomes an OLE attachment, a message/rfc822 part an embedded one.
// As Exchange does, an HTML mail's body is also served as PR_RTF_COMPRESSED: RTF that wraps the HTML
// (\fromhtml1), in the uncompressed ("MELA") form.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using MimeKit;
using static ExchangeMAPI.Tags;

namespace ExchangeMAPI
{
	public class Server
	{
		public const string Organization = "/o=Vision/ou=Exchange Administrative Group";
		public const string Domain = "exchange.local";
		private static readonly Guid PS_INTERNET_HEADERS = new Guid("00020386-0000-0000-C000-000000000046");

		internal readonly string SeedFolder;
		internal readonly List<Store> Mailboxes = new List<Store>();
		internal readonly Store PublicStore;
		internal readonly GlobalAddressList Gal;

		internal Server(string seedFolder)
		{
			SeedFolder = seedFolder;
			PublicStore = new Store(this, null);
			Gal = new GlobalAddressList(this);
			foreach (string dir in seedFolder == null ? new string[0] : Directory.GetDirectories(seedFolder).OrderBy(d => d).ToArray())
			{
				string name = Path.GetFileName(dir);
				Store store = name == "Public Folders" ? PublicStore : new Store(this, name);
				if (store != PublicStore)
					Mailboxes.Add(store);
				Load(store.Subtree, dir);
			}
		}

		public string ServerDN
		{
			get { return Organization + "/cn=Configuration/cn=Servers/cn=EXCHANGE"; }
		}

		internal IEnumerable<Store> Stores
		{
			get { return Mailboxes.Concat(new[] { PublicStore }); }
		}

		/// <summary>
		/// The mailbox named by a profile name or by the last cn= of a mailbox DN.
		/// </summary>
		internal Store Mailbox(string nameOrDN)
		{
			string name = nameOrDN == null ? null : nameOrDN.Substring(nameOrDN.LastIndexOf('=') + 1);
			return Mailboxes.FirstOrDefault(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// The store that a store entry ID (see Store.EntryID) names.
		/// </summary>
		internal Store Open(byte[] storeEntryID)
		{
			string[] dn = storeEntryID == null || storeEntryID.Length <= 60 ? new string[0] : Encoding.ASCII.GetString(storeEntryID, 60, storeEntryID.Length - 60).Split('\0');
			return dn.Length < 2 ? null : dn[1].Length == 0 ? PublicStore : Mailbox(dn[1]);
		}

		private static void Load(Folder folder, string dir)
		{
			foreach (string sub in Directory.GetDirectories(dir).OrderBy(d => d))
				Load(folder.Child(Path.GetFileName(sub)) ?? new Folder(folder.Store, folder, Path.GetFileName(sub), 1), sub);
			foreach (string file in Directory.GetFiles(dir, "*.eml").OrderBy(f => f))
			{
				Message message = FromMime(folder.Store, folder, MimeMessage.Load(file));
				message[PR_MESSAGE_SIZE] = (int)new FileInfo(file).Length;
				message.Saved = true;
				folder.Messages.Add(message);
			}
		}

		internal static Message FromMime(Store store, Folder folder, MimeMessage mime)
		{
			Message m = new Message(store, folder);
			MailboxAddress from = mime.From.Mailboxes.FirstOrDefault();
			m[PR_SUBJECT_W] = mime.Subject ?? "";
			if (from != null)
			{
				m[PR_SENDER_NAME_W] = m[PR_SENT_REPRESENTING_NAME_W] = string.IsNullOrEmpty(from.Name) ? from.Address : from.Name;
				m[PR_SENDER_EMAIL_ADDRESS_W] = m[PR_SENT_REPRESENTING_EMAIL_ADDRESS_W] = from.Address;
				m[PR_SENDER_ADDRTYPE_W] = m[PR_SENT_REPRESENTING_ADDRTYPE_W] = "SMTP";
			}
			m[PR_CLIENT_SUBMIT_TIME] = m[PR_MESSAGE_DELIVERY_TIME] = m[PR_CREATION_TIME] = m[PR_LAST_MODIFICATION_TIME] = mime.Date.UtcDateTime;
			m[PR_IMPORTANCE] = (int)mime.Importance;
			m[PR_TRANSPORT_MESSAGE_HEADERS_W] = mime.Headers.ToString();
			if (mime.MessageId != null)
				m[PR_INTERNET_MESSAGE_ID_W] = "<" + mime.MessageId + ">";
			string html = mime.HtmlBody;
			string text = mime.TextBody ?? (html == null ? null : WebUtility.HtmlDecode(Regex.Replace(html, "<[^>]*>", "")));
			if (text != null)
				m[PR_BODY_W] = text;
			if (html != null)
			{
				m[PR_HTML] = Encoding.UTF8.GetBytes(html);
				m[PR_RTF_COMPRESSED] = RtfWrappingHtml(html);
			}
			m[PR_MSG_EDITOR_FORMAT] = html == null ? 1 : 2;
			foreach (Header header in mime.Headers.Where(h => h.Field.StartsWith("X-", StringComparison.OrdinalIgnoreCase)))
				m.SetNamed(PS_INTERNET_HEADERS, header.Field.ToLowerInvariant(), header.Value);
			AddRecipients(m, mime.To, 1);
			AddRecipients(m, mime.Cc, 2);
			AddRecipients(m, mime.Bcc, 3);
			foreach (MimeEntity entity in mime.Attachments)
				AddAttachment(m, entity);
			m[PR_HASATTACH] = m.Attachments.Count > 0;
			m[PR_MESSAGE_FLAGS] = m.Attachments.Count > 0 ? 0x11 : 0x01;
			return m;
		}

		/// <summary>
		/// The HTML as one \*\htmltag destination of a \fromhtml1 document: RTF's special characters
		/// escaped, line breaks as \par, other characters as \uN; behind the 16-byte header of an
		/// uncompressed PR_RTF_COMPRESSED stream (sizes, "MELA", no CRC).
		/// </summary>
		private static byte[] RtfWrappingHtml(string html)
		{
			StringBuilder rtf = new StringBuilder(@"{\rtf1\ansi\fromhtml1 {\*\htmltag64 ");
			foreach (char c in html.Replace("\r\n", "\n"))
				rtf.Append(c == '\\' || c == '{' || c == '}' ? "\\" + c : c == '\n' ? "\\par\r\n" : c > 127 ? "\\u" + (short)c + "?" : c.ToString());
			byte[] data = Encoding.ASCII.GetBytes(rtf.Append("}}").ToString());
			MemoryStream stream = new MemoryStream();
			foreach (uint value in new uint[] { (uint)data.Length + 12, (uint)data.Length, 0x414C454D, 0 })
				stream.Write(BitConverter.GetBytes(value), 0, 4);
			stream.Write(data, 0, data.Length);
			return stream.ToArray();
		}

		private static void AddRecipients(Message m, InternetAddressList list, int type)
		{
			foreach (MailboxAddress address in list.Mailboxes)
			{
				MapiProp r = m.AddRecipient(null);
				r[PR_RECIPIENT_TYPE] = type;
				r[PR_DISPLAY_NAME_W] = string.IsNullOrEmpty(address.Name) ? address.Address : address.Name;
				r[PR_ADDRTYPE_W] = "SMTP";
				r[PR_EMAIL_ADDRESS_W] = r[PR_SMTP_ADDRESS_W] = address.Address;
				r[PR_OBJECT_TYPE] = 6;
				r[PR_DISPLAY_TYPE] = 0;
			}
			m.DisplayRecipients();
		}

		private static void AddAttachment(Message m, MimeEntity entity)
		{
			uint number;
			Attachment a;
			m.CreateAttach(out number, out a);
			MessagePart embedded = entity as MessagePart;
			if (embedded != null)
			{
				a[PR_ATTACH_METHOD] = 5;
				a[PR_DISPLAY_NAME_W] = embedded.Message.Subject ?? "";
				a[PR_ATTACH_DATA_OBJ] = FromMime(m.Store, null, embedded.Message);
				return;
			}
			MimePart part = (MimePart)entity;
			byte[] data;
			using (MemoryStream stream = new MemoryStream())
			{
				part.Content.DecodeTo(stream);
				data = stream.ToArray();
			}
			bool ole = part.ContentType.IsMimeType("application", "x-ole-storage");
			string name = part.FileName ?? "";
			a[PR_ATTACH_METHOD] = ole ? 6 : 1;
			a[ole ? PR_ATTACH_DATA_OBJ : PR_ATTACH_DATA_BIN] = data;
			a[PR_ATTACH_SIZE] = data.Length;
			a[PR_DISPLAY_NAME_W] = a[PR_ATTACH_LONG_FILENAME_W] = a[PR_ATTACH_FILENAME_W] = name;
			a[PR_ATTACH_EXTENSION_W] = Path.GetExtension(name);
			a[PR_ATTACH_MIME_TAG_W] = part.ContentType.MimeType;
			if (part.ContentId != null)
				a[PR_ATTACH_CONTENT_ID_W] = part.ContentId;
		}
	}
}
