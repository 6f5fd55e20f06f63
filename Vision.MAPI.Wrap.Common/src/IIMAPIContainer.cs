/*
 * Defines the contract for containers, which extend IIMAPIProp. A container hands out tables of
 * its contents and its child containers, opens the entries it holds, and stores and reports search
 * criteria. Every member reports its outcome as an SCODE and returns objects through out
 * parameters.
 */
using System;
using Vision.Common.Enums;

namespace Vision.MAPI.Wrap.Common;

public interface IIMAPIContainer : IIMAPIProp
{
    public SCODE GetContentsTable(
        uint ulFlags,
        out IIMAPITable lppTable);

    public SCODE GetHierarchyTable(
        HIERARCHYTABLE ulFlags,
        out IIMAPITable lppTable);
    public SCODE OpenEntry(
        EENTRYID lpEntryID,
        Guid lpInterface,
        uint ulFlags,
        out ObjectType lpulObjType,
        out IIUnknown lppUnk);
    public SCODE SetSearchCriteria(
        SSRestriction lpRestriction,
        SSBinaryArray lpContainerList,
        uint ulSearchFlags);
    public SCODE GetSearchCriteria(
        uint ulFlags,
        out SSRestriction lppRestriction,
        out SSBinaryArray lppContainerList,
        out uint lpulSearchState);
}
