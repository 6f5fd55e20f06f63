using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Vision.Common.Data;
using Vision.Common.Enums;
using Vision.MAPI.Wrap.Common;
using Vision.MAPI.XML;
using ValvoLio.OL.Addin.Data;
using ValvoLio.OL.Addin.Localization;
using ValvoLio.OL.Addin.UI.Previewers;

namespace ValvoLio.OL.Addin.UI
{
    /// <summary>
    /// The preview pane of an archived message: its header, its attachments as buttons and its text
    /// body, read from the web service.
    /// </summary>
    public class MessagePreviewer : UserControl, IPreviewControl
    {
        /// <summary>
        /// Standard lines the attachment buttons up at one width; PreviewHandler sizes each to its
        /// text and hides the preview menu item.
        /// </summary>
        public enum ViewStyle
        {
            Standard,
            PreviewHandler
        }

        private Label _Header = new Label();
        private AttachmentsListButtons _Attachments = new AttachmentsListButtons();
        private TextBox _Body = new TextBox();

        public MessagePreviewer()
        {
            _Header.Dock = DockStyle.Top;
            _Header.Height = 56;
            _Header.Padding = new Padding(4);
            _Header.BackColor = Color.White;
            _Attachments.Dock = DockStyle.Top;
            _Attachments.Visible = false;
            _Body.Dock = DockStyle.Fill;
            _Body.Multiline = true;
            _Body.ReadOnly = true;
            _Body.ScrollBars = ScrollBars.Vertical;
            _Body.BackColor = Color.White;
            this.Controls.Add(_Body);
            this.Controls.Add(_Attachments);
            this.Controls.Add(_Header);
        }

        public AttachmentsListButtons Attachments
        {
            get { return _Attachments; }
        }

        public void NavigateBlank()
        {
            _Header.Text = "";
            _Body.Text = "";
            _Attachments.Clear();
            _Attachments.Visible = false;
        }

        /// <summary>
        /// Shows the message of the data set: the header from its row and its MAPI message part, the
        /// attachments of its MAPI attachment table that are not inline parts of the body, and the
        /// text body as the archive keeps it (Unicode).
        /// </summary>
        public void Preview(MessageDataSet message, IWebService webService)
        {
            NavigateBlank();
            if (message == null || message.Tables["message"].Rows.Count == 0)
                return;

            DataRow row = message.Tables["message"].Rows[0];
            List<byte[]> parts = new List<byte[]>();
            foreach (DataRow part in message.Tables["messagepart"].Rows)
                parts.Add((byte[])part["part"]);
            MessageParts.Sync(row);
            _Header.Text = string.Format("{0}\r\n{1}: {2}\r\n{3}: {4}", row["Subject"], Localized.Word(Localized.Words.From), row["From"],
                Localized.Word(Localized.Words.To), row["To"]);
            using (XMLMessage xml = MessageParts.Assemble(parts))
            {
                IIMAPITable table;
                SSRowSet rows;
                xml.GetAttachmentTable(0, out table);
                using (table)
                {
                    table.SetColumns(new SSPropTagArray(new PropTag[] { PropTag.PR_ATTACH_NUM, PropTag.PR_ATTACH_METHOD, PropTag.PR_DISPLAY_NAME_W,
                        PropTag.PR_ATTACH_EXTENSION_W, PropTag.PR_ATTACH_SIZE, PropTag.PR_ATTACH_CONTENT_ID_W, PropTag.PR_ATTACH_CONTENT_LOCATION_W }), 0);
                    table.QueryRows(int.MaxValue, 0, out rows);
                }
                _Attachments.Setup(new List<SSRow>(rows.aRow ?? new SSRow[0]), row, webService);
            }
            _Attachments.Visible = _Attachments.HasViewableAttachments;
            _Attachments.Height = _Attachments.PreferedHeight;

            try
            {
                _Body.Text = Encoding.Unicode.GetString(MessageDownloadIndicator.ReadStream(webService, (uint)PropTag.PR_BODY,
                    Convert.ToInt64(row["Identifier"]), (Guid)row["StoreKey"])).TrimEnd('\0');
            }
            catch (System.Web.Services.Protocols.SoapException)
            {
                // A message without a text body: the service finds no stream for it.
            }
        }
    }
}
