/*
 * Imports one Exchange mailbox into the archive for a single directory user. Start wraps
 * StartProcess, which logs on through a MAPI profile, opens the mailbox store and registers it
 * with its logins. ProcessStore then retries messages that failed in earlier runs and walks the
 * folder tree, with ProcessSubFolders and ProcessFolder recursing through it. ProcessFolder
 * imports messages only from generic folders that the Inbox does not list as ones to skip. A
 * network error stops the controlling thread, and Go.StopRequested or a disabled server ends the
 * walks early; failures are recorded through BTMessage at message, folder or store level.
 */
using System;
using System.Collections;
using System.Data;
using System.Threading;
using Vision.Tiers.Business;
using Vision.Exchange.Archiving;
using Vision.MAPI.CSharp.Client;
using Vision.MAPI.CSharp.Client.Values;
using Vision.MAPI.CSharp.Client.Items;
using Vision.MAPI.CSharp.Client.Collections;
using Vision.MAPI.Wrap.Client;
using Vision.MAPI.Wrap.Common;
using Vision.Common;
using Vision.Common.Database;
using Vision.Common.ActiveDirectory;
using Vision.Common.Utilities;
using Vision.Common.Enums;
using Vision.Common.Storage;
using Vision.Common.Threading;
using Vision.Common.Exceptions;

namespace Vision.Service.ESM
{
	/// <summary>
	/// Meant for one run per instance: StartProcess calls Dispose in its finally block, which nulls
	/// the user and thread fields, so Server and ADUser can't be used afterwards.
	/// </summary>
	internal class MBX : IDisposable
	{
		ADUser	_ADUser = null;
		ThreadBase	_ControllingThread = null;

		/// <summary>
		/// A new ExchangeServer is built from the user's server DN on every read, so each Enabled
		/// check in the folder loops works on a fresh object.
		/// </summary>
		protected internal ExchangeServer Server{get{return new ExchangeServer(_ADUser.ServerLegacyExchangeDN);}}
		protected internal ADUser ADUser{get{return _ADUser;}}
		protected internal ThreadBase ControllingThread{get{return _ControllingThread;}}

		internal MBX(ADUser adUser, ThreadBase controllingThread)
		{
			_ADUser = adUser;
			_ControllingThread = controllingThread;
		}

		/// <summary>
		/// Every exception is caught and logged, so a failure in one mailbox never reaches the
		/// calling thread.
		/// </summary>
		public virtual void Start()
		{
			try
			{
				StartProcess();
			}
			catch(Exception x)
			{
				Common.LogException(x, "");
			}
		}

