/*
 * Stored kinds of store log entries, numbered 1 to 4, with aliases that each map to one of those
 * four values.
 */
using System;
using System.Runtime.InteropServices;

namespace Vision.Common.Storage
{
    [Serializable]
    [ComVisible(true)]
    public enum StoreLogEntryType
    {
        /// <summary>
        /// Values start at 1; searching and requesting entries pair for messages and attachments.
        /// </summary>
        SearchingForeignMessages = 1,
        SearchingForeignAttachmentens = 2,
        RequestingForeignMessage = 3,
        RequestingForeignAttachmentent = 4,
        MessageSearch = SearchingForeignMessages,
        /// <summary>
        /// Search and MessageSearch are both 1, so Search covers message searches only; attachment
        /// searches are AttachmentSearch (2).
        /// </summary>
        Search = SearchingForeignMessages,
        AttachmentSearch = SearchingForeignAttachmentens,
        MessageRequested = RequestingForeignMessage,
        OpenMessage = RequestingForeignMessage,
        AttachmentRequested = RequestingForeignAttachmentent,
        OpenAttachment = RequestingForeignAttachmentent,
    }
}
