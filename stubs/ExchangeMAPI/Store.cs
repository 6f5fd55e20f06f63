// Stand-in for Exchange and mapi32 (neither exists on this machine): sessions, message stores
// (mailboxes and the public store) and their folders.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Vision.Common.Enums;
using Vision.Common.IID;
using Vision.MAPI.Wrap.Common;
using static ExchangeMAPI.Tags;

namespace ExchangeMAPI
{
	public class Session
	{
		internal readonly Server Server;
		internal readonly string Profile;
		/// <summary>The mailbox of the profile, or null for a profile that only opens stores by entry ID.</summary>
		internal readonly Store Own;

		internal Session(Server server, string profile, Store own)
		{
			Server = server;
			Profile = profile;
			Own = own;
		}

		/// <summary>
		/// The public store comes first, then the profile's mailbox.
		/// </summary>
		public SCODE GetMsgStoresTable(uint ulFlags, out Table lppTable)
		{
			lppTable = new Table(Own == null ? new MapiProp[] { Server.PublicStore } : new MapiProp[] { Server.PublicStore, Own });
			return Mapi32.Check();
		}

		/// <summary>
		/// One row: the MAPI subsystem (resource type 39) named after the profile.
		/// </summary>
		public SCODE GetStatusTable(uint ulFlags, out Table lppTable)
		{
			MapiProp row = new MapiProp(null);
			row[PR_DISPLAY_NAME_W] = Profile;
			row[PR_RESOURCE_TYPE] = 39;
			lppTable = new Table(new[] { row });
			return Mapi32.S_OK;
		}

		public SCODE OpenMsgStore(byte[] lpEntryID, uint ulFlags, out Store lppMDB)
		{
			lppMDB = Server.Open(lpEntryID);
			return Mapi32.NetworkDown ? SCODE.MAPI_E_NETWORK_ERROR : lppMDB == null ? SCODE.MAPI_E_NOT_FOUND : Mapi32.S_OK;
		}

		public SCODE OpenEntry(byte[] lpEntryID, out uint lpulObjType, out object lppUnk)
		{
			Store store = Server.Stores.FirstOrDefault(s => s.Find(lpEntryID) != null) ?? Server.PublicStore;
			return store.OpenEntry(lpEntryID, out lpulObjType, out lppUnk);
		}

		public SCODE OpenAddressBook(out AddressBook lppAdrBook)
		{
			lppAdrBook = new AddressBook(Server);
			return Mapi32.Check();
		}
	}

	public class Store : MapiProp
	{
		private const int STORE_SUPPORT = 0x1 | 0x4 | 0x8 | 0x10 | 0x20 | 0x40 | 0x200 | 0x1000 | 0x2000 | 0x10000 | 0x40000;

		internal readonly Server Server;
		/// <summary>The mailbox name (the last cn of its DN), null for the public store.</summary>
		internal readonly string Name;
		internal readonly byte[] Guid = System.Guid.NewGuid().ToByteArray();
		internal readonly List<MMAPINAMEID> Names = new List<MMAPINAMEID>();
		internal readonly Folder Root;
		internal readonly Folder Subtree;
		internal readonly Folder Inbox;
		internal readonly MailUser Owner;
		private long _Counter;

		internal Store(Server server, string name) : base(null)
		{
			Store = this;
			Server = server;
			Name = name;
			this[PR_ENTRYID] = EntryID(server.ServerDN, name == null ? "" : DN);
			this[PR_STORE_ENTRYID] = this[PR_ENTRYID];
			this[PR_DISPLAY_NAME_W] = name == null ? "Public Folders" : "Mailbox - " + name;
			// The server keeps a store's record key: every process that opens the store sees the same.
			this[PR_RECORD_KEY] = this[PR_STORE_RECORD_KEY] = MD5.Create().ComputeHash((byte[])this[PR_ENTRYID]);
			this[PR_OBJECT_TYPE] = 1;
			this[PR_STORE_SUPPORT_MASK] = name == null ? STORE_SUPPORT | 0x4000 : STORE_SUPPORT;
			this[PR_DEFAULT_STORE] = name != null;
			Root = new Folder(this, null, "", 0);
			Subtree = new Folder(this, Root, "Top of Information Store", 1);
			this[PR_IPM_SUBTREE_ENTRYID] = Subtree[PR_ENTRYID];
			if (name != null)
			{
				Owner = new MailUser(this);
				this[PR_MAILBOX_OWNER_ENTRYID] = Owner[PR_ENTRYID];
				this[PR_MAILBOX_OWNER_NAME_W] = name;
				this[PR_USER_NAME_W] = name;
				Inbox = new Folder(this, Subtree, "Inbox", 1);
			}
		}

		internal string DN
		{
			get { return Server.Organization + "/cn=Recipients/cn=" + Name; }
		}

