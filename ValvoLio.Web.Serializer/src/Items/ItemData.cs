using System.Xml.Serialization;

namespace ValvoLio.Web.Serializer.Items
{
	// Base class for the exchage of itemdata between the service and the database.
	[XmlRoot(IsNullable=false)]
	[XmlInclude(typeof(MessageItemData))]
	public abstract class ItemData
	{
		/// <summary>
		/// Only MessageItemData is declared through XmlInclude. AttachmentItemData is not listed on
		/// the base type.
		/// </summary>
		[XmlElement]
		public byte[] Data;
	}

	// Class holds the datafield for attachment items.
	public class AttachmentItemData : ItemData
	{

	}

	// Class holds the datafield for message items.
	public class MessageItemData : ItemData
	{

	}
}
