using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

using Vision.Common.Enums;
using Vision.MAPI.Wrap.Common;

namespace Vision.MAPI.XML
{
    /// <summary>
    /// The message an archived item is saved as: one ValvoLio document whose sections are stored
    /// as separate parts. The message's own properties are spread over Message, Senders, Receivers
    /// and NamedProperties; recipients and attachments are table sections of Item elements; NameID
    /// maps named properties to the ids used here; Binaries holds large values. A document built from
    /// some parts only reads the missing sections as empty.
    /// </summary>
    public class XMLMessage : XMLProperties, IIMessage
    {
        /// <summary>
        /// Property ids of PR_SENDER_* and PR_SENT_REPRESENTING_* (entry id, name, search key, address
        /// type, e-mail and SMTP address), kept in the Senders section.
        /// </summary>
        private static readonly uint[] SenderIDs = new uint[] { 0x0C19, 0x0C1A, 0x0C1D, 0x0C1E, 0x0C1F, 0x5D01, 0x0041, 0x0042, 0x003B, 0x0064, 0x0065, 0x5D02 };

        /// <summary>
        /// Property ids of PR_RECEIVED_BY_* and PR_RCVD_REPRESENTING_*, kept in the Receivers section.
        /// </summary>
        private static readonly uint[] ReceiverIDs = new uint[] { 0x003F, 0x0040, 0x0051, 0x0075, 0x0076, 0x5D07, 0x0043, 0x0044, 0x0052, 0x0077, 0x0078, 0x5D08 };

        private const uint FirstNamedID = 0x8000;

        private XmlDocument _Document;
        private Stream _Stream;
        private bool _OwnsStream;
        private XmlElement _NamedID;
        private XmlElement _Binaries;
        private XMLProperties _Senders;
        private XMLProperties _Receivers;
        private XMLProperties _NamedProperties;
        private XMLTable _Recipients;
        private XMLTable _Attachments;

        public XMLMessage()
            : this(null, false)
        {
        }

        /// <summary>
        /// Reads the document from the stream's current position, or starts an empty one when the
        /// stream is empty; SaveChanges writes it back to the stream.
        /// </summary>
        public XMLMessage(Stream stream)
            : this(stream, false)
        {
        }

        internal XMLMessage(Stream stream, bool ownsStream)
        {
            _Stream = stream;
            _OwnsStream = ownsStream;
            _Document = new XmlDocument();
            _Document.PreserveWhitespace = true;
            if ((stream != null) && (stream.Length > 0))
            {
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.CloseInput = false;
                using (XmlReader reader = XmlReader.Create(stream, settings))
                {
                    _Document.Load(reader);
                }
            }
            else
            {
                _Document.AppendChild(_Document.CreateElement(Constants.NODE_SECTION_DOCUMENT));
            }
            Initialize(this, GetSection(Constants.NODE_SECTION_MESSAGE), 0);
            _NamedID = GetSection(Constants.NODE_SECTION_NAMEID);
            _Binaries = GetSection(Constants.NODE_SECTION_BINARIES);
            _Senders = new XMLProperties(this, GetSection(Constants.NODE_SECTION_SENDERS), 0);
            _Receivers = new XMLProperties(this, GetSection(Constants.NODE_SECTION_RECEIVERS), 0);
            _NamedProperties = new XMLProperties(this, GetSection(Constants.NODE_SECTION_NAMEDPROPERTIES), 0);
            _Recipients = new XMLTable(this, GetSection(Constants.NODE_SECTION_RECIPIENT_TABLE), PropTag.PR_ROWID, (uint)MAPIDEF.MAPI_UNICODE);
            _Attachments = new XMLTable(this, GetSection(Constants.NODE_SECTION_ATTACHMENT_TABLE), PropTag.PR_ATTACH_NUM, (uint)MAPIDEF.MAPI_UNICODE);
        }

