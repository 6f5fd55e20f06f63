using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Vision.Common;
using Vision.Common.Enums;
using Vision.Common.Exceptions;
using Vision.Common.IID;
using Vision.MAPI.CSharp.Client.Collections;
using Vision.MAPI.CSharp.Client.Filters;
using Vision.MAPI.CSharp.Client.Items;
using Vision.MAPI.CSharp.Client.Values;
using Vision.MAPI.Wrap.Common;
using Vision.MAPI.XML;
using Xunit;

namespace Vision.MAPI.CSharp.Client.Tests
{
    /// <summary>
    /// Reads a mailbox seeded for the Exchange stand-in: "alice" with an Inbox and a Projects folder.
    /// </summary>
    public class MailboxTests : IDisposable
    {
        /// <summary>
        /// Report gives a plain body, a by-value attachment a.txt and an embedded rfc822 message
        /// "Inner". Its Cc adds a second recipient, so the round trip counts 2 recipients. The
        /// X-Custom header is expected back as the named property "x-custom" with the value
        /// "hello".
        /// </summary>
        private const string Report = "From: Alice <alice@exchange.local>\r\nTo: Bob <bob@exchange.local>\r\nCc: Carol <carol@exchange.local>\r\n" +
            "Subject: Report\r\nDate: Tue, 05 May 2020 10:00:00 +0000\r\nX-Custom: hello\r\nMIME-Version: 1.0\r\n" +
            "Content-Type: multipart/mixed; boundary=\"b1\"\r\n\r\n--b1\r\nContent-Type: text/plain\r\n\r\nPlain body\r\n" +
            "--b1\r\nContent-Type: text/plain; name=\"a.txt\"\r\nContent-Disposition: attachment; filename=\"a.txt\"\r\n\r\nattached text\r\n" +
            "--b1\r\nContent-Type: message/rfc822\r\nContent-Disposition: attachment\r\n\r\nFrom: Dave <dave@exchange.local>\r\n" +
            "To: Alice <alice@exchange.local>\r\nSubject: Inner\r\nContent-Type: text/plain\r\n\r\nInner body\r\n--b1--\r\n";
        /// <summary>
        /// Plan has only an HTML part, so its summary expects html True and the body text "Plan
        /// body" without tags.
        /// </summary>
        private const string Plan = "From: Carol <carol@exchange.local>\r\nTo: Alice <alice@exchange.local>\r\nSubject: Plan\r\n" +
            "Date: Wed, 06 May 2020 10:00:00 +0000\r\nMIME-Version: 1.0\r\nContent-Type: text/html\r\n\r\n<p>Plan <b>body</b></p>\r\n";

        /// <summary>
        /// A random folder name per instance keeps seeds of separate test instances apart.
        /// </summary>
        private string _Seed = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public MailboxTests()
        {
            Directory.CreateDirectory(Path.Combine(_Seed, "alice", "Inbox"));
            Directory.CreateDirectory(Path.Combine(_Seed, "alice", "Projects"));
            File.WriteAllText(Path.Combine(_Seed, "alice", "Inbox", "1.eml"), Report);
            File.WriteAllText(Path.Combine(_Seed, "alice", "Projects", "2.eml"), Plan);
            Environment.SetEnvironmentVariable("EXCHANGE_MAPI_SEED", _Seed);
        }

        public void Dispose()
        {
            // The delete is recursive, so it removes the mailbox folders together with their .eml
            // files.
            Directory.Delete(_Seed, true);
        }

        /// <summary>
        /// Joins one column of every row with commas; a row without the value adds "". For example,
        /// the recipients Bob and Carol give "Bob,Carol", and an empty table gives "".
        /// </summary>
        private static string Names(CSCTable table, PropTag tag)
        {
            List<string> names = new List<string>();
            foreach (CSCProperties row in table)
                names.Add((string)row.GetTagValue(tag, ""));
            return string.Join(",", names);
        }

