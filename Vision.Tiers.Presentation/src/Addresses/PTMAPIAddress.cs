using System;
using Vision.Common.Enums;
using Vision.Common.Storage;
using Vision.Common.ActiveDirectory;

namespace Vision.Tiers.Presentation.Addresses
{
	/// <summary>
	/// Component used to from a MAPI row return details of an address.
	/// </summary>
	public class PTMAPIAddress : PTAddress
	{
		// field used for the MAPI row access to get address information.
		private MAPI.Wrap.Common.SSRow _Row;

		/// <summary>
		/// The internal address property tag 805371935. A wrapper to access the return.
		/// </summary>
		public override string DisplayName
		{
			// The wide property is preferred; the narrow one is the fallback, then an empty
			// string.
			get
			{
				// PR_DISPLAY_NAME_W | PR_DISPLAY_NAME
				return (string)GetTagValue(PropTag.DISPLAY_NAME_W, PropTag.DISPLAY_NAME, "");
			}
		}

		/// <summary>
		/// The internal address property tag 805503007. A wrapper to access the return.
		/// </summary>
		public override string NativeAddress
		{
			get
			{
				// PR_EMAIL_ADDRESS_W | PR_EMAIL_ADDRESS
				if (AddressType.ToUpper().Trim() != "SMTP")
				{
					return (string)GetTagValue(PropTag.EMAIL_ADDRESS_W, PropTag.EMAIL_ADDRESS, "");
				}
				else
				{
					return "";
				}
			}
		}

		/// <summary>
		/// The internal address property tag 972947487. A wrapper to access the return.
		/// </summary>
		/// <remarks>
		/// The behaviour of this class is dependant upon the addresstype.
		/// If type is SMTP this property is replaced by NativeAddress
		/// If type is EX, NativeAddress is queried in the Active Directory GAL
		/// ElseElse - everything else treat the property normally.
		/// </remarks>
		public override string SMTPAddress
		{
			get
			{
				if (AddressType.ToUpper().Trim() == "SMTP")
				{
					// PR_EMAIL_ADDRESS_W | PR_EMAIL_ADDRESS
					return (string)GetTagValue(PropTag.EMAIL_ADDRESS_W, PropTag.EMAIL_ADDRESS, "");
				}
				else
				{
					// PR_SMTP_ADDRESS_W | PR_SMTP_ADDRESS
					string addr = (string)GetTagValue(PropTag.SMTP_ADDRESS_W, PropTag.SMTP_ADDRESS, "");

					// Only EX addresses fall back to the directory; any other non-SMTP type with
					// no SMTP property returns an empty string.
					if (addr == "" && AddressType.ToUpper().Trim() == "EX")
					{
						addr = PTGAL.ResolveSMTPFromLegacyAddress(this.NativeAddress);
					}

					return addr;
				}
			}
		}

		/// <summary>
		/// The internal address property tag 805437471. A wrapper to access the return.
		/// </summary>
		public string AddressType
		{
			get
			{
				// PR_ADDRTYPE_W | PR_ADDRTYPE
				return (string)GetTagValue(PropTag.ADDRTYPE_W, PropTag.ADDRTYPE, "");
			}
		}

		/// <summary>
		/// Passes a null DataRow, so the inherited Row is never set; all reads go through the MAPI
		/// row instead.
		/// </summary>
		public PTMAPIAddress(MAPI.Wrap.Common.SSRow row) : base(null)
		{
			_Row = row;
		}

		#region GetTagValue

		/// <summary>
		/// Pulls a value from the MAPI row.
		/// </summary>
		/// <param name="primary">First property to look for</param>
		/// <param name="secondary">Second property to look for</param>
		/// <param name="defaultVal">
		/// Default value if the MAPI row does not contain either property
		/// </param>
		/// <returns>Variant content from the MAPI row</returns>
		internal object GetTagValue(PropTag primary, PropTag secondary, object defaultVal)
		{
			// A null from the primary tag means absent, which triggers the secondary tag and then
			// the default.
			object rVal = GetTagValue(primary);

			if (rVal == null)
				rVal = GetTagValue(secondary);

			if (rVal == null)
				rVal = defaultVal;

			return rVal;
		}

		/// <summary>
		/// Pulls a value from the MAPI row.
		/// </summary>
		/// <param name="tag">Property to pull from the MAPI row</param>
		/// <param name="defaultVal">
		/// Default value if the MAPI row does not contain the specified property
		/// </param>
		/// <returns>Variant content from the MAPI row</returns>
		internal object GetTagValue(PropTag tag, object defaultVal)
		{
			object rVal = GetTagValue(tag);

			if (rVal == null)
				rVal = defaultVal;

			return rVal;
		}

		/// <summary>
		/// Pulls a value from the MAPI row.
		/// </summary>
		/// <param name="tag">Property to pull from the MAPI row</param>
		/// <returns>Variant content from the MAPI row</returns>
		internal object GetTagValue(PropTag tag)
		{
			object rVal = null;

			// Linear scan that returns the first matching tag; a missing tag yields null.
			foreach (MAPI.Wrap.Common.SSPropValue pv in _Row.lpProps)
			{
				if (pv.ulPropTag == tag)
				{
					rVal = pv.TagValue;
					break;
				}
			}

			return rVal;
		}
		#endregion
	}
}
