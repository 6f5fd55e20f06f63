/*
 * Turns one mail address into Lucene fields whose name depends on where the address came from.
 * Recipients go under "to", "cc" or "bcc" by type, senders under "from" and SMTP transport
 * receivers under "receiver". Subclasses only fix that source.
 */
using System;

using Vision.Common;
using Vision.Content.Indexing.Searches;
using Vision.Content.Indexing.Keys;
using Lucene.Net.Documents;

namespace Vision.Content.Indexing.IndexTags
{
	public abstract class AddressIndexTag
	{
		private IAddress _Address;
		private AddressSource _AddressSource;

		/// <summary>
		/// Builds a new collection on every read.
		/// </summary>
		internal IndexDocFieldCollection IndexDocFields {
			get {
				IndexDocFieldCollection ret = new IndexDocFieldCollection ();

				string fieldName = "";

				switch (_AddressSource) {
					case AddressSource.MAPI_TO:
						// The MAPI_TO source requires an IRecipient. A recipient type other than
						// TO, CC or BCC leaves fieldName empty and yields no fields.
						IRecipient recipient = (IRecipient)_Address;
						if (recipient.Type == Common.Enums.RECIPIENT.RECIPIENT_TO) {
							fieldName = "to";
						} else if (recipient.Type == Common.Enums.RECIPIENT.RECIPIENT_CC) {
							fieldName = "cc";
						} else if (recipient.Type == Common.Enums.RECIPIENT.RECIPIENT_BCC) {
							fieldName = "bcc";
						}
					   break;

					case AddressSource.MAPI_FROM:
						fieldName = "from";
					   break;

					case AddressSource.TcpSMTP:
						fieldName = "receiver";
					   break;
				}
	
				if (fieldName != "") {
					// a display name may itself be an smtp address, so the display name and the addresses are all indexed
					//	so that an address search works without quotes as expected
					ret.Add (IndexTag.FieldUnStored (fieldName, _Address.DisplayName));
					ret.Add (IndexTag.FieldUnStored (fieldName, _Address.NativeAddress));

					// The SMTP address is indexed as well when it is not an empty string.
					string address = _Address.SMTPAddress;
					if (address != "") {
						ret.Add (IndexTag.FieldUnStored (fieldName, address));

						int atIndex = address.IndexOf ("@");
						if (atIndex > -1) {
							// The part before the first '@' is indexed too, so a search on the
							// name part alone matches.
							string removeDomain = address.Substring (0, atIndex);
							ret.Add (IndexTag.FieldUnStored (fieldName, removeDomain));
						}
					}
				}

				return ret;
			}
		}

		public AddressIndexTag(IAddress address, AddressSource addressSource)
		{
			_Address = address;
			_AddressSource = addressSource;
		}

		/// <summary>
		/// Recipients always take the MAPI_TO path, which then picks the field name from their
		/// type.
		/// </summary>
		public AddressIndexTag(IRecipient address)
		{
			_Address = address;
			_AddressSource = AddressSource.MAPI_TO;
		}
	}
}
