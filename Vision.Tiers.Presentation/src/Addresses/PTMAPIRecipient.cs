using System;
using Vision.Common;
using Vision.Common.Enums;

namespace Vision.Tiers.Presentation.Addresses
{
	/// <summary>
	/// Represents a recipient that is specifically created from a MAPI row.
	/// </summary>
	public class PTMAPIRecipient : PTRecipient
	{
		/// <summary>
		/// Holds an address object for inheritant array access.
		/// </summary>
		private PTMAPIAddress _Address;

		public override RECIPIENT Type
		{
			get
			{
				// The cast to int throws if the stored value is not boxed as an int; a missing tag
				// gives 0.
				return (RECIPIENT)(int)ToolBox.IntToUint((int)_Address.GetTagValue(PropTag.RECIPIENT_TYPE, 0));
			}
		}

		public override DT DisplayType
		{
			get
			{
				return (DT)(int)ToolBox.IntToUint((int)_Address.GetTagValue(PropTag.DISPLAY_TYPE, 0));
			}
		}

		#region Object Access

		public override string NativeAddress
		{
			get
			{
				return _Address.NativeAddress;
			}
		}

		public override string DisplayName
		{
			get
			{
				return _Address.DisplayName;
			}
		}
		public override string SMTPAddress
		{
			get
			{
				return _Address.SMTPAddress;
			}
		}

		#endregion

		/// <summary>
		/// Row stays null; every member reads through the wrapped address instead.
		/// </summary>
		public PTMAPIRecipient(MAPI.Wrap.Common.SSRow row) : base(null)
		{
			_Address = new PTMAPIAddress(row);
		}
	}
}
