using System;
using System.Data;
using System.IO;
using System.Security;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Vision.Common;
using Vision.Common.Data;
using Vision.Common.Storage;
using Vision.Common.Tags;
using Vision.Tiers.Presentation.Attachments;
using Vision.Tiers.Presentation.Indexes;
using Vision.Tiers.Presentation.Messages;
using Vision.Tiers.Presentation.Queries;
using Vision.Tiers.Presentation.Stores;

namespace ValvoLio.Web.Serializer
{
	/// <summary>
	/// The purpose of the ValvoLio.Web.Serializer assembly is to provide a common object level serialization
	/// scheme for passing results between the Worker thats client side to the server side.
	/// </summary>
	public class Serializer
	{
		internal void FillData(XmlTextWriter writer, string element, byte[] data)
		{
			writer.WriteStartElement(element);

			// data must not be null, because data.Length is read before anything is written.
			writer.WriteBase64(data, 0, data.Length);
			writer.WriteEndElement();
		}

		internal void FillData(XmlTextWriter writer, string element, string data)
		{
			writer.WriteStartElement(element);
			// Sometimes there are messages with weird headers that make invalid characters
			try
			{ 
				// WriteString throws on characters that are not allowed in XML, which lands in the
				// catch below.
				writer.WriteString(data);
			}
			catch (Exception)
			{
				// Try Encoding as ASCII inser of UTF-8
				byte[] dataToEncode = System.Text.Encoding.UTF8.GetBytes(data);
				MemoryStream stream = new MemoryStream(dataToEncode);
				StreamReader sr = new StreamReader(stream,System.Text.Encoding.ASCII);

				try
				{
					string tempData = sr.ReadToEnd();
					writer.WriteString(tempData);
				}
				finally
				{
					sr.Close();
				}
			}
			writer.WriteEndElement();
		}

		/// <summary>
		///  see the schema Vision.Common.Data.StoreList.xsd.
		///  
		///The xml format is StoreListDataSet as the output root element. 
		///
        ///with 2 possible columns. StoreID long (mandantory) and LoginDisplayName string. (optional)
		///
        ///<StoreListDataSet xmlns=”http://tempuri.org/StoreListDataSet.xsd”>
        ///  <Stores>
        ///		<StoreID>item1</StoreID>
        ///		<LoginDisplayName>maxixe1</LoginDisplayName>      
        ///  </Stores>
        ///  <Stores>
        ///    <StoreID>item2</StoreID>
        ///  	<LoginDisplayName>maxixe2</LoginDisplayName>      
        ///  </Stores>
        ///  <Stores>
        ///    <StoreID>item3</StoreID>
        ///  	<LoginDisplayName>maxixe3</LoginDisplayName>      
        ///  </Stores>
        ///</StoreListDataSet>
		/// </summary>
		/// <param name="destination"></param>
		/// <param name="stores"></param>
		public uint FillStoreDataList(Stream destination, params PTStores[] stores)
		{
			StoreListDataSet storelist = new StoreListDataSet();
			uint count = 0;
			LoginAssociation type;
			foreach (PTStores thestore in stores)
			{
				type = LoginAssociation.Local;
				// A store counts as External only when its collection is a
				// PTExternalAssociatedStores; every other collection counts as Local.
				if (thestore is PTExternalAssociatedStores)
				{
					type = LoginAssociation.External;
				}
				foreach (PTStore thestoref in thestore)
				{
					// The store identifier is cast to int, so values above Int32.MaxValue do not
					// keep their value.
					storelist.Stores.AddRow((int)thestoref.StoreID.Identifier, type, thestoref.LoginDisplayName);
					count++;
				}
			}
            storelist.WriteXml(destination);
            return count;
		}
	}
}
