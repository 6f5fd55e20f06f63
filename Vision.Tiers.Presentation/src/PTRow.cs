using System.Data;
using System.Xml.Serialization;

namespace Vision.Tiers.Presentation
{
	/// <summary>
	/// This class stores a DataRow object. They are usually used to store 
	/// details of an item, such as a user.
	/// </summary>
	public abstract class PTRow : PTSecurity
	{
		/// <summary>
		/// Holds a DataRow with the PTRow content. It is usually used to view histories. 
		/// Attributes will be varied upon the DataRow's contents.
		/// </summary>
		private DataRow _Row;

		/// <summary>
		/// An xml serialization is unable to store DataRow objects. As such, 
		/// they are marked to be ignored should serialization occur. It is really
		/// up to the author to ensure that the PTRow class has a suitable implentation.
		/// Generally some common properties is offered which possibly extract fields
		/// from the DataRow.
		/// </summary>
		[XmlIgnore]
		public DataRow Row
		{
			get{return _Row;}
		}

		/// <summary>
		/// The internal constructor takes a DataRow object.
		/// </summary>
		/// <param name="row"></param>
		internal PTRow(DataRow row)
		{
			_Row = row;
		}
		/// <summary>
		/// Lets a subclass build first and supply its row afterwards through SetRow; until then Row
		/// is null.
		/// </summary>
		protected internal PTRow()
		{
		}
		/// <summary>
		/// Replaces the held row; any field read through Row afterwards comes from the new row.
		/// </summary>
		protected internal void SetRow(DataRow row)
		{
			_Row = row;
		}
	}
}
