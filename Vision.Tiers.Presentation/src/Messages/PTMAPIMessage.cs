/*
 * Builds a message view from stored MAPI property parts: recipient display strings, subject, body
 * text, HTML body and attachment preview images all come from a PTMAPIMessageComponentCollection
 * created for this message over request-wide MAPI data. Large properties are read as streams
 * through the business tier and decompressed with the compression type recorded for each row.
 * XML-encoded parts are decompressed and joined under one root so XMLMessage can answer queries
 * such as the attachment table. The HTML body is produced from compressed RTF, from HTML
 * encapsulated in that RTF, or from the plain-text body when no RTF exists.
 */
namespace Vision.Tiers.Presentation.Messages
{
    using System;
    using System.Collections;
    using System.Data;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Reflection;
    using System.Text;
    using System.Windows.Forms;
    using System.Xml;
    using Vision.Common;
    using Vision.Common.Data;
    using Vision.Common.Enums;
    using Vision.Common.Identifiers;
    using Vision.Common.IO;
    using Vision.Common.Storage;
    using Vision.MAPI.Wrap.Common;
    using Vision.MAPI.XML;
    using Vision.Tiers.Business;
    using Vision.Tiers.Business.IO;
    using Vision.Tiers.Presentation.Addresses;
    using Vision.Tiers.Presentation.Attachments;
    using Vision.Text.RTF.IO;

    /// <summary>
    /// Derived types such as PTExchangeMessage pass the shared MAPI data and the value cache
    /// through the constructor.
    /// </summary>
    public abstract class PTMAPIMessage : PTMessage
    {
        /// <summary>
        /// A per-message view over _MAPIData. Almost every accessor below reads through it, so the
        /// constructor sets it before any of them can run.
        /// </summary>
        private PTMAPIMessageComponentCollection _MAPIMessageComponents;
        /// <summary>
        /// Shared by the messages of one request and used here only to build the component
        /// collection.
        /// </summary>
        private PTMAPIComponentsCollection _MAPIData;

        public override string To
        {
            get
            {
                // Both the wide-character and the 8-bit display tags are passed, with an
                // empty-string default, and the result is cast straight to string. CC and BCC
                // follow the same pattern.
                return (string)_MAPIMessageComponents[MessagePart.MessageData].GetValue(PropTag.DisplayToW, PropTag.DisplayTo, "");
            }
        }

        public override string CC
        {
            get
            {
                return (string)_MAPIMessageComponents[MessagePart.MessageData].GetValue(PropTag.DisplayCCW, PropTag.DisplayCC, "");
            }
        }

        public override string BCC
        {
            get
            {
                return (string)_MAPIMessageComponents[MessagePart.MessageData].GetValue(PropTag.DisplayBCCW, PropTag.DisplayBCC, "");
            }
        }

        public override string Subject
        {
            get
            {
                try
                {
                    // A message flagged unsent reports the fixed subject "Deleted" instead of its
                    // stored subject.
                    if ((Flags & MessageFlags.MSGFLAG_UNSENT) == MessageFlags.MSGFLAG_UNSENT)
                    {
                        return "Deleted";
                    }
                    return (string)_MAPIMessageComponents[MessagePart.MessageData].GetValue(PropTag.SubjectW, PropTag.Subject, "");
                }
                catch
                {
                    // Any failure while reading the flags or the subject yields an empty subject
                    // rather than an exception.
                    return "";
                }
            }
        }

        public override IEnumerable Receivers
        {
            get
            {
                return new PTMAPIReceivers(this);
            }
        }

        public override IEnumerable Senders
        {
            get
            {
                return new PTMAPISenders(this);
            }
        }

        public override string From
        {
            get
            {
                string str = "";
                // The sender name comes from the FromDisplayName column of the message row, not
                // from the MAPI parts. DBNull gives an empty string.
                if (Row["FromDisplayName"] != DBNull.Value) str = Row["FromDisplayName"].ToString();
                return str;
            }
        }

        public override PTMessagePart[] MessageParts
        {
            get
            {
                return _MAPIMessageComponents.MessageParts;
            }
        }

