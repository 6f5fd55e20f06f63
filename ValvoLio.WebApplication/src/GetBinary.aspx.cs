/*
 * Streams a stored attachment or a rendered message image straight to the HTTP response once the
 * authenticated page has finished loading. The query or form values Type and UID choose what is
 * sent: "1" opens an attachment, "2" opens a message, and any other value writes nothing before
 * the request ends. GZipCompressedWriter gzips data into an in-memory buffer that can then be read
 * back as bytes, a ResultPage or a copy into another stream.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Vision.Common;
using System.IO;
using System.IO.Compression;
using Vision.Tiers.Application.API;
using Vision.Common.Identifiers;
using Vision.Tiers.Presentation.Attachments;
using Vision.Tiers.Presentation;
using Vision.Common.Storage;
using Vision.Tiers.Presentation.Messages;
using ValvoLio.WebApplication.Pages;

namespace ValvoLio.WebApplication
{
    public partial class GetBinary : AuthenticatedPage
    {
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // the binary is written once the page load, including the authentication, has completed
            LoadComplete += delegate(object sender, EventArgs args)
            {

            // UID is an empty string when the request has no UID value. The same identifier is
            // used for both branches and is cast to a message identifier when Type is "2".
            AttachmentShortTermIdentifier attShortTerm = new AttachmentShortTermIdentifier(UID);

            if (Type == "1")
            {
                // attachment
                PTAttachment att = base.UserSession.OpenAttachment(attShortTerm, true);
                // The display name goes into the header unchanged, so it is the file name the
                // browser offers when saving.
                Response.AppendHeader("Content-Disposition", "attachment; filename=" + att.DisplayName);
                // An attachment with an empty content type is sent as a generic binary stream.
                Response.ContentType =
                    (att.ContentType != "") ?
                    att.ContentType : "binary/octet-stream";

                using (Stream binData = att.OpenStream())
                { 
                    ToolBox.CopyStream(binData, 
                        Response.OutputStream, 
                        1024); 
                }
            }
            else if (Type == "2")
            {
                // message
                PTMessage msg = base.UserSession.OpenMessage((MessageShortTermIdentifier)attShortTerm, true);
                using (MemoryStream data = new MemoryStream())
                {
                    // RenderingImage writes the image into the memory stream and returns the
                    // content type to send with it.
                    Response.ContentType =
                        msg.RenderingImage(data, attShortTerm);
                    // Writing leaves the position at the end, so it must be rewound or the copy
                    // would send no bytes.
                    data.Position = 0;
                    ToolBox.CopyStream(data,
                        Response.OutputStream,
                        1024);
                }


            }
            // Ends the request here, so the page's markup is not written after the file.
            Response.End();
            };
        }


        protected string Type
        {
            get
            {
                // Request[...] searches the query string, form, cookies and server variables, so
                // Type may come from any of them; a missing value becomes "".
                if (Request["Type"] == null)
                    return "";
                else
                    return Request["Type"];
            }
        }

        protected string UID
        {
            get
            {
                if (Request["UID"] == null)
                    return "";
                else
                    return Request["UID"];
            }
        }
        
       

        
    }

    /// <summary>
    /// Compresses whatever is written to BaseStream into a private memory stream; the compressed
    /// bytes are complete only after Finish or Flush has closed the gzip stream.
    /// </summary>
    internal class GZipCompressedWriter : IDisposable
    {
        private System.IO.MemoryStream _MemStream; // memory stream in wich all data is put
        private System.IO.Compression.GZipStream _Compressed;

        public ResultPage Data
        {
            get
            {
                ResultPage data = new ResultPage();
                data.Page = _MemStream.ToArray();
                    data.Compression = Compression.Gzip;
                    data.Encoding = (int)Compression.None;
                    return data;
            }
        }


        internal Stream BaseStream
        {
            get { return _Compressed; }
        }

        public Compression Compression { get { return Compression.Gzip; } }

        public GZipCompressedWriter()
        {
            _MemStream = new System.IO.MemoryStream();
            // The final true leaves _MemStream open when the gzip stream is closed, so the
            // compressed bytes can still be read afterwards.
            _Compressed = new GZipStream(_MemStream, System.IO.Compression.CompressionMode.Compress, true);
        }

        public byte[] ToByteArray()
        {
            // After Dispose the memory stream is null, so this returns null rather than throwing.
            if (_MemStream != null)
                return _MemStream.ToArray();
            else
                return null;                
        }

        public void Finish()
        {
            if (_MemStream != null)
            {
                _Compressed.Flush();
                // Closing the gzip stream writes the gzip trailer; after this call nothing more
                // can be written to BaseStream.
                _Compressed.Close();
                _MemStream.Flush();
            }
        }

        /// <summary>
        /// Does the same as Finish but without the null check, so calling it after Dispose throws.
        /// </summary>
        public void Flush()
        {
            _Compressed.Flush();
            _Compressed.Close();
            _MemStream.Flush();
        }

        internal void CopyTo(Stream dest)
        {
            // Rewinds first so the copy starts at the first compressed byte, whatever the current
            // position.
            _MemStream.Position = 0;
            Vision.Common.ToolBox.CopyStream(_MemStream, dest, 1024);
        }

        #region IDisposable Members

        public void Dispose()
        {
            lock (this)
            {
                // Setting both fields to null makes a second Dispose call do nothing, and the lock
                // keeps two concurrent calls from closing the streams twice.
                if (_MemStream != null)
                {
                    _Compressed.Close();
                    _MemStream.Close();
                    _Compressed = null;
                    _MemStream = null;
                }
            }
        }

        #endregion
    }
}
