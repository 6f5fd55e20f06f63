// Stand-in for Exchange and mapi32 (neither exists on this machine): the address book, whose global
// address list holds one mail user for each mailbox.
using System;
using System.Linq;
using System.Text;
using Vision.Common.Enums;
using Vision.MAPI.Wrap.Common;
using static ExchangeMAPI.Tags;

namespace ExchangeMAPI
{
	public class MailUser : MapiProp
	{
		internal MailUser(Store mailbox) : base(null)
		{
			this[PR_ENTRYID] = AddressBook.EntryID(0, mailbox.DN);
			this[PR_RECORD_KEY] = this[PR_ENTRYID];
			this[PR_OBJECT_TYPE] = 6;
			this[PR_DISPLAY_TYPE] = 0;
			this[PR_DISPLAY_NAME_W] = this[PR_ACCOUNT_W] = mailbox.Name;
			this[PR_ADDRTYPE_W] = "EX";
			this[PR_EMAIL_ADDRESS_W] = mailbox.DN;
			this[PR_SMTP_ADDRESS_W] = mailbox.Name + "@" + Server.Domain;
		}
	}

	public class GlobalAddressList : Container
	{
		private readonly Server _Server;

		internal GlobalAddressList(Server server) : base(null)
		{
			_Server = server;
			this[PR_ENTRYID] = AddressBook.EntryID(0x100, "/");
			this[PR_OBJECT_TYPE] = 4;
			this[PR_DISPLAY_NAME_W] = "Global Address List";
		}

		internal MailUser[] Users
		{
			get { return _Server.Mailboxes.Select(s => s.Owner).ToArray(); }
		}

		public override SCODE GetContentsTable(uint ulFlags, out Table lppTable)
		{
			lppTable = new Table(Users);
			return Mapi32.Check();
		}

		public override SCODE GetHierarchyTable(uint ulFlags, out Table lppTable)
		{
			lppTable = new Table(new MapiProp[0]);
			return Mapi32.Check();
		}

		public override SCODE OpenEntry(byte[] lpEntryID, out uint lpulObjType, out object lppUnk)
		{
			MapiProp found = Same((byte[])this[PR_ENTRYID], lpEntryID) ? this : (MapiProp)Users.FirstOrDefault(u => Same((byte[])u[PR_ENTRYID], lpEntryID));
			lppUnk = found;
			lpulObjType = found == null ? 0 : Convert.ToUInt32(found[PR_OBJECT_TYPE]);
			return Mapi32.NetworkDown ? SCODE.MAPI_E_NETWORK_ERROR : found == null ? SCODE.MAPI_E_NOT_FOUND : S_OK;
		}
	}

	public class AddressBook : MapiProp
	{
		private static readonly byte[] ExchangeAB = new Guid("C840A7DC-42C0-1A10-B4B9-08002B2FE182").ToByteArray();
		private readonly Server _Server;

		internal AddressBook(Server server) : base(null)
		{
			_Server = server;
			this[PR_OBJECT_TYPE] = 2;
		}

		/// <summary>
		/// Exchange address book entry IDs: 4 flag bytes, the provider UID, version 1, the display type
		/// and the DN with a nul.
		/// </summary>
		internal static byte[] EntryID(int displayType, string dn)
		{
			return new byte[4].Concat(ExchangeAB).Concat(BitConverter.GetBytes(1)).Concat(BitConverter.GetBytes(displayType))
				.Concat(Encoding.ASCII.GetBytes(dn + "\0")).ToArray();
		}

		public SCODE FindExchangeGlobalAddressList(out byte[] lpEntryID)
		{
			lpEntryID = (byte[])_Server.Gal[PR_ENTRYID];
			return S_OK;
		}

		public SCODE OpenEntry(byte[] lpEntryID, out uint lpulObjType, out object lppUnk)
		{
			return _Server.Gal.OpenEntry(lpEntryID, out lpulObjType, out lppUnk);
		}

		/// <summary>
		/// Each entry whose display name, e-mail or SMTP address names a mail user (ignoring case) gets
		/// that user's properties and keeps its recipient type; MAPI_E_NOT_FOUND tells of any left over.
		/// </summary>
		public SCODE ResolveName(AADRLIST lpAdrList)
		{
			SCODE sc = S_OK;
			foreach (AADRENTRY entry in lpAdrList.aEntries)
			{
				string[] names = entry.rgPropVals.Where(v => Id((uint)v.ulPropTag) == Id(PR_DISPLAY_NAME_W) || Id((uint)v.ulPropTag) == Id(PR_EMAIL_ADDRESS_W)
					|| Id((uint)v.ulPropTag) == Id(PR_SMTP_ADDRESS_W)).Select(v => v.TagValue as string).ToArray();
				MailUser user = _Server.Gal.Users.FirstOrDefault(u => new[] { PR_DISPLAY_NAME_W, PR_EMAIL_ADDRESS_W, PR_SMTP_ADDRESS_W }
					.Any(t => names.Contains((string)u[t], StringComparer.OrdinalIgnoreCase)));
				if (user == null)
					sc = SCODE.MAPI_E_NOT_FOUND;
				else
					entry.rgPropVals = user.Props.Keys.Select(user.Value)
						.Concat(entry.rgPropVals.Where(v => (uint)v.ulPropTag == PR_RECIPIENT_TYPE)).ToArray();
			}
			return sc;
		}
	}
}
