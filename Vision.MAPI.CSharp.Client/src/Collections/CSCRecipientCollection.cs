/*
 * Exposes a message's recipient table as a CSCTable whose rows are wrapped as CSCRecipient objects
 * sharing the collection's Parent, Store and CSCSession. Rows read through Current, FindFirst and
 * FindNext are wrapped with the last constructor flag false. Add builds a recipient over an empty
 * property row with the flag true and does not touch the table.
 */
using Vision.Common;
using Vision.Common.Classes;
using Vision.Common.Enums;
using Vision.Common.IID;
using Vision.Common.Structures;

using Vision.MAPI.Wrap.Client;
using Vision.MAPI.Wrap.Common;

using Vision.MAPI.CSharp.Client.Items;
using Vision.MAPI.CSharp.Client.Filters;
using Vision.MAPI.CSharp.Client.Values;

namespace Vision.MAPI.CSharp.Client.Collections
{
    public class CSCRecipientCollection : CSCTable
    {
        public override object Current
        {
            get
            {
                var row = (SSRow)base.Current;

                // A new CSCRecipient is built on every read of Current.
                return new CSCRecipient(row, this.Parent, this.Store, this.CSCSession, false);
            }
        }
        internal CSCRecipientCollection(IIMAPITable table, CSCProperties parent, CSCMsgStore store, CSCSession session)
            : base(table, parent, store, session)
        {
        }

        public CSCRecipient Add()
        {
            // The zero-length property array gives the new recipient no properties to start from.
            var row = new SSRow(new SSPropValue[0]);

            var recip = new CSCRecipient(row, this.Parent, this.Store, this.CSCSession, true);

            return recip;
        }
        public override CSCUnknown FindFirst(CSCFilter filter)
        {
            SSRow row = null;
            CSCRecipient item = null;

            // Any result other than SUCCESS from FindFirstRow yields null.
            var sCode = this.FindFirstRow(filter, out row);
            if (sCode == SCODE.SUCCESS)
            {
                item = new CSCRecipient(row, this.Parent, this.Store, this.CSCSession, false);
            }

            return item;
        }
        /// <summary>
        /// The row search starts from BOOKMARK.BOOKMARK_CURRENT. Returns null when no row matches.
        /// </summary>
        public override CSCUnknown FindNext(CSCFilter filter)
        {
            SSRow row = null;
            CSCRecipient item = null;

            var sCode = this.FindRow(filter, BOOKMARK.BOOKMARK_CURRENT, out row);
            if (sCode == SCODE.SUCCESS)
            {
                item = new CSCRecipient(row, this.Parent, this.Store, this.CSCSession, false);
            }

            return item;
        }
    }
}