        [Fact]
        public void WalksTheMailboxAndSavesAMessageAsXML()
        {
            List<string> seen = new List<string>();
            using (CSCSession session = new CSCSession())
            {
                session.Logon("alice");
                using (CSCMsgStore store = session.OpenDefaultStore())
                using (CSCRootContainer root = store.Root)
                using (CSCMailBox mailbox = root.MailBox)
                {
                    // Entry IDs are gathered from the hierarchy rows first, and each folder is
                    // then opened through the store by its ID.
                    List<byte[]> folderIDs = new List<byte[]>();
                    using (CSCFolderCollection folders = mailbox.Folders(HIERARCHYTABLE.MAPI_UNICODE))
                        foreach (CSCFolder row in folders)
                            folderIDs.Add((byte[])row.GetTagValue(PropTag.PR_ENTRYID, null));
                    foreach (byte[] folderID in folderIDs)
                        using (CSCFolder folder = store.OpenFolder(folderID))
                        using (CSCMessageCollection contents = folder.Messages(0))
                            foreach (CSCMessage row in contents)
                                using (CSCMessage message = folder.OpenMessage((byte[])row.GetTagValue(PropTag.PR_ENTRYID, null)))
                                {
                                    string subject = (string)message.GetTagValue(PropTag.PR_SUBJECT_W, "");
                                    // Produces, for example, "Inbox/Report: Plain body html False
                                    // to Bob,Carol with a.txt,Inner". The body is trimmed to drop
                                    // the part's trailing line break.
                                    seen.Add(string.Format("{0}/{1}: {2} html {3} to {4} with {5}", folder.GetTagValue(PropTag.PR_DISPLAY_NAME_W, ""), subject,
                                        ((string)message.GetTagValue(PropTag.PR_BODY_W, "")).Trim(), message.GetTagValue(PropTag.PR_HTML, null) != null,
                                        Names(message.Recipients(0), PropTag.PR_DISPLAY_NAME_W), Names(message.Attachments(0), PropTag.PR_DISPLAY_NAME_W)));
                                    // Only Report carries attachments, so the deeper checks run
                                    // once.
                                    if (subject == "Report")
                                        ReadsAttachmentsAndSavesAsXML(message);
                                }

                    // A missing entry gives the not-found error the archiving jobs look for.
                    MAPIException missing = Assert.Throws<MAPIException>(() => store.OpenMessage(new byte[24]));
                    // NativeErrorCode is a signed int, so it is reinterpreted as unsigned before
                    // it is compared with the SCODE value.
                    Assert.Equal(SCODE.MAPI_E_NOT_FOUND, (SCODE)ToolBox.IntToUint(missing.NativeErrorCode));
                }
            }
            // The expected order is Inbox before Projects, as the hierarchy table lists them. The
            // second entry ends in a space because Plan has no attachments.
            Assert.Equal(new[] { "Inbox/Report: Plain body html False to Bob,Carol with a.txt,Inner", "Projects/Plan: Plan body html True to Alice with " }, seen);
        }

        /// <summary>
        /// As the journaling job does: find a folder by name ignoring case, open it from its row,
        /// move the inbox's messages there, then delete them.
        /// </summary>
        [Fact]
        public void MovesAndDeletesMessagesInAFolderFoundByName()
        {
            using (CSCSession session = new CSCSession())
            {
                session.Logon("alice");
                using (CSCMsgStore store = session.OpenDefaultStore())
                using (CSCRootContainer root = store.Root)
                using (CSCMailBox mailbox = root.MailBox)
                using (CSCFolder inbox = mailbox.Inbox)
                {
                    CSCFolder projects;
                    // IGNORECASE lets "PROJECTS" match the folder named "Projects". The row comes
                    // from a DEFER table, so the folder is opened explicitly before use.
                    using (CSCFolderCollection folders = mailbox.Folders(HIERARCHYTABLE.DEFER))
                        projects = (CSCFolder)folders.FindFirst(new CSCStringFilter(RELOP.EQ, PropTag.PR_DISPLAY_NAME, "PROJECTS", FUZZYLEVEL.IGNORECASE));
                    projects.Open();
                    using (projects)
                    {
                        // Inbox holds one message and Projects one, so after the move Projects
                        // holds 2.
                        inbox.MoveMessages(EntryIDs(inbox), projects);
                        Assert.Empty(EntryIDs(inbox));
                        EENTRYID[] moved = EntryIDs(projects);
                        Assert.Equal(2, moved.Length);
                        projects.DeleteMessages(moved);
                        Assert.Empty(EntryIDs(projects));
                    }
                }
            }
        }

