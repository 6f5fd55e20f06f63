/*
 * Imports single mailbox items into the archive on request, acting for the calling Windows user.
 * Initialize must run first: it finds the mailbox owner and the caller in Active Directory and
 * logs on to MAPI. It then opens the owner's store, registers it, walks from the target folder up
 * to the mailbox root, and recreates that folder chain in the archive, keeping the store and
 * folder keys in fields. Import then resolves each item key inside that folder, checks the
 * caller's view right and archives the item. Dispose releases the store and session that
 * Initialize opened.
 */
using System;
using System.Diagnostics;
using System.Collections;
using System.Security.Principal;
using System.Runtime.Remoting.Lifetime;

using Vision.Common;
using Vision.Common.Enums;
using Vision.Common.Remoting;
using Vision.Common.ActiveDirectory;
using Vision.Common.Storage;
using Vision.Common.Exchange;

using Vision.Exchange.Archiving;
using Vision.Exchange.Archiving.Items;

using Microsoft.Win32.Security;

using Vision.MAPI.Wrap.Client;
using Vision.MAPI.Wrap.Common;
using Vision.MAPI.CSharp.Client;
using Vision.MAPI.CSharp.Client.Items;
using Vision.MAPI.CSharp.Client.Values;

namespace ValvoLio.Exchange.ADHocImports
{
	/// <summary>
	/// Derives from MarshalByRefObject, so remoting clients call an instance through a proxy rather
	/// than a copy.
	/// </summary>
	[Serializable]
	public class ADHocImports : MarshalByRefObject, IAdHocItemImport, IDisposable
	{
		private const uint ViewItemAccess = 0x800;

		private const uint OPENSTORE_USE_ADMIN_PRIVILEGE = 0x1;
		private const uint OPENSTORE_HOME_LOGON = 0x4;
		private const uint OPENSTORE_TAKE_OWNERSHIP = 0x8;

		/// <summary>
		/// Builds a new ExchangeServer from the owner's server DN on every read, so it works only
		/// once Initialize has set _ADMailBoxOwner.
		/// </summary>
		private Vision.Exchange.Archiving.ExchangeServer Server
		{
			get
			{
				return new Vision.Exchange.Archiving.ExchangeServer(this._ADMailBoxOwner.ServerLegacyExchangeDN);
			}
		}

		/// <summary>
		/// Translates the archive store key through BTStore; returns Guid.Empty until Initialize
		/// has registered the store, for example when the caller was anonymous.
		/// </summary>
		Guid IAdHocItemImport.StoreKey
		{
			get
			{
				Guid retVal;
				if (this._StoreID != null)
				{
					using (Vision.Tiers.Business.BTStore btStore = new Vision.Tiers.Business.BTStore(true))
					{
						retVal = btStore.TranslateIdentifierToGuidKey(this._StoreID);
					}
				}
				else
				{
					retVal = Guid.Empty;
				}
				return retVal;
			}
		}

		/// <summary>
		/// The calling Windows user; HasAccess compares its ObjectGuid with the owner's to skip the
		/// descriptor check.
		/// </summary>
		private ADUser _ADInitiator;
		private ADUser _ADMailBoxOwner;

		private CSCSession _MAPISess;
		private CSCMsgStore _MAPIStore;

		/// <summary>
		/// Set by Initialize and used by every Import call as the target store and folder;
		/// _FolderSourceKey scopes item source keys to that folder.
		/// </summary>
		private ItemPrimaryKey2 _StoreID;
		private ItemPrimaryKey2 _FolderID;
		private byte[] _FolderSourceKey;
		
		private ProcessPriorityClass _PrePriority = System.Diagnostics.Process.GetCurrentProcess().PriorityClass;

		/// <summary>
		/// Constructor
		/// </summary>
		public ADHocImports()
		{
			Console.WriteLine("Creating instance of " + this.GetType().ToString());
		}

		/// <summary>
		/// Dispose calls GC.SuppressFinalize, so this runs only for instances that were never
		/// disposed.
		/// </summary>
		~ADHocImports()
		{
			Dispose();
		}

