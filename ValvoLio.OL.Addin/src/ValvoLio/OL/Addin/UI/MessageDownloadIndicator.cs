using System;
using System.Data;
using System.IO;
using System.Text;
using Vision.Common.Data;
using Vision.Common.Enums;
using ValvoLio.OL.Addin.Data;
using ValvoLio.OL.Addin.WebService.Archive;

namespace ValvoLio.OL.Addin.UI
{
    /// <summary>
    /// Downloads archived messages: their property streams, and a whole message as a mail file the
    /// shell opens.
    /// </summary>
    static class MessageDownloadIndicator
    {
        private const int ChunkSize = 65536;

        /// <summary>
        /// The message's property stream, read in chunks until the service reads no more.
        /// </summary>
        internal static byte[] ReadStream(IWebService webService, uint tag, long messageID, Guid storeKey)
        {
            MessageToken token = new MessageToken();
            token.MessageID = messageID;
            token.StoreKey = storeKey;
            webService.OpenMessageStream(tag, token);
            using (MemoryStream data = new MemoryStream())
            {
                StreamDataPage page;
                do
                {
                    page = webService.ReadMessageStream(tag, token, ChunkSize);
                    using (Stream chunk = DataPages.Open(page))
                        chunk.CopyTo(data);
                }
                while (page.Read > 0);
                return data.ToArray();
            }
        }

        /// <summary>
        /// Writes the message of the page (a message data set) with its text body as a mail file of
        /// the temporary files; "" for a page without a message.
        /// </summary>
        internal static string AssembleMessage(IDataPage page, IWebService webService)
        {
            MessageDataSet message = new MessageDataSet();
            using (Stream data = DataPages.Open(page))
                message.ReadXml(data);
            if (message.Tables["message"].Rows.Count == 0)
                return "";

            DataRow row = message.Tables["message"].Rows[0];
            MessageParts.Sync(row);
            string body = Encoding.Unicode.GetString(ReadStream(webService, (uint)PropTag.PR_BODY, (long)row["Identifier"], (Guid)row["StoreKey"]));
            string path = AppSettings.TemporaryFiles.New("eml");
            using (StreamWriter mail = new StreamWriter(path, false, new UTF8Encoding(false)))
            {
                mail.WriteLine("From: " + row["From"]);
                mail.WriteLine("To: " + row["To"]);
                mail.WriteLine("Subject: " + row["Subject"]);
                mail.WriteLine("Date: " + new DateTime((long)row["SentUTCTicks"], DateTimeKind.Utc).ToString("r"));
                mail.WriteLine("Content-Type: text/plain; charset=utf-8");
                mail.WriteLine();
                mail.Write(body.TrimEnd('\0'));
            }
            return path;
        }
    }
}