        /// <summary>
        /// Reads PR_ENTRYID from each content row; an empty folder yields an empty array.
        /// </summary>
        private static EENTRYID[] EntryIDs(CSCFolder folder)
        {
            List<EENTRYID> ids = new List<EENTRYID>();
            using (CSCMessageCollection contents = folder.Messages(0))
                foreach (CSCMessage row in contents)
                    ids.Add(new EENTRYID((byte[])row.GetTagValue(PropTag.PR_ENTRYID, null)));
            return ids.ToArray();
        }

        private static void ReadsAttachmentsAndSavesAsXML(CSCMessage message)
        {
            using (CSCAttachmentCollection attachments = message.Attachments(0))
            {
                // Index 0 is a.txt by value. Its data keeps the MIME part's line break, hence the
                // Trim.
                using (CSCAttachment byValue = attachments.Open(0))
                    Assert.Equal("attached text", Encoding.UTF8.GetString((byte[])byValue.GetTagValue(PropTag.PR_ATTACH_DATA_BIN, null)).Trim());
                // Index 1 is the rfc822 part, opened as an IMessage through PR_ATTACH_DATA_OBJ.
                using (CSCAttachment embedded = attachments.Open(1))
                using (CSCMessage inner = (CSCMessage)embedded.OpenProperty(PropTag.PR_ATTACH_DATA_OBJ, Identifiers.IID_IMessage, 0))
                    Assert.Equal("Inner", inner.GetTagValue(PropTag.PR_SUBJECT_W, ""));
            }

            // Copies the message into an XMLMessage over a memory stream and saves it, then reads
            // it back from that same stream.
            MemoryStream stream = new MemoryStream();
            using (XMLMessage dest = new XMLMessage(stream))
            {
                new MAPIXML().Copy((IIMessage)message.COMObject, dest, false);
                dest.SaveChanges(0);
            }
            // Without the rewind, the second XMLMessage would start reading at the end of the
            // stream.
            stream.Position = 0;
            using (XMLMessage saved = new XMLMessage(stream))
            {
                // Named and object properties are skipped here; the named header and the embedded
                // message are checked separately below.
                foreach (CSCValue value in message.GetProps(message.GetPropList()))
                    if (!value.NamedProperty && value.Type != DataType.PT_OBJECT)
                        Assert.Equal(value.TagValue, XMLMessageTests.Get(saved, value.Tag));
                PropTag[] named = saved.NamedProperties.GetPropList(MAPIDEF.MAPI_UNICODE);
                SSPropTagArray namedTags = new SSPropTagArray(named);
                MMAPINAMEID[] names;
                // Maps the saved message's named property IDs to names. names[0] is expected to be
                // the X-Custom header.
                saved.GetNamesFromIDs(ref namedTags, Guid.Empty, 0, out names);
                Assert.Equal("x-custom", names[0].Kind.lpwstrName);
                Assert.Equal("hello", XMLMessageTests.Get(saved, named[0]));

                IIMAPITable table;
                uint count;
                // Two rows are expected, one each for the To and Cc recipients.
                saved.GetRecipientTable(0, out table);
                table.GetRowCount(0, out count);
                Assert.Equal(2u, count);
                IIAttach attach;
                IIUnknown unk;
                // Reopens the embedded message from the XML copy to show that its subject survived
                // the round trip.
                saved.OpenAttach(1, Guid.Empty, 0, out attach);
                attach.OpenProperty(PropTag.PR_ATTACH_DATA_OBJ, Identifiers.IID_IMessage, 0, 0, out unk);
                using (XMLMessage inner = (XMLMessage)unk)
                    Assert.Equal("Inner", XMLMessageTests.Get(inner, PropTag.PR_SUBJECT_W));
            }
        }
    }
}
