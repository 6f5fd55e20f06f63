/*
 * Builds a label for one attachment from a row of property values and the parent message's data
 * row. The constructor looks up each property with Value, falling back to a default when the row
 * lacks it, and sets the text to the name with a size in kilobytes. OnPaint draws the type icon in
 * the left padding and the text after it. Setting Preview to true on an attachment not yet
 * previewed raises Previewing, so a container can clear the previewed state of the others.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Vision.Common.Enums;
using Vision.Common.Identifiers;
using Vision.MAPI.Wrap.Common;

namespace ValvoLio.OL.Addin.UI
{
    /// <summary>
    /// One attachment of a previewed message: its icon and its name with its size, for a row of the
    /// message's attachment table.
    /// </summary>
    public class AttachmentTextPair : Label
    {
        private bool _Preview = false;
        private Image _Icon = null;

        internal AttachmentTextPair(SSRow row, DataRow parent, bool preview, MessagePreviewer.ViewStyle style, IWebService webService)
        {
            Type = (ATTACH)Convert.ToUInt32(Value(row, PropTag.PR_ATTACH_METHOD, 0));
            DisplayName = (string)Value(row, PropTag.PR_DISPLAY_NAME_W, "");
            // With no extension property the display name's own extension is used, and leading
            // dots are trimmed either way: "report.pdf" gives ".pdf", then "pdf".
            Extension = ((string)Value(row, PropTag.PR_ATTACH_EXTENSION_W, System.IO.Path.GetExtension(DisplayName))).TrimStart('.');
            DataSize = Convert.ToInt64(Value(row, PropTag.PR_ATTACH_SIZE, 0));
            ContentID = (string)Value(row, PropTag.PR_ATTACH_CONTENT_ID_W, "");
            ContentLocation = (string)Value(row, PropTag.PR_ATTACH_CONTENT_LOCATION_W, "");
            Source = AttachmentShortTermIdentifier.Construct(Convert.ToInt32(Value(row, PropTag.PR_ATTACH_NUM, 0)),
                Convert.ToInt64(parent["Identifier"]), (Guid)parent["StoreKey"]);
            WebService = webService;
            _Preview = preview;

            // Integer division rounds down, and Max keeps small files from showing 0: 500 bytes
            // gives 0 and is shown as 1 KB, while 2,560,000 bytes gives 2500 KB.
            this.Text = string.Format("{0} ({1:N0} KB)", DisplayName, Math.Max(1, DataSize / 1024));
            _Icon = Explorer.CellAttachmentIcon.AttachmentIcon(Extension);
            this.TextAlign = ContentAlignment.MiddleLeft;
            this.Padding = new Padding(20, 0, 0, 0);
            this.BackColor = Color.White;
        }

        /// <summary>
        /// Returns the first property with the given tag that holds a value, so a tag that is
        /// present but null counts as absent.
        /// </summary>
        private static object Value(SSRow row, PropTag tag, object defaultValue)
        {
            foreach (SSPropValue value in row.lpProps)
            {
                if (value.ulPropTag == tag && value.TagValue != null)
                    return value.TagValue;
            }
            return defaultValue;
        }

        /// <summary>
        /// The icon of the attachment's type goes in the room the padding leaves left of the name.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            // The 16-pixel icon sits at x 2, inside the 20-pixel padding, and is centred
            // vertically: a label 24 high puts it at y 4.
            if (_Icon != null)
                e.Graphics.DrawImage(_Icon, 2, (Height - 16) / 2, 16, 16);
            TextRenderer.DrawText(e.Graphics, Text, Font, new Rectangle(Padding.Left, 0, Width - Padding.Left, Height), ForeColor,
                TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
        }

        public event EventHandler Previewing;

        public ATTACH Type { get; private set; }
        public AttachmentShortTermIdentifier Source { get; private set; }
        public string DisplayName { get; private set; }
        public string Extension { get; private set; }
        public long DataSize { get; private set; }
        public string ContentID { get; private set; }
        public string ContentLocation { get; private set; }
        public IWebService WebService { get; private set; }

        /// <summary>
        /// Whether the attachment is the one previewed; becoming it tells the others through
        /// Previewing.
        /// </summary>
        public bool Preview
        {
            get { return _Preview; }
            set
            {
                bool becoming = value && !_Preview;
                _Preview = value;
                if (becoming && Previewing != null)
                    Previewing(this, EventArgs.Empty);
            }
        }
    }
}
