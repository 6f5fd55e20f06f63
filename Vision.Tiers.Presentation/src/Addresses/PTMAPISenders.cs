/*
 * Builds a fixed, read-only list of two sender addresses for a MAPI message when it is
 * constructed. InitSender copies the sender or sent-representing name, address and address type
 * from the message's Senders part into a three-property row. It wraps that row in a
 * PTMAPINonRecipientAddress, and GetEnumerator walks the entries in insertion order.
 */
using System.Data;
using System.Collections;

using Vision.Common;
using Vision.Common.Enums;
using Vision.Common.ActiveDirectory;
using Vision.Common.Storage;

using Vision.Tiers.Presentation.Addresses;
using Vision.Tiers.Presentation.Messages;

using Vision.MAPI;
using Vision.MAPI.XML;
using Vision.MAPI.Wrap;
using Vision.MAPI.Wrap.Common;

namespace Vision.Tiers.Presentation.Addresses
{
	/// <summary>
	/// Contains an enumerator of sender information based on the holding message identifier.
	/// </summary>
	public class PTMAPISenders : PTSenders
	{
		private Vision.Tiers.Presentation.Messages.PTMAPIMessage _Parent;
		private System.Collections.ArrayList _List = new System.Collections.ArrayList();

		internal PTMAPISenders(Messages.PTMAPIMessage parent) : base(parent)
		{
			_Parent = parent;

			//
			// Exchange seems to store a sender/receiver in three variations.
			//	(1) As a standard address: PR_DISPLAY_NAME, PR_EMAIL_ADDRESS & PR_ADDRTYPE
			//	(2) On-behalf-of: PR_SENT_REPRESENTING_NAME, PR_SENT_REPRESENTING_EMAIL_ADDRESS & PR_SENT_REPRESENTING_ADDRTYPE
			//	(3) On-behalf-of-original: PR_SENDER_NAME, PR_SENDER_EMAIL_ADDRESS & PR_SENDER_ADDRTYPE
			//

			InitSender (SenderType.From);
			// From goes first and is the only entry marked as main, so any code that takes the
			// first sender gets the SENDER_* values.
			InitSender (SenderType.Sent);
		}

		private void InitSender(SenderType type)
		{
			PropTag tagDisplayName = 0;
			PropTag tagAddress = 0;
			PropTag tagAddressType = 0;
			bool mainAddress = false;

			switch (type)
			{
				case SenderType.From:
					tagDisplayName = PropTag.SENDER_NAME_W;
					tagAddress = PropTag.SENDER_EMAIL_ADDRESS_W;
					tagAddressType = PropTag.SENDER_ADDRTYPE_W;

					mainAddress = true;

					break;
				case SenderType.Sent:	
					tagDisplayName = PropTag.SENT_REPRESENTING_NAME_W;
					tagAddress = PropTag.SENT_REPRESENTING_EMAIL_ADDRESS_W;
					tagAddressType = PropTag.SENT_REPRESENTING_ADDRTYPE_W;

					break;
			}

			PTMAPIMessagePart cp = _Parent.MAPIMessageComponents[MessagePart.Senders];
			if (cp != null)
			{
				// Each value comes back as a string or as the empty-string default, and any other
				// stored type makes the cast throw.
				SSPropValue pvAddressType = new SSPropValue(PropTag.ADDRTYPE_W, (string)cp.GetValue(tagAddressType, ""));
				SSPropValue pvAddress = new SSPropValue(PropTag.EMAIL_ADDRESS_W, (string)cp.GetValue(tagAddress, ""));
				SSPropValue pvDisplayName = new SSPropValue(PropTag.DISPLAY_NAME_W, (string)cp.GetValue(tagDisplayName, ""));

				// The properties are stored under the generic display name, e-mail address and
				// address type tags, so the inherited address getters read them without knowing
				// which sender variant they came from. Because no SMTP address tag is stored, an
				// EX sender's SMTPAddress is resolved through the GAL.
				SSPropValue[] props = new SSPropValue[3];
				props[0] = pvDisplayName;
				props[1] = pvAddress;
				props[2] = pvAddressType;

				_List.Add(new PTMAPINonRecipientAddress (new SSRow(props), mainAddress));
			}
			else
			{
				// A missing Senders part still produces an entry with no properties, so the list
				// always holds two items, whose strings are all empty.
				SSPropValue[] props = new SSPropValue[0];
				_List.Add(new PTMAPINonRecipientAddress (new SSRow(props), mainAddress));
			}
		}

		/// <summary>
		/// Returns a new list enumerator on each call instead of the object itself.
		/// </summary>
		public override IEnumerator GetEnumerator()
		{
			return _List.GetEnumerator();
		}
	}
}
