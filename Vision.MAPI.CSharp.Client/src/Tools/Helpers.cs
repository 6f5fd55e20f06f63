/*
 * Opens a MAPI object from its entry ID. It uses the holder's own COM object when the holder is
 * alive and is a message store or a container, and otherwise uses the holder's store if that is
 * alive. The typed overloads cast down to CSCProperties to reach the shared private path. If no
 * branch applies, the status stays S_OK and wrapUnk stays null, so callers should check both.
 */
using System;
using Vision.Common.Enums;
using Vision.MAPI.CSharp.Client.Items;
using Vision.MAPI.CSharp.Client.Values;
using Vision.MAPI.Wrap.Common;
using Vision.MAPI.Wrap.Client;
using Vision.MAPI.CSharp.Client;

namespace Vision.MAPI.CSharp.Client.Tools
{
    partial class Helpers
    {
        #region Private Constructors (1)

        /// <summary>
        /// No instances are made; every member is static.
        /// </summary>
        private Helpers() { }

        #endregion Private Constructors

        #region Internal Methods (6)

        /// <summary>
        /// Delegates to the overload that hands back a CSCUnknown through an out parameter, and
        /// returns that object.
        /// </summary>
        private static CSCUnknown OpenEntry(CSCBinaryValue entryID, Guid intrface,
            uint flags, CSCProperties propertyHolder)
        {
            CSCUnknown mObj = null;
            OpenEntry(entryID, intrface, flags, propertyHolder, out mObj);
            return mObj;
        }

        internal static SCODE OpenEntry(CSCBinaryValue entryID, Guid intrface,
            uint flags, CSCProperties propertyHolder, out ObjectType type, out IIUnknown wrapUnk)
        {
            // The outputs are reset first, so they hold null and MAPI_FALSE whenever no OpenEntry
            // call runs.
            wrapUnk = null;
            type = ObjectType.MAPI_FALSE;
            // The entry ID value must hold a byte array, or this cast throws InvalidCastException.
            EENTRYID eid = new EENTRYID((byte[])entryID.TagValue);
            SCODE sc = SCODE.S_OK;
            if (propertyHolder.Alive)
            {
                // A live holder that is neither a store nor a container opens nothing here.
                if (propertyHolder is CSCMsgStore)
                {
                    IIMsgStore store = (IIMsgStore)propertyHolder.COMObject;
                    sc = store.OpenEntry(eid, intrface, flags, out type, out wrapUnk);
                }
                else if (propertyHolder is CSCContainer)
                {
                    IIMAPIContainer container = (IIMAPIContainer)propertyHolder.COMObject;
                    sc = container.OpenEntry(eid, intrface, flags, out type, out wrapUnk);
                }
            }
            else if (propertyHolder.Store.Alive)
            {
                IIMsgStore mvStore = (IIMsgStore)propertyHolder.Store.COMObject;
                sc = mvStore.OpenEntry(eid, intrface, flags, out type, out wrapUnk);
            }

            return sc;
        }

        internal static CSCUnknown OpenEntry(CSCBinaryValue entryID, Guid intrface,
            uint flags, CSCContainer container)
        {
            // Without this cast, overload resolution would choose this same method again and
            // recurse without end.
            return OpenEntry(entryID, intrface, flags, (CSCProperties)container);
        }

        internal static CSCUnknown OpenEntry(CSCBinaryValue entryID, Guid intrface,
            uint flags, CSCMsgStore store)
        {
            return OpenEntry(entryID, intrface, flags, (CSCProperties)store);
        }
        #endregion Internal Methods
    }
}