		/// <summary>
		/// The layout of an Exchange (EMSMDB) store entry ID as Vision.Exchange.Archiving builds it: a 60-byte header, then the
		/// server DN and the mailbox DN, each ending in a nul; the public store has an empty mailbox DN.
		/// </summary>
		internal static byte[] EntryID(string serverDN, string mailboxDN)
		{
			return new byte[60].Concat(Encoding.ASCII.GetBytes(serverDN + "\0" + mailboxDN + "\0")).ToArray();
		}

		/// <summary>Object entry IDs: 4 flag bytes, the store GUID, a counter.</summary>
		internal byte[] NewEntryID()
		{
			return new byte[4].Concat(Guid).Concat(BitConverter.GetBytes(Interlocked.Increment(ref _Counter))).ToArray();
		}

		/// <summary>Source and change keys: the store GUID and a 6-byte counter.</summary>
		internal byte[] NewKey()
		{
			return Guid.Concat(BitConverter.GetBytes(Interlocked.Increment(ref _Counter)).Take(6)).ToArray();
		}

		internal IEnumerable<MapiProp> Objects()
		{
			return new MapiProp[] { this }.Concat(Root.Tree().SelectMany(f => new MapiProp[] { f }.Concat(f.Messages)));
		}

		internal MapiProp Find(byte[] lpEntryID)
		{
			return Objects().FirstOrDefault(o => Same((byte[])o[PR_ENTRYID], lpEntryID));
		}

		/// <summary>
		/// No entry ID opens the root folder.
		/// </summary>
		public SCODE OpenEntry(byte[] lpEntryID, out uint lpulObjType, out object lppUnk)
		{
			MapiProp found = lpEntryID == null || lpEntryID.Length == 0 ? Root : Find(lpEntryID);
			lppUnk = found;
			lpulObjType = found == null ? 0 : Convert.ToUInt32(found[PR_OBJECT_TYPE]);
			return Mapi32.NetworkDown ? SCODE.MAPI_E_NETWORK_ERROR : found == null ? SCODE.MAPI_E_NOT_FOUND : S_OK;
		}

		public SCODE GetReceiveFolder(out byte[] lppEntryID)
		{
			lppEntryID = (byte[])(Inbox ?? Subtree)[PR_ENTRYID];
			return S_OK;
		}

		/// <summary>
		/// Without a message key the folder's entry ID is given.
		/// </summary>
		public SCODE EntryIDFromSourceKey(byte[] pFolderSourceKey, byte[] pMessageSourceKey, out byte[] lppEntryID)
		{
			Folder folder = Root.Tree().FirstOrDefault(f => Same((byte[])f[PR_SOURCE_KEY], pFolderSourceKey));
			MapiProp found = folder == null || pMessageSourceKey == null ? folder
				: folder.Messages.FirstOrDefault(m => Same((byte[])m[PR_SOURCE_KEY], pMessageSourceKey));
			lppEntryID = found == null ? null : (byte[])found[PR_ENTRYID];
			return Mapi32.NetworkDown ? SCODE.MAPI_E_NETWORK_ERROR : found == null ? SCODE.MAPI_E_NOT_FOUND : S_OK;
		}
	}

	public class Folder : Container
	{
		private const uint MAPI_ASSOCIATED = 0x40, CONVENIENT_DEPTH = 1, OPEN_IF_EXISTS = 1, MESSAGE_MOVE = 1;

		internal readonly Folder Parent;
		internal readonly List<Folder> Folders = new List<Folder>();
		internal readonly List<Message> Messages = new List<Message>();

		internal Folder(Store store, Folder parent, string name, int type) : base(store)
		{
			Parent = parent;
			Identify(store, this, parent);
			this[PR_OBJECT_TYPE] = 3;
			this[PR_DISPLAY_NAME_W] = name;
			this[PR_FOLDER_TYPE] = type;
			this[PR_CONTAINER_CLASS_W] = "IPF.Note";
			if (parent != null)
				parent.Folders.Add(this);
		}

		/// <summary>
		/// Gives a new object of the store its entry ID, keys, times and access rights.
		/// </summary>
		internal static void Identify(Store store, MapiProp obj, Folder parent)
		{
			obj[PR_ENTRYID] = store.NewEntryID();
			obj[PR_RECORD_KEY] = obj[PR_ENTRYID];
			obj[PR_SOURCE_KEY] = store.NewKey();
			obj[PR_CHANGE_KEY] = store.NewKey();
			obj[PR_CREATION_TIME] = DateTime.UtcNow;
			obj[PR_LAST_MODIFICATION_TIME] = obj[PR_CREATION_TIME];
			obj[PR_ACCESS] = obj is Folder ? 0x3F : 0x07;
			obj[PR_ACCESS_LEVEL] = 1;
			if (parent != null)
			{
				obj[PR_PARENT_ENTRYID] = parent[PR_ENTRYID];
				obj[PR_PARENT_SOURCE_KEY] = parent[PR_SOURCE_KEY];
			}
		}

