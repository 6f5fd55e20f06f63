/*
 * Drives the client wrapper end to end against a mailbox seeded from .eml files. The test writes a
 * temporary directory tree of account, folder and message files and names it in
 * EXCHANGE_MAPI_SEED. It then initializes and logs on. From there it walks session, store table,
 * message store, receive folder, contents table, message, recipient table and attachment. Open<T>
 * wraps OpenEntry and casts its result. The finally block uninitializes and deletes the tree even
 * when an assertion fails.
 */
using System;
using System.IO;
using System.Text;
using Vision.Common.Enums;
using Vision.Common.IID;
using Vision.Common.IO;
using Vision.MAPI.Wrap.Client;
using Vision.MAPI.Wrap.Common;
using Xunit;

namespace Vision.MAPI.Wrap.Tests
{
	public class WrapTests
	{
		/// <summary>
		/// Multipart message: two To addresses and one Cc give three recipients; the text part
		/// becomes the body and the base64 part becomes the attachment checked below.
		/// </summary>
		private const string Report = "From: Ann Smith <ann@example.com>\r\nTo: Bob Jones <bob@example.com>, carol@example.com\r\n" +
			"Cc: Dan <dan@example.com>\r\nSubject: Quarterly report\r\nDate: Mon, 01 Jun 2020 10:00:00 +0000\r\n" +
			"MIME-Version: 1.0\r\nContent-Type: multipart/mixed; boundary=\"b\"\r\n\r\n--b\r\nContent-Type: text/plain\r\n\r\n" +
			"See the attached report.\r\n--b\r\nContent-Type: application/octet-stream\r\n" +
			"Content-Disposition: attachment; filename=\"report.txt\"\r\nContent-Transfer-Encoding: base64\r\n\r\nSGVsbG8=\r\n--b--\r\n";

		/// <summary>
		/// Asserts S_OK and casts the opened object to T; a wrong type fails as
		/// InvalidCastException.
		/// </summary>
		private static T Open<T>(IIMsgStore store, byte[] entryID)
		{
			ObjectType type;
			IIUnknown unk;
			Assert.Equal(SCODE.S_OK, store.OpenEntry(new EENTRYID(entryID), Guid.Empty, 0, out type, out unk));
			return (T)unk;
		}

