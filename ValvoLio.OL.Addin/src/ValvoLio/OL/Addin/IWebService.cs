/*
 * Declares the archive calls the add-in's windows make: paged searches for messages and
 * attachments of one store, attachment and message streams opened and then read in pieces, and a
 * message's data opened by message ID and store key.
 */
using System;
using Vision.Common.Data;
using Vision.Common.Storage;
using ValvoLio.OL.Addin.Data;
using ValvoLio.OL.Addin.WebService.Archive;

namespace ValvoLio.OL.Addin
{
    /// <summary>
    /// The archive's web service as the add-in's windows use it.
    /// </summary>
    public interface IWebService
    {
        /// <summary>
        /// The search window passes the record key of the store shown in Outlook as id, with
        /// StoreSource.Exchange and a page size of 100.
        /// </summary>
        MessagePage SearchMessages(MessageSearch search, byte[] id, StoreSource storeType, uint pageSize);
        AttachmentPage SearchAttachments(AttachmentSearch search, byte[] id, StoreSource storeType, uint pageSize);
        void OpenAttachment(AttachmentToken token);
        StreamDataPage ReadAttachment(AttachmentToken token, int size);
        void OpenMessageStream(uint tag, MessageToken token);
        StreamDataPage ReadMessageStream(uint tag, MessageToken token, int size);
        MessageDataSet OpenMessageDataSet(long messageID, Guid storeKey);
        IDataPage OpenMessageIData(long messageID, Guid storeKey);
    }
}
