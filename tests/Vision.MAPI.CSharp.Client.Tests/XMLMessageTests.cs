/*
 * Round-trips an XMLMessage through one MemoryStream. The first instance is filled through
 * MAPI-style calls: properties, a named property, a recipient, an attachment with binary data and
 * an attachment with an embedded message. SaveChanges then writes everything into the stream. A
 * second instance, built on the rewound stream, reads each value back. The Get and Set helpers
 * wrap GetProps and SetProps for short calls. A third instance, built only from the attachments
 * section's XML inside a root element, shows that inline values are found while data kept
 * elsewhere is reported as not found.
 */
using System;
using System.IO;
using System.Text;
using Vision.Common.Enums;
using Vision.Common.IID;
using Vision.MAPI.Wrap.Common;
using Vision.MAPI.XML;
using Xunit;

namespace Vision.MAPI.CSharp.Client.Tests
{
    public class XMLMessageTests
    {
        /// <summary>
        /// Property set GUID under which the string-named property below is mapped to an ID.
        /// </summary>
        private static readonly Guid PS_INTERNET_HEADERS = new Guid("00020386-0000-0000-c000-000000000046");
        /// <summary>
        /// Passed to OpenProperty so the attachment's stream or embedded message is created and
        /// opened for writing.
        /// </summary>
        private const MAPIDEF CreateModify = MAPIDEF.MAPI_CREATE | MAPIDEF.MAPI_MODIFY;

        /// <summary>
        /// Reads one property by calling GetProps with a one-tag array and returning slot 0's
        /// TagValue. The return code is not checked, so an absent property still yields whatever
        /// that slot holds.
        /// </summary>
        internal static object Get(IIMAPIProp props, PropTag tag)
        {
            SSPropValue[] values;
            props.GetProps(new SSPropTagArray(new[] { tag }), 0, out values);
            return values[0].TagValue;
        }

        /// <summary>
        /// Writes through SetProps and drops the problem array, so a rejected value goes unseen.
        /// The attachment step below calls SetProps directly because it needs the problems.
        /// </summary>
        private static void Set(IIMAPIProp props, params SSPropValue[] values)
        {
            SSPropProblemArray problems = new SSPropProblemArray();
            props.SetProps(values, ref problems);
        }