		/// <summary>
		/// Registers the store with MultiPurpose under the owner's SID, account, display name and
		/// mailbox GUID as a trusted login, passing the store and owner entry IDs read from MAPI,
		/// and returns the archive key.
		/// </summary>
		private ItemPrimaryKey2 ProcessStore(CSCMsgStore store)
		{
			CSCValue prStoreEntryID = store[PropTag.PR_STORE_ENTRYID];
			CSCValue prMailboxOwnerEntryID = store[PropTag.PR_MAILBOX_OWNER_ENTRYID];

			ItemPrimaryKey2 storeID = null;
			MultiPurpose mp = MultiPurpose.Instance();
			mp.AddStore(_ADMailBoxOwner.ObjectSid, LoginOrigin.Trusted, _ADMailBoxOwner.SAMAccountName, _ADMailBoxOwner.DisplayName, _ADMailBoxOwner.ExchangeMailboxGUID, (byte[])prStoreEntryID.TagValue, (byte[])prMailboxOwnerEntryID.TagValue, out storeID);

			return storeID;
		}

		/// <summary>
		/// Adds the store root as ROOT and the mailbox folder as ENTRY beneath it, then chains the
		/// collected folders below the mailbox.
		/// </summary>
		private void ProcessFolders(CSCMsgStore store, ItemPrimaryKey2 storeID, Stack folderEntries, out ItemPrimaryKey2 destinationFolderID)
		{
			using (CSCRootContainer root = store.Root)
			{
				ItemPrimaryKey2 topID = Vision.Exchange.Archiving.FolderProcess.AddFolder(root, null, storeID, FolderFlags.ROOT);
				using (CSCMailBox mailbox = root.MailBox)
				{
					ItemPrimaryKey2 nextID = Vision.Exchange.Archiving.FolderProcess.AddFolder(mailbox, topID, storeID, FolderFlags.ENTRY);
					ProcessFolder(store, storeID, nextID, folderEntries, out destinationFolderID);
				}
			}
		}

		/// <summary>
		/// Pops one entry ID per call and adds that folder under the previous one. If
		/// CollectParentTree pushed Target and then Projects, Projects goes under the mailbox, then
		/// Target under Projects, and Target's key comes out. An empty stack yields null.
		/// </summary>
		private void ProcessFolder(CSCMsgStore store, ItemPrimaryKey2 storeID, ItemPrimaryKey2 parentFolderID, Stack folderEntries, out ItemPrimaryKey2 destinationFolderID)
		{
			destinationFolderID = null;
			
			if (folderEntries.Count > 0)
			{
				byte[] folderEntryID = (byte[])folderEntries.Pop();
				using (CSCFolder folder = store.OpenFolder(folderEntryID))
				{
					destinationFolderID = Vision.Exchange.Archiving.FolderProcess.AddFolder(folder, parentFolderID, storeID, FolderFlags.NONE);
					if (folderEntries.Count > 0)
					{
						// parentFolderID is a value copy taken before the callee resets the shared
						// out variable to null, so the new folder stays the parent.
						ProcessFolder(store, storeID, destinationFolderID, folderEntries, out destinationFolderID);
					}
				}
			}
		}

		/// <summary>
		/// Climbs from the given folder towards the root, pushing each entry ID and stopping at the
		/// root or mailbox folder. It goes higher only from Generic folders that have a parent ID.
		/// The target is pushed first, so the top ancestor pops first.
		/// </summary>
		private void CollectParentTree(CSCMsgStore store, CSCFolder root, CSCFolder mailbox, byte[] folderEntryID, Stack parentEntries)
		{
			byte[] rootEntryID = (byte[])root.GetTagValue(PropTag.PR_ENTRYID, null);
			byte[] mailboxEntryID = (byte[])mailbox.GetTagValue(PropTag.PR_ENTRYID, null);

			if ((!Equals(rootEntryID, folderEntryID))
			&&  (!Equals(mailboxEntryID, folderEntryID)))
			{
				parentEntries.Push(folderEntryID);
				using (CSCFolder folder = store.OpenFolder(folderEntryID))
				{
					CSCValue prFolderType = folder[PropTag.PR_FOLDER_TYPE];
					if (Convert.ToUInt32(prFolderType.TagValue) == (uint)FolderType.Generic)
					{
						byte[] txPARENTENTRYID = (byte[])folder.GetTagValue(PropTag.TdParentEntryID, null);
						if (txPARENTENTRYID != null)
						{
							CollectParentTree(store, root, mailbox, txPARENTENTRYID, parentEntries);
						}
					}
				}
			}
		}

		/// <summary>
		/// Compares contents byte by byte: two nulls are equal, one null or different lengths are
		/// not.
		/// </summary>
		private bool Equals(byte[] arr1, byte[] arr2)
		{
			bool retVal = true;
			if (((arr1 != null) && (arr2 == null))
			||  ((arr1 == null) && (arr2 != null)))
			{
				retVal = false;
			}
			else if ((arr1 != null) && (arr2 != null) && (arr1.Length == arr2.Length))
			{
				for (int i = 0; i < arr1.Length; i++)
				{
					if (arr1[i] != arr2[i])
					{
						retVal = false;
						break;
					}
				}
			}
			else
			{
				retVal = false;
			}
			
			return retVal;
		}

