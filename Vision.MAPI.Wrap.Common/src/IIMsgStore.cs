/*
 * Represents a message store that has been opened. It opens entries by identifier, compares
 * identifiers, maps message classes to receive folders and accepts notification sinks. The other
 * members cover submission and delivery, from the outgoing queue and message lock state to
 * finished messages and new-mail notices, plus StoreLogoff.
 */
using System;
using Vision.Common.Enums;

namespace Vision.MAPI.Wrap.Common;

public interface IIMsgStore : IIMAPIProp
{
    public SCODE Advise(
        EENTRYID lpEntryID,
        uint ulEventMask,
        IIMAPIAdviseSink lpAdviseSink,
        out uint lpulConnection);
    public SCODE Unadvise(uint ulConnection);
    public SCODE CompareEntryIDs(
        EENTRYID lpEntryID1,
        EENTRYID lpEntryID2,
        uint ulFlags,
        out uint lpulResult);
    public SCODE OpenEntry(
        EENTRYID lpEntryID,
        Guid lpInterface,
        uint ulFlags,
        out ObjectType lpulObjType,
        out IIUnknown lppUnk);
    public SCODE SetReceiveFolder(
        string lpszMessageClass,
        uint ulFlags,
        EENTRYID lpEntryID);
    public SCODE GetReceiveFolder(
        string lpszMessageClass,
        uint ulFlags,
        out EENTRYID lppEntryID,
        out string lppszExplicitClass);
    /// <summary>
    /// lpulFlags is ref because it carries the logoff options in and the resulting flags back out.
    /// </summary>
    public SCODE StoreLogoff(ref uint lpulFlags);
    public void AbortSubmit(
        EENTRYID lpEntryID,
        uint ulFlags);
    public SCODE GetOutgoingQueue(
        uint ulFlags,
        out IIMAPITable lppTable);
    public SCODE SetLockState(
        IIMessage lpMessage,
        uint ulLockState);
    public SCODE FinishedMsg(
        uint ulFlags,
        EENTRYID lpEntryID);
    public SCODE NotifyNewMail(
        nint lpNotification);
}
