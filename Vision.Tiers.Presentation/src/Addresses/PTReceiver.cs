using System;
using System.Data;
using Vision.Common;
using Vision.Common.Storage;

namespace Vision.Tiers.Presentation.Addresses
{
	/// <summary>
	/// A single receiver description.
	/// </summary>
	public class PTReceiver : PTAddress
	{
		/// <summary>
		/// The PTReceiver is defined by its ReceiverType when passed through as an argument.
		/// </summary>
		public RecieverType DisplayType
		{
			get
			{
				// A DBNull Type maps to 0 rather than any named receiver type.
				if (Row["Type"] != System.DBNull.Value)
					return (RecieverType)Convert.ToInt32(Row["Type"]);
				else
					return 0;
			}
		}

		internal PTReceiver(DataRow row) : base (row)
		{
		}
	}
}
