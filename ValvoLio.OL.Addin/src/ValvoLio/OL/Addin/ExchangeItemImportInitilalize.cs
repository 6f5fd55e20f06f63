/*
 * Opens a MAPI message by entry ID through the callback's MAPI session when the object is built,
 * and reads the message's source key, change key and parent entry ID. Any failure is stored as an
 * exception rather than thrown. Header fields such as class, subject, sender, recipients and dates
 * are read later, on first access, by a second open that loads a fixed set of properties into a
 * dictionary. Each getter reads through GetValue, which falls back to the 8-bit string form of a
 * Unicode tag and then to a default. The Ignore flag lets a caller count a failed resolve as
 * resolved, and ImportItem packages the two keys for the import.
 */
using System;
using System.Collections.Generic;
using Vision.MAPI.Wrap.Common;
using Vision.MAPI.Wrap.Client;
using Vision.Common.Enums;
using ValvoLio.OL.Addin.WebService.PB;
using Vision.Common;

namespace ValvoLio.OL.Addin
{
    /// <summary>
    ///     Internal class that immediately resolves an MAPI entry ID, into local variables.
    /// </summary>
    public class ExchangeItemImportInitilalize
    {
        internal ExchangeItemImportInitilalize(
            EENTRYID            entryID, 
            OutlookExtCallback  callBack, 
            int                 index
        )
        {
            _EntryID = entryID;
            _CallBack = callBack;
            // Resolve runs before _Index is assigned, so _Index still holds 0 while it runs. Its
            // returned exception is not used here; the failure stays in _Error.
            Resolve();
            _Index = index;
        }

        private bool                        _Resolved = false;
        private Exception                   _Error = null;            
        private Guid                        _ParentCheckSum = Guid.Empty;
        private EENTRYID                    _EntryID = null;
        private OutlookExtCallback          _CallBack = null;
        private byte[]                      _SourceKey = null;
        private byte[]                      _ChangeKey = null;    
        private byte[]                      _ParentEntryID = null;
        private Dictionary<PropTag,SSPropValue> _Data = null;
        //_Index, to record the position of the Item in the list being imported;
        private int                         _Index = 0;
        private bool                        _Ignore = false;
        
        public bool                         Resolved
        {
            get
            {
                bool _retVal;            
                // True when Resolve recorded no error, or when a caller has set Ignore to accept
                // the failure. For example, an item whose open failed reads false until Ignore is
                // set to true.
                if (_Error != null && !_Ignore)
                    _retVal = false;
                else
                    _retVal = true;    
                return _retVal;
            }
        }
        
        public string MessageClass
        {
            get
            {
                // A missing property yields the default, so an item whose header read failed
                // reports an empty class instead of throwing.
                return (string)GetValue(PropTag.MessageClass, "");
            }
        }                

        public string Subject
        {
            get
            {
                return (string)GetValue(PropTag.Subject_Display, "");
            }
        }

        public string From
        {
            get
            {
                return (string)GetValue(PropTag.SenderEmailAddress, "");
            }
        }

        public string To
        {
            get
            {
                return (string)GetValue(PropTag.DisplayTo, "");
            }
        }

        public string Cc
        {
            get
            {
                return (string)GetValue(PropTag.DisplayCc, "");
            }
        }

        public string Bcc
        {
            get
            {
                return (string)GetValue(PropTag.DisplayBcc, "");
            }
        }

        public DateTime DateSend
        {
            get
            {
                // DateTime.MinValue is returned when the message carries no submit time.
                return (DateTime)GetValue(PropTag.ClientSubmitTime, DateTime.MinValue);
            }
        }

        public DateTime DateRecieved
        {
            get
            {
                return (DateTime)GetValue(PropTag.MessageDelivery, DateTime.MinValue);
            }
        }

        private Dictionary<PropTag, SSPropValue> Data
        {
            get
            {
                // Loaded only once. If the open below fails, the empty dictionary stays cached,
                // and every getter returns its default without reopening the entry.
                if (_Data == null)
                {
                    _Data = new Dictionary<PropTag, SSPropValue>();

                    uint messageFlags = 0;
                    IIUnknown comPointer = null;

                    //Just get the data that we will later need.
                    List<PropTag> properties = new List<PropTag>();

                    properties.Add(PropTag.Subject_Display);
                    properties.Add(PropTag.SenderEmailAddress);
                    properties.Add(PropTag.DisplayTo);
                    properties.Add(PropTag.DisplayCc);
                    properties.Add(PropTag.DisplayBcc);
                    properties.Add(PropTag.MessageClass);
                    properties.Add(PropTag.ClientSubmitTime);
                    properties.Add(PropTag.MessageDelivery);

                    // The first attempt asks for Unicode strings.
                    int hresult = _CallBack.MapiSession.OpenEntry(_EntryID, Guid.Empty, Const.MAPI_UNICODE, out messageFlags, out comPointer);

                    // A provider that rejects MAPI_UNICODE returns one of these codes. The entry
                    // is then reopened with no flags, and every PT_UNICODE tag in the request is
                    // replaced by its PT_STRING8 form, so the values come back as 8-bit strings
                    // under the changed tags.
                    if (ToolBox.IntToUint(hresult) == (uint)SCODE.MAPI_E_BAD_CHARWIDTH ||
                        ToolBox.IntToUint(hresult) == (uint)SCODE.MAPI_E_UNKNOWN_FLAGS)
                    {
                        hresult = _CallBack.MapiSession.OpenEntry(_EntryID, Guid.Empty, 0, out messageFlags, out comPointer);

                        List<PropTag> _convertedProperties = new List<PropTag>();

                        foreach (PropTag tag in properties)
                        {
                            if (ToolBox.IdentifyDataType(tag) == DataType.PT_UNICODE)
                            {
                                _convertedProperties.Add(ToolBox.ChangeType(tag, DataType.PT_STRING8));
                            }
                            else
                            {
                                _convertedProperties.Add(tag);
                            }
                        }

                        properties = _convertedProperties;
                    }

                    // When the fallback ran, hresult holds the result of the second open.
                    if (hresult == 0)
                    {
                        using (comPointer)
                        {
                            using (IIMessage message = (CCMessage)comPointer.COMPointer)
                            {
                                SSPropValue[] tags = null;

                                SSPropTagArray propArray = new SSPropTagArray(properties.ToArray());

                                SCODE sc = message.GetProps(propArray, MAPIDEF.NONE, out tags);

                                // Properties the message lacks come back typed PT_ERROR and are
                                // left out, so ContainsKey in GetValue can tell a present property
                                // from an absent one.
                                foreach (SSPropValue tag in tags)
                                {
                                    if (ToolBox.IdentifyDataType(tag.ulPropTag) != DataType.PT_ERROR)
                                    {
                                        _Data.Add(tag.ulPropTag, tag);
                                    }
                                }
                            }
                        }
                    }
                }

                return _Data;
            }
        }