        private XmlElement GetSection(string name)
        {
            foreach (XmlElement section in Elements(_Document.DocumentElement, name))
                return section;
            XmlElement newSection = _Document.CreateElement(name);
            _Document.DocumentElement.AppendChild(newSection);
            return newSection;
        }

        #region Sections

        public XMLMessage Message
        {
            get { return this; }
        }

        public XmlElement NamedID
        {
            get { return _NamedID; }
        }

        public XmlElement Binaries
        {
            get { return _Binaries; }
        }

        public XMLProperties Senders
        {
            get { return _Senders; }
        }

        public XMLProperties Receivers
        {
            get { return _Receivers; }
        }

        public XMLProperties NamedProperties
        {
            get { return _NamedProperties; }
        }

        public XMLTable Recipients
        {
            get { return _Recipients; }
        }

        public XMLTable Attachments
        {
            get { return _Attachments; }
        }

        public XMLComplianceAdjustment ComplianceAdjustment
        {
            get { return new XMLComplianceAdjustment(this); }
        }

        internal override XMLProperties For(PropTag tag)
        {
            uint id = (uint)tag >> 16;
            if (id >= FirstNamedID)
                return _NamedProperties;
            if (Array.IndexOf(SenderIDs, id) >= 0)
                return _Senders;
            if (Array.IndexOf(ReceiverIDs, id) >= 0)
                return _Receivers;
            return this;
        }

        internal override XMLProperties[] Bags
        {
            get { return new XMLProperties[] { this, _Senders, _Receivers, _NamedProperties }; }
        }

        #endregion

        #region Binaries

        private XmlElement FindBinary(string position)
        {
            foreach (XmlElement binary in Elements(_Binaries, Constants.NODE_TAG))
            {
                if (binary.GetAttribute(Constants.NODE_TAG_POSITION) == position)
                    return binary;
            }
            return null;
        }

        /// <summary>
        /// Returns the position of the new entry, one past the highest in use.
        /// </summary>
        internal string AddBinary(byte[] data)
        {
            int position = 0;
            foreach (XmlElement binary in Elements(_Binaries, Constants.NODE_TAG))
                position = Math.Max(position, XmlConvert.ToInt32(binary.GetAttribute(Constants.NODE_TAG_POSITION)));
            XmlElement newBinary = _Document.CreateElement(Constants.NODE_TAG);
            newBinary.SetAttribute(Constants.NODE_TAG_POSITION, XmlConvert.ToString(position + 1));
            newBinary.InnerText = Convert.ToBase64String(data);
            _Binaries.AppendChild(newBinary);
            return newBinary.GetAttribute(Constants.NODE_TAG_POSITION);
        }

        /// <summary>
        /// Null when the entry is not there, as when the Binaries part was not loaded.
        /// </summary>
        internal byte[] GetBinary(string position)
        {
            XmlElement binary = FindBinary(position);
            return (binary == null) ? null : Convert.FromBase64String(binary.InnerText);
        }

        internal void RemoveBinary(string position)
        {
            XmlElement binary = FindBinary(position);
            if (binary != null)
                _Binaries.RemoveChild(binary);
        }

        #endregion

        #region Named properties

        private XmlElement FindName(uint id)
        {
            string tagID = id.ToString("X4");
            foreach (XmlElement row in Elements(_NamedID, Constants.NODE_NAMEID_ROW))
            {
                if (row.GetAttribute(Constants.NODE_NAMEID_TAG_ID) == tagID)
                    return row;
            }
            return null;
        }

