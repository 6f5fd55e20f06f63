/*
 * Builds a fixed, read-only list of two receiver addresses for a MAPI message when it is
 * constructed. InitReceiver copies the received-by or received-representing name, address and
 * address type from the message's Receivers part into a small three-property row. It wraps that
 * row in a PTMAPINonRecipientAddress, and enumeration returns the entries in the order they were
 * added.
 */
using System.Data;
using System.Collections;
using Vision.Common.Storage;
using Vision.MAPI.Wrap.Common;
using Vision.Common.Enums;

namespace Vision.Tiers.Presentation.Addresses
{
	/// <summary>
	/// Represents a read-only collection of non recipients
	/// </summary>
	public class PTMAPIReceivers : PTReceivers
	{
		private Vision.Tiers.Presentation.Messages.PTMAPIMessage _Parent;
		private System.Collections.ArrayList _List = new System.Collections.ArrayList();

		internal PTMAPIReceivers(Vision.Tiers.Presentation.Messages.PTMAPIMessage parent) : base(parent)
		{
			_Parent = parent;

			//
			// Exchange seems to store a sender/receiver in three variations.
			//	(1) As a standard address: PR_DISPLAY_NAME, PR_EMAIL_ADDRESS & PR_ADDRTYPE
			//	(2) On-behalf-of: PR_RECEIVED_BY_NAME, PR_RECEIVED_BY_EMAIL_ADDRESS & PR_RECEIVED_BY_ADDRTYPE
			//	(3) On-behalf-of-original: PR_RCVD_REPRESENTING_NAME, PR_RCVD_REPRESENTING_EMAIL_ADDRESS & PR_RCVD_REPRESENTING_ADDRTYPE
			//

			InitReceiver(RecieverType.From);
			// The From entry, flagged as main, is added before the Sent entry, so it is always the
			// first one enumerated.
			InitReceiver(RecieverType.Sent);
		}

		private void InitReceiver(RecieverType type)
		{

			PropTag tagDisplayName = 0;
			PropTag tagAddress = 0;
			PropTag tagAddressType = 0;
			bool mainAddress = false;

			switch (type)
			{
				case RecieverType.From:
					tagDisplayName = PropTag.RECEIVED_BY_NAME_W;
					tagAddress = PropTag.RECEIVED_BY_EMAIL_ADDRESS_W;
					tagAddressType = PropTag.RECEIVED_BY_ADDRTYPE_W;

					mainAddress = true;

					break;
				case RecieverType.Sent:	
					tagDisplayName = PropTag.RCVD_REPRESENTING_NAME_W;
					tagAddress = PropTag.RCVD_REPRESENTING_EMAIL_ADDRESS_W;
					tagAddressType = PropTag.RCVD_REPRESENTING_ADDRTYPE_W;

					break;
			}

			Vision.Tiers.Presentation.Messages.PTMAPIMessagePart cp = _Parent.MAPIMessageComponents[MessagePart.Receivers];
			if (cp != null)
			{
				// A stored value that is not a string makes this cast throw, while a missing value
				// becomes an empty string.
				SSPropValue pvAddressType = new SSPropValue(PropTag.ADDRTYPE_W, (string)cp.GetValue(tagAddressType, ""));
				SSPropValue pvAddress = new SSPropValue(PropTag.EMAIL_ADDRESS_W, (string)cp.GetValue(tagAddress, ""));
				SSPropValue pvDisplayName = new SSPropValue(PropTag.DISPLAY_NAME_W, (string)cp.GetValue(tagDisplayName, ""));

				// The values are re-tagged under the plain display name, e-mail address and
				// address type tags that PTMAPIAddress reads. The row has no SMTP address tag, so
				// for an EX type SMTPAddress falls back to the GAL lookup on the native address.
				SSPropValue[] props = new SSPropValue[3];
				props[0] = pvDisplayName;
				props[1] = pvAddress;
				props[2] = pvAddressType;

				_List.Add(new PTMAPINonRecipientAddress (new SSRow(props), mainAddress));
			}
			else
			{
				// With no Receivers part, an empty row is still added, keeping two entries, and
				// each of its address properties reads as an empty string.
				SSPropValue[] props = new SSPropValue[0];
				_List.Add(new PTMAPINonRecipientAddress (new SSRow(props), mainAddress));
			}
		}

		/// <summary>
		/// Each call returns a new enumerator over the list, so separate loops keep separate
		/// positions.
		/// </summary>
		public override IEnumerator GetEnumerator()
		{
			return _List.GetEnumerator();
		}
	}
}