		internal IEnumerable<Folder> Tree()
		{
			return new[] { this }.Concat(Folders.SelectMany(f => f.Tree()));
		}

		internal Folder Child(string name)
		{
			return Folders.FirstOrDefault(f => string.Equals((string)f[PR_DISPLAY_NAME_W], name, StringComparison.OrdinalIgnoreCase));
		}

		public override SCODE GetContentsTable(uint ulFlags, out Table lppTable)
		{
			lppTable = new Table((ulFlags & MAPI_ASSOCIATED) != 0 ? new Message[0] : Messages.ToArray(),
				PR_ENTRYID, PR_SUBJECT_W, PR_MESSAGE_CLASS_W, PR_MESSAGE_FLAGS, PR_LAST_MODIFICATION_TIME, PR_OBJECT_TYPE);
			return Mapi32.Check();
		}

		public override SCODE GetHierarchyTable(uint ulFlags, out Table lppTable)
		{
			lppTable = new Table(((ulFlags & CONVENIENT_DEPTH) != 0 ? Tree().Skip(1) : Folders).ToArray(),
				PR_ENTRYID, PR_DISPLAY_NAME_W, PR_OBJECT_TYPE, PR_FOLDER_TYPE, PR_CONTAINER_CLASS_W);
			return Mapi32.Check();
		}

		public override SCODE OpenEntry(byte[] lpEntryID, out uint lpulObjType, out object lppUnk)
		{
			return Store.OpenEntry(lpEntryID, out lpulObjType, out lppUnk);
		}

		public override SCODE OpenProperty(uint ulPropTag, Guid lpiid, uint ulFlags, out object lppUnk)
		{
			if (lpiid == Identifiers.IID_IExchangeExportChanges && (ulPropTag == PR_CONTENTS_SYNCHRONIZER || ulPropTag == PR_HIERARCHY_SYNCHRONIZER))
			{
				lppUnk = new Exporter(this, ulPropTag == PR_CONTENTS_SYNCHRONIZER);
				return S_OK;
			}
			return base.OpenProperty(ulPropTag, lpiid, ulFlags, out lppUnk);
		}

		/// <summary>
		/// The message joins the folder when it is first saved.
		/// </summary>
		public SCODE CreateMessage(uint ulFlags, out Message lppMessage)
		{
			lppMessage = new Message(Store, this);
			return S_OK;
		}

		public SCODE CreateFolder(uint ulFolderType, string lpszFolderName, string lpszFolderComment, uint ulFlags, out Folder lppFolder)
		{
			lppFolder = Child(lpszFolderName);
			if (lppFolder != null)
				return (ulFlags & OPEN_IF_EXISTS) != 0 ? S_OK : SCODE.MAPI_E_COLLISION;
			lppFolder = new Folder(Store, this, lpszFolderName, (int)ulFolderType);
			if (lpszFolderComment != null)
				lppFolder[PR_COMMENT_W] = lpszFolderComment;
			return S_OK;
		}

		/// <summary>
		/// Only moving (MESSAGE_MOVE) is offered; a moved message keeps its keys and gets a new change key.
		/// </summary>
		public SCODE CopyMessages(byte[][] lpMsgList, Folder lpDestFolder, uint ulFlags)
		{
			if ((ulFlags & MESSAGE_MOVE) == 0)
				return SCODE.MAPI_E_NO_SUPPORT;
			return Remove(lpMsgList, m =>
			{
				m.Folder = lpDestFolder;
				m[PR_PARENT_ENTRYID] = lpDestFolder[PR_ENTRYID];
				m[PR_PARENT_SOURCE_KEY] = lpDestFolder[PR_SOURCE_KEY];
				m[PR_CHANGE_KEY] = Store.NewKey();
				lpDestFolder.Messages.Add(m);
			});
		}

		public SCODE DeleteMessages(byte[][] lpMsgList, uint ulFlags)
		{
			return Remove(lpMsgList, m => m.Folder = null);
		}

		private SCODE Remove(byte[][] lpMsgList, Action<Message> then)
		{
			if (Mapi32.NetworkDown)
				return SCODE.MAPI_E_NETWORK_ERROR;
			SCODE sc = S_OK;
			foreach (byte[] id in lpMsgList)
			{
				Message message = Messages.FirstOrDefault(m => Same((byte[])m[PR_ENTRYID], id));
				if (message == null && sc == S_OK)
					sc = SCODE.MAPI_W_PARTIAL_COMPLETION;
				else if (message != null && Messages.Remove(message))
					then(message);
			}
			return sc;
		}
	}
}
