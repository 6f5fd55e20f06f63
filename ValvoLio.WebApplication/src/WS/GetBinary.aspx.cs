/*
 * Serves one kind of data per request, chosen by the Type parameter: a message property stream, a
 * raw message part, a whole message or a page of search results as XML, an HTML body, attachment
 * content or a PDF of it, a rendered image, or messages related to an attachment. All the work
 * happens in OnInit: a license check picked by Type, authentication through the base class, then
 * unbuffered output. When Compress is "1", several outputs are gzip-wrapped, and a "compressed"
 * header tells the client how to read the body. Search pages continue searches held in the
 * session. Failures become a 400 with the exception message in an "Exception" header.
 */
using System;
using System.Collections.Generic;
using System.Web;
using Vision.Tiers.Presentation;
using Vision.Tiers.Presentation.Application;
using Vision.Tiers.Presentation.Logins;
using Vision.Tiers.Presentation.Messages;
using Vision.Common.Identifiers;
using System.Web.UI.HtmlControls;
using System.IO;
using Vision.Tiers.Presentation.Attachments;
using Vision.Tiers.Presentation.Searches;
using Vision.Common.Data;
using ValvoLio.Web.Serializer;
using System.IO.Compression;
using Vision.Common;
using Vision.Common.IO;
using ValvoLio.License.Common;

namespace ValvoLio.WebApplication.WS
{
    public partial class GetBinary : Authentication
    {
        /// <summary>
        /// Missing parameters fall back to defaults: Compress "0" (no gzip), Type "-1" (nothing to
        /// do), Tag "-1" and UID empty. Request.Params also searches form fields, cookies and
        /// server variables, not only the query string.
        /// </summary>
        private string Compress
        {
            get
            {
                if (Request.Params["Compress"] == null)
                {
                    return "0";
                }
                return Request.Params["Compress"];
            }
        }
        private string Type
        {
            get
            {
                if (Request.Params["Type"] == null)
                {
                    return "-1";
                }
                return Request.Params["Type"];
            }
        }
        private string Tag
        {
            get
            {
                if (Request.Params["Tag"] == null)
                {
                    return "-1";
                }
                return Request.Params["Tag"];
            }
        }
        private string UID
        {
            get
            {
                if (Request.Params["UID"] == null)
                {
                    return "";
                }
                return Request.Params["UID"];
            }
        }
        /// <summary>
        /// The as cast gives null both when the key is absent and when it holds another type, and
        /// the Fill methods then write nothing.
        /// </summary>
        private PTMessageSearch LastMessageSearch
        {
            get
            {
                if (Session["LastMessageSearch"] != null)
                {
                    return Session["LastMessageSearch"] as PTMessageSearch;
                }
                return null;
            }
        }
        private PTAttachmentSearch LastAttachmentSearch
        {
            get
            {
                if (Session["LastAttachmentSearch"] != null)
                {
                    return Session["LastAttachmentSearch"] as PTAttachmentSearch;
                }
                return null;
            }
        }