		/// <summary>
		/// The owner always has access. Otherwise the item's stored NT security property is checked
		/// against the thread identity's token for ViewItemAccess, and a missing property means no
		/// access.
		/// </summary>
		private bool HasAccess(CSCMessage m)
		{
			bool hasAccess = false;

			if (this._ADInitiator.ObjectGuid == this._ADMailBoxOwner.ObjectGuid)
			{
				hasAccess = true;
			}
			else
			{
				byte[] txSD = (byte[])m.GetTagValue(PropTag.szMapiNTSecurity, null);

				if (txSD != null)
				{
					WindowsIdentity wi = (WindowsIdentity)System.Threading.Thread.CurrentPrincipal.Identity;

					// The first two bytes hold the offset of the descriptor. With offset 8 in a
					// 40-byte value, bytes 8 to 39 form a 32-byte descriptor.
					short stmPtblSDOffset = BitConverter.ToInt16(txSD, 0);
					byte[] stmSecurityDescriptor = new byte[txSD.Length - stmPtblSDOffset];

					Array.Copy(txSD, stmPtblSDOffset, stmSecurityDescriptor, 0, stmSecurityDescriptor.Length);

					hasAccess = Access.HasAccess(stmSecurityDescriptor, ViewItemAccess, wi.Token);
				}
			}

			return hasAccess;
		}

		/// <summary>
		/// Returns the existing archive entry when source and change key already match a row.
		/// Otherwise it commits a new entry through MessageProcess, or returns null for drafts.
		/// </summary>
		private MessageEntryID Process(ItemPrimaryKey2 storeID, ItemPrimaryKey2 folderID, CSCMessage message)
		{
			MessageEntryID messageEntryID = null;

			byte[] sourceKey = (byte[])message.GetTagValue(PropTag.PR_SOURCE_KEY, null);
			byte[] changeKey = (byte[])message.GetTagValue(PropTag.PR_CHANGE_KEY, null);

			System.Data.DataRow dr = null;
			using (Vision.Tiers.Business.BTMessage btMessage = new Vision.Tiers.Business.BTMessage(true))
			{
				try 
				{
					dr = btMessage.GetExchangeMessage(storeID, sourceKey, changeKey);
				}
				catch
				{
					// A failed lookup is retried once after one second; a second failure
					// propagates to the caller.
					System.Threading.Thread.Sleep(1000);
					dr = btMessage.GetExchangeMessage(storeID, sourceKey, changeKey);
				}
			}
			if (dr == null)
			{
				if (!IsDraft(message))
				{
					using (Vision.Exchange.Archiving.MessageProcess mp = new MessageProcess(storeID, folderID, message, false))
					{
						messageEntryID = mp.Commit();
					}
				}
			}
			else
			{
				messageEntryID = new MessageEntryID(new ItemPrimaryKey2(Convert.ToInt64(dr["Identifier"])), storeID);
			}

			return messageEntryID;
		}