		/// <summary>
		/// Logs on to a mailbox seeded with two folders, finds a message in a contents table by a
		/// restriction, reads it through a pointer cast (properties, body stream, recipients and
		/// attachment) and opens an entry that does not exist.
		/// </summary>
		[Fact]
		public void SeededMailboxReadsThroughTheWrapper()
		{
			// A GUID-named folder under the temp path keeps each run's seed apart.
			string seed = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			Directory.CreateDirectory(Path.Combine(seed, "alice", "Inbox"));
			Directory.CreateDirectory(Path.Combine(seed, "alice", "Projects"));
			File.WriteAllText(Path.Combine(seed, "alice", "Projects", "plan.eml"), "From: bob@example.com\r\nSubject: Plan\r\n\r\nDraft.\r\n");
			File.WriteAllText(Path.Combine(seed, "alice", "Inbox", "memo.eml"), "From: dan@example.com\r\nSubject: Memo\r\n\r\nHi.\r\n");
			File.WriteAllText(Path.Combine(seed, "alice", "Inbox", "report.eml"), Report);
			// The seed root is passed through the process environment and stays set after the
			// test.
			Environment.SetEnvironmentVariable("EXCHANGE_MAPI_SEED", seed);
			Assert.Equal(0, Initialization.MMAPIInitialize(new MMAPIINIT_0(0, 0)));
			try
			{
				IIMAPISession session;
				IIMAPITable table;
				SSRowSet rows;
				IIMsgStore store;
				// Logs on as the seeded account "alice" with an empty password and flags 0.
				Assert.Equal(0, Initialization.MMAPILogonEx(0, "alice", "", 0, out session));
				session.GetMsgStoresTable(0, out table);
				table.SetColumns(new SSPropTagArray(new[] { PropTag.PR_ENTRYID }), 0);
				table.QueryRows(10, TBL.NONE, out rows);
				// Row index 1 of the stores table is the mailbox opened here, so this test depends
				// on the table's row order.
				Assert.Equal(SCODE.S_OK, session.OpenMsgStore(0, new EENTRYID((byte[])rows.aRow[1].lpProps[0].TagValue), Guid.Empty, 0, out store));

				EENTRYID inboxID;
				string messageClass;
				store.GetReceiveFolder("IPM", 0, out inboxID, out messageClass);
				IIMAPIFolder inbox = Open<IIMAPIFolder>(store, inboxID.ID);
				inbox.GetContentsTable(0, out table);
				table.SetColumns(new SSPropTagArray(new[] { PropTag.PR_ENTRYID, PropTag.PR_SUBJECT_W }), 0);
				// Substring, case-ignoring match: "QUARTERLY" finds "Quarterly report".
				SSContentRestriction restriction = new SSContentRestriction(PropTag.PR_SUBJECT_W, new SSPropValue(PropTag.PR_SUBJECT_W, "QUARTERLY"),
					FUZZYLEVEL.FL_SUBSTRING | FUZZYLEVEL.FL_IGNORECASE);
				// FindRow moves the cursor to the match so QueryRows(1) reads it; searching on
				// from the current bookmark finds no other match and returns MAPI_E_NOT_FOUND.
				Assert.Equal(SCODE.S_OK, table.FindRow(restriction, BOOKMARK.BOOKMARK_BEGINNING, DIRECTION.DIR_FORWARD));
				table.QueryRows(1, TBL.NONE, out rows);
				Assert.Equal("Quarterly report", rows.aRow[0].lpProps[1].TagValue);
				Assert.Equal(SCODE.MAPI_E_NOT_FOUND, table.FindRow(restriction, BOOKMARK.BOOKMARK_CURRENT, DIRECTION.DIR_FORWARD));

				IIMessage message;
				// The entry is opened as a generic IIUnknown and its COMPointer cast to CCMessage;
				// message is still used after the using ends.
				using (IIUnknown unk = Open<IIUnknown>(store, (byte[])rows.aRow[0].lpProps[0].TagValue))
					message = (CCMessage)unk.COMPointer;
				SSPropValue[] values;
				// One present and one absent tag give MAPI_W_ERRORS_RETURNED; the absent slot
				// holds MAPI_E_NOT_FOUND as an int, and the sender name is the display part of the
				// From header.
				Assert.Equal(SCODE.MAPI_W_ERRORS_RETURNED, message.GetProps(new SSPropTagArray(new[] { PropTag.PR_SENDER_NAME_W, PropTag.PR_NT_SECURITY_DESCRIPTOR }), 0, out values));
				Assert.Equal("Ann Smith", values[0].TagValue);
				Assert.Equal(unchecked((int)SCODE.MAPI_E_NOT_FOUND), values[1].TagValue);
				IIUnknown body;
				message.OpenProperty(PropTag.PR_BODY_W, Identifiers.IID_IStream, 0, 0, out body);
				// PR_BODY_W is read as UTF-16 (Encoding.Unicode); TrimEnd drops the line break
				// that ends the text part.
				using (StreamReader reader = new StreamReader((IStreamWrap)body.COMPointer, Encoding.Unicode))
					Assert.Equal("See the attached report.", reader.ReadToEnd().TrimEnd());
				uint count;
				message.GetRecipientTable(0, out table);
				table.GetRowCount(0, out count);
				Assert.Equal(3u, count);
				IIAttach attach;
				message.OpenAttach(0, Guid.Empty, 0, out attach);
				// The long filename comes from Content-Disposition and the data from the decoded
				// base64 part.
				attach.GetProps(new SSPropTagArray(new[] { PropTag.PR_ATTACH_LONG_FILENAME_W, PropTag.PR_ATTACH_DATA_BIN }), 0, out values);
				Assert.Equal("report.txt", values[0].TagValue);
				Assert.Equal("Hello", Encoding.ASCII.GetString((byte[])values[1].TagValue));

				ObjectType type;
				IIUnknown missing;
				// An entry ID the store does not hold returns MAPI_E_NOT_FOUND and leaves the out
				// object null.
				Assert.Equal(SCODE.MAPI_E_NOT_FOUND, store.OpenEntry(new EENTRYID(new byte[28]), Guid.Empty, 0, out type, out missing));
				Assert.Null(missing);
				session.Logoff(0, 0, 0);
				session.Dispose();
			}
			finally
			{
				// Runs even when an assertion throws, so the wrapper is uninitialized and the seed
				// tree removed recursively.
				Initialization.MMAPIUninitialize();
				Directory.Delete(seed, true);
			}
		}
	}
}
