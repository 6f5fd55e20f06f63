using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace ValvoLio.OL.Addin.UI
{
    /// <summary>
    /// Archived attachments downloaded to a file, then opened with the program the shell has for
    /// them or kept where the user saved them.
    /// </summary>
    static class AttachmentList
    {
        /// <summary>
        /// A failed download leaves no file behind. False when nothing was downloaded or opened.
        /// </summary>
        internal static bool DownLoadAndShowAttachment(int attachmentID, long messageID, Guid storeKey, string path, bool show, long size, IWebService webService, IWin32Window owner)
        {
            bool done;
            using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write))
                done = Common.DownLoadFile(fs, attachmentID, messageID, storeKey, size, owner, webService);
            if (!done)
            {
                File.Delete(path);
            }
            else if (show)
            {
                Common.WaitingForOpenItem = true;
                try
                {
                    Open(path);
                }
                catch (Exception ex)
                {
                    Common.WaitingForOpenItem = false;
                    MessageBox.Show(ex.Message);
                    done = false;
                }
            }
            return done;
        }

        /// <summary>
        /// Has the shell open the file with the program it has for the file's type; where there is
        /// no Windows shell, the desktop's opener (xdg-open) does that.
        /// </summary>
        internal static void Open(string path)
        {
            ProcessStartInfo info = Environment.OSVersion.Platform == PlatformID.Unix
                ? new ProcessStartInfo("xdg-open", "\"" + path + "\"") { UseShellExecute = false }
                : new ProcessStartInfo(path);
            using (Process.Start(info))
            {
            }
        }

        /// <summary>
        /// Asks where to save the attachment, offering its display name.
        /// </summary>
        internal static bool DownLoadAndSaveAttachment(int attachmentID, long messageID, Guid storeKey, long size, string displayName, IWin32Window owner, IWebService webService)
        {
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.FileName = displayName;
                if (dialog.ShowDialog(owner) != DialogResult.OK)
                    return false;
                return DownLoadAndShowAttachment(attachmentID, messageID, storeKey, dialog.FileName, false, size, webService, owner);
            }
        }
    }
}