		private bool IsDraft(CSCMessage message)
		{
			// A missing flags property defaults to 0, so the item is treated as not a draft.
			MSGFLAG msgFlags = (MSGFLAG)message.GetTagValue(PropTag.PR_MESSAGE_FLAGS, 0);
			if ((msgFlags & MSGFLAG.unsent) == MSGFLAG.unsent)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// For an anonymous identity nothing is opened and the fields stay null.
		/// </summary>
		void IAdHocItemImport.Initialize(string mailBox, byte[] folderSourceKey)
		{
			this._FolderSourceKey = folderSourceKey;
			
			WindowsIdentity wi = (WindowsIdentity)System.Threading.Thread.CurrentPrincipal.Identity;
			
			if (!wi.IsAnonymous)
			{
				System.Diagnostics.Process.GetCurrentProcess().PriorityClass = ProcessPriorityClass.Normal;

				// The owner is looked up by legacyExchangeDN in upper case; an unknown mailbox
				// throws.
				this._ADMailBoxOwner = ADUser.Initalize("legacyExchangeDN", mailBox.ToUpper());
				if (this._ADMailBoxOwner == null)
				{
					throw new Exception(string.Format("Mailbox {0} not found", mailBox));
				}

				WindowsIdentifier wiIdentifier = new WindowsIdentifier(wi);
				// Looks up the caller by binary SID first, then through an account-name lookup,
				// and throws if both fail.
				this._ADInitiator = ADUser.Initalize(wiIdentifier.BinarySID);
				if (this._ADInitiator == null)
				{
					LookUpAccountName lk = new LookUpAccountName(wiIdentifier);
					if (lk.Succes)
					{
						this._ADInitiator = ADUser.Initalize(lk.Data);
					}
				}
				if (this._ADInitiator == null)
				{
					throw new Exception(string.Format("Initiator ({0}) not found", wiIdentifier.Identity.Name));
				}

				this._MAPISess = new CSCSession();
				
				Profile profile = null;
				// Servers set to log on with the server account get a service profile; all others
				// get a profile for the owner's own mailbox.
				if (this.Server.LogOnType == ADExchangeServerLogOnType.ServerAccount)
				{
					profile = new SAProfile(this._ADMailBoxOwner.ServerLegacyExchangeDN);
				}
				else
				{
					profile = new UserProfile(this._ADMailBoxOwner.ServerLegacyExchangeDN, this._ADMailBoxOwner.LegacyExchangeDN);
				}
				using (profile)
				{
					Console.WriteLine("Logging on to " + this._ADMailBoxOwner.LegacyExchangeDN);
					this._MAPISess.Logon(profile.Name);

					// The profile is deleted once the session is logged on. The profile object is
					// still used afterwards to build the store entry ID.
					profile.Delete();

					byte[] mailboxStoreEntryID = profile.CreateMailboxStoreEntryID
					(
						this._ADMailBoxOwner.ServerLegacyExchangeDN, 
						this._ADMailBoxOwner.LegacyExchangeDN, 
						OPENSTORE_USE_ADMIN_PRIVILEGE | OPENSTORE_HOME_LOGON | OPENSTORE_TAKE_OWNERSHIP
					);
					
					CSCEntryID entryID = CSCEntryID.New(mailboxStoreEntryID);
					this._MAPIStore = this._MAPISess.OpenMessageStore(entryID);
					this._StoreID = this.ProcessStore(this._MAPIStore);

					CCExchangeManageStore cm = (CCExchangeManageStore)this._MAPIStore.COMObject.COMPointer;
					using (cm)
					{
						EENTRYID eEntryID = null;

						// With a null message key this resolves the folder's own entry ID; the
						// returned code is not checked here.
						cm.EntryIDFromSourceKey(folderSourceKey, null, out eEntryID);
						Stack parentTree = new Stack();
						using (CSCRootContainer root = this._MAPIStore.Root)
						{
							using (CSCFolder mailbox = root.MailBox)
							{
								CollectParentTree(this._MAPIStore, root, mailbox, eEntryID.ID, parentTree);
							}
						}
						this.ProcessFolders(this._MAPIStore, this._StoreID, parentTree, out this._FolderID);
					}
				}
			}
		}

		/// <summary>
		/// Resolves the item from the folder key saved by Initialize. It throws the SCODE text if
		/// resolution fails, and "No access" if the caller may not view the item.
		/// </summary>
		MessageEntryID IAdHocItemImport.Import(byte[] itemSourceKey)
		{
			MessageEntryID messageEntryID = null;
			
			CCExchangeManageStore eManageStore = (CCExchangeManageStore)this._MAPIStore.COMObject.COMPointer;
			using (eManageStore)
			{
				EENTRYID eEntryID = null;

				SCODE scode = eManageStore.EntryIDFromSourceKey(this._FolderSourceKey, 
																itemSourceKey,
																out eEntryID);
				if (scode == SCODE.S_OK)
				{
					CSCMessage m = this._MAPIStore.OpenMessage(eEntryID.ID);
					using (m)
					{
						Console.WriteLine("Importing AdHoc message: {0}", m.GetTagValue(PropTag.PR_SUBJECT, ""));

						if (HasAccess(m))
						{
							messageEntryID = Process(this._StoreID, this._FolderID, m);
						}
						else
						{
							throw new Exception("No access");
						}
					}
				}
				else
				{
					throw new Exception(scode.ToString());
				}
			}
			
			return messageEntryID;
		}

		/// <summary>
		/// Closes the store before the session that opened it. Nulling each field lets a second
		/// call, including one from the finalizer, do nothing.
		/// </summary>
		public void Dispose()
		{
			lock (this)
			{
				if (this._MAPIStore != null)
				{
					this._MAPIStore.Dispose();
					this._MAPIStore = null;
				}

				if (this._MAPISess != null)
				{
					this._MAPISess.Dispose();
					this._MAPISess = null;
				}

				GC.SuppressFinalize(this);
			}
		}
	}
}