        public override PTMessageData[] MessageData
        {
            get
            {
                // Builds a new array on each read, with one PTMessageData per tag in
                // MessageDataList that has a stored row. Tags without a row are skipped. One
                // BTMessage serves all lookups and is disposed before the array is returned.
                ArrayList list = new ArrayList();
                using (BTMessage message = new BTMessage(true))
                {
                    foreach (PropTag tag in _MAPIMessageComponents.MessageDataList)
                    {
                        ItemPrimaryKey2 key = _MAPIMessageComponents.GetIdentifier(tag);
                        DataTable table = message.GetMessageData(key);
                        if (table.Rows.Count > 0)
                        {
                            PTMessageData data = new PTMessageData((uint)tag, table.Rows[0]);
                            list.Add(data);
                        }
                    }
                }
                return (PTMessageData[])list.ToArray(typeof(PTMessageData));
            }
        }

        public override IEnumerable Recipients
        {
            get
            {
                // The raw recipient part is handed to PTMAPIRecipients, which does the
                // enumeration.
                return new PTMAPIRecipients(this, _MAPIMessageComponents.GetRawMessagePart(MessagePart.RecipientData));
            }
        }

        public PTMAPIMessageComponentCollection MAPIMessageComponents
        {
            get
            {
                return _MAPIMessageComponents;
            }
        }

        internal PTMAPIMessage(DataRow row, PTMAPIComponentsCollection requestRelatedMAPIData, PTValueCache valueCache)
            : base(row, valueCache)
        {
            _MAPIData = requestRelatedMAPIData;
            // The component collection takes this instance, so it is created last, after the base
            // row and cache have been set.
            _MAPIMessageComponents = new PTMAPIMessageComponentCollection(_MAPIData, this);
        }

        /// <summary>
        /// Picks the body source in this order. Unsent messages take the compliance-adjusted body
        /// from their assembled XML parts. Others use the Body property stream, decoded by its
        /// stored type. When there is no Body stream, compressed RTF is converted to text. The
        /// method returns null when neither stream exists.
        /// </summary>
        internal override TextReader GetTextBody()
        {
            if ((Flags & MessageFlags.MSGFLAG_UNSENT) == MessageFlags.MSGFLAG_UNSENT)
            {
                // All message parts are joined into one XML document. The XMLMessage is disposed
                // when the using ends, after the body string has been copied into the
                // StringReader.
                using (XMLMessage message = AssempleXMLMAPIParts(MAPIMessageComponents.MessageParts))
                {
                    return new StringReader(message.ComplianceAdjustment.Body);
                }
            }
            DataType dataType = DataType.PT_UNSPECIFIED;
            Stream streamedProperty = GetStreamedProperty(PropTag.Body, out dataType);
            TextReader reader = null;
            if (streamedProperty == null)
            {
                Stream rtfStream = GetStreamedProperty(PropTag.RtfCompressed, out dataType);
                if (rtfStream != null)
                {
                    // Fallback when Body is absent: the RTF-to-text converter reads from the
                    // decompressing RTF reader.
                    RTFComressedReader rtfReader = new RTFComressedReader(rtfStream);
                    reader = new Vision.Text.RTF.IO.Text(rtfReader);
                }
            }
            else
            {
                // dataType was filled by the same lookup that opened this stream.
                reader = GetTextReader(streamedProperty, dataType);
            }
            return reader;
        }

        internal override TextReader GetSubject()
        {
            // Wraps the Subject property, so unsent messages yield "Deleted" here as well.
            return new StringReader(Subject);
        }

        /// <summary>
        /// Inspects the start of the decompressed RTF for the RTF encapsulation markers. \fromhtml1
        /// means the body was HTML and \fromtext means plain text. Anything else, or no RTF at all,
        /// is treated as RTF.
        /// </summary>
        private EDITORFORMAT CheckEditorFormat()
        {
            EDITORFORMAT cf = EDITORFORMAT.cfRTF;
            // Only the first 256 characters are examined, so a marker beyond that point is not
            // seen.
            Stream data = GetStreamedProperty((uint)PropTag.RtfCompressed, 0x100);
            if (data != null)
            {
                try
                {
                    StreamReader reader = new StreamReader(new RTFComressedReader(data));
                    char[] buffer = new char[0x100];
                    int charsRead = reader.Read(buffer, 0, buffer.Length);
                    string input = new string(buffer, 0, charsRead);
                    if (input.Contains(@"\fromhtml1"))
                    {
                        cf = EDITORFORMAT.cfHTML;
                    }
                    else if (input.Contains(@"\fromtext"))
                    {
                        cf = EDITORFORMAT.cfText;
                    }
                    else
                    {
                        cf = EDITORFORMAT.cfRTF;
                    }
                }
                finally
                {
                    // The property stream is closed whichever format was found.
                    data.Close();
                }
            }
            return cf;
        }

