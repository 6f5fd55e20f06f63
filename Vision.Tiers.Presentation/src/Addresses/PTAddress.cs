using System.Data;

namespace Vision.Tiers.Presentation.Addresses
{
	/// <summary>
	/// Uses a datarow to return information concerning an e-mail address.
	/// </summary>
	public abstract class PTAddress : PTRow, Vision.Common.IAddress
	{
		#region IAddress Members

		/// <summary>
		/// A DBNull column yields an empty string, so callers never see DBNull or null for a
		/// present column.
		/// </summary>
		public virtual string DisplayName
		{
			get
			{
				if (Row["DisplayName"] != System.DBNull.Value) return Row["DisplayName"].ToString(); else return "";
			}
		}

		public virtual string SMTPAddress
		{
			get
			{
				if (Row["SMTPAddress"] != System.DBNull.Value) return Row["SMTPAddress"].ToString(); else return "";
			}
		}

		public virtual string NativeAddress
		{
			get
			{
				if (Row["NativeAddress"] != System.DBNull.Value) return Row["NativeAddress"].ToString(); else return "";
			}
		}

		#endregion

		/// <summary>
		/// Subclasses built from MAPI rows pass null here and must override every property that
		/// reads Row.
		/// </summary>
		internal PTAddress(DataRow row) : base (row)
		{
		}

		/// <summary>
		/// Returns the display Name
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return DisplayName;
		}
	}
}
