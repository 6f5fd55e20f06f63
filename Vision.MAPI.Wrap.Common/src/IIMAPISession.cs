/*
 * Models a MAPI session that is logged on, the entry point for opening the message store table,
 * stores, the address book, profile sections and the status table. It also compares and opens
 * entries by identifier, registers notification sinks, reports the user's identity and ends
 * through Logoff. Most members return a plain int status. GetMsgStoresTable and OpenMsgStore
 * return SCODE.
 */
using System;
using Vision.Common.Enums;

namespace Vision.MAPI.Wrap.Common;

public interface IIMAPISession : IIUnknown
{
    public int GetLastError(
        uint hResult,
        uint ulFlags,
        out MMAPIERROR lppMAPIError);
    /// <summary>
    /// Opens the table that lists the available message stores. An entry ID read from one of its
    /// rows is what OpenMsgStore takes as lpEntryID.
    /// </summary>
    public SCODE GetMsgStoresTable(
        uint ulFlags,
        out IIMAPITable lppTable);
    public SCODE OpenMsgStore(
        uint ulUIParam,
        EENTRYID lpEntryID,
        Guid lpInterface,
        uint ulFlags,
        out IIMsgStore lppMDB);
    public int OpenAddressBook(
        uint ulUIParam,
        Guid lpInterface,
        uint ulFlags,
        out IIAddrBook lppAdrBook);
    public int OpenProfileSection(
        MMAPIUID lpUID,
        Guid lpInterface,
        uint ulFlags,
        out IIProfSect lppProfSect);
    public int GetStatusTable(
        uint ulFlags,
        out IIMAPITable lppTable);
    public int OpenEntry(
        EENTRYID lpEntryID,
        Guid lpInterface,
        uint ulFlags,
        out uint lpulObjType,
        out IIUnknown lppUnk);
    public int CompareEntryIDs(
        EENTRYID lpEntryID1,
        EENTRYID lpEntryID2,
        uint ulFlags,
        out uint lpulResult);
    /// <summary>
    /// Returns a connection number in lpulConnection. That number is later passed to Unadvise to
    /// stop notifications to lpAdviseSink.
    /// </summary>
    public int Advise(
        EENTRYID lpEntryID,
        uint ulEventMask,
        IIMAPIAdviseSink lpAdviseSink,
        out uint lpulConnection);
    public int Unadvise(uint ulConnection);
    public int MessageOptions(
        uint ulUIParam,
        uint ulFlags,
        string lpszAdrType,
        IIMessage lpMessage);
    public int QueryDefaultMessageOpt(
        string lpszAdrType,
        uint ulFlags,
        out SSPropValue[] lppOptions);
    public int EnumAdrTypes(
        uint ulFlags,
        out string[] lpppszAdrTypes);
    public int QueryIdentity(out EENTRYID lppEntryID);
    public int Logoff(
        uint ulUIParam,
        uint ulFlags,
        uint ulReserved);
    public int SetDefaultStore(
        int ulFlags,
        EENTRYID lpEntryID);
    public int AdminServices(
        uint ulFlags,
        out IIMsgServiceAdmin lppServiceAdmin);
    public int ShowForm(
        uint ulUIParam,
        IIMsgStore lpMsgStore,
        IIMAPIFolder lpParentFolder,
        Guid lpInterface,
        uint ulMessageToken,
        IIMessage lpMessageSent,
        uint ulFlags,
        uint ulMessageStatus,
        uint ulMessageFlags,
        uint ulAccess,
        string lpszMessageClass);
    /// <summary>
    /// Yields a message token in lpulMessageToken, which ShowForm takes as ulMessageToken.
    /// </summary>
    public int PrepareForm(
        Guid lpInterface,
        IIMessage lpMessage,
        out uint lpulMessageToken);
}
