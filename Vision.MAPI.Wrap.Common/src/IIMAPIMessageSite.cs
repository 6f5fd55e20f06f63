/*
 * Exposes the context a form runs in. It returns the session, store, folder, message and form
 * manager around the current message. It also creates, copies, moves, deletes, saves and submits
 * messages for the form, with view contexts and position rectangles kept as raw IntPtr values.
 */
using System;
using Vision.Common.Enums;

namespace Vision.MAPI.Wrap.Common;

public interface IIMAPIMessageSite : IIUnknown
{
    public SCODE GetSession(out IIMAPISession ppSession);
    public SCODE GetStore(out IIMsgStore ppStore);
    public SCODE GetFolder(out IIMAPIFolder ppFolder);
    public SCODE GetMessage(out IIMessage ppmsg);
    public SCODE GetFormManager(out IIMAPIFormMgr ppFormMgr);
    public SCODE NewMessage(
        uint fComposeInFolder,
        IIMAPIFolder pFolderFocus,
        IntPtr pPersistMessage,
        out IIMessage ppMessage,
        out IntPtr ppMessageSite,
        out IntPtr ppViewContext);
    public SCODE CopyMessage(IIMAPIFolder pFolderDestination);
    public SCODE MoveMessage(
        IIMAPIFolder pFolderDestination,
        IntPtr pViewContext,
        IntPtr prcPosRect);
    public SCODE DeleteMessage(
        IntPtr pViewContext,
        IntPtr prcPosRect);
    public SCODE SaveMessage();
    public SCODE SubmitMessage(uint ulFlags);
    public SCODE GetSiteStatus(out uint lpulStatus);
}