        /// <summary>
        /// Chooses the HTML source from the stored editor format and sniffs the RTF when the format
        /// is not set. It always returns a parser, with empty input as the last fallback.
        /// </summary>
        public override TextReader OpenHtmlBody(string attachmentOpen, string messageOpen)
        {
            EDITORFORMAT editorFormat = EditorFormat;
            // The same marker collection is used while the RTF is marked and again by the final
            // parser.
            PTMAPIAttachmentHTMLMarkerCollection markers = new PTMAPIAttachmentHTMLMarkerCollection(this);
            Stream data = GetStreamedProperty((uint)PropTag.RtfCompressed);
            TextReader input = null;
            if (data != null)
            {
                try
                {
                    // Sniffing happens only when RTF exists. Without RTF, an unset format reaches
                    // the parser as cfNotSet.
                    if (editorFormat == EDITORFORMAT.cfNotSet)
                    {
                        editorFormat = CheckEditorFormat();
                    }
                    if (editorFormat == EDITORFORMAT.cfHTML)
                    {
                        // HTML encapsulated in RTF is extracted directly, with no Word conversion.
                        input = new Vision.Text.RTF.IO.HTML(new RTFComressedReader(data));
                    }
                    else
                    {
                        // The Aspose.Words license is loaded from an embedded resource before each
                        // conversion, so the resource name must match the embedded file.
                        Aspose.Words.License license = new Aspose.Words.License();
                        Stream licenseStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Vision.Tiers.Presentation.Aspose.Words.lic");
                        licenseStream.Position = 0L;
                        license.SetLicense(licenseStream);
                        using (MemoryStream rtfStream = new MemoryStream())
                        {
                            PTRTFHTMLMarker source = new PTRTFHTMLMarker(markers, new RTFComressedReader(data));
                            // The RTF passes through PTRTFHTMLMarker while it is copied into
                            // memory in 2 KiB (0x800) chunks, so Aspose.Words loads the marked RTF
                            // from a seekable stream.
                            ToolBox.CopyStream(source, rtfStream, 0x800);
                            // The compressed property stream is closed here once it is fully
                            // copied. On the HTML branch it stays open for the HTML reader.
                            data.Close();
                            rtfStream.Position = 0L;
                            Aspose.Words.Document document = new Aspose.Words.Document(rtfStream);
                            // htmlStream is created without a using so it stays open for the
                            // returned reader, while rtfStream is disposed when the block ends.
                            MemoryStream htmlStream = new MemoryStream();
                            document.Save(htmlStream, Aspose.Words.SaveFormat.Html);
                            input = new StreamReader(htmlStream);
                            // Rewinding after wrapping is harmless because the StreamReader has
                            // not read anything yet.
                            htmlStream.Position = 0L;
                        }
                    }
                }
                catch (RTFComressedReaderException)
                {
                    // A corrupt compressed RTF stream yields an empty body rather than an
                    // exception.
                    input = new StringReader("");
                }
            }
            else
            {
                // With no RTF stored, a RichTextBox turns the plain-text body into RTF, which is
                // then converted to HTML the same way.
                Aspose.Words.License textLicense = new Aspose.Words.License();
                Stream textLicenseStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Vision.Tiers.Presentation.Aspose.Words.lic");
                textLicenseStream.Position = 0L;
                textLicense.SetLicense(textLicenseStream);
                using (MemoryStream textRtfStream = new MemoryStream())
                {
                    // If OpenTextBody returns null, input stays null and is replaced by an empty
                    // reader below.
                    TextReader textBody = OpenTextBody();
                    if (textBody != null)
                    {
                        using (RichTextBox box = new RichTextBox())
                        {
                            box.Text = textBody.ReadToEnd();
                            textBody.Close();
                            StreamWriter writer = new StreamWriter(textRtfStream);
                            // The writer is flushed but not disposed, so textRtfStream stays open
                            // for the rewind and load that follow.
                            writer.Write(box.Rtf);
                            writer.Flush();
                        }
                        textRtfStream.Position = 0L;
                        Aspose.Words.Document textDocument = new Aspose.Words.Document(textRtfStream);
                        MemoryStream textHtmlStream = new MemoryStream();
                        textDocument.Save(textHtmlStream, Aspose.Words.SaveFormat.Html);
                        input = new StreamReader(textHtmlStream);
                        textHtmlStream.Position = 0L;
                    }
                }
            }
            // Covers a null text body, so the parser always receives a reader.
            if (input == null)
            {
                input = new StringReader("");
            }
            return new PTHTMLParser(markers, input, attachmentOpen, messageOpen, editorFormat);
        }