        internal ExchangeItemImport ImportItem
        {
            get
            {
                // A new object is built on every read, carrying the keys captured by the last
                // Resolve. Both keys are null if Resolve failed.
                ExchangeItemImport _retVal = new ExchangeItemImport();

                _retVal.ChangeKey = _ChangeKey;
                _retVal.SourceKey = _SourceKey;

                return _retVal;
            }
        } 

        internal Guid ParentCheckSum
        {
            get
            {
                return _ParentCheckSum;
            }
        }

        internal Exception Error
        {
            get
            {
                return _Error;
            }
        }

        internal byte[] ParentEntryID
        {
            get
            {
                return _ParentEntryID;
            }
        }        

        internal bool Ignore
        {
            get
            {
                return _Ignore;
            }
            set
            {
                _Ignore = value;
            }
        }

        public override int GetHashCode()
        {
            // The hash uses only the list position given at construction, not the entry ID.
            return _Index.GetHashCode();
        }

        #region Resolve
        internal Exception Resolve()
        {
            // Clears any earlier error, so Resolve can be called again to retry.
            _Error = null;

            uint messageFlags = 0;
            IIUnknown comPointer = null;
            // MAPI_BEST_ACCESS is requested only when Outlook is online and its version is 11 or
            // higher; otherwise no flags are passed.
            MAPIDEF openOptns = ((!_CallBack.OutlookOnline || OutlookExtCallback.OutlookVersion < 11) ?
                                       MAPIDEF.NONE : MAPIDEF.MAPI_BEST_ACCESS);
            int hresult = _CallBack.MapiSession.OpenEntry(_EntryID, Guid.Empty, (uint)openOptns, out messageFlags, out comPointer);

            if (hresult == 0)
            {
                using (comPointer)
                {
                    using (IIMessage message = (CCMessage)comPointer.COMPointer)
                    {
                        SSPropValue[] tags = null;
                        
                        // The three values are read back by position below, so this array must
                        // stay in the order source key, change key, parent entry ID.
                        SSPropTagArray ssTagsDemand = new SSPropTagArray(new PropTag[] { PropTag.VISION_DEMANDARCHIVE_SOURCEKEY, PropTag.VISION_DEMANDARCHIVE_CHANGEKEY, PropTag.Parent_Entry_ID });
                       
                        SCODE sc = message.GetProps(ssTagsDemand, MAPIDEF.NONE, out tags);

                        if (sc == 0)
                        {
                            _SourceKey = (byte[])tags[0].TagValue;
                            _ChangeKey = (byte[])tags[1].TagValue;
                            _ParentEntryID = (byte[])tags[2].TagValue;
                            // The parent checksum is computed only from a successful read, so it
                            // stays Guid.Empty when GetProps fails.
                            _ParentCheckSum = ToolBox.GetChecksum(_ParentEntryID);
                        }
                        else
                        {
                            MMAPIERROR error = null;
                            // Uses the message's own error text first. If that lookup fails or
                            // returns nothing, the raw status is wrapped in a Win32Exception.
                            SCODE sc0 = message.GetLastError((uint)sc, 0, out error);

                            if(sc0 == 0 && error != null)
                                _Error = new Exception(error.Error);
                            else
                                _Error = new System.ComponentModel.Win32Exception(ToolBox.UIntToint((uint)sc));
                        }
                    }
                }
            }
            else
            {
                MMAPIERROR error = null;

                // The open itself failed, so the session is asked for the error text instead of a
                // message.
                int sc0 = _CallBack.MapiSession.GetLastError((uint)hresult, 0, out error);

                if(sc0 == 0 && error != null)
                    _Error = new Exception(error.Error);
                else
                    _Error = new System.ComponentModel.Win32Exception(hresult);
            }

            return _Error;
        }        
        #endregion
        private object GetValue(PropTag tag, object defaultVal)
        {
            object retVal = defaultVal;

            // Example: after the Unicode fallback, Subject_Display is stored under its PT_STRING8
            // tag, so the Unicode lookup misses and GetValue recurses once with the STRING8 tag.
            // That tag is not PT_UNICODE, so the recursion stops there.
            if (!Data.ContainsKey(tag) && ToolBox.IdentifyDataType(tag) == DataType.PT_UNICODE)
            {
                retVal = GetValue(ToolBox.ChangeType(tag, DataType.PT_STRING8), defaultVal);
            }
            else if (Data.ContainsKey(tag))
            {
                retVal = Data[tag].TagValue;
            }

            return retVal;
        }
    }
}
