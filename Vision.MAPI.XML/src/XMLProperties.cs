/*
 * Keeps MAPI property values as child elements of one XML section and converts each value to XML
 * text by its data type. Large byte arrays, stream data and text XML cannot hold go to the owning
 * XMLMessage's binaries, and the element refers to them. GetProps, SetProps and DeleteProps pass
 * each tag through For to the bag that holds it, then call GetValue, Write or Find on that bag's
 * section. Streams, storages and embedded messages opened by OpenProperty read the property's
 * bytes through ReadData and store what is written back through WriteData. Every change goes
 * straight into the XML document.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;

using Vision.Common;
using Vision.Common.Enums;
using Vision.Common.IID;
using Vision.Common.Product;
using Vision.MAPI.Wrap.Common;

namespace Vision.MAPI.XML
{
    /// <summary>
    /// A property bag held in one XML element: one T element per property, with the property id (I)
    /// and type (D) in hex, the value as text and one T child per value when multi-valued. Binaries
    /// over LargeBinary bytes, streamed data and strings XML cannot hold go to the message's Binaries
    /// section and are referred to by position (L) and size (S). Attachments and recipients are such
    /// bags too, as table items whose number (Pos) reads as a computed property.
    /// </summary>
    public class XMLProperties : IIAttach
    {
        /// <summary>
        /// Byte arrays longer than this go to Binaries: a 1024-byte array stays inline as base64,
        /// and a 1025-byte one is moved out.
        /// </summary>
        private const int LargeBinary = 1024;

        /// <summary>
        /// Shared by every bag of one message; its binaries and its named-property mapping serve
        /// all of them.
        /// </summary>
        private XMLMessage _Message;
        /// <summary>
        /// Its direct Constants.NODE_TAG children are the properties; reads and writes act on it in
        /// place.
        /// </summary>
        private XmlElement _Section;
        /// <summary>
        /// Zero means the bag has no computed number; otherwise this tag's id is reserved: reads
        /// return Number and writes are refused.
        /// </summary>
        private PropTag _NumberTag;

        internal XMLProperties(XMLMessage message, XmlElement section, PropTag numberTag)
        {
            // The protected constructor leaves these fields unset, so a derived class must call
            // Initialize before using any member that touches the section or the message.
            Initialize(message, section, numberTag);
        }

        /// <summary>
        /// For XMLMessage, which is itself the bag of its Message section.
        /// </summary>
        protected XMLProperties()
        {
        }

        protected void Initialize(XMLMessage message, XmlElement section, PropTag numberTag)
        {
            _Message = message;
            _Section = section;
            _NumberTag = numberTag;
        }

        public XmlElement Section
        {
            get { return _Section; }
        }

        internal uint Number
        {
            // Parsed from the item's attribute on every read, so a renumbered item is seen at
            // once; XmlConvert throws if the attribute is empty or not a valid uint.
            get { return XmlConvert.ToUInt32(_Section.GetAttribute(Constants.NODE_TABLE_ITEM_NUMBER)); }
        }

        /// <summary>
        /// The bag that holds the tag; XMLMessage spreads its properties over several sections.
        /// </summary>
        internal virtual XMLProperties For(PropTag tag)
        {
            // A plain bag holds all of its own tags; overriders return the bag whose section
            // stores the tag.
            return this;
        }

        internal virtual XMLProperties[] Bags
        {
            // GetPropList walks these in order, so an override decides which sections' tags are
            // listed and in what order.
            get { return new XMLProperties[] { this }; }
        }

        #region Values

        internal static IEnumerable<XmlElement> Elements(XmlElement parent, string name)
        {
            // Only direct children with exactly this name are yielded; text nodes, comments and
            // deeper descendants are skipped.
            foreach (XmlNode node in parent.ChildNodes)
            {
                if (node.NodeType == XmlNodeType.Element && node.Name == name)
                    yield return (XmlElement)node;
            }
        }

        private static uint ID(PropTag tag)
        {
            // The upper 16 bits are the property id: 0x0037001F gives 0x0037.
            return (uint)tag >> 16;
        }

        private static bool IsString(DataType type)
        {
            return (type == DataType.PT_STRING8) || (type == DataType.PT_UNICODE);
        }

        private static PropTag TagOf(XmlElement node)
        {
            // Rebuilds the full tag from the two hex attributes: id "0037" and type "001F" give
            // 0x0037001F.
            return (PropTag)((Convert.ToUInt32(node.GetAttribute(Constants.NODE_TAG_ID), 16) << 16) | Convert.ToUInt32(node.GetAttribute(Constants.NODE_TAG_DATATYPE), 16));
        }

        /// <summary>
        /// Strings are reported as PT_UNICODE when MAPI_UNICODE is asked for, else as PT_STRING8.
        /// </summary>
        private static PropTag StringType(PropTag tag, MAPIDEF flags)
        {
            // Non-string tags are returned unchanged.
            if (!IsString(tag.IdentifyDataType()))
                return tag;
            DataType type = ((flags & MAPIDEF.MAPI_UNICODE) == MAPIDEF.MAPI_UNICODE) ? DataType.PT_UNICODE : DataType.PT_STRING8;
            return tag.ChangeType(type);
        }

        private XmlElement Find(PropTag tag)
        {
            // Lookup is by id only, as uppercase four-digit hex text, so a property is found
            // whatever type it was stored under, and the first matching element wins.
            string id = ID(tag).ToString("X4");
            foreach (XmlElement node in Elements(_Section, Constants.NODE_TAG))
            {
                if (node.GetAttribute(Constants.NODE_TAG_ID) == id)
                    return node;
            }
            return null;
        }

        private static string ToText(DataType type, object value)
        {
            // Numbers, booleans and dates use XmlConvert, so the text does not depend on the
            // culture and FromText reads it back; dates keep their DateTimeKind through
            // RoundtripKind.
            switch (type)
            {
                case DataType.PT_R4:
                    return XmlConvert.ToString(Convert.ToSingle(value));
                case DataType.PT_DOUBLE:
                    return XmlConvert.ToString(Convert.ToDouble(value));
                case DataType.PT_CURRENCY:
                    // Currency may arrive wrapped in a CurrencyWrapper, which is unwrapped to its
                    // decimal before formatting.
                    return XmlConvert.ToString(Convert.ToDecimal(value is System.Runtime.InteropServices.CurrencyWrapper ? ((System.Runtime.InteropServices.CurrencyWrapper)value).WrappedObject : value));
                case DataType.PT_APPTIME:
                case DataType.PT_SYSTIME:
                    return XmlConvert.ToString(Convert.ToDateTime(value), XmlDateTimeSerializationMode.RoundtripKind);
                case DataType.PT_BOOLEAN:
                    return XmlConvert.ToString(Convert.ToBoolean(value));
                case DataType.PT_BINARY:
                    // A null byte array is written as an empty base64 string.
                    return Convert.ToBase64String((byte[])value ?? new byte[0]);
                default:
                    // Strings, integers, GUIDs and other types use invariant formatting; a null
                    // value gives an empty string.
                    return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }

        private static object FromText(DataType type, string text)
        {
            // Reverses ToText; malformed text throws from XmlConvert, Convert or Guid instead of
            // reading as not found.
            switch (type)
            {
                case DataType.PT_I2:
                    return XmlConvert.ToInt16(text);
                case DataType.PT_I4:
                // PT_ERROR and PT_OBJECT values are kept as 32-bit integers.
                case DataType.PT_ERROR:
                case DataType.PT_OBJECT:
                    return XmlConvert.ToInt32(text);
                case DataType.PT_I8:
                    return XmlConvert.ToInt64(text);
                case DataType.PT_R4:
                    return XmlConvert.ToSingle(text);
                case DataType.PT_DOUBLE:
                    return XmlConvert.ToDouble(text);
                case DataType.PT_CURRENCY:
                    return new System.Runtime.InteropServices.CurrencyWrapper(XmlConvert.ToDecimal(text));
                case DataType.PT_APPTIME:
                case DataType.PT_SYSTIME:
                    return XmlConvert.ToDateTime(text, XmlDateTimeSerializationMode.RoundtripKind);
                case DataType.PT_BOOLEAN:
                    return XmlConvert.ToBoolean(text);
                case DataType.PT_CLSID:
                    return new Guid(text);
                case DataType.PT_BINARY:
                    return Convert.FromBase64String(text);
                default:
                    // Both string types, and any type not listed, come back as the element's text
                    // unchanged.
                    return text;
            }
        }

        /// <summary>
        /// Unicode strings are UTF-16 and 8-bit strings UTF-8, as MAPIXML writes them to streams.
        /// </summary>
        private static byte[] ToBytes(DataType type, object value)
        {
            // Gives the bytes that a stream over the property holds, using the same encodings that
            // FromBytes decodes.
            if (type == DataType.PT_UNICODE)
                return Encoding.Unicode.GetBytes((string)value ?? "");
            if (type == DataType.PT_STRING8)
                return Encoding.UTF8.GetBytes((string)value ?? "");
            // For any other type, a value that is not a byte array gives null.
            return value as byte[];
        }

        private static object FromBytes(DataType type, byte[] data)
        {
            // Decodes by the stored type, so a PT_UNICODE entry is always read as UTF-16, whatever
            // string type was asked for.
            if (type == DataType.PT_UNICODE)
                return Encoding.Unicode.GetString(data);
            if (type == DataType.PT_STRING8)
                return Encoding.UTF8.GetString(data);
            if (type == DataType.PT_OBJECT)
                return 0;
            return data;
        }

        private static bool IsXmlText(string text)
        {
            try
            {
                // Throws XmlException on characters XML cannot hold, such as U+0001; the catch
                // turns that into false so Write can send the text to Binaries.
                XmlConvert.VerifyXmlChars(text);
                return true;
            }
            catch (XmlException)
            {
                return false;
            }
        }

        private static SSPropValue Error(PropTag tag, SCODE error)
        {
            // Keeps the id and replaces the type with PT_ERROR; for example, 0x0037001F becomes
            // 0x0037000A.
            return new SSPropValue((PropTag)(((uint)tag & 0xFFFF0000) | (uint)DataType.PT_ERROR), error);
        }

        /// <summary>
        /// A stored value is given under the asked tag when the types agree, when the asked type is
        /// PT_UNSPECIFIED, or when both are strings; otherwise, or when its Binaries entry is not
        /// loaded, the property reads as not found.
        /// </summary>
        internal SSPropValue GetValue(PropTag tag)
        {
            // Matched by id only, so any type asked under the number's id gets the number,
            // returned under the number tag's own type.
            if ((_NumberTag != 0) && (ID(tag) == ID(_NumberTag)))
                return new SSPropValue(_NumberTag, Number);
            XmlElement node = Find(tag);
            if (node != null)
            {
                PropTag stored = TagOf(node);
                DataType type = stored.IdentifyDataType();
                // Single and multi-valued forms of one id do not match, except when PT_UNSPECIFIED
                // is asked for.
                bool sameKind = stored.IsMultiValue() == tag.IsMultiValue();
                // An asked PT_STRING8 with a stored PT_UNICODE matches and is returned under
                // PT_STRING8 with the same string; an asked PT_I4 with a stored PT_STRING8 reads
                // as not found.
                if ((tag.IdentifyDataType() == DataType.PT_UNSPECIFIED) || ((tag.IdentifyDataType() == type || (IsString(tag.IdentifyDataType()) && IsString(type))) && sameKind))
                {
                    object value = null;
                    // A Binaries reference wins over any inline text. If GetBinary returns null,
                    // value stays null and the property reads as not found.
                    if (node.HasAttribute(Constants.NODE_TAG_BINARY_LARGE))
                    {
                        byte[] data = _Message.GetBinary(node.GetAttribute(Constants.NODE_TAG_BINARY_LARGE));
                        if (data != null)
                            value = FromBytes(type, data);
                    }
                    else if (stored.IsMultiValue())
                    {
                        List<object> values = new List<object>();
                        // Each child element holds one value; the values are returned as an object
                        // array in document order.
                        foreach (XmlElement child in Elements(node, Constants.NODE_TAG))
                            values.Add(FromText(type, child.InnerText));
                        value = values.ToArray();
                    }
                    else
                    {
                        value = FromText(type, node.InnerText);
                    }
                    // Only a missing Binaries entry leaves value null here; with PT_UNSPECIFIED
                    // the stored tag is reported so the caller learns the real type.
                    if (value != null)
                        return new SSPropValue((tag.IdentifyDataType() == DataType.PT_UNSPECIFIED) ? stored : tag, value);
                }
            }
            return Error(tag, SCODE.MAPI_E_NOT_FOUND);
        }

        /// <summary>
        /// Bytes as a stream reads them: Binaries entries as written, inline values encoded by type.
        /// </summary>
        internal byte[] ReadData(PropTag tag)
        {
            XmlElement node = Find(tag);
            // Null makes OpenProperty report MAPI_E_NOT_FOUND.
            if (node == null)
                return null;
            // Binaries entries are returned exactly as stored, with no decoding.
            if (node.HasAttribute(Constants.NODE_TAG_BINARY_LARGE))
                return _Message.GetBinary(node.GetAttribute(Constants.NODE_TAG_BINARY_LARGE));
            // Inline values are encoded by the type they are returned under, so a PT_STRING8 value
            // asked for as PT_UNICODE gives UTF-16 bytes.
            SSPropValue value = GetValue(tag);
            return ToBytes(value.ulPropTag.IdentifyDataType(), value.TagValue);
        }

        /// <summary>
        /// Finds or adds the tag's element and empties it, dropping a Binaries entry it referred to.
        /// </summary>
        private XmlElement Take(PropTag tag)
        {
            // Any stored type for this id is reused, so writing under a new type replaces the old
            // value and type.
            XmlElement node = Find(tag);
            if (node == null)
            {
                node = _Section.OwnerDocument.CreateElement(Constants.NODE_TAG);
                // A new property is appended, so it is listed after the existing ones.
                _Section.AppendChild(node);
            }
            else
            {
                // Release must run before RemoveAll, which clears the attributes and so the
                // reference to the old Binaries entry.
                Release(node);
                node.RemoveAll();
            }
            node.SetAttribute(Constants.NODE_TAG_ID, ID(tag).ToString("X4"));
            // The low 16 bits are the type, multi-value flag included, written as four hex digits.
            node.SetAttribute(Constants.NODE_TAG_DATATYPE, ((uint)tag & 0xFFFF).ToString("X4"));
            return node;
        }

        private void Release(XmlElement node)
        {
            if (node.HasAttribute(Constants.NODE_TAG_BINARY_LARGE))
                _Message.RemoveBinary(node.GetAttribute(Constants.NODE_TAG_BINARY_LARGE));
        }

        private void Write(PropTag tag, object value)
        {
            XmlElement node = Take(tag);
            DataType type = tag.IdentifyDataType();
            // Multi-valued items are always written inline as child elements, with no size limit
            // or character check; a multi-valued tag with a non-array value falls through to the
            // single-value path.
            if (tag.IsMultiValue() && (value is Array))
            {
                foreach (object item in (Array)value)
                {
                    XmlElement child = _Section.OwnerDocument.CreateElement(Constants.NODE_TAG);
                    child.InnerText = ToText(type, item);
                    node.AppendChild(child);
                }
                return;
            }
            string text = ToText(type, value);
            byte[] binary = value as byte[];
            // Binaries are used for byte arrays over LargeBinary or for text with characters XML
            // cannot hold; strings are then stored as bytes in the tag's own encoding.
            if (((binary != null) && (binary.Length > LargeBinary)) || !IsXmlText(text))
                WriteLarge(node, ToBytes(type, value));
            else
                node.InnerText = text;
        }

        private void WriteLarge(XmlElement node, byte[] data)
        {
            // AddBinary returns the reference that GetValue, ReadData and Release later pass back;
            // the size attribute records the byte count.
            node.SetAttribute(Constants.NODE_TAG_BINARY_LARGE, _Message.AddBinary(data));
            node.SetAttribute(Constants.NODE_TAG_BINARY_SIZE, XmlConvert.ToString(data.Length));
        }

        /// <summary>
        /// Stores what was written to a stream on the property; it always goes to Binaries.
        /// </summary>
        internal void WriteData(PropTag tag, byte[] data)
        {
            // Because stream data always goes to Binaries, even a short string written through a
            // stream is later read back through FromBytes.
            WriteLarge(Take(tag), data);
        }

        private void AddTags(List<PropTag> tags, MAPIDEF flags)
        {
            // The computed number tag comes first, then the stored tags in document order.
            if (_NumberTag != 0)
                tags.Add(_NumberTag);
            foreach (XmlElement node in Elements(_Section, Constants.NODE_TAG))
                tags.Add(StringType(TagOf(node), flags));
        }

        public PropTag[] GetPropList(MAPIDEF flags)
        {
            List<PropTag> tags = new List<PropTag>();
            // Bags are concatenated in order, and duplicate tags are not removed.
            foreach (XMLProperties bag in Bags)
                bag.AddTags(tags, flags);
            return tags.ToArray();
        }

        #endregion

        #region IIMAPIProp Members

        public SCODE GetLastError(uint hResult, uint ulFlags, out MMAPIERROR lppMAPIError)
        {
            // Only the low-level error is filled from hResult; no text is given, and the call
            // always succeeds.
            lppMAPIError = new MMAPIERROR();
            lppMAPIError.LowLevelError = (SCODE)hResult;
            return SCODE.S_OK;
        }

        /// <summary>
        /// Changes are made in the document at once; only a message writes it out.
        /// </summary>
        public virtual SCODE SaveChanges(uint ulFlags)
        {
            // Nothing is buffered here, since every write already changed the XML document.
            return SCODE.S_OK;
        }

        /// <summary>
        /// A null tag array asks for every property. Missing properties come back as PT_ERROR values
        /// with MAPI_W_ERRORS_RETURNED.
        /// </summary>
        public SCODE GetProps(SSPropTagArray lpPropTagArray, MAPIDEF ulFlags, out SSPropValue[] lppPropArray)
        {
            // For a null array the list is built with the same flags, so string tags follow
            // MAPI_UNICODE.
            PropTag[] tags = (lpPropTagArray != null) ? lpPropTagArray.aulPropTag : GetPropList(ulFlags);
            SCODE result = SCODE.S_OK;
            lppPropArray = new SSPropValue[tags.Length];
            for (int i = 0; i < tags.Length; i++)
            {
                lppPropArray[i] = For(tags[i]).GetValue(tags[i]);
                // Any one failed tag gives the warning, while every other entry is still filled.
                if (lppPropArray[i].ulPropTag.IdentifyDataType() == DataType.PT_ERROR)
                    result = SCODE.MAPI_W_ERRORS_RETURNED;
            }
            return result;
        }

        public SCODE GetPropList(MAPIDEF ulFlags, out SSPropTagArray lppPropTagArray)
        {
            lppPropTagArray = new SSPropTagArray(GetPropList(ulFlags));
            return SCODE.S_OK;
        }

        /// <summary>
        /// Streams (IStream, docfile), storages and embedded messages over the property's bytes;
        /// MAPI_CREATE starts them empty.
        /// </summary>
        public SCODE OpenProperty(PropTag ulPropTag, Guid lpiid, uint ulInterfaceOptions, MAPIDEF ulFlags, out IIUnknown lppUnk)
        {
            lppUnk = null;
            XMLProperties bag = For(ulPropTag);
            // MAPI_CREATE skips the read, so the object starts empty and the old value stays until
            // the object writes.
            bool create = (ulFlags & MAPIDEF.MAPI_CREATE) == MAPIDEF.MAPI_CREATE;
            byte[] data = create ? null : bag.ReadData(ulPropTag);
            // Without MAPI_CREATE, an absent property fails before the interface is checked.
            if (!create && (data == null))
                return SCODE.MAPI_E_NOT_FOUND;
            // A docfile stream is served by the same XMLStream as a plain IStream.
            if (lpiid.Equals(Identifiers.IID_IStream) || lpiid.Equals(Identifiers.IID_IStreamDocfile))
                lppUnk = new XMLStream(bag, ulPropTag, data);
            else if (lpiid.Equals(Identifiers.IID_IStorage))
                lppUnk = new XMLStorage(bag, ulPropTag, data);
            else if (lpiid.Equals(Identifiers.IID_IMessage))
                lppUnk = new XMLMessage(new XMLStream(bag, ulPropTag, data), true);
            else
                return SCODE.MAPI_E_INTERFACE_NOT_SUPPORTED;
            return SCODE.S_OK;
        }

        /// <summary>
        /// The item number cannot be set and is reported as MAPI_E_COMPUTED; PT_ERROR values are
        /// skipped.
        /// </summary>
        public SCODE SetProps(SSPropValue[] lpPropArray, ref SSPropProblemArray lppProblems)
        {
            List<SSPropProblem> problems = new List<SSPropProblem>();
            for (int i = 0; i < lpPropArray.Length; i++)
            {
                PropTag tag = lpPropArray[i].ulPropTag;
                XMLProperties bag = For(tag);
                // The number check uses the routed bag's own number tag; the problem index i is
                // the entry's position in lpPropArray.
                if ((bag._NumberTag != 0) && (ID(tag) == ID(bag._NumberTag)))
                    problems.Add(new SSPropProblem((uint)i, tag, SCODE.MAPI_E_COMPUTED));
                else if (tag.IdentifyDataType() != DataType.PT_ERROR)
                    bag.Write(tag, lpPropArray[i].TagValue);
            }
            // Problems are returned only if the caller passed an array; the call returns S_OK even
            // when some entries were refused.
            if ((lppProblems != null) && (problems.Count > 0))
            {
                lppProblems.aProblem = problems.ToArray();
                lppProblems.cProblem = (uint)problems.Count;
            }
            return SCODE.S_OK;
        }

        public SCODE DeleteProps(SSPropTagArray lpPropTagArray, ref SSPropProblemArray lppProblems)
        {
            // Tags that are absent, including the computed number tag, which has no stored
            // element, are ignored without a problem; matching is by id, so any type deletes the
            // property.
            foreach (PropTag tag in lpPropTagArray.aulPropTag)
            {
                XMLProperties bag = For(tag);
                XmlElement node = bag.Find(tag);
                if (node != null)
                {
                    // The Binaries entry is dropped before the element that refers to it is
                    // removed.
                    bag.Release(node);
                    bag._Section.RemoveChild(node);
                }
            }
            return SCODE.S_OK;
        }

        public SCODE CopyTo(Guid[] rgiidExclude, SSPropTagArray lpExcludeProps, uint ulUIParam, IntPtr lpProgress, Guid lpInterface, IIUnknown lpDestObj, uint ulFlags, ref SSPropProblemArray lppProblems)
        {
            return SCODE.MAPI_E_NO_SUPPORT;
        }

        public SCODE CopyProps(SSPropTagArray lpIncludeProps, uint ulUIParam, IntPtr lpProgress, Guid lpInterface, IIUnknown lpDestObj, uint ulFlags, ref SSPropProblemArray lppProblems)
        {
            return SCODE.MAPI_E_NO_SUPPORT;
        }

        public SCODE GetNamesFromIDs(ref SSPropTagArray lppPropTags, Guid lpPropSetGuid, uint ulFlags, out MMAPINAMEID[] lpppPropNames)
        {
            // Every bag of a message passes through to that message, so all of them share one
            // mapping.
            return _Message.NamesFromIDs(ref lppPropTags, out lpppPropNames);
        }

        public SCODE GetIDsFromNames(MMAPINAMEID[] lppPropNames, uint ulFlags, out SSPropTagArray lppPropTags)
        {
            return _Message.IDsFromNames(lppPropNames, ulFlags, out lppPropTags);
        }

        #endregion

        #region IIUnknown Members

        public IntPtr COMPointer
        {
            // No COM object stands behind a bag, so the pointer is zero.
            get { return IntPtr.Zero; }
        }

        public InterfaceType InterfaceType
        {
            get { return InterfaceType.XML; }
        }

        public virtual void Dispose()
        {
        }

        #endregion
    }
}