        private Stream GetStreamedProperty(PropTag primary, out DataType type)
        {
            Stream streamedProperty = null;
            type = DataType.PT_UNSPECIFIED;
            streamedProperty = GetStreamedProperty((uint)primary);
            if (streamedProperty != null)
            {
                // The type is looked up only when the stream exists. Otherwise it stays
                // PT_UNSPECIFIED.
                type = _MAPIMessageComponents.GetDataType(primary);
            }
            return streamedProperty;
        }

        /// <summary>
        /// Returns null when the tag has no stored identifier or no data row. Otherwise it returns
        /// a sequential reader over the row's data table, buffered with bufferSize and wrapped in a
        /// decompressor chosen by the row's CompressionType. The caller owns the returned stream
        /// and must close it.
        /// </summary>
        public Stream GetStreamedProperty(uint tag, int bufferSize)
        {
            Stream body = null;
            ItemPrimaryKey2 identifier = _MAPIMessageComponents.GetIdentifier((PropTag)tag);
            if (identifier != null)
            {
                using (BTMessage message = new BTMessage(true))
                {
                    DataTable table = message.GetMessageDataForSequentail(identifier);
                    if (table.Rows.Count > 0)
                    {
                        PTMessageData data = new PTMessageData(tag, table.Rows[0]);
                        // The reader is built from the identifier and table name alone, so the
                        // BTMessage can be disposed when the using ends.
                        BTStreamSequentialReader reader = new BTStreamSequentialReader(identifier, data.DataTableName);
                        BufferedStream outerStream = new BufferedStream(reader, bufferSize);
                        body = BTCompressedStream.OpenCompressedReader(outerStream, (int)data.CompressionType);
                    }
                }
            }
            return body;
        }

        public override Stream GetStreamedProperty(uint tag)
        {
            // The default buffer is 0x100000 bytes, which is 1 MiB.
            return GetStreamedProperty(tag, 0x100000);
        }

        /// <summary>
        /// Encoding.Unicode is UTF-16 little-endian. Every type other than PT_UNICODE, including
        /// PT_UNSPECIFIED, is read as UTF-8.
        /// </summary>
        private TextReader GetTextReader(Stream data, DataType dataType)
        {
            if (dataType == DataType.PT_UNICODE)
            {
                return new StreamReader(data, Encoding.Unicode);
            }
            return new StreamReader(data, Encoding.UTF8);
        }

        public static XMLMessage AssempleXMLMAPIParts(PTMessagePart messagePart)
        {
            // Overload for a single part, which is wrapped in a one-element array.
            PTMessagePart[] messageParts = new PTMessagePart[] { messagePart };
            return AssempleXMLMAPIParts(messageParts);
        }

        /// <summary>
        /// Wraps every part in one ValvoLio root so that XMLMessage can parse them as a single
        /// document. The parts are written in array order.
        /// </summary>
        public static XMLMessage AssempleXMLMAPIParts(PTMessagePart[] messageParts)
        {
            // The caller must dispose the returned XMLMessage, and the callers in this class do so
            // with using.
            XMLMessage message = null;
            MemoryStream w = new MemoryStream();
            try
            {
                XmlTextWriter writer = new XmlTextWriter(w, Encoding.UTF8);
                writer.WriteStartElement("ValvoLio");
                foreach (PTMessagePart part in messageParts)
                {
                    WriteXMLMAPIPart(writer, part);
                }
                writer.WriteEndElement();
                writer.Flush();
                w.Position = 0L;
                message = new XMLMessage(w);
            }
            finally
            {
                // The MemoryStream is closed as soon as XMLMessage has been built, so the
                // XMLMessage constructor must read what it needs from it.
                w.Close();
            }
            return message;
        }

        private static void WriteXMLMAPIPart(XmlTextWriter writer, PTMessagePart messagePart)
        {
            MemoryStream inStream = new MemoryStream(messagePart.Data);
            try
            {
                // The decompressing stream and the XML reader are closed in the inner finally, and
                // the outer finally closes the MemoryStream under them.
                Stream partStream = BTCompressedStream.OpenCompressedReader(inStream, (int)messagePart.Compression);
                XmlTextReader reader = new XmlTextReader(partStream);
                try
                {
                    // WriteNode copies the part's root element into the ValvoLio document, with
                    // each part decompressed first.
                    writer.WriteNode(reader, false);
                }
                finally
                {
                    partStream.Close();
                    reader.Close();
                }
            }
            finally
            {
                inStream.Close();
            }
        }

