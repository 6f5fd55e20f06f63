/*
 * Defines the XML-serialized shape of one page of results: total and page counts, a store-owner
 * flag, and the page itself as bytes with its compression and encoding. Message and attachment
 * variants add store item counts, split into indexed and non-indexed.
 */
#region Usings
using System.Text;
using System.Xml.Serialization;
using Vision.Common;
#endregion

namespace ValvoLio.WebApplication.Pages
{
    /// <summary>
    /// XmlInclude lets XmlSerializer accept a MessagePage wherever a ResultPage is declared.
    /// </summary>
    [XmlInclude(typeof(MessagePage))]
    [XmlRoot(IsNullable = false)]
    public class ResultPage
    {
        [XmlElement]
        public ulong TotalCount;

        [XmlElement]
        public int PageCount;

        [XmlElement]
        public bool StoreOwner;

        [XmlElement]
        public byte[] Page;

        [XmlElement]
        public Vision.Common.Storage.Compression Compression;

        [XmlElement]
        public int Encoding;
    }
    public class AttachmentPage : ResultPage
    {
        [XmlElement]
        public long StoreAttachmentCount;

        [XmlElement]
        public long StoreAttachmentIndexedCount;

        [XmlElement]
        public long StoreAttachmentNonIndexedCount;
    }

    public class MessagePage : ResultPage
    {
        [XmlElement]
        public long StoreMessageCount;

        [XmlElement]
        public long StoreMessageIndexedCount;

        [XmlElement]
        public long StoreMessageNonIndexedCount;
    }
}
