using System;
using System.Collections.Generic;
using Outlook = Microsoft.Office.Interop.Outlook;
using Vision.Common.Enums;
using Vision.MAPI.Wrap.Client;
using Vision.MAPI.Wrap.Common;

namespace ValvoLio.OL.Addin
{
    /// <summary>
    /// Outlook's callback to the extension in one context: the context's window, Outlook's MAPI
    /// session, the items selected, the store shown, and the Outlook object of the context.
    /// </summary>
    class OutlookExtCallback : IDisposable
    {
        private const uint EECBGV_GETACTUALVERSION = 0x00000002;
        private const uint EECBGV_VERSION_MAJOR_MASK = 0x00FF0000;
        private const PropTag PR_STATUS_CODE = (PropTag)0x3E040003;
        private const int STATUS_OFFLINE = 0x00000004;

        private static int _OutlookVersion = 0;
        private IIExchExtCallback _Callback = null;
        private IIMAPISession _MapiSession = null;

        internal OutlookExtCallback(IIExchExtCallback callback)
        {
            _Callback = callback;

            // The major version sits in the second byte of Outlook's actual version.
            uint version;
            if (callback.GetVersion(out version, EECBGV_GETACTUALVERSION) == 0)
                _OutlookVersion = (int)((version & EECBGV_VERSION_MAJOR_MASK) >> 16);
        }

        /// <summary>
        /// The major version of the Outlook that loaded the add-in, 11 for Outlook 2003.
        /// </summary>
        internal static int OutlookVersion
        {
            get { return _OutlookVersion; }
        }

        internal IntPtr WindowHandle
        {
            get
            {
                uint hwnd;
                _Callback.GetWindow(out hwnd);
                return new IntPtr(hwnd);
            }
        }

        internal IIMAPISession MapiSession
        {
            get
            {
                if (_MapiSession == null)
                {
                    IntPtr session;
                    IntPtr addressBook;
                    int hr = _Callback.GetSession(out session, out addressBook);
                    if (hr != 0)
                        throw new System.ComponentModel.Win32Exception(hr);
                    _MapiSession = (CCMAPISession)session;
                }
                return _MapiSession;
            }
        }

        /// <summary>
        /// Outlook works online unless a row of the session's status table reports it offline.
        /// </summary>
        internal bool OutlookOnline
        {
            get
            {
                bool online = true;
                IIMAPITable table;
                if (MapiSession.GetStatusTable(0, out table) == 0)
                {
                    using (table)
                    {
                        SSRowSet rows;
                        table.SetColumns(new SSPropTagArray(new PropTag[] { PR_STATUS_CODE }), 0);
                        if (table.QueryRows(int.MaxValue, 0, out rows) == 0)
                        {
                            foreach (SSRow row in rows.aRow)
                            {
                                if (row.lpProps[0].TagValue is int && ((int)row.lpProps[0].TagValue & STATUS_OFFLINE) != 0)
                                    online = false;
                            }
                        }
                    }
                }
                return online;
            }
        }

        internal Outlook.Explorer Explorer
        {
            get
            {
                object explorer;
                ((Outlook.IOutlookExtCallback)_Callback).GetObject(out explorer);
                return (Outlook.Explorer)explorer;
            }
        }

        /// <summary>
        /// The entry IDs of the items selected in the context, in their order there.
        /// </summary>
        internal List<EENTRYID> SelectedItems
        {
            get
            {
                List<EENTRYID> items = new List<EENTRYID>();
                uint count;
                if (_Callback.GetSelectionCount(out count) == 0)
                {
                    for (uint i = 0; i < count; i++)
                    {
                        EENTRYID entryID;
                        uint type;
                        string messageClass;
                        uint flags;
                        if (_Callback.GetSelectionItem(i, out entryID, out type, out messageClass, out flags) == 0)
                            items.Add(entryID);
                    }
                }
                return items;
            }
        }

        /// <summary>
        /// The record key and the user name of the store shown in the context, the mailbox the
        /// archive knows the items by.
        /// </summary>
        internal SSPropValue[] StoreProperties
        {
            get
            {
                IntPtr store;
                IntPtr folder;
                int hr = _Callback.GetObject(out store, out folder);
                if (hr != 0)
                    throw new System.ComponentModel.Win32Exception(hr);
                using (IIMsgStore msgStore = (CCMsgStore)store)
                {
                    SSPropValue[] props;
                    msgStore.GetProps(new SSPropTagArray(new PropTag[] { PropTag.PR_RECORD_KEY, PropTag.PR_USER_NAME_W }), MAPIDEF.NONE, out props);
                    return props;
                }
            }
        }

        public void Dispose()
        {
            if (_MapiSession != null)
            {
                _MapiSession.Dispose();
                _MapiSession = null;
            }
        }
    }
}
