/*
 * Exposes a message's attachment table as a CSCTable whose rows are wrapped as CSCAttachment
 * objects sharing the collection's Parent, Store and CSCSession. Current, FindFirst and FindNext
 * wrap table rows. Open and Add call the parent's COM object, cast to IIMessage, to open or create
 * an attachment. FreshRow rescans the whole table for the row whose attachment number matches a
 * given row and returns a filtered copy, using GetVal to read property values.
 */
using System;
using System.Collections.Generic;

using Vision.Common;
using Vision.Common.Enums;

using Vision.MAPI.Wrap.Common;
using Vision.MAPI.Wrap.Client;

using Vision.MAPI.CSharp.Client.Values;
using Vision.MAPI.CSharp.Client.Items;

using System.Runtime.InteropServices;

namespace Vision.MAPI.CSharp.Client.Collections
{
    public class CSCAttachmentCollection : CSCTable
    {
        /// <summary>
        /// Each read wraps the base table's current row in a new CSCAttachment, so two reads give
        /// two distinct objects over the same row.
        /// </summary>
        public override object Current
        {
            get
            {
                var row = (SSRow)base.Current;

                return new CSCAttachment(row, this.Parent, this.Store, this.CSCSession);
            }
        }
        internal CSCAttachmentCollection(IIMAPITable table, CSCProperties parent, CSCMsgStore store, CSCSession session)
            : base(table, parent, store, session)
        {
        }

        public CSCRow FreshRow(CSCRow oldRow)
        {
            SSRowSet set = null;

            // A row without PR_ATTACH_NUM gets -1. The match below needs a number above -1, so
            // such a row makes the scan run to the end and return null.
            var searchNumber = (int)this.GetVal(oldRow.Row, PropTag.PR_ATTACH_NUM, -1);

            // The caller's table position is saved here and written back in the finally block,
            // whether the search returns a row, throws or finds nothing.
            uint pos = this.Position;
            try
            {
                this.Position = 0;
                do
                {
                    // Rows are read in batches of 50, starting from position 0, until a batch
                    // comes back empty; a table of 120 rows takes batches of 50, 50 and 20 and
                    // then an empty one.
                    base.Table.QueryRows(50, TBL.NONE, out set);
                    if (set.cRows > 0)
                    {
                        foreach (var r in set.aRow)
                        {
                            var attachNumber = (int)this.GetVal(r, PropTag.PR_ATTACH_NUM, -1);
                            if ((attachNumber > -1) && (attachNumber == searchNumber))
                            {
                                // The copy keeps only properties whose type is not PT_ERROR, and
                                // for a tag that appears twice only the first occurrence is kept.
                                var rowDict = new Dictionary<PropTag, SSPropValue>();
                                foreach (var prop in r.lpProps)
                                {
                                    if (ToolBox.IdentifyDataType(prop.ulPropTag) != DataType.PT_ERROR)
                                    {
                                        if (!rowDict.ContainsKey(prop.ulPropTag))
                                        {
                                            rowDict.Add(prop.ulPropTag, prop);
                                        }
                                    }
                                }
                                var props = new List<SSPropValue>(rowDict.Values);
                                var ssrow = new SSRow(props.ToArray());
                                var scrow = new CSCRow(ssrow);
                                
                                return scrow;
                            }
                        }
                    }
                } while (set.cRows > 0);
            }
            catch
            {
                throw;
            }
            finally
            {
                this.Position = pos;
            }

            return null;
        }

        /// <summary>
        /// Scans the row's props in order and returns the value of the first one carrying the tag,
        /// or defVal when none does.
        /// </summary>
        private object GetVal(SSRow row, PropTag tag, object defVal)
        {
            foreach (var prop in row.lpProps)
            {
                if (prop.ulPropTag == tag)
                {
                    return prop.TagValue;
                }
            }
            return defVal;
        }
        public CSCAttachment Open(uint number)
        {
            var msg = (IIMessage)Parent.COMObject;

            IIAttach att = null;
            CSCAttachment item = null;
            // MAPI_BEST_ACCESS requests the highest access the store allows; any SCODE other than
            // SUCCESS goes to ThrowException with the operation name.
            var sCode = msg.OpenAttach(number, Guid.Empty, (int)MAPIConstants.MAPI_BEST_ACCESS, out att);
            if (sCode == SCODE.SUCCESS)
            {
                item = new CSCAttachment(att, this.Parent, this.Store, this.CSCSession);
            }
            else
            {
                this.ThrowException("Opening attachment", sCode);
            }
            return item;
        }
        public CSCAttachment Add()
        {
            var msg = (IIMessage)Parent.COMObject;
            IIAttach att = null;
            CSCAttachment item = null;
            uint num = 0;
            // The attachment is created on the parent message's COM object; a failing SCODE goes
            // to ThrowException.
            var sCode = msg.CreateAttach(Vision.Common.IID.Identifiers.IID_IStream, 0, out num, out att);
            if (sCode == SCODE.SUCCESS)
            {
                item = new CSCAttachment(att, this.Parent, this.Store, this.CSCSession);
            }
            else
            {
                this.ThrowException("Adding attachment", sCode);
            }
            return item;
        }
        public override CSCUnknown FindFirst(Vision.MAPI.CSharp.Client.Filters.CSCFilter filter)
        {
            SSRow row = null;
            CSCAttachment item = null;
            // Null comes back when FindFirstRow reports anything other than SUCCESS, so callers
            // must check the result.
            var sCode = this.FindFirstRow(filter, out row);
            if (sCode == SCODE.SUCCESS)
            {
                item = new CSCAttachment(row, this.Parent, this.Store, this.CSCSession);
            }
            return item;
        }
        /// <summary>
        /// The row search starts from BOOKMARK.BOOKMARK_CURRENT. Returns null when no row matches.
        /// </summary>
        public override CSCUnknown FindNext(Vision.MAPI.CSharp.Client.Filters.CSCFilter filter)
        {
            SSRow row = null;
            CSCAttachment item = null;
            var sCode = this.FindRow(filter, BOOKMARK.BOOKMARK_CURRENT, out row);
            if (sCode == SCODE.SUCCESS)
            {
                item = new CSCAttachment(row, this.Parent, this.Store, this.CSCSession);
            }
            return item;
        }
    }
}