        /// <summary>
        /// Writes a chunk of ChunkSize rows from the stored message search. With no stored search
        /// or an empty chunk, the count header and body are left out entirely. Headers go first
        /// because output is unbuffered, and headers cannot be added once body bytes have been
        /// sent.
        /// </summary>
        public void FillMessageSearchPage()
        {
            if (LastMessageSearch != null)
            {
                PTRow[] range = LastMessageSearch.GetChunk(LastMessageSearch.ChunkSize);

                if (range.Length > 0)
                {
                    Response.AddHeader("count", range.Length.ToString());
                    Response.AddHeader("compressed", Compress);

                    if (Compress == "1")
                    {
                        // leaveOpen is true, so closing the gzip stream writes its trailer without
                        // closing Response.OutputStream.
                        using (GZipStream compressor = new GZipStream(Response.OutputStream, CompressionMode.Compress, true))
                        {
                            FillMessageSearchPage(compressor, range);
                            compressor.Flush();
                            compressor.Close();
                        }
                    }
                    else
                    {
                        FillMessageSearchPage(Response.OutputStream, range);
                    }
                }
            }
        }
        /// <summary>
        /// Same header-then-body pattern for a single message, but with no count header.
        /// </summary>
        public void FillFullMessage(PTMessage message)
        {
            Response.AddHeader("compressed", Compress);

            if (Compress == "1")
            {
                using (GZipStream compressor = new GZipStream(Response.OutputStream, CompressionMode.Compress, true))
                {
                    FillFullMessage(message, compressor);
                    compressor.Flush();
                    compressor.Close();
                }
            }
            else
            {
                FillFullMessage(message, Response.OutputStream);
            }
        }
        /// <summary>
        /// Writes the message through AddFull under the MessageDataSet namespace at offset 0. A
        /// message that is not a PTMAPIMessage fails the cast, and OnInit reports that as a 400.
        /// </summary>
        public void FillFullMessage(PTMessage message, Stream dest)
        {
            MessageWriterStreamed m = new MessageWriterStreamed(dest, new MessageDataSet().Namespace);
            m.AddFull((PTMAPIMessage)message, message.FolderPath, true, 0, "");
            m.End();

        }
        /// <summary>
        /// Each row gets a running offset within the chunk, so three rows are written at 0, 1 and
        /// 2; End is called once after all rows.
        /// </summary>
        public void FillMessageSearchPage(Stream dest, PTRow[] rows)
        {
            MessageWriterStreamed m = new MessageWriterStreamed(dest);

            int offset = 0;

            foreach (PTRow row in rows)
            {
                PTMAPIMessage message = row as PTMAPIMessage;
                m.Add(message, message.FolderPath, false, offset++, "");
            }

            m.End();
        }
        /// <summary>
        /// Attachment counterpart of the message search page, with the same skip-when-empty rule
        /// and header order.
        /// </summary>
        public void FillAttachmentSearchPage()
        {
            if (LastAttachmentSearch != null)
            {
                PTRow[] range = LastAttachmentSearch.GetChunk(LastAttachmentSearch.ChunkSize);

                if (range.Length > 0)
                {
                    Response.AddHeader("count", range.Length.ToString());
                    Response.AddHeader("compressed", Compress);

                    if (Compress == "1")
                    {
                        using (GZipStream compressor = new GZipStream(Response.OutputStream, CompressionMode.Compress, true))
                        {
                            FillAttachmentSearchPage(compressor, range);
                            compressor.Flush();
                            compressor.Close();
                        }
                    }
                    else
                    {
                        FillAttachmentSearchPage(Response.OutputStream, range);
                    }
                }
            }
        }

        /// <summary>
        /// Rows go through the 3_2 attachment writer with running offsets starting at 0.
        /// </summary>
        public void FillAttachmentSearchPage(Stream dest, PTRow[] rows)
        {
            AttachmentWriterStreamed3_2 m = new AttachmentWriterStreamed3_2(dest);

            int offset = 0;

            foreach (PTRow row in rows)
            {
                PTAttachment attachment = row as PTAttachment;
                m.Add(attachment, offset++, "");
            }

            m.End();
        }

        #region Pre 4.4
        /// <summary>
        /// Like the message page writer, but it uses the MessageListDataSet3_2 namespace and passes
        /// an extra RelatedAttachmentChecksum node, holding the attachment's checksum, for the
        /// "message" element.
        /// </summary>
        public void FillAttachmentsRelatedMessages(Stream dest, PTAttachment att, PTRow[] rows)
        {
            MessageWriterStreamed.ExtraNode relSide = new MessageWriterStreamed.ExtraNode("RelatedAttachmentChecksum", att.Checksum);
            MessageWriterStreamed m = new MessageWriterStreamed(dest, new MessageListDataSet3_2().Namespace, new MessageWriterStreamed.ExtraNodeCollection("message", relSide));
            int offset = 0;

            foreach (PTRow row in rows)
            {
                PTMAPIMessage message = row as PTMAPIMessage;
                m.Add(message, message.FolderPath, false, offset++, "");
            }

            m.End();
        }
        /// <summary>
        /// Collects all related messages into a list first, because the count header must be known
        /// and sent before any body is streamed. No related messages means no headers and no body.
        /// </summary>
        public void FillAttachmentsRelatedMessages(PTAttachment att)
        {
            PTMessageEnumerator enumerator = PTAttachments.GetRelatedMessages(new PTRow[] { att }, att.StoreIdentifier, att.StoreOrigin);
            List<PTRow> range = new List<PTRow>();

            foreach (PTRow row in enumerator)
            {
                range.Add(row);
            }
            if (range.Count > 0)
            {
                Response.AddHeader("count", range.Count.ToString());
                Response.AddHeader("compressed", Compress);

                if (Compress == "1")
                {
                    using (GZipStream compressor = new GZipStream(Response.OutputStream, CompressionMode.Compress, true))
                    {
                        FillAttachmentsRelatedMessages(compressor, att, range.ToArray());
                        compressor.Flush();
                        compressor.Close();
                    }
                }
                else
                {
                    FillAttachmentsRelatedMessages(Response.OutputStream, att, range.ToArray());
                }

            }
        }

