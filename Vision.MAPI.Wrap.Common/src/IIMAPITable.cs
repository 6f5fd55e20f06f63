/*
 * Wraps a MAPI table, a view of rows over stores, folders, messages or attachments. A typical
 * sequence picks columns with SetColumns, narrows the rows with Restrict and orders them with
 * SortTable. It then pages through them with QueryRows, moving the cursor with SeekRow, FindRow
 * and bookmarks. Categorized tables can be expanded and collapsed, and their collapsed state saved
 * and restored.
 */
using Vision.Common.Enums;

namespace Vision.MAPI.Wrap.Common;

public interface IIMAPITable : IIUnknown
{
    public SCODE GetLastError(
        uint hResult,
        uint ulFlags,
        out MMAPIERROR lppMAPIError);
    public SCODE Advise(
        uint ulEventMask,
        IIMAPIAdviseSink lpAdviseSink,
        out uint lpulConnection);
    public SCODE Unadvise(uint ulConnection);
    public SCODE GetStatus(
        out uint lpulTableStatus,
        out uint lpulTableType);
    public SCODE SetColumns(
        SSPropTagArray lpPropTagArray,
        uint ulFlags);
    public SCODE QueryColumns(
        uint ulFlags,
        out SSPropTagArray lpPropTagArray);
    public SCODE GetRowCount(
        uint ulFlags,
        out uint lpulCount);
    /// <summary>
    /// lRowCount is signed so the cursor can move backward from bkOrigin. lplRowsSought reports how
    /// far the cursor actually moved, which is smaller in size at either end of the table.
    /// </summary>
    public SCODE SeekRow(
        BOOKMARK bkOrigin,
        int lRowCount,
        out int lplRowsSought);
    /// <summary>
    /// Moves to the fractional position ulNumerator/ulDenominator. For example, 1 and 2 place the
    /// cursor about halfway through the table.
    /// </summary>
    public SCODE SeekRowApprox(
        uint ulNumerator,
        uint ulDenominator);
    public SCODE QueryPosition(
        out uint lpulRow,
        out uint lpulNumerator,
        out uint lpulDenominator);
    public SCODE FindRow(
        SSRestriction lpRestriction,
        BOOKMARK BkOrigin,
        DIRECTION ulFlags);
    public SCODE Restrict(
        SSRestriction lpRestriction,
        uint ulFlags);
    public SCODE FreeBookmark(uint bkPosition);
    public SCODE SortTable(
        SSSortOrderSet lpSortCriteria,
        uint ulFlags);
    public SCODE QuerySortOrder(
        out SSSortOrderSet lppSortCriteria);
    public SCODE QueryRows(
        int lRowCount,
        TBL ulFlags,
        out SSRowSet lppRows);
    public SCODE Abort();
    public SCODE ExpandRow(
        byte[] pbInstanceKey,
        int ulRowCount,
        uint ulFlags,
        out SSRowSet lppRows,
        out uint lpulMoreRows);
    public SCODE CollapseRow(
        byte[] pbInstanceKey,
        uint ulFlags,
        out uint lpulRowCount);
    public SCODE WaitForCompletion(
        uint ulFlags,
        uint ulTimeout,
        out uint lpulTableStatus);
    public SCODE GetCollapseState(
        uint ulFlags,
        uint cbInstanceKey,
        byte[] lpbInstanceKey,
        out uint lpcbCollapseState,
        out byte[] lppbCollapseState);
    public SCODE SetCollapseState(
        uint ulFlags,
        uint cbCollapseState,
        uint[] pbCollapseState,
        out uint lpbkLocation);
}