        public DataRow WriteToExportTable(MAPIMessageTable mapiTable)
        {
            // Records the identifier, store key and message class for export, with no source or
            // change key.
            return mapiTable.AddRow(Identifier.Identifier, StoreKey, MessageClass);
        }

        /// <summary>
        /// Finds a placeholder GIF for a file name by its extension. For "Report.PDF" the extension
        /// ".PDF" becomes "pdf", and the resource Vision.Tiers.Presentation.Images.pdf.gif is read.
        /// An empty array comes back when the name is not a valid path, has no extension or matches
        /// no resource.
        /// </summary>
        private byte[] GetExtenstionGIF(string fileName)
        {
            byte[] buffer = new byte[0];
            string extension = "";
            try
            {
                // FileInfo throws on a name that is not a valid path, and that case is treated as
                // having no extension.
                FileInfo info = new FileInfo(fileName);
                extension = info.Extension;
            }
            catch
            {
                extension = "";
            }
            if (extension != "")
            {
                extension = extension.ToLower().TrimStart(".".ToCharArray());
                Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(string.Format("Vision.Tiers.Presentation.Images.{0}.gif", extension));
                if (stream != null)
                {
                    buffer = new byte[stream.Length];
                    stream.Read(buffer, 0, buffer.Length);
                }
            }
            return buffer;
        }

