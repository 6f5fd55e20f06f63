using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Outlook = Microsoft.Office.Interop.Outlook;
using Vision.Common.Data;
using Vision.Common.Storage;
using ValvoLio.OL.Addin.Data;
using ValvoLio.OL.Addin.Localization;
using ValvoLio.OL.Addin.UI;
using ValvoLio.OL.Addin.WebService.Archive;

namespace ValvoLio.OL.Addin
{
    /// <summary>
    /// The search of the archive of the mailbox shown in Outlook: messages and attachments found
    /// through the archive's web service, their previews, and the items opened from them.
    /// </summary>
    class SearchWindow : Form
    {
        private const uint PageSize = 100;

        private Outlook.Explorer _Explorer = null;
        private OutlookExtCallback _CallBack = null;
        private ItemsPages _Pages = null;
        private IWebService _WebService = null;
        private bool _WindowClosing = false;

        internal SearchWindow(Outlook.Explorer explorer, OutlookExtCallback callBack)
        {
            _Explorer = explorer;
            _CallBack = callBack;
            this.Text = string.Format("{0} - {1}", Connect.SharedAddinName, Localized.Word(Localized.Words.Search));
            this.Size = new Size(780, 600);
            this.StartPosition = FormStartPosition.CenterScreen;
        }

        /// <summary>
        /// The pages are built when the window is first shown, on the thread that shows it: WinForms
        /// controls belong to the thread that makes them.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            _Pages = new ItemsPages();
            _Pages.Dock = DockStyle.Fill;
            this.Controls.Add(_Pages);
            _Pages.RequestWebService += new RequestWebService_EventHandler(Pages_RequestWebService);
            _Pages.MessageSearchClick += new EventHandler(Pages_MessageSearchClick);
            _Pages.AttachmentSearchClick += new EventHandler(Pages_AttachmentSearchClick);
            _Pages.MessageViewMessageDataRequesting += new MessageViewMessageDataRequesting_EventHandler(Pages_MessageViewMessageDataRequesting);
            _Pages.MessageViewDoubleClick += new MessageViewDoubleClick_EventHandler(Pages_MessageViewDoubleClick);
            _Pages.AttachmentViewDoubleClick += new AttachmentViewDoubleClick_EventHandler(Pages_AttachmentViewDoubleClick);
            base.OnLoad(e);
        }

        /// <summary>
        /// Set once the window is closing; it is not shown again then.
        /// </summary>
        internal bool WindowClosing
        {
            get { return _WindowClosing; }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            _WindowClosing = true;
            base.OnFormClosing(e);
        }

        /// <summary>
        /// One web service for the window's life, so the service's session holds its streams.
        /// </summary>
        private IWebService WebService
        {
            get
            {
                if (_WebService == null)
                    _WebService = new Net.WebService();
                return _WebService;
            }
        }

        private IWebService Pages_RequestWebService(object sender)
        {
            return WebService;
        }

        /// <summary>
        /// The archive of the store shown in Outlook, known by the store's record key.
        /// </summary>
        private byte[] StoreRecordKey
        {
            get { return (byte[])_CallBack.StoreProperties[0].TagValue; }
        }

        private void Pages_MessageSearchClick(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                MessagePage page = WebService.SearchMessages(_Pages.MessageSearch, StoreRecordKey, StoreSource.Exchange, PageSize);
                MessageListDataSet messages = new MessageListDataSet();
                messages.Messages.Columns.Add("MAPIMessagePart", typeof(byte[]));
                using (Stream data = DataPages.Open(page))
                    messages.ReadXml(data);
                foreach (DataRow message in messages.Messages.Rows)
                    MessageParts.Sync(message);
                _Pages.MessageData = messages;
                _Pages.messageItemStatusBarPanel1.Text = string.Format("{0} / {1}", page.PageCount, page.TotalCount);
                _Pages.PreviewFocused();
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message);
            }
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// The service answers a client of version 3.2 or later with the 3.2 page.
        /// </summary>
        private void Pages_AttachmentSearchClick(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                AttachmentPage page = WebService.SearchAttachments(_Pages.AttachmentSearch, StoreRecordKey, StoreSource.Exchange, PageSize);
                AttachmentListDataSet3_2 attachments = new AttachmentListDataSet3_2();
                using (Stream data = DataPages.Open(page))
                    attachments.ReadXml(data);
                _Pages.AttachmentData3_2 = attachments;
                _Pages.IsView3_2 = true;
                _Pages.attachmentItemStatusBarPanel1.Text = string.Format("{0} / {1}", page.PageCount, page.TotalCount);
                _Pages.PreviewFocused();
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message);
            }
            Cursor.Current = Cursors.Default;
        }

        private void Pages_MessageViewMessageDataRequesting(object sender, MessageViewMessageDataRequestingEventArgs e)
        {
            e.MessageData = WebService.OpenMessageDataSet(e.MessageID, e.StoreKey);
        }

        /// <summary>
        /// Opens the message as a mail file with the program the shell has for it.
        /// </summary>
        private void Pages_MessageViewDoubleClick(object sender, DataRow message)
        {
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                string path = MessageDownloadIndicator.AssembleMessage(WebService.OpenMessageIData((long)message["Identifier"], (Guid)message["StoreKey"]), WebService);
                if (path != "")
                {
                    Common.WaitingForOpenItem = true;
                    AttachmentList.Open(path);
                }
            }
            catch (Exception ex)
            {
                Common.WaitingForOpenItem = false;
                MessageBox.Show(this, ex.Message);
            }
            Cursor.Current = Cursors.Default;
        }

        private void Pages_AttachmentViewDoubleClick(object sender, DataRow attachment)
        {
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                AttachmentList.DownLoadAndShowAttachment((int)attachment["Identifier"], (long)attachment["MessageID"], (Guid)attachment["StoreKey"],
                    AppSettings.TemporaryFiles.New((string)attachment["Extension"]), true, (long)attachment["Size"], WebService, this);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message);
            }
            Cursor.Current = Cursors.Default;
        }
    }
}
