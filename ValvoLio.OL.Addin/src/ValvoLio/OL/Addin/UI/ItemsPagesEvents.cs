using System;
using System.Data;
using Vision.Common.Data;

namespace ValvoLio.OL.Addin.UI
{
    public delegate IWebService RequestWebService_EventHandler(object sender);
    public delegate void AttachementMasterRowExpanding_EventHandler(object sender, DataRow attachment);
    public delegate void AttachementMasterRowExpanded_EventHandler(object sender, DataRow attachment);
    public delegate void AttachmentsDataViewChanged_EventHandler(object sender, DataView view);
    public delegate void MessageDataViewChanged_EventHandler(object sender, DataView view);
    public delegate void MessageViewDoubleClick_EventHandler(object sender, DataRow message);
    public delegate void MessageViewMessageDataRequesting_EventHandler(object sender, MessageViewMessageDataRequestingEventArgs e);
    public delegate void MessageViewMessageRowNeedsSync_EventHandler(object sender, DataRow message);
    public delegate void AttachmentViewDoubleClick_EventHandler(object sender, DataRow attachment);
    public delegate void ContextMenuPoppedUp_EventHandler(object sender, DataRow row);

    /// <summary>
    /// The page asks its host for the whole of a message to preview; the host sets MessageData.
    /// </summary>
    public class MessageViewMessageDataRequestingEventArgs : EventArgs
    {
        public MessageViewMessageDataRequestingEventArgs(long messageID, Guid storeKey)
        {
            MessageID = messageID;
            StoreKey = storeKey;
        }

        public long MessageID { get; private set; }
        public Guid StoreKey { get; private set; }
        public MessageDataSet MessageData { get; set; }
    }

    /// <summary>
    /// Images a host may give the page for the item types of its rows.
    /// </summary>
    public interface IMessageItemImages
    {
    }
}
