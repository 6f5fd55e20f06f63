/*
 * Base property contract shared by folders, messages, stores, form info and status objects. It
 * reads, writes, deletes and copies tagged property values, and converts between named properties
 * and property IDs. Changes made with SetProps or DeleteProps are committed through SaveChanges.
 */
using System;
using Vision.Common.Enums;

namespace Vision.MAPI.Wrap.Common;

public interface IIMAPIProp : IIUnknown
{
    public SCODE GetLastError(
        uint hResult,
        uint ulFlags,
        out MMAPIERROR lppMAPIError);
    public SCODE SaveChanges(uint ulFlags);
    public SCODE GetProps(
        SSPropTagArray lpPropTagArray,
        MAPIDEF ulFlags,
        out SSPropValue[] lppPropArray);
    public SCODE GetPropList(
        MAPIDEF ulFlags,
        out SSPropTagArray lppPropTagArray);
    public SCODE OpenProperty(
        PropTag ulPropTag,
        Guid lpiid,
        uint ulInterfaceOptions,
        MAPIDEF ulFlags,
        out IIUnknown lppUnk);
    /// <summary>
    /// lppProblems is passed by ref and receives failures for individual properties, so a call can
    /// succeed overall while some values were not set.
    /// </summary>
    public SCODE SetProps(
      SSPropValue[] lpPropArray,
      ref SSPropProblemArray lppProblems);
    public SCODE DeleteProps(
        SSPropTagArray lpPropTagArray,
        ref SSPropProblemArray lppProblems);
    /// <summary>
    /// rgiidExclude and lpExcludeProps name the interfaces and properties left out of the copy.
    /// CopyProps works the other way and lists only the tags to include.
    /// </summary>
    public SCODE CopyTo(
        Guid[] rgiidExclude,
        SSPropTagArray lpExcludeProps,
        uint ulUIParam,
        IntPtr lpProgress,
        Guid lpInterface,
        IIUnknown lpDestObj,
        uint ulFlags,
        ref SSPropProblemArray lppProblems);
    public SCODE CopyProps(
        SSPropTagArray lpIncludeProps,
        uint ulUIParam,
        IntPtr lpProgress,
        Guid lpInterface,
        IIUnknown lpDestObj,
        uint ulFlags,
        ref SSPropProblemArray lppProblems);
    public SCODE GetNamesFromIDs(
        ref SSPropTagArray lppPropTags,
        Guid lpPropSetGuid,
        uint ulFlags,
        out MMAPINAMEID[] lpppPropNames);
    public SCODE GetIDsFromNames(
        MMAPINAMEID[] lppPropNames,
        uint ulFlags,
        out SSPropTagArray lppPropTags);
}
