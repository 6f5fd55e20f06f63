/*
 * Reads a recipient's type and display type from the Type and DisplayType columns of its data row,
 * on top of the name and address columns that PTAddress reads.
 */
using System;
using System.Data;
using Vision.Common;
using Vision.Common.Storage;
using Vision.Common.Enums;

namespace Vision.Tiers.Presentation.Addresses
{
	/// <summary>
	/// Stores details of a recipient.
	/// </summary>
	public class PTRecipient : PTAddress, Vision.Common.IRecipient
	{
		#region IRecipient Members

		public virtual RECIPIENT Type
		{
			get
			{
				// Unlike DisplayType, there is no DBNull check here, so the Type column must hold
				// a value or the conversion throws.
				return (Vision.Common.Enums.RECIPIENT)(int)ToolBox.IntToUint(Convert.ToInt32(Row["Type"]));
			}
		}

		public virtual DT DisplayType
		{
			get
			{
				if (Row["DisplayType"] != DBNull.Value)
					return (DT)(int)ToolBox.IntToUint(Convert.ToInt32(Row["DisplayType"]));
				else
					return 0;
			}
		}

		#endregion

		internal PTRecipient(DataRow row) : base (row)
		{
		}
	}
}
