/*
 * Extends the property interface with a message's attachments and recipients. Attachments are
 * listed in a table and opened, created or deleted by attachment number. Recipients are listed in
 * a table and changed in bulk through ModifyRecipients. The message itself can be submitted or
 * marked as read.
 */
using System;
using Vision.Common.Enums;

namespace Vision.MAPI.Wrap.Common;

public interface IIMessage : IIMAPIProp
{
    public SCODE GetAttachmentTable(
        uint ulFlags,
        out IIMAPITable lppTable);
    public SCODE OpenAttach(
        uint ulAttachmentNum,
        Guid lpInterface,
        uint ulFlags,
        out IIAttach lppAttach);
    public SCODE CreateAttach(
        Guid lpInterface,
        uint ulFlags,
        out uint lpulAttachmentNum,
        out IIAttach lppAttach);
    public SCODE DeleteAttach(
        uint ulAttachmentNum,
        uint ulUIParam,
        IIMAPIProgress lpProgress,
        uint ulFlags);
    
    public SCODE GetRecipientTable(
        uint ulFlags,
        out IIMAPITable lppTable);
    public SCODE ModifyRecipients(
        uint ulFlags,
        AADRLIST lpMods);
    public SCODE SubmitMessage(uint ulFlags);
    public SCODE SetReadFlag(uint ulFlags);
}
