/*
 * Shows the Item children of one section as MAPI table rows. Rows wraps each item in a new
 * XMLProperties on every call, so each call sees the document as it is now. Row and Add let
 * message code find an item by its number or create one. A cursor, _Position, indexes the items in
 * document order and is moved by SeekRow and QueryRows. SetColumns picks which values a row
 * returns.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using Vision.Common.Enums;
using Vision.Common.Product;
using Vision.MAPI.Wrap.Common;

namespace Vision.MAPI.XML
{
    /// <summary>
    /// A table over the Item elements of a section (recipients or attachments), read in document
    /// order. Without SetColumns a row holds every property of its item; with it, one value per
    /// column, PT_ERROR where the item lacks the property. Sorting, restrictions and notifications
    /// are not supported.
    /// </summary>
    public class XMLTable : IIMAPITable
    {
        private XMLMessage _Message;
        private XmlElement _Section;
        /// <summary>
        /// Passed to each row, so its computed number reads as a property and is listed among its
        /// tags.
        /// </summary>
        private PropTag _NumberTag;
        /// <summary>
        /// Taken from the constructor and used when listing tags, so string tags follow
        /// MAPI_UNICODE.
        /// </summary>
        private MAPIDEF _Flags;
        /// <summary>
        /// Null until SetColumns; with null, each row lists its own properties.
        /// </summary>
        private PropTag[] _Columns;
        /// <summary>
        /// An index from 0 to the row count; SeekRow keeps it in that range.
        /// </summary>
        private int _Position;

        internal XMLTable(XMLMessage message, XmlElement section, PropTag numberTag, uint flags)
        {
            _Message = message;
            _Section = section;
            _NumberTag = numberTag;
            _Flags = (MAPIDEF)flags;
        }

        public XmlElement Section
        {
            get { return _Section; }
        }

        private List<XMLProperties> Rows()
        {
            // Rebuilt on each call, so every table operation scans the whole section.
            List<XMLProperties> rows = new List<XMLProperties>();
            foreach (XmlElement item in XMLProperties.Elements(_Section, Constants.NODE_TABLE_ITEM))
                rows.Add(new XMLProperties(_Message, item, _NumberTag));
            return rows;
        }

        internal XMLProperties Row(uint number)
        {
            // Returns the first item with this number, or null; an item with a malformed number
            // attribute throws.
            foreach (XMLProperties row in Rows())
            {
                if (row.Number == number)
                    return row;
            }
            return null;
        }

        /// <summary>
        /// The new item is numbered one past the highest number in use.
        /// </summary>
        internal XMLProperties Add()
        {
            // Items numbered 0, 1 and 5 give 6, and an empty table gives 0; gaps are not reused.
            uint number = 0;
            foreach (XMLProperties row in Rows())
                number = Math.Max(number, row.Number + 1);
            XmlElement item = _Section.OwnerDocument.CreateElement(Constants.NODE_TABLE_ITEM);
            item.SetAttribute(Constants.NODE_TABLE_ITEM_NUMBER, XmlConvert.ToString(number));
            _Section.AppendChild(item);
            return new XMLProperties(_Message, item, _NumberTag);
        }

        private SSPropValue[] Values(XMLProperties row)
        {
            // Without set columns, rows can differ in length and order; a column the item lacks
            // gives a PT_ERROR value with MAPI_E_NOT_FOUND.
            PropTag[] columns = _Columns ?? row.GetPropList(_Flags);
            SSPropValue[] values = new SSPropValue[columns.Length];
            for (int i = 0; i < columns.Length; i++)
                values[i] = row.GetValue(columns[i]);
            return values;
        }

        #region IIMAPITable Members

        public SCODE GetLastError(uint hResult, uint ulFlags, out MMAPIERROR lppMAPIError)
        {
            lppMAPIError = new MMAPIERROR();
            lppMAPIError.LowLevelError = (SCODE)hResult;
            return SCODE.S_OK;
        }

        public SCODE SetColumns(SSPropTagArray lpPropTagArray, uint ulFlags)
        {
            // The caller's array is kept, not copied, and ulFlags is not used.
            _Columns = lpPropTagArray.aulPropTag;
            return SCODE.S_OK;
        }

        /// <summary>
        /// TBL_ALL_COLUMNS (1) lists every property found in the rows, as does a table whose
        /// columns were never set.
        /// </summary>
        public SCODE QueryColumns(uint ulFlags, out SSPropTagArray lpPropTagArray)
        {
            List<PropTag> columns = new List<PropTag>();
            // Without TBL_ALL_COLUMNS, set columns are returned as they are; otherwise tags from
            // every row are merged in first-seen order, and one id under two types is listed
            // twice.
            if ((_Columns != null) && ((ulFlags & (uint)TBL.TBL_ALL_COLUMNS) == 0))
            {
                columns.AddRange(_Columns);
            }
            else
            {
                foreach (XMLProperties row in Rows())
                {
                    foreach (PropTag tag in row.GetPropList(_Flags))
                    {
                        if (!columns.Contains(tag))
                            columns.Add(tag);
                    }
                }
            }
            lpPropTagArray = new SSPropTagArray(columns.ToArray());
            return SCODE.S_OK;
        }

        public SCODE GetRowCount(uint ulFlags, out uint lpulCount)
        {
            // Counted again on each call, so added items show at once.
            lpulCount = (uint)Rows().Count;
            return SCODE.S_OK;
        }

        public SCODE SeekRow(BOOKMARK bkOrigin, int lRowCount, out int lplRowsSought)
        {
            int count = Rows().Count;
            // Any bookmark other than beginning or end counts from the cursor.
            int start = (bkOrigin == BOOKMARK.BOOKMARK_BEGINNING) ? 0 : ((bkOrigin == BOOKMARK.BOOKMARK_END) ? count : _Position);
            // With 5 rows, the cursor at 3 and 4 asked for, the target is clamped to 5 and 2 rows
            // are reported; from the end, -2 gives 3 and reports -2.
            int target = Math.Max(0, Math.Min(count, start + lRowCount));
            lplRowsSought = target - start;
            _Position = target;
            return SCODE.S_OK;
        }

        public SCODE QueryPosition(out uint lpulRow, out uint lpulNumerator, out uint lpulDenominator)
        {
            lpulRow = (uint)_Position;
            lpulNumerator = (uint)_Position;
            // Reported as the cursor over the row count; an empty table gives a denominator of 0.
            lpulDenominator = (uint)Rows().Count;
            return SCODE.S_OK;
        }

        /// <summary>
        /// Reads forward from the cursor; TBL_NOADVANCE leaves the cursor where it was.
        /// </summary>
        public SCODE QueryRows(int lRowCount, TBL ulFlags, out SSRowSet lppRows)
        {
            List<XMLProperties> rows = Rows();
            List<SSRow> result = new List<SSRow>();
            // With the cursor at 4 of 5 rows and 10 asked for, one row is returned; a count of
            // zero or less returns none.
            for (int i = _Position; (i < rows.Count) && (result.Count < lRowCount); i++)
                result.Add(new SSRow(Values(rows[i])));
            if ((ulFlags & TBL.TBL_NOADVANCE) == 0)
                _Position += result.Count;
            lppRows = new SSRowSet(result.ToArray());
            return SCODE.S_OK;
        }

        public SCODE Advise(uint ulEventMask, IIMAPIAdviseSink lpAdviseSink, out uint lpulConnection)
        {
            // Output values are set to zero or null before failing, here and in the other
            // unsupported members below.
            lpulConnection = 0;
            return SCODE.MAPI_E_NO_SUPPORT;
        }

        public SCODE Unadvise(uint ulConnection)
        {
            return SCODE.MAPI_E_NO_SUPPORT;
        }

        public SCODE GetStatus(out uint lpulTableStatus, out uint lpulTableType)
        {
            lpulTableStatus = 0;
            lpulTableType = 0;
            return SCODE.MAPI_E_NO_SUPPORT;
        }

        public SCODE SeekRowApprox(uint ulNumerator, uint ulDenominator)
        {
            return SCODE.MAPI_E_NO_SUPPORT;
        }

        public SCODE FindRow(SSRestriction lpRestriction, BOOKMARK BkOrigin, DIRECTION ulFlags)
        {
            return SCODE.MAPI_E_NO_SUPPORT;
        }

        public SCODE Restrict(SSRestriction lpRestriction, uint ulFlags)
        {
            return SCODE.MAPI_E_NO_SUPPORT;
        }

        public SCODE FreeBookmark(uint bkPosition)
        {
            return SCODE.MAPI_E_NO_SUPPORT;
        }

        public SCODE SortTable(SSSortOrderSet lpSortCriteria, uint ulFlags)
        {
            return SCODE.MAPI_E_NO_SUPPORT;
        }

        public SCODE QuerySortOrder(out SSSortOrderSet lppSortCriteria)
        {
            lppSortCriteria = null;
            return SCODE.MAPI_E_NO_SUPPORT;
        }

        public SCODE Abort()
        {
            return SCODE.MAPI_E_NO_SUPPORT;
        }

        public SCODE ExpandRow(byte[] pbInstanceKey, int ulRowCount, uint ulFlags, out SSRowSet lppRows, out uint lpulMoreRows)
        {
            lppRows = null;
            lpulMoreRows = 0;
            return SCODE.MAPI_E_NO_SUPPORT;
        }

        public SCODE CollapseRow(byte[] pbInstanceKey, uint ulFlags, out uint lpulRowCount)
        {
            lpulRowCount = 0;
            return SCODE.MAPI_E_NO_SUPPORT;
        }

        public SCODE WaitForCompletion(uint ulFlags, uint ulTimeout, out uint lpulTableStatus)
        {
            lpulTableStatus = 0;
            return SCODE.MAPI_E_NO_SUPPORT;
        }

        public SCODE GetCollapseState(uint ulFlags, uint cbInstanceKey, byte[] lpbInstanceKey, out uint lpcbCollapseState, out byte[] lppbCollapseState)
        {
            lpcbCollapseState = 0;
            lppbCollapseState = null;
            return SCODE.MAPI_E_NO_SUPPORT;
        }

        public SCODE SetCollapseState(uint ulFlags, uint cbCollapseState, uint[] pbCollapseState, out uint lpbkLocation)
        {
            lpbkLocation = 0;
            return SCODE.MAPI_E_NO_SUPPORT;
        }

        #endregion

        #region IIUnknown Members

        public IntPtr COMPointer
        {
            // No COM object stands behind the table, so the pointer is zero.
            get { return IntPtr.Zero; }
        }

        public InterfaceType InterfaceType
        {
            get { return InterfaceType.XML; }
        }

        public void Dispose()
        {
        }

        #endregion
    }
}
