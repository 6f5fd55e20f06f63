/*
 * Wraps a form manager, which maps message classes to forms, lets the user pick forms or form
 * containers, and loads or creates form objects. Arrays of form information, message sites and
 * view contexts travel as raw nint pointers. Folders, messages and resolved forms use the wrapper
 * interfaces.
 */
using System;
using Vision.Common.Enums;

namespace Vision.MAPI.Wrap.Common;

public interface IIMAPIFormMgr : IIUnknown
{
    /// <summary>
    /// riid names the interface requested on the loaded form. ppvObj comes back as a raw pointer,
    /// not as an IIUnknown wrapper.
    /// </summary>
    public SCODE LoadForm(
        uint ulUIParam,
        uint ulFlags,
        string lpszMessageClass,
        uint ulMessageStatus,
        uint ulMessageFlags,
        IIMAPIFolder pFolderFocus,
        nint pMessageSite,
        IIMessage pmsg,
        nint pViewContext,
        Guid riid,
        out nint ppvObj);
    public SCODE ResolveMessageClass(
        string szMsgClass,
        uint ulFlags,
        IIMAPIFolder pFolderFocus,
        out IIMAPIFormInfo ppResult);
    /// <summary>
    /// Resolves several message classes in one call. The resulting array is a native pointer of the
    /// same kind that CalcFormPropSet and SelectMultipleForms take as pfrminfoarray.
    /// </summary>
    public SCODE ResolveMultipleMessageClasses(
        string[] pMsgClasses,
        uint ulFlags,
        IIMAPIFolder pFolderFocus,
        out nint ppfrminfoarray);
    public SCODE CalcFormPropSet(
        nint pfrminfoarray,
        uint ulFlags,
        out nint ppResults);
    public SCODE CreateForm(
        uint ulUIParam,
        uint ulFlags,
        nint pfrminfoToActivate,
        Guid refiidToAsk,
        out IIUnknown ppvObj);
    public SCODE SelectForm(
        uint ulUIParam,
        uint ulFlags,
        string pszTitle,
        IIMAPIFolder pfld,
        out nint ppfrminfoReturned);
    public SCODE SelectMultipleForms(
        uint ulUIParam,
        uint ulFlags,
        string pszTitle,
        IIMAPIFolder pfld,
        nint pfrminfoarray,
        out nint ppfrminfoarray);
    public SCODE SelectFormContainer(
        uint ulUIParam,
        uint ulFlags,
        out IIUnknown lppfcnt);
    public SCODE OpenFormContainer(
        uint hfrmreg,
        IIUnknown lpunk,
        out IIUnknown lppfcnt);
    public SCODE PrepareForm(
        uint ulUIParam,
        uint ulFlags,
        nint pfrmiInfo);
    public SCODE IsInConflict(
        uint ulMessageFlags,
        uint ulMessageStatus,
        string szMessageClass,
        IIMAPIFolder pFolderFocus);
}