		private void StartProcess()
		{
			Setup s = new Setup();
			// The priority is set on the current thread and stays in effect after this method
			// returns.
			Thread.CurrentThread.Priority = s.ThreadPriority;
			// storeID stays null until AddStore succeeds, and each catch block uses that to choose
			// between a store-level error record and a plain exception log keyed by the user's DN.
			ItemPrimaryKey2 storeID = null;

			try
			{
				// If the user is disabled, the server is disabled, a stop is requested or
				// LegacyExchangeDN is empty, nothing is imported and only the finally block runs.
				if(!_ADUser.Disabled&&this.Server.Enabled&&!Go.StopRequested&&_ADUser.LegacyExchangeDN.Length > 0)
				{
					using(CSCSession session = new CSCSession())
					{
						// The Admin log-on type selects SAProfile, built from the server DN alone;
						// any other type selects UserProfile, which also takes the user's DN.
						using(Profile prf = (this.Server.LogOnType == ADExchangeServerLogOnType.Admin)?
							(Profile)new SAProfile(_ADUser.ServerLegacyExchangeDN):(Profile)new UserProfile(_ADUser.ServerLegacyExchangeDN, _ADUser.LegacyExchangeDN))
						{
							session.Logon(prf.Name);
							// The profile is deleted once the logon has used it, and prf is still
							// used on the next line to build the store entry ID.
							prf.Delete();

							byte[] eid = prf.CreateMailboxStoreEntryID(_ADUser.ServerLegacyExchangeDN, _ADUser.LegacyExchangeDN, 13u);
							CSCEntryID exchangeStoreEntryID = CSCEntryID.New(eid);

							using(CSCMsgStore exchangestore = session.OpenMessageStore(exchangeStoreEntryID, 177u))
							{
								CSCValue displayName = exchangestore[PropTag.DISPLAY_NAME];
                            
								CSCValue recordKey = exchangestore[PropTag.RECORD_KEY];
								CSCValue ownerEntryID = exchangestore[PropTag.MAILBOX_OWNER_ENTRYID];

								// The UPN is used when it is not the empty string; otherwise the
								// SAM account name becomes the account name.
								string accountName = "";
								if(_ADUser.UPN != "")
									accountName = _ADUser.UPN;
								else
									accountName = _ADUser.SAMAccountName;

								MultiPurpose mp = MultiPurpose.Instance();
								// AddStore records the store with its record key and owner entry
								// ID and returns storeID, so errors from here on are recorded
								// against the store.
								mp.AddStore(_ADUser.ObjectSid, LoginOrigin.Exchange, accountName, _ADUser.DisplayName, _ADUser.ExchangeMailboxGUID, (byte[])recordKey.TagValue, (byte[])ownerEntryID.TagValue, out storeID);
								// When an external associated account is set, its names are
								// resolved from the SID, and empty names are passed if resolution
								// throws. Otherwise the External login is removed, so the store's
								// external login follows the current directory setting.
								if(_ADUser.ExternalAssociatedAccount != null)
								{
									string upnExternal = "";
									string samExternal = "";
									try
									{
										Microsoft.Win32.Security.Sid sid = new Microsoft.Win32.Security.Sid(_ADUser.ExternalAssociatedAccount);
										upnExternal = sid.CanonicalName;
										samExternal = sid.AccountName;
									}
									catch{}
									mp.AddLogin(storeID, _ADUser.ExternalAssociatedAccount, LoginOrigin.Exchange, upnExternal, samExternal, LoginAssociation.External);
								}
								else
									mp.RemoveLogin(storeID, LoginAssociation.External);

								ProcessStore(exchangestore, storeID);
							}
						}
					}
				}
			}
			catch(MAPIException mx)
			{
				// The signed native code is converted to unsigned so it can be compared with
				// SCODE. A network error stops the controlling thread without logging anything.
				SCODE scodeEx = (SCODE)ToolBox.IntToUint(mx.NativeErrorCode);
				if(scodeEx == SCODE.MAPI_E_NETWORK_ERROR)
					ControllingThread.Stop();
				else
				{
					if(storeID != null)
						LogStoreImportError(new Guid(this.ADUser.ExchangeMailboxGUID), storeID, mx);
					else
                        Vision.Tiers.Business.BTApllication.LogException(mx, this.ADUser.DN);
				}
			}
			catch(System.Data.SqlClient.SqlException dbx)
			{
				// Only severe SQL errors are logged, but the controlling thread is stopped for
				// every SQL exception.
				if(Vision.Tiers.Business.BTApllication.IsSQLExeptionSevere(dbx))
				{
					if(storeID != null)
						LogStoreImportError(new Guid(this.ADUser.ExchangeMailboxGUID), storeID, dbx);
					else
                        Vision.Tiers.Business.BTApllication.LogException(dbx, this.ADUser.DN);
				}

				_ControllingThread.Stop();
			}
			catch(Exception x)
			{
				if(storeID != null)
					LogStoreImportError(new Guid(this.ADUser.ExchangeMailboxGUID), storeID, x);
				else
					Vision.Tiers.Business.BTApllication.LogException(x, this.ADUser.DN);
                
			}
			finally
			{
				// Dispose drops the user and thread references, and a collection is forced after
				// each mailbox.
				Dispose();
				GC.Collect();
			}
		}

		/// <summary>
		/// Runs the ICS hierarchy import for the store and records any failure as a store-level
		/// error.
		/// </summary>
		private void ProcessStoreHierachy(CSCRootContainer root, CSCMsgStore exchangestore, ItemPrimaryKey2 storeID)
		{
			try
			{
				using(ICS.ImportHierachyChanges hchanges = new Vision.Service.ESM.ICS.ImportHierachyChanges(root, exchangestore, storeID, _ControllingThread, this))
					hchanges.Process();
			}
			catch(Exception x)
			{
				LogStoreImportError(new Guid(this.ADUser.ExchangeMailboxGUID), storeID, x);
			}
		}

