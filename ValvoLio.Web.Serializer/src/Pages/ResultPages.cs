/*
 * XML-serializable result envelopes: ResultPage carries totals, an encoded page of results as
 * bytes with its compression and encoding, and the client version; subclasses add store-wide
 * message or attachment counts. XmlInclude lets a serializer built for ResultPage also write
 * MessagePage instances, and XmlSerializer needs the parameterless constructors.
 */
using System;
using System.Xml.Serialization;
using Vision.Common.Storage;

namespace ValvoLio.Web.Serializer.Pages
{
	#region Result Pages
	/// <summary>
	/// Summary description for ResultPage.
	/// </summary>
	[XmlRoot(IsNullable=false),XmlInclude(typeof(MessagePage))]
	public class ResultPage
	{
		[XmlElement]
		public ulong	TotalCount;
		[XmlElement]
		public Int32	PageCount;
		[XmlElement]
		public bool		StoreOwner;
		/// <summary>
		/// XmlSerializer writes this byte array as Base64 text.
		/// </summary>
		[XmlElement]
		public Byte[] Page;
		[XmlElement]
		public Compression Compression;
		[XmlElement]
		public int Encoding;
		[XmlElement]
		public string ClientVersion = "";

		public ResultPage()
		{
		}
	}
    public class AttachmentPage : ResultPage
	{
		[XmlElement]
		public Int64	StoreAttachmentCount;
		[XmlElement]
		public Int64	StoreAttachmentIndexedCount;
		[XmlElement]
		public Int64	StoreAttachmentNonIndexedCount;

		public AttachmentPage()
		{
		}
	}
	public class MessagePage : ResultPage
	{
		[XmlElement]
		public Int64	StoreMessageCount;
		[XmlElement]
		public Int64	StoreMessageIndexedCount;
		[XmlElement]
		public Int64	StoreMessageNonIndexedCount;

		public MessagePage()
		{
		}
	}
	public class StorePage : ResultPage
	{
		public StorePage()
		{
		}
	}
	#endregion
}
