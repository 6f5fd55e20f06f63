/*
 * Declares the XML-serialized types exchanged with the archive web service: search requests,
 * tokens that name a message or an attachment, and pages of returned bytes. MessageSearch and
 * AttachmentSearch each nest an AddressesSearch and a DateSendSearch. AttachmentToken extends
 * MessageToken, and MessagePage, AttachmentPage and StreamDataPage extend the two page types. The
 * XmlInclude attributes let the serializer read and write a derived type wherever its base is
 * declared. Both page types expose their bytes and compression through IDataPage, which is how
 * DataPages.Open gets at them to unpack a page into a stream.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;
using Vision.Common.Storage;
using ValvoLio.OL.Addin.Data;

#endregion

namespace ValvoLio.OL.Addin.WebService.Archive
{
    [Serializable]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://valvolio.example/webservices/valvolio")]
    [DebuggerStepThrough]
    public class AddressSearch
    {
        /// <summary>
        /// One text to match in an address; AddressesSearch holds one for the recipients and one
        /// for the sender.
        /// </summary>
        [XmlElement(DataType = "normalizedString")]
        public string SearchString;
    }

    [Serializable]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://valvolio.example/webservices/valvolio")]
    [DebuggerStepThrough]
    public class AddressesSearch
    {
        /// <summary>
        /// Either field may stay null; the serializer writes no element for a null reference here.
        /// </summary>
        public AddressSearch To;
        public AddressSearch From;
    }

    /// <summary>
    /// Adds no member to ResultPage; because the XmlInclude on ResultPage lists it, it can be the
    /// runtime type of a result page.
    /// </summary>
    [Serializable]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://valvolio.example/webservices/valvolio")]
    [DebuggerStepThrough]
    public class AttachmentPage : ResultPage
    {
    }

    [Serializable]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://valvolio.example/webservices/valvolio")]
    [DebuggerStepThrough]
    public class AttachmentSearch
    {
        [XmlElement(DataType = "normalizedString")]
        public string ClientVersion;
        [XmlElement(DataType = "normalizedString")]
        public string SearchString;
        [XmlElement(DataType = "normalizedString")]
        public string DisplayName;
        [XmlElement(DataType = "normalizedString")]
        public string Extension;
        public AddressesSearch Addresses;
        public DateSendSearch DateSend;
    }

    [Serializable]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://valvolio.example/webservices/valvolio")]
    [DebuggerStepThrough]
    public class AttachmentToken : MessageToken
    {
        /// <summary>
        /// Together with the MessageID and StoreKey it inherits from MessageToken, this names one
        /// attachment of one message.
        /// </summary>
        public int AttachmentID;
    }

    [Serializable]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://valvolio.example/webservices/valvolio")]
    [XmlInclude(typeof(StreamDataPage))]
    [DebuggerStepThrough]
    public class DataPage : IDataPage
    {
        [XmlElement(DataType = "base64Binary")]
        public byte[] Page;
        public Compression Compression;
        /// <summary>
        /// Encoding travels with the page but is not exposed through IDataPage, so code that reads
        /// the page through that interface sees only Page and Compression.
        /// </summary>
        public int Encoding;

        /// <summary>
        /// Implemented explicitly because the public fields already use the interface's member
        /// names.
        /// </summary>
        byte[] IDataPage.Page
        {
            get { return Page; }
        }

        Compression IDataPage.Compression
        {
            get { return Compression; }
        }
    }

    [Serializable]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://valvolio.example/webservices/valvolio")]
    [DebuggerStepThrough]
    public class DateSendSearch
    {
        /// <summary>
        /// Bounds as DateTime ticks in UTC (100-nanosecond units from the year 1), the same form as
        /// the message rows' SentUTCTicks.
        /// </summary>
        public long DateAfterUTCTicks;
        public long DateBeforeUTCTicks;
    }

    [Serializable]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://valvolio.example/webservices/valvolio")]
    [DebuggerStepThrough]
    public class MessagePage : ResultPage
    {
    }

    [Serializable]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://valvolio.example/webservices/valvolio")]
    [DebuggerStepThrough]
    public class MessageSearch
    {
        [XmlElement(DataType = "normalizedString")]
        public string ClientVersion;
        [XmlElement(DataType = "normalizedString")]
        public string SearchString;
        [XmlElement(DataType = "normalizedString")]
        public string SearchBodyText;
        [XmlElement(DataType = "normalizedString")]
        public string SearchSubjectText;
        public AddressesSearch Addresses;
        public DateSendSearch DateSend;
    }

    [Serializable]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://valvolio.example/webservices/valvolio")]
    [XmlInclude(typeof(AttachmentToken))]
    [DebuggerStepThrough]
    public class MessageToken
    {
        /// <summary>
        /// ReadStream fills both fields to name the message whose stream it opens and reads.
        /// </summary>
        public long MessageID;
        public Guid StoreKey;
    }

    [Serializable]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://valvolio.example/webservices/valvolio")]
    [XmlInclude(typeof(MessagePage))]
    [XmlInclude(typeof(AttachmentPage))]
    [DebuggerStepThrough]
    public class ResultPage : IDataPage
    {
        public ulong TotalCount;
        public int PageCount;
        [XmlElement(DataType = "base64Binary")]
        public byte[] Page;
        public Compression Compression;
        public int Encoding;

        byte[] IDataPage.Page
        {
            get { return Page; }
        }

        Compression IDataPage.Compression
        {
            get { return Compression; }
        }
    }

    [Serializable]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://valvolio.example/webservices/valvolio")]
    [DebuggerStepThrough]
    public class StreamDataPage : DataPage
    {
        public long Length;
        /// <summary>
        /// ReadStream keeps requesting chunks while this is above zero; the bytes of the page that
        /// reports 0 are still copied before the loop ends.
        /// </summary>
        public int Read;
    }
}