        /// <summary>
        /// Writes a preview of the attachment whose number matches id to dest and returns its MIME
        /// type. Image bytes, or an extension GIF when a by-value attachment has no data, are drawn
        /// onto a white canvas with the file name as a caption and saved as PNG. If there are no
        /// image bytes, an OLE attachment is rendered as JPEG from its extracted image. When the
        /// attachment part, the table or a matching row is missing, nothing is written and
        /// "image/jpeg" is returned.
        /// </summary>
        public override string RenderingImage(Stream dest, AttachmentShortTermIdentifier id)
        {
            string mimeType = "image/jpeg";
            PTMessagePart rawMessagePart = MAPIMessageComponents.GetRawMessagePart(MessagePart.AttachmentMetaData);
            if (rawMessagePart != null)
            {
                using (XMLMessage message = AssempleXMLMAPIParts(rawMessagePart))
                {
                    IIMAPITable ppTable = null;
                    // MAPI_UNICODE is passed as the attachment-table flags exactly as the call site
                    // expects.
                    if (message.GetAttachmentTable(Vision.Common.Const.MAPI_UNICODE, out ppTable) == SCODE.S_OK)
                    {
                        // This column order fixes the lpProps indexes used below: 0 is the number,
                        // 1 the binary data, 2 the display name and 3 the attach method.
                        PropTag[] tags = new PropTag[] { PropTag.AttachNumber, PropTag.AttachDataBin, PropTag.DisplayNameW, PropTag.AttachMethod };
                        ppTable.SetColumns(new SSPropTagArray(tags), 0u);
                        IEnumerator enumerator = new PTMAPITableEnumerator(ppTable).GetEnumerator();
                        try
                        {
                            while (enumerator.MoveNext())
                            {
                                SSRow current = (SSRow)enumerator.Current;
                                int attachNumber = (int)current.lpProps[0].TagValue;
                                // Rows are scanned in table order until one matches id.
                                if (id.AttachmentID.Identifier.Equals(attachNumber))
                                {
                                    byte[] imageBytes;
                                    string fileName = (string)GetVal(current.lpProps[2], "");
                                    // Columns that came back as PT_ERROR fall back through GetVal
                                    // to an empty name, method 0 or an empty array.
                                    ATTACH attachMethod = (ATTACH)(int)GetVal(current.lpProps[3], 0);
                                    imageBytes = (byte[])GetVal(current.lpProps[1], new byte[0]);
                                    if ((attachMethod == ATTACH.afByValue) && (imageBytes.Length == 0))
                                    {
                                        imageBytes = GetExtenstionGIF(fileName);
                                    }
                                    if ((imageBytes != null) && (imageBytes.Length > 0))
                                    {
                                        try
                                        {
                                            using (MemoryStream imageStream = new MemoryStream(imageBytes))
                                            {
                                                using (MemoryStream pngStream = new MemoryStream())
                                                {
                                                    using (Image image = Image.FromStream(imageStream))
                                                    {
                                                        // The canvas is twice the image size in each
                                                        // direction. For a 90 by 60 image it is 180 by 120,
                                                        // and the image is drawn at x 60 (a third of the
                                                        // canvas width, truncated) and y 0, at its own size.
                                                        RectangleF bounds = new RectangleF(0f, 0f, (float)(image.Width * 2), (float)(image.Height * 2));
                                                        RectangleF imageBounds = new RectangleF((float)((int)(bounds.Width / 3f)), (float)((int)bounds.Y), (float)image.Width, (float)image.Height);
                                                        using (Bitmap bitmap = new Bitmap(Convert.ToInt32(bounds.Width), Convert.ToInt32(bounds.Height), PixelFormat.Format24bppRgb))
                                                        {
                                                            using (Graphics graphics = Graphics.FromImage(bitmap))
                                                            {
                                                                graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                                                                graphics.Clear(Color.White);
                                                                graphics.DrawImage(image, imageBounds);
                                                                Font font = new Font("Arial", 10f);
                                                                // The caption box starts one pixel above the image's
                                                                // bottom edge and spans the canvas less a 3-pixel
                                                                // left inset and 1 pixel on the right. For the 90 by
                                                                // 60 image it is at x 3, y 59, and is 176 wide and
                                                                // 60 high.
                                                                Rectangle rectangle = new Rectangle(((int)bounds.X) + 3, (int)((bounds.Y + image.Height) - 1f), ((int)bounds.Width) - 4, (int)((bounds.Height - bounds.Y) - image.Height));
                                                                StringFormat format = new StringFormat();
                                                                format.LineAlignment = StringAlignment.Near;
                                                                format.Alignment = StringAlignment.Center;
                                                                graphics.DrawString(fileName, font, Brushes.Black, rectangle, format);
                                                            }
                                                            // The MIME type becomes image/png once drawing is
                                                            // finished, just before the bitmap is saved.
                                                            mimeType = "image/png";
                                                            bitmap.Save(pngStream, ImageFormat.Png);
                                                            pngStream.Position = 0L;
                                                            ToolBox.CopyStream(pngStream, dest, 0x400);
                                                        }
                                                    }
                                                }
                                            }
                                            // This break and the one in the catch both leave the
                                            // while loop. So a rendered image, or a failure to
                                            // decode one, ends the search without reaching the OLE
                                            // branch.
                                            break;
                                        }
                                        catch
                                        {
                                            break;
                                        }
                                    }
                                    // Reached only when there were no image bytes. Only OLE
                                    // attachments are rendered here, and the MIME type stays
                                    // image/jpeg to match the JPEG save.
                                    switch ((ATTACH)(int)GetVal(current.lpProps[3], 0))
                                    {
                                        case ATTACH.afOLE:
                                            {
                                                // The attachment is loaded again by its short-term
                                                // id so the OLE renderer can read its file location.
                                                PTAttachment attachment = PTAttachment.Initialize(id);
                                                PTOLEAttachment oleAttachment = new PTOLEAttachment();
                                                using (Image renderingImage = oleAttachment.ExtractRenderingImage(attachment.FileLocation))
                                                {
                                                    renderingImage.Save(dest, ImageFormat.Jpeg);
                                                }
                                                break;
                                            }
                                    }
                                    // The matching row has been handled, so the scan stops even if
                                    // nothing was written.
                                    break;
                                }
                            }
                        }
                        finally
                        {
                            // The enumerator is disposed if it supports IDisposable, whether or
                            // not a match was found.
                            IDisposable disposable = enumerator as IDisposable;
                            if (disposable != null)
                            {
                                disposable.Dispose();
                            }
                        }
                    }
                }
            }
            return mimeType;
        }

        /// <summary>
        /// A property returned with the PT_ERROR type carries an error code rather than data, so
        /// the supplied default is returned instead.
        /// </summary>
        private object GetVal(SSPropValue val, object defaultVal)
        {
            if (ToolBox.IdentifyDataType(val.ulPropTag) == DataType.PT_ERROR)
            {
                return defaultVal;
            }
            return val.TagValue;
        }

        /// <summary>
        /// Entry-ID requests are not handled here and go straight to the base implementation.
        /// </summary>
        public override string RenderingImage(Stream dest, AttachmentEntryID id)
        {
            return base.RenderingImage(dest, id);
        }
    }
}
