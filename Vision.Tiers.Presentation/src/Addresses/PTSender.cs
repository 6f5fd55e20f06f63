using System;
using System.Data;
using Vision.Common;
using Vision.Common.Storage;

namespace Vision.Tiers.Presentation.Addresses
{
	/// <summary>
	/// A single sender description.
	/// </summary>
	public class PTSender : PTAddress
	{
		/// <summary>
		/// The PTSender is defined by its SenderType when passed through as an argument.
		/// </summary>
		public Vision.Common.Storage.SenderType DisplayType
		{
			get
			{
				// A DBNull Type maps to 0 rather than any named sender type.
				if (Row["Type"] != System.DBNull.Value)
					return (SenderType)Convert.ToInt32(Row["Type"]);
				else
					return 0;
			}
		}

		internal PTSender(DataRow row) : base (row)
		{
		}
	}
}