		/// <summary>
		/// Retries messages recorded in the exception log by earlier runs. Each row's folder and
		/// message source keys are turned into an entry ID, the archived folder is looked up, and
		/// the message is imported unless PingExchangeMessage reports it is already stored; either
		/// way the row is then removed. A row stays in the log when the entry-ID lookup fails, when
		/// its folder is not archived, or when the message can't be opened or imported.
		/// </summary>
		private void ProcessImportExceptions(CSCMsgStore exchangestore, ItemPrimaryKey2 storeID)
		{
			DataTable dtg = BTMessage.GetExceptionLog(storeID, StoreSource.Exchange);
			
			if(dtg.Rows.Count > 0)
			{
				// The store's management interface is obtained once for all rows and released in
				// the outer finally.
				CCExchangeManageStore ecRec = (CCExchangeManageStore)exchangestore.COMObject.COMPointer;

				try
				{
					foreach(DataRow dr in dtg.Rows)
					{
						// A stop request leaves the remaining rows in the log for a later run.
						if(Go.StopRequested)
							break;
					
						EENTRYID entryID = null;
						BTFolder fTech = new BTFolder(true);
						
						try
						{
							byte[] folderSourceKey = (byte[])dr["FolderSourceKey"];
							byte[] sourceKey = (byte[])dr["SourceKey"];
							string folderPath = dr["FolderPath"].ToString();
							string subject = dr["Subject"].ToString();
					
							SCODE sc = ecRec.EntryIDFromSourceKey(folderSourceKey, sourceKey, out entryID);
					
							if(sc == SCODE.S_OK)
							{
								DataRow drf = fTech.GetExchangeFolder(folderSourceKey, storeID);
								if(drf != null)
								{
									ItemPrimaryKey2 folderID = new ItemPrimaryKey2(Convert.ToInt32(drf["Identifier"]));
								
									try
									{
										CSCMessage exchangeMessage = exchangestore.OpenMessage(entryID.ID);
										try
										{
											bool duplicated = false;
											byte[] changeKey = (byte[])exchangeMessage[PropTag.CHANGE_KEY].TagValue;
											
											using(BTMessage msgTech = new BTMessage(true))
											{
												try
												{
													duplicated = msgTech.PingExchangeMessage(storeID, sourceKey, changeKey);
												}
												catch{System.Threading.Thread.Sleep(1000);duplicated = msgTech.PingExchangeMessage(storeID, sourceKey, changeKey);}

												if(!duplicated)
												{
													using(MessageProcess mp = new MessageProcess(storeID, folderID, exchangeMessage, false))
														mp.Commit();
												}

												// The row is removed whether the message was
												// imported or was already archived.
												msgTech.RemoveFromExchangeImportException(storeID, sourceKey);
											}
										}
										finally{exchangeMessage.Dispose();}
									}
									catch(MAPIException mx)
									{
										// MAPI_E_NOT_FOUND is not logged, but the row has not been
										// removed, so it is tried again on the next run.
										if(mx.ErrorCode != ToolBox.UIntToint((uint)SCODE.MAPI_E_NOT_FOUND))
											LogImportError(storeID, sourceKey, folderSourceKey, folderPath, mx, subject);
									}
									catch(Exception x)
									{
										LogImportError(storeID, sourceKey, folderSourceKey, folderPath, x, subject);
									}
								}
							}
						}
						finally{fTech.Dispose();}
					}
				}
				finally{ecRec.Dispose();}
			}
		}
        
