/*
 * A progress dialog that downloads an archived attachment into a file stream the caller supplies.
 * Once the dialog is shown, a BackgroundWorker opens the attachment on the web service and reads
 * it in pages of ChunkSize bytes. Each page is unpacked with DataPages.Open and appended to the
 * file. The worker reports the running count to the UI thread to move the bar. On completion the
 * handler stores any error and closes the dialog with OK or Abort. The dialog does not close the
 * stream; that is left to the caller.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ValvoLio.OL.Addin.Data;
using ValvoLio.OL.Addin.Localization;
using ValvoLio.OL.Addin.WebService.Archive;

namespace ValvoLio.OL.Addin
{
    /// <summary>
    /// Downloads an archived attachment into a file while showing how far it got; it closes itself
    /// with OK when done, or with Abort and LastError set after a failure.
    /// </summary>
    class AttachmentDownloadIndicator : Form
    {
        /// <summary>
        /// Bytes asked of the service per read: 64 KiB.
        /// </summary>
        private const int ChunkSize = 65536;

        private IWebService _WebService;
        private AttachmentToken _Token = new AttachmentToken();
        private FileStream _File;
        private long _Size;
        private Exception _LastError = null;
        private ProgressBar _Progress = new ProgressBar();
        private BackgroundWorker _Worker = new BackgroundWorker();

        internal AttachmentDownloadIndicator(IWebService webService, int attachmentID, long messageID, Guid storeKey, FileStream fs, long size)
        {
            _WebService = webService;
            _Token.AttachmentID = attachmentID;
            _Token.MessageID = messageID;
            _Token.StoreKey = storeKey;
            _File = fs;
            _Size = size;

            this.Text = Localized.Sentence(Localized.Sentences.DownloadingAttachment);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ClientSize = new Size(320, 40);
            this.ShowInTaskbar = false;
            _Progress.SetBounds(10, 10, 300, 20);
            // Keeps Maximum within the bar's int range. A size of 0 gives 1, and a size of
            // 5,000,000,000 gives 2,147,483,647.
            _Progress.Maximum = (int)Math.Max(1, Math.Min(size, int.MaxValue));
            this.Controls.Add(_Progress);

            _Worker.WorkerReportsProgress = true;
            _Worker.DoWork += new DoWorkEventHandler(Worker_DoWork);
            _Worker.ProgressChanged += new ProgressChangedEventHandler(Worker_ProgressChanged);
            _Worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(Worker_RunWorkerCompleted);
        }

        internal Exception LastError
        {
            get { return _LastError; }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Starting only after the window is shown keeps the completion handler's Close from
            // running before the dialog is up.
            _Worker.RunWorkerAsync();
        }

        /// <summary>
        /// The stream is opened in the service's session, then read until a read gives nothing.
        /// </summary>
        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            _WebService.OpenAttachment(_Token);
            long done = 0;
            StreamDataPage page = _WebService.ReadAttachment(_Token, ChunkSize);
            // Reading stops at the first page whose Read is 0.
            while (page.Read > 0)
            {
                using (Stream chunk = DataPages.Open(page))
                    chunk.CopyTo(_File);
                done += page.Read;
                // The percentage argument is unused; the running total travels as a boxed long in
                // UserState.
                _Worker.ReportProgress(0, done);
                page = _WebService.ReadAttachment(_Token, ChunkSize);
            }
            // Flushed so all bytes reach the file before the dialog reports OK.
            _File.Flush();
        }

        private void Worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // The cap keeps the value in range when the total passes the expected size. For
            // example, with a size of 1,000 and 1,200 bytes read, the bar stays at 1,000.
            _Progress.Value = (int)Math.Min((long)e.UserState, _Progress.Maximum);
        }

        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // An exception thrown in Worker_DoWork ends up here in e.Error rather than reaching
            // the caller.
            _LastError = e.Error;
            this.DialogResult = e.Error == null ? DialogResult.OK : DialogResult.Abort;
            this.Close();
        }
    }
}