        /// <summary>
        /// A null tag array asks for every name defined here. Ids without a name give a null entry.
        /// </summary>
        internal SCODE NamesFromIDs(ref SSPropTagArray tags, out MMAPINAMEID[] names)
        {
            SCODE result = SCODE.S_OK;
            if (tags == null)
            {
                List<PropTag> all = new List<PropTag>();
                foreach (XmlElement row in Elements(_NamedID, Constants.NODE_NAMEID_ROW))
                    all.Add((PropTag)(Convert.ToUInt32(row.GetAttribute(Constants.NODE_NAMEID_TAG_ID), 16) << 16));
                tags = new SSPropTagArray(all.ToArray());
            }
            names = new MMAPINAMEID[tags.cValues];
            for (int i = 0; i < names.Length; i++)
            {
                XmlElement row = FindName((uint)tags.aulPropTag[i] >> 16);
                if (row == null)
                {
                    result = SCODE.MAPI_W_ERRORS_RETURNED;
                    continue;
                }
                Guid guid = new Guid(row.GetAttribute(Constants.NODE_NAMEID_GUID));
                string definition = row.GetAttribute(Constants.NODE_NAMEID_ROW_DEFINITION);
                if (row.GetAttribute(Constants.NODE_NAMEID_KIND) == Constants.NODE_NAMEID_KIND_NAME)
                    names[i] = new MMAPINAMEID(guid, (uint)MNID.MNID_STRING, new KKIND(0, definition));
                else
                    names[i] = new MMAPINAMEID(guid, (uint)MNID.MNID_ID, new KKIND(XmlConvert.ToInt32(definition), null));
            }
            return result;
        }

        /// <summary>
        /// With MAPI_CREATE in the flags an unknown name gets the next free id (NextTagID, from
        /// 0x8000); otherwise it comes back as a PT_ERROR tag. Tags carry no type (PT_UNSPECIFIED).
        /// </summary>
        internal SCODE IDsFromNames(MMAPINAMEID[] names, uint flags, out SSPropTagArray tags)
        {
            SCODE result = SCODE.S_OK;
            PropTag[] ids = new PropTag[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                XmlElement found = null;
                if (names[i] != null)
                {
                    string guid = names[i].lpguid.ToString();
                    bool named = names[i].ulKind == (uint)MNID.MNID_STRING;
                    string kind = named ? Constants.NODE_NAMEID_KIND_NAME : Constants.NODE_NAMEID_KIND_ID;
                    string definition = named ? names[i].Kind.lpwstrName : XmlConvert.ToString(names[i].Kind.lID);
                    foreach (XmlElement row in Elements(_NamedID, Constants.NODE_NAMEID_ROW))
                    {
                        if ((row.GetAttribute(Constants.NODE_NAMEID_GUID) == guid) && (row.GetAttribute(Constants.NODE_NAMEID_KIND) == kind) && (row.GetAttribute(Constants.NODE_NAMEID_ROW_DEFINITION) == definition))
                        {
                            found = row;
                            break;
                        }
                    }
                    if ((found == null) && ((flags & (uint)MAPIDEF.MAPI_CREATE) != 0))
                    {
                        string next = _NamedID.GetAttribute(Constants.NODE_NAMEID_NEXT_TAG_ID);
                        uint id = (next == "") ? FirstNamedID : Convert.ToUInt32(next, 16);
                        _NamedID.SetAttribute(Constants.NODE_NAMEID_NEXT_TAG_ID, (id + 1).ToString("X4"));
                        found = _Document.CreateElement(Constants.NODE_NAMEID_ROW);
                        found.SetAttribute(Constants.NODE_NAMEID_TAG_ID, id.ToString("X4"));
                        found.SetAttribute(Constants.NODE_NAMEID_GUID, guid);
                        found.SetAttribute(Constants.NODE_NAMEID_KIND, kind);
                        found.SetAttribute(Constants.NODE_NAMEID_ROW_DEFINITION, definition);
                        _NamedID.AppendChild(found);
                    }
                }
                if (found == null)
                {
                    ids[i] = (PropTag)(uint)DataType.PT_ERROR;
                    result = SCODE.MAPI_W_ERRORS_RETURNED;
                }
                else
                {
                    ids[i] = (PropTag)(Convert.ToUInt32(found.GetAttribute(Constants.NODE_NAMEID_TAG_ID), 16) << 16);
                }
            }
            tags = new SSPropTagArray(ids);
            return result;
        }

        #endregion