		/// <summary>
		/// Order matters: the exception log is drained first, then the root is stored as the Root
		/// folder and the mailbox as the Master folder beneath it. Next the Inbox's skip list is
		/// built, and finally the subfolders are walked from the mailbox under the path
		/// \&lt;Root&gt;.
		/// </summary>
		private void ProcessStore(CSCMsgStore exchangestore, ItemPrimaryKey2 storeID)
		{
			ProcessImportExceptions(exchangestore, storeID);
			if(Go.StopRequested == false)
			{
				CSCRootContainer root = exchangestore.Root;
				ItemPrimaryKey2 topFolderID = null;
				ItemPrimaryKey2 mblFolderID = null;

				using(root)
				{
					// The root has no parent, so null is passed and its ID becomes the parent of
					// the mailbox folder.
					topFolderID = FolderProcess.AddFolder(root, null, storeID, FolderFlags.Root);
			
					CSCMailBox mailbox = root.MailBox;
					using(mailbox)
					{
						mblFolderID = FolderProcess.AddFolder(mailbox, topFolderID, storeID, FolderFlags.Master);
            
						Hashtable folderSourceKeysToIgnore = new Hashtable();
						try
						{
							CSCFolder inbox = mailbox.Inbox;
							using(inbox)
							{
                                System.Collections.Generic.IList<Vision.MAPI.CSharp.Client.Values.CSCValue> values = inbox.GetProps(new PropTag[] { PropTag.ADDITIONAL_REN_ENTRYIDS });
                                // The Inbox's ADDITIONAL_REN_ENTRYIDS lists folders that
                                // ProcessFolder must skip. If reading them fails, folderSourceKeysToIgnore stays empty
                                // and every generic folder is imported.
                                if (values != null && values[0].TagValue is System.Array)
                                {
                                    foreach (byte[] feid in (Array)values[0].TagValue)
                                    {
                                        try
                                        {
                                            CSCFolder ignoredFolder = exchangestore.OpenFolder(feid);
                                            using (ignoredFolder)
                                            {
                                                System.Collections.Generic.IList<Vision.MAPI.CSharp.Client.Values.CSCValue> cvalues = ignoredFolder.GetProps(new PropTag[] { PropTag.SOURCE_KEY });
                                                // Only PT_BINARY values, the binary form cast
                                                // below, are hashed. The key is the checksum of the
                                                // source key, matching the lookup in ProcessFolder.
                                                if (cvalues.Count > 0 && cvalues[0].Type == DataType.PT_BINARY)
                                                {
                                                    Guid keyChecksum = ToolBox.GetChecksum((byte[])cvalues[0].TagValue);
                                                    // Hashtable.Add throws on a duplicate checksum, and
                                                    // the empty catch below then skips that entry.
                                                    folderSourceKeysToIgnore.Add(keyChecksum, cvalues[0]);
                                                }
                                            }

                                        }
                                        catch
                                        {
                                        }
                                    }
                                }
							}
						}
						catch{}
		
						// Every folder path built during the walk begins with \<Root>.
						ProcessSubFolders(mailbox, exchangestore, storeID, mblFolderID, folderSourceKeysToIgnore, "\\<Root>");
					}
				}
			}
		}
		
		/// <summary>
		/// Returns the archived folder ID, or null when the folder is not generic, is on the skip
		/// list, or fails before AddFolder returns. The caller recurses only on a non-null result,
		/// so a skipped folder's whole subtree is skipped too.
		/// </summary>
		private ItemPrimaryKey2 ProcessFolder(CSCFolder exchangeFolder, CSCMsgStore exchangestore, ItemPrimaryKey2 storeID, ItemPrimaryKey2 parentFolderID, Hashtable folderSourceKeysToIgnore, string parentPath)
		{
			string folderName = (string)exchangeFolder.GetTagValue(PropTag.DISPLAY_NAME_W, PropTag.DISPLAY_NAME, String.Empty);
			// For parentPath \<Root> and the name Inbox, folderPath is \<Root>\Inbox. The Unicode display
			// name is preferred, and an empty string is used when neither name is present.
			string folderPath = String.Format("{0}\\{1}", parentPath, folderName);
			
			byte[] fSourceKey = (byte[])exchangeFolder.GetTagValue(PropTag.SOURCE_KEY, null);
			ItemPrimaryKey2 folderID = null;
			try
			{
				CSCValue v = exchangeFolder[PropTag.FOLDER_TYPE];

				if(Convert.ToUInt32(v.TagValue) == (uint)FolderType.Generic)
				{
					Guid keyChecksum = ToolBox.GetChecksum(fSourceKey);
                    string index = exchangeFolder[PropTag.DISPLAY_NAME].TagValue.ToString();
					if(folderSourceKeysToIgnore.Contains(keyChecksum) == false)
					{	
						folderID = FolderProcess.AddFolder(exchangeFolder, parentFolderID, storeID, FolderFlags.None);
							
						Vision.Service.ESM.ICS.MessagesImporter messagesImporter = new Vision.Service.ESM.ICS.MessagesImporter();
						messagesImporter.Process(exchangeFolder, folderID, storeID, exchangestore, folderPath);
					}
				}
			}
			catch(Vision.Common.Exceptions.MAPIException mx)
			{
				SCODE scodeEx = (SCODE)ToolBox.IntToUint(mx.NativeErrorCode);
				// A folder that is no longer found is skipped silently, a network error stops the
				// controlling thread, and any other MAPI error is recorded with the folder path.
				if(scodeEx == SCODE.MAPI_E_NOT_FOUND)
				{}
				else if(scodeEx == SCODE.MAPI_E_NETWORK_ERROR)
					ControllingThread.Stop();
				else
					LogFolderImportError(storeID, fSourceKey, folderPath, mx);
			}
			catch(Exception x)
			{
				LogFolderImportError(storeID, fSourceKey, folderPath, x);
			}
			// If MessagesImporter throws after AddFolder has returned, folderID is still set, so
			// the caller goes on into the subfolders.
			return folderID;
		}

