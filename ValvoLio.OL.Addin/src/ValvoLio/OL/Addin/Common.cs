/*
 * Keeps a process-wide flag that says whether the add-in is waiting for an item to open. It also
 * downloads one archived attachment into a stream the caller supplies, through a modal progress
 * window, and reports the outcome as a bool. Any failure is shown to the user in a message box
 * rather than thrown.
 */
using System;
using System.Windows.Forms;
using System.IO;
using ValvoLio.OL.Addin.WebService.PB;
using System.Security.Principal;
using Vision.MAPI.Wrap.Common;
using ValvoLio.OL.Addin.WebService.PB.Result;

namespace ValvoLio.OL.Addin
{
    /// <summary>
    /// Summary description for Common.
    /// </summary>
    class Common
    {
        public Common() { }

        /// <summary>
        /// Static, so every caller in the process shares this one value; it starts false and
        /// changes only through the property.
        /// </summary>
        private static bool _WaitingForOpenItem = false;
        public static bool WaitingForOpenItem
        {
            get
            {
                return _WaitingForOpenItem;
            }
            set
            {
                _WaitingForOpenItem = value;
            }
        }

        /// <summary>
        /// The decoder of the add-in's hidden strings. Its decoding is not part of this source: a
        /// string is given back as it is stored.
        /// </summary>
        internal static string o(string value)
        {
            return value;
        }

        /// <summary>
        /// The indicator writes into fs, and this method neither closes nor rewinds it, so the
        /// caller owns the stream afterwards.
        /// </summary>
        internal static bool DownLoadFile(FileStream fs, int attachmentID, long messageID, Guid storeKey, long size, IWin32Window handle, IWebService webService)
        {

            bool retVal = false;            

            try
            {
                AttachmentDownloadIndicator indicator =
                    new AttachmentDownloadIndicator(webService, attachmentID, messageID, storeKey, fs, size);

                DialogResult result = indicator.ShowDialog(handle);

                // Success needs both an OK result and no error recorded by the indicator.
                if (result == DialogResult.OK &&
                    indicator.LastError == null)
                {
                    retVal = true;
                }
                else if (indicator.LastError != null)
                {
                    // This branch also catches a dialog that ended in OK but recorded an error, so
                    // that case returns false and the error's message is shown.
                    retVal = false;
                    MessageBox.Show(indicator.LastError.Message);
                }
                else
                {
                    // Any other result with no error, such as the window being closed or
                    // cancelled, returns false without a message.
                    retVal = false;
                }
            }
            catch (Exception ex)
            {
                // An exception from creating or showing the window is reported the same way as an
                // indicator error.
                retVal = false;
                MessageBox.Show(ex.Message);
            }

            return retVal;            
        }        
    }
}
