/*
 * Byte-sized identifiers for the eight stored parts of a message, numbered 0 to 7. Every later
 * member is an alias that resolves to one of these eight values, so a switch can list each value
 * only once.
 */
using System;
using System.Runtime.InteropServices;

namespace Vision.Common.Storage
{
    [Serializable]
    [ComVisible(true)]
    public enum MessagePart : byte
    {
        /// <summary>
        /// Byte-sized part identifiers; values are persisted, so new parts must take new numbers
        /// rather than reuse old ones.
        /// </summary>
        MAPIMessage = 0,
        MAPIRecipients = 1,
        MAPIAttachments = 2,
        MAPIReceivers = 3,
        MAPINameID = 4,
        MAPISenders = 5,
        MAPINamedProperties = 6,
        MAPIBinaries = 7,
        // Other names of the eight parts above.
        MAPIMessagePart = MAPIMessage,
        MessageData = MAPIMessage,
        MessageProps = MAPIMessage,
        PropertyNonAttachments = MAPIMessage,
        RulesConnector = MAPIMessage,
        MAPIRecipientsPart = MAPIRecipients,
        RecipientData = MAPIRecipients,
        RecipientHeader = MAPIRecipients,
        MAPIAttachmentsPart = MAPIAttachments,
        Attachment = MAPIAttachments,
        AttachmentMetaData = MAPIAttachments,
        AttachmentHeader = MAPIAttachments,
        PropertyAttachments = MAPIAttachments,
        /// <summary>
        /// The receivers part is 3; PropertyToRecipients maps here, not to MAPIRecipients (1).
        /// </summary>
        MAPIReceiversPart = MAPIReceivers,
        Receivers = MAPIReceivers,
        ReceiversHeader = MAPIReceivers,
        PropertyToRecipients = MAPIReceivers,
        MAPINamedIDPart = MAPINameID,
        /// <summary>
        /// Recipients equals MAPINameID (4), not MAPIRecipients (1); RecipientData and
        /// RecipientHeader name the recipient part.
        /// </summary>
        Recipients = MAPINameID,
        MAPISendersPart = MAPISenders,
        Senders = MAPISenders,
        SendersHeader = MAPISenders,
        PropertySenders = MAPISenders,
        MAPINamedPropsPart = MAPINamedProperties,
        PropertyNamedTags = MAPINamedProperties,
        PublicConnector = MAPINamedProperties,
        MAPIBinariesPart = MAPIBinaries,
        /// <summary>
        /// Attachments equals MAPIBinaries (7), while Attachment, singular, equals MAPIAttachments
        /// (2).
        /// </summary>
        Attachments = MAPIBinaries,
        PropertyAttachmentData = MAPIBinaries,
        PropertyRawAttachments = MAPIBinaries,
    }
}