        #region IIMessage Members

        /// <summary>
        /// Writes the document to the stream given at construction; without one the changes stay in
        /// the sections.
        /// </summary>
        public override SCODE SaveChanges(uint ulFlags)
        {
            if (_Stream != null)
            {
                _Stream.SetLength(0);
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Encoding = new UTF8Encoding(false);
                // Carriage returns are written as entities, so a reader's line-end handling keeps them.
                settings.NewLineHandling = NewLineHandling.Entitize;
                using (XmlWriter writer = XmlWriter.Create(_Stream, settings))
                {
                    _Document.Save(writer);
                }
                _Stream.Flush();
            }
            return SCODE.S_OK;
        }

        public SCODE GetAttachmentTable(uint ulFlags, out IIMAPITable lppTable)
        {
            lppTable = new XMLTable(this, _Attachments.Section, PropTag.PR_ATTACH_NUM, ulFlags);
            return SCODE.S_OK;
        }

        public SCODE OpenAttach(uint ulAttachmentNum, Guid lpInterface, uint ulFlags, out IIAttach lppAttach)
        {
            lppAttach = _Attachments.Row(ulAttachmentNum);
            return (lppAttach == null) ? SCODE.MAPI_E_NOT_FOUND : SCODE.S_OK;
        }

        public SCODE CreateAttach(Guid lpInterface, uint ulFlags, out uint lpulAttachmentNum, out IIAttach lppAttach)
        {
            XMLProperties attachment = _Attachments.Add();
            lpulAttachmentNum = attachment.Number;
            lppAttach = attachment;
            return SCODE.S_OK;
        }

        public SCODE DeleteAttach(uint ulAttachmentNum, uint ulUIParam, IIMAPIProgress lpProgress, uint ulFlags)
        {
            return SCODE.MAPI_E_NO_SUPPORT;
        }

        public SCODE GetRecipientTable(uint ulFlags, out IIMAPITable lppTable)
        {
            lppTable = new XMLTable(this, _Recipients.Section, PropTag.PR_ROWID, ulFlags);
            return SCODE.S_OK;
        }

        /// <summary>
        /// Adds each entry as a new recipient row; the rows are numbered here, so a PR_ROWID given
        /// with them is not kept.
        /// </summary>
        public SCODE ModifyRecipients(uint ulFlags, AADRLIST lpMods)
        {
            if (ulFlags != (uint)MODRECIP.MODRECIP_ADD)
                return SCODE.MAPI_E_NO_SUPPORT;
            foreach (AADRENTRY entry in lpMods.aEntries)
            {
                SSPropProblemArray problems = null;
                _Recipients.Add().SetProps(entry.rgPropVals, ref problems);
            }
            return SCODE.S_OK;
        }

        public SCODE SubmitMessage(uint ulFlags)
        {
            return SCODE.MAPI_E_NO_SUPPORT;
        }

        public SCODE SetReadFlag(uint ulFlags)
        {
            return SCODE.MAPI_E_NO_SUPPORT;
        }

        /// <summary>
        /// Closes the stream of an embedded message; a stream given by the caller stays open.
        /// </summary>
        public override void Dispose()
        {
            if (_OwnsStream && (_Stream != null))
                _Stream.Dispose();
            _Stream = null;
        }

        #endregion
    }

    /// <summary>
    /// What a compliance adjustment leaves of the message: the body kept in its XML.
    /// </summary>
    public class XMLComplianceAdjustment
    {
        private XMLMessage _Message;

        internal XMLComplianceAdjustment(XMLMessage message)
        {
            _Message = message;
        }

        /// <summary>
        /// PR_BODY_W, or the 8-bit body, as text; empty when the XML holds no body.
        /// </summary>
        public string Body
        {
            get
            {
                SSPropValue body = _Message.GetValue(PropTag.PR_BODY_W);
                return (body.ulPropTag == PropTag.PR_BODY_W) ? (string)body.TagValue : "";
            }
        }
    }
}
