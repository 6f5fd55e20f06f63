/*
 * A recipient row of a message, held in memory. Reads come from the row, and a tag that is missing
 * comes back as a PT_ERROR value with MAPIE_NOT_FOUND. SetProps writes to both the row and a write
 * cache. Save sends one address entry to the parent message through ModifyRecipients, and after it
 * succeeds the recipient counts as existing.
 */
using System;
using System.Collections;
using Vision.Common;
using Vision.Common.Enums;
using Vision.MAPI.CSharp.Client.Values;
using Vision.MAPI.Wrap.Client;
using Vision.MAPI.Wrap.Common;

namespace Vision.MAPI.CSharp.Client.Items
{
    /// <summary>
    /// A recipient row held in memory; reads and writes go to the row, and Save pushes the
    /// written values of a new recipient, or the whole row of an existing one, to the parent message.
    /// </summary>
    public class CSCRecipient : CSCProperties
    {
        #region Fields (3)

        public static Guid IID = Vision.MAPI.Wrap.Client.CCMAPIProp.IID;
        /// <summary>
        /// Chooses MODRECIP_ADD with the cached values, or MODRECIP_MODIFY with the whole row;
        /// cleared at the end of Save.
        /// </summary>
        bool _NewRecipient;
        /// <summary>
        /// Holds only the values set since construction, so Save of a new recipient sends changed
        /// properties and not the whole row.
        /// </summary>
        CSCRow _WriteCache = new CSCRow();
        /// <summary>
        /// Standard MAPI ModifyRecipients flags for adding and for modifying entries.
        /// </summary>
        const uint MODRECIP_ADD = 0x2;
        const uint MODRECIP_MODIFY = 0x4;
        #endregion Fields

        #region Constructors (1)

        internal CSCRecipient(SSRow row, CSCProperties parent, CSCMsgStore store, CSCSession session, bool newRecipient)
            : base(row, parent, store, session)
        {
            _NewRecipient = newRecipient;
        }
        #endregion Constructors

        #region Methods (9)

        // Public Methods (8)

        public override PropTag[] GetPropList()
        {
            // Comes from the in-memory row, so it includes values set since construction; the
            // order follows Hashtable key order.
            return Row.Tags;
        }

        public override void Open()
        {
            base.Open();
        }

        public override CSCValue[] GetProps(PropTag[] tags)
        {
            // Results line up by index with the requested tags.
            CSCValue[] valueArray = new CSCValue[tags.Length];

            for (int i = 0; i < tags.Length; i++)
            {
                CSCValue val = Row[tags[i]];

                if (val != null)
                {
                    valueArray[i] = val;
                    continue;
                }

                // Matches MAPI GetProps for an absent property: the tag goes through
                // ToolBox.ChangeType with DataType.PT_ERROR and is paired with MAPIE_NOT_FOUND, so
                // the slot is never null.
                PropTag tag = ToolBox.ChangeType(tags[i], DataType.PT_ERROR);
                SSPropValue propVal = new SSPropValue(tag,
                    SCODE.MAPIE_NOT_FOUND);
                valueArray[i] = CSCValue.GetValueObject(propVal);
            }

            return valueArray;
        }

        public override void SetProps(CSCValue[] valueArray,
            ref System.Collections.Hashtable proplemList)
        {
            // CSCRow.Add replaces values with the same tag, so the row and the cache both keep the
            // latest write.
            Row.Add(valueArray);
            _WriteCache.Add(valueArray);
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        public override void Save(SAVE flags)
        {
            // The parent must wrap a message; any other COM object makes this cast throw
            // InvalidCastException.
            IIMessage msg = (IIMessage)Parent.COMObject;

            // Example: a new recipient built from a row with tags A and B, then given C by
            // SetProps, sends only C. An existing one sends A, B and C.
            PropTag[] tags = _NewRecipient ? _WriteCache.Tags : Row.Tags;
            SSPropValue[] spa = new SSPropValue[tags.Length];

            for (int i = 0; i < tags.Length; i++)
                spa[i] = new SSPropValue(tags[i], (_NewRecipient ? _WriteCache[tags[i]] : Row[tags[i]]).TagValue);
            // One address entry holds all the values for this single recipient.
            AADRLIST rec = new AADRLIST();
            rec.aEntries = new AADRENTRY[] { new AADRENTRY() };
            rec.aEntries[0].rgPropVals = spa;
            SCODE sc = SCODE.S_OK;
            if (_NewRecipient) {
                sc = msg.ModifyRecipients(MODRECIP_ADD, rec);

            }
            else
            {
                sc = msg.ModifyRecipients(MODRECIP_MODIFY, rec);

            }
            // Any status other than S_OK, including success codes that are not exactly S_OK, goes
            // to ThrowException.
            if (sc != SCODE.S_OK)
            {
                this.ThrowException("Saving recipients", sc);
            }
            // Later Saves use MODRECIP_MODIFY and send the whole row; the write cache is not
            // cleared.
            _NewRecipient = false;
        }


        #endregion Methods
    }

    
}