        #endregion
        #region On Init
        /// <summary>
        /// The whole response is produced here. Later page events do not run, because Response.End
        /// at the bottom ends the request.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            PTMessage message = null;
            PTAttachment attachment = null;

            try
            {
                // Types 0, 2, 6, 10 and 11 use the item license check, and type -1 skips the
                // check. Every other value, unknown ones included, uses the common check. Anything
                // either check throws lands in the catch below.
                switch (this.Type)
                {
                    case "0": //Message.GetStreamedProperty
                    case "2": //Message.GetChunk
                    case "6": //Message.GetFull
                    case "10": //Message.OpenHTMLBody
                    case "11":  //Attachment.GetChunk =>  EmbeddedMessage to pdf 
                        Common.ItemLicenseCheck();
                        break;
                    case "-1":
                        break;
                    default:
                        Common.CommonLicenseCheck();
                        break;
                }

                if (CheckAuthentication())
                {
                    PTSession session = UserSession;

                    // Output is cleared and unbuffered so data streams straight to the client. It
                    // is marked non-cacheable and tagged with the executing assembly's version in
                    // a Version header.
                    Response.Clear();

                    Response.Buffer = false;
                    Response.BufferOutput = false;
                    Response.Cache.SetCacheability(HttpCacheability.NoCache);
                    Response.AddHeader("Version", System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString());
                    switch (Type)
                    {
                        case "-1":
                            break;
                        case "5":
                            this.FillAttachmentSearchPage();
                            break;
                        case "4":
                            this.FillMessageSearchPage();
                            break;
                        case "0": //Message.GetStreamedProperty
                        case "3": //Message.GetTNEFStreamedProperty
                        case "6": //Message.GetFull
                        case "10": //Message.OpenHTMLBody
                            {
                                MessageShortTermIdentifier messageSTI = new MessageShortTermIdentifier(UID);
                                // Types 6 and 10 pass true as the third OpenMessage argument;
                                // types 0 and 3 pass false.
                                message = session.OpenMessage(messageSTI, true, Type == "6" || Type == "10");
                                switch (Type)
                                {
                                    case "0":
                                        // Tag is parsed as a UInt32 property tag; the default "-1"
                                        // cannot be converted and throws, giving a 400. This
                                        // stream is always sent uncompressed, whatever Compress
                                        // says.
                                        using (Stream body = message.GetStreamedProperty(Convert.ToUInt32(Tag)))
                                        {
                                            this.CopyStream(body, false);
                                        }
                                        break;
                                    case "3":
                                        // Only PTMAPIMessage and PTExchangeMessage messages are
                                        // handled, and Tag picks the part as a byte cast to
                                        // MessagePart. The part's bytes are written as they are,
                                        // with compressed set to "1" regardless of Compress; other
                                        // message types get an empty body.
                                        if (message is PTMAPIMessage || message is PTExchangeMessage)
                                        {
                                            Response.AddHeader("compressed", "1");
                                            PTMAPIMessage mapiMessage = message as PTMAPIMessage;
                                            PTMessagePart part = mapiMessage.MAPIMessageComponents.GetRawMessagePart((Vision.Common.Storage.MessagePart)Convert.ToByte(Tag));
                                            Response.OutputStream.Write(part.Data, 0, part.Data.Length);
                                        }
                                        break;
                                    case "6":
                                        this.FillFullMessage(message);
                                        break;
                                    case "10":
                                        // The HTML body is written as text, with GetBinary.aspx as
                                        // the page and an empty base link, and without a
                                        // compressed header.
                                        Response.Write(message.OpenHtmlBody("GetBinary.aspx", "").ReadToEnd());
                                        break;
                                    default:
                                        break;
                                }
                            }
                            break;
                        case "1": //Attachment.GetChunk
                        case "2": //Message.GetChunk
                        case "9": //Attachment.GetRelatedMessages
                        case "11":  //Attachment.GetChunk =>  EmbeddedMessage to pdf 
                            {
                                // For types 1, 2, 9 and 11, UID is read as an attachment
                                // identifier; type 2 converts it to a message identifier before
                                // opening.
                                AttachmentShortTermIdentifier attachmentSTI = new AttachmentShortTermIdentifier(UID);
                                switch (Type)
                                {
                                    case "1":
                                        attachment = session.OpenAttachment(attachmentSTI, true);
                                        using (Stream body = attachment.OpenStream())
                                        {
                                            CopyStream(body);
                                        }
                                        break;
                                    case "9":
                                        attachment = session.OpenAttachment(attachmentSTI, true);
                                        this.FillAttachmentsRelatedMessages(attachment);
                                        break;
                                    case "2":
                                        message = session.OpenMessage((MessageShortTermIdentifier)attachmentSTI, true);
                                        {
                                            // RenderingImage writes into memory and returns the
                                            // content type, which is set before any body bytes.
                                            // The stream is rewound to 0 so the copy starts at the
                                            // first byte.
                                            using (Stream ms = new MemoryStream())
                                            {
                                                Response.ContentType = message.RenderingImage(ms, attachmentSTI);
                                                ms.Position = 0L;
                                                this.CopyStream(ms);
                                            }
                                        }
                                        break;
                                    case "11":
                                        attachment = session.OpenAttachment(attachmentSTI, true);
                                        using (Stream body = attachment.OpenStream())
                                        {
                                            // Files whose lower-cased extension does not end in
                                            // .pdf are converted into a temporary file, which is
                                            // rewound and streamed; .pdf files are streamed as
                                            // they are. The original stream is opened in both
                                            // cases.
                                            if (!attachment.Extension.ToLower().EndsWith(".pdf"))
                                            {
                                                try
                                                {
                                                    using (TempFile pdffile = new TempFile())
                                                    {
                                                        pdffile.Open(System.IO.FileAccess.ReadWrite);
                                                        attachment.ConvertToPDF(pdffile);
                                                        pdffile.Position = 0L;
                                                        CopyStream(pdffile);
                                                    }
                                                }
                                                catch
                                                {
                                                    throw;
                                                }
                                            }
                                            else
                                            {
                                                CopyStream(body);
                                            }
                                        }
                                        break;
                                    default:
                                        break;
                                }
                            }
                            break;
                        default:
                            // A Type that matches no case gets a 400, after the common license
                            // check has already run for it.
                            Response.StatusCode = (int)System.Net.HttpStatusCode.BadRequest;
                            break;
                    }

                }
                else
                {
                    Response.StatusCode = (int)System.Net.HttpStatusCode.Unauthorized;
                }
            }
            catch (Exception ex)
            {
                string logText = string.Format("User ID: {0}, Type={1}, Compressed={2}", User.Identity.Name, Type, Compress);


                // One HttpException error code, 0x80070057 converted to int by ToolBox.UIntToint
                // because ErrorCode is signed, is ignored with no header, status or log entry. Any
                // other exception adds its message as an Exception header, sets a 400 and is
                // logged with the user, Type and Compress.
                if (!(ex is HttpException && ((HttpException)ex).ErrorCode == ToolBox.UIntToint(0x80070057)))
                {
                    Response.AddHeader("Exception", ex.Message);
                    Response.StatusCode = (int)System.Net.HttpStatusCode.BadRequest;
                    PTApplication.LogException(System.Reflection.Assembly.GetCallingAssembly(), ex, logText);
                }
            }