		private void ProcessSubFolders(CSCFolder folder, CSCMsgStore exchangestore, ItemPrimaryKey2 storeID, ItemPrimaryKey2 parentFolderID, Hashtable folderSourceKeysToIgnore, string parentPath)
		{
			byte[] fSourceKey = null;
			try
			{
				// Folder entry IDs are gathered first, and each folder is opened only after the
				// hierarchy table has been disposed.
				ArrayList entryIDs = new ArrayList();
				// Subfolders are listed with the Unicode flag, and each entry ID is copied out
				// before the table is disposed.
				using(CSCFolderCollection folders = folder.Folders(HIERARCHYTABLE.MAPI_UNICODE))
				{
					foreach(CSCFolder item in folders)
					{
						if(!Server.Enabled)
							break;

						if(Go.StopRequested)
							break;

						byte[] entryID = (byte[])item.GetTagValue(PropTag.ENTRYID, null);
						entryIDs.Add(entryID);
					}
				}

				// A stop or a disabled server during listing leaves a partial list, and this check
				// prevents opening any folder from it.
				if(Server.Enabled&&!Go.StopRequested)
				{
					foreach(byte[] entryID in entryIDs)
					{
						if(!Server.Enabled)
							break;

						if(Go.StopRequested)
							break;
					
		
						CSCFolder subfolder = exchangestore.OpenFolder(entryID);
						using(subfolder)
						{
							// The source key is held in the method-level variable so the catch can
							// record the last subfolder opened; it is null if the failure came
							// before any subfolder was opened. A MAPI error here or in OpenFolder
							// ends the walk of the remaining siblings, because ProcessFolder and
							// the recursive call catch their own errors.
							fSourceKey = (byte[])subfolder.GetTagValue(PropTag.SOURCE_KEY, null);
							ItemPrimaryKey2 topFolderID = ProcessFolder(subfolder, exchangestore, storeID, parentFolderID, folderSourceKeysToIgnore, parentPath);
							if(topFolderID != null)
							{
								string folderName = (string)subfolder.GetTagValue(PropTag.DISPLAY_NAME_W, PropTag.DISPLAY_NAME, String.Empty);
								// The path is rebuilt the same way ProcessFolder builds it, so for
								// the folder Inbox under \<Root> the children are walked with
								// parent path \<Root>\Inbox.
								string folderPath = String.Format("{0}\\{1}", parentPath, folderName);
								ProcessSubFolders(subfolder, exchangestore, storeID, topFolderID, folderSourceKeysToIgnore, folderPath);
							}
						}
					}
				}
			}
			catch(Vision.Common.Exceptions.MAPIException mx)
			{
				SCODE scodeEx = (SCODE)ToolBox.IntToUint(mx.NativeErrorCode);
				// Errors are recorded with parentPath, the path of the folder whose children were
				// being walked.
				if(scodeEx == SCODE.MAPI_E_NETWORK_ERROR)
					ControllingThread.Stop();
				else
					LogFolderImportError(storeID, fSourceKey, parentPath, mx);
			}
			catch(Exception x)
			{
				LogFolderImportError(storeID, fSourceKey, parentPath, x);
			}
		}

		/// <summary>
		/// The logging helpers are static, so other code can record errors without an MBX instance;
		/// each creates its own BTMessage.
		/// </summary>
		internal static void LogImportError(ItemPrimaryKey2 storeID, byte[] sourceKey, byte[] folderSourceKey, string folderPath, Exception ex, string subject)
		{
			BTMessage msgTech = new BTMessage(true);
			msgTech.ExchangeMessageLogImportError(storeID, sourceKey, folderSourceKey, folderPath, ex, subject);
		}
    
		internal static void LogFolderImportError(ItemPrimaryKey2 storeID, byte[] sourceKey, string folderPath, Exception ex)
		{
			BTMessage msgTech = new BTMessage(true);
			msgTech.ExchangeFolderLogImportError(storeID, sourceKey, folderPath, ex);
		}

		internal static void LogStoreImportError(Guid adGuid, ItemPrimaryKey2 storeID, Exception ex)
		{
			BTMessage msgTech = new BTMessage(true);
			msgTech.ExchangeStoreLogImportError(adGuid, storeID, ex);
		}

		/// <summary>
		/// Only the two references are dropped; the MAPI objects are released by the using blocks
		/// in StartProcess.
		/// </summary>
		public void Dispose()
		{
			_ADUser = null;
			_ControllingThread = null;
		}
	}
}
