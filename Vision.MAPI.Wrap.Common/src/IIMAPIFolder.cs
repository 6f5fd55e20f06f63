/*
 * Extends the container contract with the folder operations of MAPI's IMAPIFolder. These create,
 * copy, delete and flag messages, manage subfolders, track status per message and empty the
 * folder. Batches of messages are passed as an SSBinaryArray of entry identifiers. Longer
 * operations take a UI parameter and a progress object.
 */
using System;
using Vision.Common.Enums;

namespace Vision.MAPI.Wrap.Common;

public interface IIMAPIFolder : IIMAPIContainer
{
    public SCODE CreateMessage(
        Guid lpInterface,
        uint ulFlags,
        out IIMessage lppMessage);
    public SCODE CopyMessages(
        SSBinaryArray lpMsgList,
        Guid lpInterface,
        IIUnknown lpDestFolder,
        uint ulUIParam,
        IIMAPIProgress lpProgress,
        uint ulFlags);
    public SCODE DeleteMessages(
        SSBinaryArray lpMsgList,
        uint ulUIParam,
        IIMAPIProgress lpProgress,
        uint ulFlags);
    public SCODE CreateFolder(
        FOLDER ulFolderType,
        string lpszFolderName,
        string lpszFolderComment,
        Guid lpInterface,
        FOLDER ulFlags,
        out IIUnknown lppFolder);
    public SCODE CopyFolder(
        EENTRYID lpEntryID,
        Guid lpInterface,
        IIUnknown lpDestFolder,
        string lpszNewFolderName,
        uint ulUIParam,
        IIMAPIProgress lpProgress,
        uint ulFlags);
    public SCODE DeleteFolder(
        EENTRYID lpEntryID,
        uint ulUIParam,
        IIMAPIProgress lpProgress,
        uint ulFlags);
    public SCODE SetReadFlags(
        SSBinaryArray lpMsgList,
        uint ulUIParam,
        IIMAPIProgress lpProgress,
        uint ulFlags);
    public SCODE GetMessageStatus(
        EENTRYID lpEntryID,
        uint ulFlags,
        out uint lpulMessageStatus);
    /// <summary>
    /// ulNewStatusMask selects which status bits ulNewStatus may change. The previous status word
    /// comes back in lpulOldStatus, so a caller can put it back later.
    /// </summary>
    public SCODE SetMessageStatus(
        EENTRYID lpEntryID,
        uint ulNewStatus,
        uint ulNewStatusMask,
        out uint lpulOldStatus);
    public SCODE SaveContentsSort(
        SSSortOrderSet lpSortCriteria,
        uint ulFlags);
    /// <summary>
    /// Takes the progress object as a raw nint handle rather than an IIMAPIProgress wrapper, so
    /// callers pass the native pointer directly.
    /// </summary>
    public SCODE EmptyFolder(
        uint ulUIParam,
        nint lpProgress,
        uint ulFlags);
}
