using Vision.Tiers.Presentation.Messages;

using Vision.MAPI.Wrap.Common;
using Vision.MAPI.XML;
using Vision.Common.Enums;

namespace Vision.Tiers.Presentation.Addresses
{
	/// <summary>
	/// Enumerates the recipients held in the MAPI parts of a message.
	/// </summary>
	public class PTMAPIRecipients : PTRecipients
	{

		public PTMAPIRecipients(Vision.Tiers.Presentation.Messages.PTMessage parent, PTMessagePart part) : base (parent)
		{
			if (part != null)
			{
				// The XML message is disposed on leaving this block, while the table enumerator
				// stored in Cache outlives it.
				using(XMLMessage m = PTMAPIMessage.AssempleXMLMAPIParts(part))
				{
					IIMAPITable table = null;
					SCODE sc = m.GetRecipientTable(Vision.Common.Const.MAPI_UNICODE, out table);

					// On any nonzero status Cache stays null, so enumeration yields nothing rather
					// than throwing.
					if (sc == 0)
					{
						PropTag[] pTags = new PropTag[]
						{
							// title
							PropTag.DISPLAY_NAME_W,

							// native address (Could be X400 or EX)
							PropTag.EMAIL_ADDRESS_W,

							// smtp address
							PropTag.SMTP_ADDRESS_W,

							// addresstype
							PropTag.ADDRTYPE_W,

							// recipient type (TO | CC | Bcc)
							PropTag.RECIPIENT_TYPE,

								// display address (DL, MAILUSER, SERVER, MCPACCESS)
							PropTag.DISPLAY_TYPE
						};

						SSPropTagArray tags = new SSPropTagArray(pTags);

						// Restricts the table to these six columns, which PTMAPIAddress and
						// PTMAPIRecipient look up by tag.
						table.SetColumns(tags, (uint)0);

						Cache = new PTMAPITableEnumerator(table);
					}
				}
			}
		}

		#region Read-only buffer
		public override object Current
		{
			get
			{
				if (Cache != null)
				{
					SSRow row = (SSRow)Cache.Current;

					if (row != null)
					{
						// A new recipient object is built on each read of Current.
						return new PTMAPIRecipient(row);
					}
					else 
					{
						return null;
					}
				}	
				else
				{
					return null;
				}
			}
		}

		public override bool MoveNext()
		{
			return (Cache != null && Cache.MoveNext());
		}

		public override void Reset()
		{
			if (Cache != null)
				Cache.Reset();
		}
		#endregion
	}
}
