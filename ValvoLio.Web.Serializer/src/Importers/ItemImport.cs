using Vision.Common.Storage;
using System.Xml.Serialization;

namespace ValvoLio.Web.Serializer.Importers
{
	// Base Class for all items ment to be imported.
	[XmlRoot(IsNullable=false)]
	[XmlInclude(typeof(ExchangeItemImport))]
	public abstract class ItemImport
	{
		/// <summary>
		/// XmlInclude lets XmlSerializer read and write ExchangeItemImport through an ItemImport
		/// reference.
		/// </summary>
		public ItemImport()
		{}
		public abstract StoreSource Source
		{
			get;
		}
	}

	/// <summary>
	/// Item import for Exchange items.
	/// </summary>
	[XmlRoot(IsNullable=false)]
	public class ExchangeItemImport : ItemImport
	{
		/// <summary>
		/// Byte arrays serialize as base64 text.
		/// </summary>
		[XmlElement]
		public byte[] SourceKey;
		[XmlElement]
		public byte[] ChangeKey;
		[XmlElement]
		public byte[] MailBoxRecordKey;

		public ExchangeItemImport()
		{}

		
		public override StoreSource Source
		{
			get { return StoreSource.EX; }
		}
	}
}
