/*
 * Wraps a session's address book so address-book calls sit next to the inherited property access.
 * ResolveSMTP builds a one-entry address list with SMTP address type, e-mail address, display name
 * and TO recipient type, and passes it to name resolution. OpenEntry calls the address book only
 * while the object is alive, and a failed open becomes an exception through ThrowException.
 */
using System;
using Vision.Common.Enums;
using Vision.MAPI.Wrap.Client;
using Vision.MAPI.Wrap.Common;
using Vision.MAPI.CSharp.Client.Collections;
using Vision.MAPI.CSharp.Client.Items;

namespace Vision.MAPI.CSharp.Client
{
	/// <summary>
	/// Represents the address book of a session.
	/// </summary>
	public class CSCAddressBook:CSCProperties
	{
		//This is just a way to cache the real IIAddrBook obj
		private IIAddrBook _AddressBook;

		internal CSCAddressBook(IIAddrBook addrBook, CSCSession session):
			base(addrBook, null, null, session)
		{
			// Kept as the typed address-book interface, while the base class receives the same
			// object as its property interface, with no parent or store.
			this._AddressBook = addrBook;
		}

		public CSCUnknown Resolve(string name)
		{
			EENTRYID providerID;
			this._AddressBook.FindExchangeGlobalAddressList(out providerID);

			return null;
		}
		
		public AADRLIST ResolveSMTP(string name, string address)
		{
			AADRLIST list = new AADRLIST();
			list.aEntries = new AADRENTRY[]{new AADRENTRY()};
			list.aEntries[0].rgPropVals = new SSPropValue[]
				{
					new SSPropValue(PropTag.PR_ADDRTYPE_W, "SMTP"),
					new SSPropValue(PropTag.PR_EMAIL_ADDRESS_W, address),
					new SSPropValue(PropTag.PR_DISPLAY_NAME, name),
					new SSPropValue(PropTag.PR_RECIPIENT_TYPE, RECIPIENT.TO)
				};
			SCODE scode = this._AddressBook.ResolveName(0, 0, null, list);

			if(scode==SCODE.SUCCESS)
			{
				return list;
			}
			else
			{
				return list;
			}
		}

		public CSCUnknown OpenEntry(byte[] entryID)
		{
			CSCUnknown obj = null;
			if(this.Alive)
			{
				ObjectType type = ObjectType.None;
				IIUnknown unk = null;
				EENTRYID entryid = new EENTRYID(entryID);
				// The deferred-errors flag is passed, with an empty GUID as the interface ID.
				SCODE scode = this._AddressBook.OpenEntry(entryid, System.Guid.Empty, (uint)MAPIDEF.MAPI_DEFERRED_ERRORS, out type, out unk);
				if(scode!=SCODE.SUCCESS)
				{
					ThrowException("Opening entry in Address Book", scode);
				}
				else
				{
					using(unk)
					{
					}
				}
			}
			return obj;
		}
	}
}
