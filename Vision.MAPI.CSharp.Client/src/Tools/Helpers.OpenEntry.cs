using System;
using Vision.Common.Enums;
using Vision.MAPI.CSharp.Client.Items;
using Vision.MAPI.CSharp.Client.Values;
using Vision.MAPI.Wrap.Common;

namespace Vision.MAPI.CSharp.Client.Tools
{
    partial class Helpers
    {
        /// <summary>
        /// Opens the entry as the 6-argument form does and wraps it by object type: a folder or a
        /// message item with the holder as parent, anything else as a plain CSCUnknown. On failure
        /// the code is returned and the object is null.
        /// </summary>
        internal static SCODE OpenEntry(CSCBinaryValue entryID, Guid intrface,
            uint flags, CSCProperties propertyHolder, out CSCUnknown mObj)
        {
            mObj = null;
            ObjectType type;
            IIUnknown wrapUnk;
            SCODE sc = OpenEntry(entryID, intrface, flags, propertyHolder, out type, out wrapUnk);
            if ((sc == SCODE.S_OK) && (wrapUnk != null))
            {
                CSCMsgStore store = (propertyHolder is CSCMsgStore) ? (CSCMsgStore)propertyHolder : propertyHolder.Store;
                switch (type)
                {
                    case ObjectType.MAPI_FOLDER:
                        mObj = new CSCFolder((IIMAPIFolder)wrapUnk, propertyHolder, store, propertyHolder.CSCSession);
                        break;
                    case ObjectType.MAPI_MESSAGE:
                        mObj = new CSCMessage((IIMessage)wrapUnk, propertyHolder, store, propertyHolder.CSCSession);
                        break;
                    default:
                        mObj = new CSCUnknown(wrapUnk, propertyHolder.CSCSession);
                        break;
                }
            }
            return sc;
        }
    }
}