            // Ends the response on every path, success or failure.
            Response.End();
        }
        #endregion

        /// <summary>
        /// Chooses gzip when Compress is "1" and plain output otherwise.
        /// </summary>
        private void CopyStream(Stream source)
        {
            if (Compress == "1")
            {
                CopyStream(source, true);
            }
            else
            {
                CopyStream(source, false);
            }
        }
        /// <summary>
        /// The compressed header is added before any bytes are written, so it still reaches the
        /// client as a header despite unbuffered output.
        /// </summary>
        private void CopyStream(Stream source, bool compressed)
        {
            Response.AddHeader("compressed", compressed ? "1" : "0");

            if (compressed)
            {
                using (GZipStream compressor = new GZipStream(Response.OutputStream, CompressionMode.Compress, true))
                {
                    CopyStream(source, compressor);
                    compressor.Flush();
                    compressor.Close();
                }
            }
            else
            {
                CopyStream(source, Response.OutputStream);
            }
        }

        /// <summary>
        /// Copies in 1024-byte blocks until Read returns 0, writing only the c bytes each read
        /// returned. A 2500-byte source is written as 1024, 1024 and 452 bytes.
        /// </summary>
        private void CopyStream(Stream source, Stream dest)
        {
            byte[] buffer = new byte[1024];
            int c = 0;

            do
            {
                c = source.Read(buffer, 0, buffer.Length);

                if (c > 0)
                {
                    dest.Write(buffer, 0, c);
                }
            }
            while (c > 0);


        }
    }
}