        [Fact]
        public void SavesToItsStreamAndReadsBack()
        {
            MemoryStream stream = new MemoryStream();
            // Seed 1 makes the 5000 bytes identical on every run, so the comparison after reload
            // is repeatable.
            byte[] large = new byte[5000];
            new Random(1).NextBytes(large);
            DateTime sent = new DateTime(2020, 5, 6, 7, 8, 9, DateTimeKind.Utc);
            IIUnknown unk;
            using (XMLMessage message = new XMLMessage(stream))
            {
                SSPropTagArray named;
                // The first returned tag identifies the name; its type bits are ORed in when the
                // two-string value is set.
                message.GetIDsFromNames(new[] { new MMAPINAMEID(PS_INTERNET_HEADERS, (uint)MNID.MNID_STRING, new KKIND(0, "x-ms-journal-report")) }, 2, out named);
                // A subject with a control character cannot be XML text and goes to Binaries.
                Set(message, new SSPropValue(PropTag.PR_SUBJECT_W, "Line 1\r\nLine 2\u0001"), new SSPropValue(PropTag.PR_IMPORTANCE, 2),
                    new SSPropValue(PropTag.PR_CLIENT_SUBMIT_TIME, sent), new SSPropValue(PropTag.PR_SENDER_NAME_W, "Alice"),
                    new SSPropValue(PropTag.PR_SEARCH_KEY, large), new SSPropValue((PropTag)((uint)named.aulPropTag[0] | 0x101F), new[] { "a", "b" }));
                // The recipient is given row ID 9, but the reloaded table reports 0 for it.
                AADRLIST recipients = new AADRLIST();
                recipients.aEntries = new[] { new AADRENTRY() };
                recipients.aEntries[0].rgPropVals = new[] { new SSPropValue(PropTag.PR_DISPLAY_NAME_W, "Bob"), new SSPropValue(PropTag.PR_ROWID, 9) };
                Assert.Equal(SCODE.S_OK, message.ModifyRecipients((uint)MODRECIP.MODRECIP_ADD, recipients));

                uint number;
                IIAttach attach;
                // The attachment number is not used; after reload this attachment is opened by
                // position 0.
                message.CreateAttach(Guid.Empty, 0, out number, out attach);
                SSPropProblemArray problems = new SSPropProblemArray();
                attach.SetProps(new[] { new SSPropValue(PropTag.PR_ATTACH_NUM, 7), new SSPropValue(PropTag.PR_ATTACH_FILENAME_W, "a.txt") }, ref problems);
                // PR_ATTACH_NUM is computed, so the 7 is refused with MAPI_E_COMPUTED in the first
                // problem entry, while the filename is still stored and read back later.
                Assert.Equal(SCODE.MAPI_E_COMPUTED, problems.aProblem[0].scode);
                // The returned object is used as a Stream; the bytes written and flushed through
                // it become PR_ATTACH_DATA_BIN.
                attach.OpenProperty(PropTag.PR_ATTACH_DATA_BIN, Identifiers.IID_IStream, 0, CreateModify, out unk);
                using (Stream data = (Stream)unk)
                {
                    // 8 is the byte length of the ASCII text "attached".
                    data.Write(Encoding.ASCII.GetBytes("attached"), 0, 8);
                    data.Flush();
                }
                // The second attachment, position 1 after reload, holds a message instead of
                // bytes.
                message.CreateAttach(Guid.Empty, 0, out number, out attach);
                // Opening PR_ATTACH_DATA_OBJ as IID_IMessage yields another XMLMessage; it saves
                // itself before the outer message saves.
                attach.OpenProperty(PropTag.PR_ATTACH_DATA_OBJ, Identifiers.IID_IMessage, 0, CreateModify, out unk);
                using (XMLMessage embedded = (XMLMessage)unk)
                {
                    Set(embedded, new SSPropValue(PropTag.PR_SUBJECT_W, "Inner"));
                    embedded.SaveChanges(0);
                }
                // Writes the whole message, attachments included, into the stream given to the
                // constructor.
                message.SaveChanges(0);
            }

            // The second instance parses from the stream's current position, so it must be rewound
            // to the start of what SaveChanges wrote.
            stream.Position = 0;
            using (XMLMessage message = new XMLMessage(stream))
            {
                Assert.Equal("Line 1\r\nLine 2\u0001", Get(message, PropTag.PR_SUBJECT_W));
                Assert.Equal(2, Get(message, PropTag.PR_IMPORTANCE));
                Assert.Equal(sent, Get(message, PropTag.PR_CLIENT_SUBMIT_TIME));
                Assert.Equal(large, Get(message, PropTag.PR_SEARCH_KEY));
                // The sender name is kept in the Senders section, whose property list holds
                // exactly that one tag.
                Assert.Equal(new[] { PropTag.PR_SENDER_NAME_W }, message.Senders.GetPropList(MAPIDEF.MAPI_UNICODE));
                // The named property appears in the NamedProperties section; its first tag is used
                // both to read the strings and to map back to the name.
                PropTag[] namedTags = message.NamedProperties.GetPropList(MAPIDEF.MAPI_UNICODE);
                Assert.Equal(new[] { "a", "b" }, Get(message, namedTags[0]));
                SSPropTagArray tags = new SSPropTagArray(namedTags);
                MMAPINAMEID[] names;
                message.GetNamesFromIDs(ref tags, Guid.Empty, 0, out names);
                Assert.Equal("x-ms-journal-report", names[0].Kind.lpwstrName);

                IIMAPITable table;
                SSRowSet rows;
                // Columns are set to row ID then display name, so each row's lpProps come in that
                // order: 0 (not the 9 that was set), then "Bob".
                message.GetRecipientTable(0, out table);
                table.SetColumns(new SSPropTagArray(new[] { PropTag.PR_ROWID, PropTag.PR_DISPLAY_NAME_W }), 0);
                table.QueryRows(50, 0, out rows);
                Assert.Equal(new object[] { 0, "Bob" }, Array.ConvertAll(rows.aRow[0].lpProps, v => v.TagValue));

                IIAttach attach;
                // Attachments open by position in save order: 0 is the file, 1 the embedded
                // message.
                Assert.Equal(SCODE.S_OK, message.OpenAttach(0, Guid.Empty, 0, out attach));
                Assert.Equal("a.txt", Get(attach, PropTag.PR_ATTACH_FILENAME_W));
                Assert.Equal(Encoding.ASCII.GetBytes("attached"), Get(attach, PropTag.PR_ATTACH_DATA_BIN));
                message.OpenAttach(1, Guid.Empty, 0, out attach);
                // Flags 0, unlike the create/modify flags used earlier, open the embedded message
                // that was already saved.
                attach.OpenProperty(PropTag.PR_ATTACH_DATA_OBJ, Identifiers.IID_IMessage, 0, 0, out unk);
                using (XMLMessage embedded = (XMLMessage)unk)
                    Assert.Equal("Inner", Get(embedded, PropTag.PR_SUBJECT_W));

                // Built from the attachments part alone (as Vision.Tiers.Presentation reads it), data kept in Binaries is
                // not found while inline values are.
                using (XMLMessage part = new XMLMessage(new MemoryStream(Encoding.UTF8.GetBytes("<ValvoLio>" + message.Attachments.Section.OuterXml + "</ValvoLio>"))))
                {
                    // The filename comes from the section's inline XML; the data column comes back
                    // as an error value.
                    part.GetAttachmentTable(0, out table);
                    table.SetColumns(new SSPropTagArray(new[] { PropTag.PR_ATTACH_FILENAME_W, PropTag.PR_ATTACH_DATA_BIN }), 0);
                    table.QueryRows(50, 0, out rows);
                    Assert.Equal("a.txt", rows.aRow[0].lpProps[0].TagValue);
                    // Error values arrive as an int TagValue, so the SCODE is cast with unchecked
                    // to fit its high bit.
                    Assert.Equal(unchecked((int)SCODE.MAPI_E_NOT_FOUND), rows.aRow[0].lpProps[1].TagValue);
                }
            }
        }
    }
}
