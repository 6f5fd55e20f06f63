/*
 * Collects the data for one folder export: a list of ExchangeItemImport entries along with the
 * folder's entry ID, source key, mailbox record key and mailbox name. Only the entry ID is fixed
 * at construction, and the other values can be set afterwards.
 */
using System.Collections.Generic;
using Outlook = Microsoft.Office.Interop.Outlook;
using ValvoLio.OL.Addin.WebService.PB;

namespace ValvoLio.OL.Addin
{
    class ExportBaseData
    {
        private List<ExchangeItemImport> _Items = new List<ExchangeItemImport>();
        private byte[] _FolderEntryID = null;
        private byte[] _FolderSourceKey = null;
        private byte[] _MailBoxRecordKey = null;
        private string _MailBox = null;
        internal ExportBaseData(byte[] folderEntryID)
        {
            _FolderEntryID = folderEntryID;
        }
        /// <summary>
        /// Returns the live list, so callers add items to it directly.
        /// </summary>
        internal List<ExchangeItemImport> Items
        {
            get
            {
                return _Items;
            }
        }
        internal byte[] FolderEntryID
        {
            get
            {
                return _FolderEntryID;
            }
        }
        internal byte[] FolderSourceKey
        {
            get
            {
                return _FolderSourceKey;
            }
            set
            {
                _FolderSourceKey = value;
            }
        }
        internal byte[] MailBoxRecordKey
        {
            get
            {
                return _MailBoxRecordKey;
            }
            // The setter copies the value onto every item already in Items. Items added later do
            // not get it, so it should be set after the list is filled.
            set
            {
                foreach (ExchangeItemImport item in _Items)
                {
                    item.MailBoxRecordKey = value;
                }
                _MailBoxRecordKey = value;
            }
        }
        internal string MailBox
        {
            get
            {
                return _MailBox;
            }
            set
            {
                _MailBox = value;
            }
        }
    }
}
