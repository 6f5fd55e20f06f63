using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Vision.Common;
using Vision.Common.ActiveDirectory;
using Vision.Common.Enums;
using Vision.Common.Exceptions;
using Vision.Common.MBXManagement;
using Vision.Common.Storage;
using Vision.Common.Threading;
using Vision.Exchange.Archiving;
using Vision.MAPI.CSharp.Client;
using Vision.MAPI.CSharp.Client.Collections;
using Vision.MAPI.CSharp.Client.Filters;
using Vision.MAPI.CSharp.Client.Items;
using Vision.MAPI.CSharp.Client.Values;
using Vision.MAPI.Wrap.Common;
using Vision.MAPI.XML;
using Vision.Tiers.Business;
using Vision.Tiers.Business.Management;
using Vision.Tiers.Business.Subscriptions;
using Vision.Tiers.Presentation.Messages;

namespace Vision.Service.ESM
{
	/// <summary>
	///		This class serves the Mailboxes on which the threads are active.
	/// </summary>
	internal class JournalMBX : MBX 
	{
		// real fields
		private DataRow _Row;
		private JournalSetup _Setup;
		private ADMBXManagementObject _ManagementObject;
		#region properties
		/// <summary>
		///		Gets the log on type of this journaling account.
		/// </summary>
		internal ADJournalAccountLogOnType LogOnType
		{
			get
			{
				if (_Row["LogOnType"] != System.DBNull.Value)
				{
					return (ADJournalAccountLogOnType)Convert.ToInt32(_Row["LogOnType"]);
				}
				else
				{
					return ADJournalAccountLogOnType.UsingTag;
				}
			}
		}

		/// <summary>
		///		Gets the Tag of this Mailbox user.
		/// </summary>
		internal string Tag
		{
			get
			{
				return _Row["Tag"].ToString();
			}
		}

		/// <summary>
		///		Gets the Domain of this Mailbox user.
		/// </summary>
		internal string Domain
		{
			get
			{
				return _Row["DomainName"].ToString();
			}
		}

		/// <summary>
		///		Gets the guid of this mailbox.
		/// </summary>
		internal System.Guid ObjectGuid
		{
			get
			{
				return (Guid)_Row["Identifier"];
			}
		}
		#endregion

		public JournalMBX(ADUser adUser, ThreadBase controllingThread, DataRow row, ADMBXManagementObject managementObject)
			: base(adUser, controllingThread)
		{
			_Row = row;
			_Setup = new JournalSetup(row);
			_ManagementObject = managementObject;

		}

		#region Callbacks
		/// <summary>
		///		Start the handling
		/// </summary>
		public override void Start()
		{
			ItemPrimaryKey2 storeID = null;
			try
			{
				if (_Setup.IsEnabled)
				{
					System.Threading.Thread.CurrentThread.Priority = _Setup.ThreadPriority;
					using (CSCSession session = new CSCSession())
					{
						Profile profile = null;
						// A server profile is used only for a tag logon on a server that is set up
						// for server profiles; every other case uses a per-user profile.
						if (LogOnType == ADJournalAccountLogOnType.UsingTag &&
							Server.LogOnType == ADExchangeServerLogOnType.ServerProfile)
						{
							profile = new SAProfile(ADUser.ServerLegacyExchangeDN);
						}
						else
						{
							profile = new UserProfile(ADUser.ServerLegacyExchangeDN, ADUser.LegacyExchangeDN);
						}
						using (profile)
						{
							// The session logs on first, and the profile is then deleted right
							// away so it does not stay behind once the logon has used it.
							session.Logon(profile.Name);
							
							// Be sure the profile is not available
							profile.Delete();

							byte[] storeEntryID = profile.CreateMailboxStoreEntryID(ADUser.ServerLegacyExchangeDN, ADUser.LegacyExchangeDN, 13u);
							CSCEntryID csceid = CSCEntryID.New(storeEntryID);
							using (CSCMsgStore exchangestore = session.OpenMessageStore(csceid, 177u))
							{
								//
								// Samples
								CSCValue displayName = exchangestore[PropTag.PR_DISPLAY_NAME];
								CSCValue storeRecordKey = exchangestore[PropTag.PR_STORE_RECORD_KEY];
								CSCValue mailboxOwnerEntryID = exchangestore[PropTag.PR_MAILBOX_OWNER_ENTRYID];
								// Create the store institution reference in the database
								MultiPurpose mtp = MultiPurpose.Instance();
								mtp.AddStore(ADUser.ObjectSid, LoginOrigin.ActiveDirectory, ADUser.SAMAccountName, ADUser.DisplayName, ADUser.ExchangeMailboxGUID, (byte[])storeRecordKey.TagValue, (byte[])mailboxOwnerEntryID.TagValue, out storeID);
								DateTime lastProcessed = ProcessJournaledStore(exchangestore, storeID);
								BTMBXManagement mbxmgn = new BTMBXManagement();
								// The process date is stored only after the whole store has been
								// handled; any exception skips it.
								mbxmgn.SetProcessDate(_ManagementObject, lastProcessed);
							}
						}
					}
				}
			}
			catch (MAPIException mapiEx)
			{
				// is this a sevre error
				SCODE scode = (SCODE)ToolBox.IntToUint(mapiEx.NativeErrorCode);
				// A network error stops the controlling thread instead of being logged.
				if (scode == SCODE.MAPI_E_NETWORK_ERROR)
				{
					// Stop
					ControllingThread.Stop();
				}
				else
				{
					// is this an error is related to a message
					if (storeID != null)
					{
						// log the message error
						LogStoreImportError(this.ObjectGuid, storeID, mapiEx);
					}
					else
					{
						// some other kind of error
						BTApllication.LogException(mapiEx, ADUser.DN);
					}
				}
			}
			catch (Exception ex)
			{
				// is this an error is related to a message
				if (storeID != null)
				{
					// log the message error
					LogStoreImportError(this.ObjectGuid, storeID, ex);
				}
				else
				{
					// some other kind of error
					BTApllication.LogException(ex, ADUser.DN);
				}
			}
			finally
			{
				// clean up
				Dispose();
				System.GC.Collect();
			}
		}

		private DateTime ProcessJournaledStore(CSCMsgStore exchangestore, ItemPrimaryKey2 storeID)
		{
			bool done = false;
			DateTime fromDateTime = _Setup.LastProcessed;	
			// adjust the date by a minute this will cause some overlap
			// but overlap is better than no overlap 
			DateTime lastDateTimeProcessed = fromDateTime >= new DateTime(1754, 1, 1) ? fromDateTime.AddMinutes(-1) : fromDateTime;
			// Each pass reprocesses from the last creation time it reached, and the loop stops
			// when a pass ends without a severe store error, when a failed pass made no
			// progress, or when a stop is requested.
			do
			{
				DateTime previousDateTimeProcessed = lastDateTimeProcessed;
				lastDateTimeProcessed = ProcessJournaledStore(lastDateTimeProcessed, exchangestore, storeID, out done);	
				if (!done && lastDateTimeProcessed == previousDateTimeProcessed)
				{
					break;
				}
			}
			while (!done && !Go.StopRequested);
			// When stopped, the original start date is returned, so the next run starts again from
			// the same point instead of from a partial position.
			if (Go.StopRequested)
			{
				lastDateTimeProcessed =  fromDateTime;
			}
			return lastDateTimeProcessed;
		}

		private void MoveToErrorsFolders(CSCFolder inbox, EENTRYID[] messages)
		{
			string folderName = "Archiving Errors";
			using (CSCFolderCollection coll = inbox.Folders(HIERARCHYTABLE.DEFER))
			{
				CSCFilter filter = new CSCStringFilter(RELOP.EQ, PropTag.PR_DISPLAY_NAME, folderName, FUZZYLEVEL.IGNORECASE);
				// The error folder is found by display name without regard to case, and it is
				// created under the inbox if absent.
				CSCFolder errorFolder = (CSCFolder)coll.FindFirst(filter);
				if (errorFolder == null)
				{
					errorFolder = coll.Add(FOLDER.GENERIC, folderName, "Folder containing archiving errors for ValvoLio");
				}
				else
				{
					errorFolder.Open();
				}
				using (errorFolder)
				{
					inbox.MoveMessages(messages, errorFolder);
				}
			}
		}
		private DataTable GetTracker(CSCFolder folder, DateTime lastProcessed)
		{
			DataTable res = new DataTable();
			res.Columns.Add(new DataColumn("PR_CREATION_TIME", typeof(DateTime)));
			res.Columns.Add(new DataColumn("Index", typeof(int)));
			res.Columns.Add(new DataColumn("PR_ENTRYID", typeof(byte[])));
			res.Columns.Add(new DataColumn("PR_SOURCE_KEY", typeof(byte[])));
			res.Columns.Add(new DataColumn("PR_CHANGE_KEY", typeof(byte[])));
			using (CSCMessageCollection inboxitems = folder.Messages(0))
			{
				// only these columns
				PropTag[] tags = new PropTag[]
				{
					PropTags.PR_CREATION_TIME,
					PropTags.PR_ENTRYID,
					PropTags.PR_SOURCE_KEY,
					PropTags.PR_CHANGE_KEY
				};
				inboxitems.SetColumns(tags);
				// Without deletion, old items stay in the folder, so only items newer than the
				// last processed time are taken, in descending creation order, and the first older
				// item ends the scan.
				if (!_Setup.DeleteItemsAfterImport)
				{
					// sort the messages by CreationTiime
					inboxitems.SortMessages(PropTags.PR_CREATION_TIME, false);

					// ensure we have just messages since the last process date
					foreach (CSCMessage message in inboxitems)
					{
						using (message)
						{
							DateTime creationTime = (DateTime)message.GetTagValue(PropTags.PR_CREATION_TIME, DateTime.MinValue);
							if (creationTime > lastProcessed)
							{
								byte[] entryid = (byte[])message.GetTagValue(PropTags.PR_ENTRYID, null);
								byte[] sourcekey = (byte[])message.GetTagValue(PropTags.PR_SOURCE_KEY, null);
								byte[] changekey = (byte[])message.GetTagValue(PropTags.PR_CHANGE_KEY, null);
								// Index records the position at which the row was read, which
								// starts at zero.
								res.Rows.Add(new object[] { creationTime, res.Rows.Count, entryid, sourcekey, changekey });
							}
							else
							{
								break;
							}
						}
					}
				}
				else
				{
					// With deletion after import, every item left in the folder is still pending,
					// so all of them are tracked whatever their date.
					foreach (CSCMessage message in inboxitems)
					{
						using (message)
						{
							DateTime creationTime = (DateTime)message.GetTagValue(PropTags.PR_CREATION_TIME, DateTime.MinValue);
							byte[] entryid = (byte[])message.GetTagValue(PropTags.PR_ENTRYID, null);
							byte[] sourcekey = (byte[])message.GetTagValue(PropTags.PR_SOURCE_KEY, null);
							byte[] changekey = (byte[])message.GetTagValue(PropTags.PR_CHANGE_KEY, null);
							res.Rows.Add(new object[] { creationTime, res.Rows.Count, entryid, sourcekey, changekey });
						}
					}
				}
			}
			return res;
		}

		/// <summary>
		/// Moves the messages indicated by the EntryID byte[]
		/// to the errors folder of the inbox.
		/// The list will be cleared after the operation
		/// </summary>
		/// <param name="moves"></param>
		/// <param name="inbox"></param>
		private void MoveItems(System.Collections.ArrayList moves, CSCFolder inbox)
		{
			if (moves.Count > 0)
			{
				ArrayList entryids = new ArrayList();
				foreach (byte[] entryid in moves)
				{
					EENTRYID eid = new EENTRYID(entryid);
					entryids.Add(eid);
				}
				// clear the list of moves
				moves.Clear();
				MoveToErrorsFolders(inbox, (EENTRYID[])entryids.ToArray(typeof(EENTRYID)));
			}
		}

		/// <summary>
		/// Deletes the messages indicated by the EntryID byte[]
		/// from the inbox.
		/// Clears the list after
		/// </summary>
		/// <param name="deletes"></param>
		/// <param name="inbox"></param>
		private void DeleteItems(System.Collections.ArrayList deletes, CSCFolder inbox)
		{
			if (deletes.Count > 0)
			{
				ArrayList entryids = new ArrayList();
				foreach (byte[] entryid in deletes)
				{
					EENTRYID eid = new EENTRYID(entryid);
					entryids.Add(eid);
				}
				// clear the list of deletes
				deletes.Clear();
				inbox.DeleteMessages((EENTRYID[])entryids.ToArray(typeof(EENTRYID)));
			}
		}

		private DateTime ProcessJournaledStore(DateTime lastFilterDate, CSCMsgStore exchangestore, ItemPrimaryKey2 storeID, out bool done)
		{
			done = false;
			#region Add StoreFolder and MailBoxFolder
			using (CSCRootContainer rootcontainer = exchangestore.Root)
			{
				//
				// add the store as a folder
				//NOTE: must open the root container so that the extended properties can be read later
				rootcontainer.Open();
				ItemPrimaryKey2 repositoryRootFolderID = FolderProcess.AddFolder(rootcontainer, null, storeID, FolderFlags.Store);

				//
				// add mailbox
				using (CSCMailBox cscMailBox = rootcontainer.MailBox)
				{
					ItemPrimaryKey2 mailboxFolderID = FolderProcess.AddFolder(cscMailBox, repositoryRootFolderID, storeID, FolderFlags.Mailbox);

					// get the inbox(really is the mailbox!!) items
					using (CSCFolder inbox = cscMailBox.Inbox)
					{
						inbox.Open();
						CSCValue inboxSourceKeyValue = inbox[PropTags.PR_SOURCE_KEY];
						byte[] inboxSourceKey = (byte[])inboxSourceKeyValue.TagValue;
						string displayName = inbox.GetTagValue(PropTags.PR_DISPLAY_NAME_X, PropTags.PR_DISPLAY_NAME, String.Empty).ToString();
						// add the inbox
						ItemPrimaryKey2 inboxFolderID = FolderProcess.AddFolder(inbox, mailboxFolderID, storeID, FolderFlags.Default);

						// loop the messages in the mailboxs.Inbox
						// getting the entryids
						DataTable inboxTracker = GetTracker(inbox, lastFilterDate);

						// do the work
						// this counter will be used to fire a GC collection
						// if the counter reaches any specific number
						int collect = 0;
						// create the list of moves
						ArrayList moves = new ArrayList();
						ArrayList deletes = new ArrayList();

						bool storeSevereException = false;
						// Rows are processed oldest first, so lastFilterDate only moves forward
						// and a later pass resumes after the last message opened.
						foreach (DataRow row in inboxTracker.Select("", "PR_CREATION_TIME ASC"))
						{
							// GEt the count
							collect ++;
							if (Go.StopRequested || storeSevereException)
							{
								break;	
							}
							// Moves and deletes are flushed in batches once a list holds more than
							// 50 entries, which bounds the size of each MAPI call.
							if (moves.Count > 50)
							{
								// MOve the items with errors
								this.MoveItems(moves, inbox);
							}
							if (deletes.Count > 50)
							{
								this.DeleteItems(deletes, inbox);
							}
							// Every 2500 rows a full collection and finalizer wait releases the
							// COM wrappers of the messages already opened.
							if (collect % 2500 == 0)
							{
								System.GC.Collect();
								System.GC.WaitForPendingFinalizers();
							}
							int index = (int)row["Index"];
							byte[] id = (row["PR_ENTRYID"] is byte[]) ? (byte[])row["PR_ENTRYID"] : null;
							byte[] skey = (row["PR_SOURCE_KEY"] is byte[]) ? (byte[])row["PR_SOURCE_KEY"] : null;
							byte[] ckey = (row["PR_CHANGE_KEY"] is byte[]) ? (byte[])row["PR_CHANGE_KEY"] : null;
							string subject = "";
							// A row that lacks an entry id, source key or change key is skipped,
							// and it is neither moved nor deleted.
							if ((id != null) && (skey != null) && (ckey != null))
							{
								try
								{
									using (CSCMessage message = inbox.OpenMessage(id))
									{
										subject = (string)message.GetTagValue(PropTags.PR_SUBJECT_X, PropTags.PR_SUBJECT, "");
										if (!Go.AsService)
										{
											Console.WriteLine("Processing message '{0}' from journaling account {1}.", subject, this.ADUser.DisplayName);
										}
										MessageEntryID meid = null;
										// test if the source key and change key exists
										using (BTMessage btMessage = new BTMessage(true))
										{
											//I have to test here to se if there is a message in the exchange database with this source key
											// the rest would be for the scope of this store import 
											// but I need to know if it is safe or not to join the backup to this store
											bool messageExists = btMessage.PingExchangeMessage(storeID, skey, ckey);
											// A message already stored under this source key and
											// change key is not imported again; its existing
											// identifiers are reused so subscriptions are still
											// collected.
											if (!messageExists)
											{
												// Procedd the message i am sure that the contents
												// were always there 
												using (MessageProcess messageProcess = new MessageProcess(storeID, inboxFolderID, message, true))
												{
													// finalize the msg
													meid = messageProcess.Commit();
												}
											}
											else
											{
												DataRow internalMessageRow = btMessage.GetExchangeMessage(storeID, skey, ckey);
												meid = new MessageEntryID(Convert.ToInt64(internalMessageRow["Identifier"]), Convert.ToInt32(internalMessageRow["StoreID"]));
											}
											bool isEnvelopeJournaled = IsEnvelopeJournaled(message);
											if (isEnvelopeJournaled)
											{
												CollectEnvelopeJournaledSubscribtions(meid);
											}
											else
											{
												CollectSubscribtions(meid);
											}
											if (_Setup.DeleteItemsAfterImport)
											{
												deletes.Add(id);
											}
										}
										// get the date to continue from
										lastFilterDate = (DateTime)message.GetTagValue(PropTags.PR_CREATION_TIME, lastFilterDate);
									}
								}
								catch (MAPIException mapped)
								{
									SCODE scode = (SCODE)ToolBox.IntToUint(mapped.NativeErrorCode);
									// A message that is no longer found is ignored. A network
									// error ends the pass without moving the item, and any other
									// MAPI error sends it to the error folder.
									if (scode != SCODE.MAPI_E_NOT_FOUND)
									{
										if (scode == SCODE.MAPI_E_NETWORK_ERROR)
										{
											// Is a severe exeption
											storeSevereException = true;
										}
										else
										{
											moves.Add(id);
											// log an import error
											LogImportError(storeID, skey, inboxSourceKey, displayName, mapped, subject);
										}
									}
								}
								catch (SqlException sqlEx)
								{
									// A SQL or IO failure ends the whole pass and the message
									// stays in place, so it is retried on the next pass; only
									// severe SQL errors are logged.
									if (BTApllication.IsSQLExeptionSevere(sqlEx))
									{
										LogImportError(storeID, skey, inboxSourceKey, displayName, sqlEx, subject);
									}
									// Is a severe exeption
									storeSevereException = true;
								}
								catch (IOException ioEx)
								{
									LogImportError(storeID, skey, inboxSourceKey, displayName, ioEx, subject);
									// Is a severe exeption
									storeSevereException = true;
								}
								catch (Exception ex)
								{
									moves.Add(id);
									// log an import error
									LogImportError(storeID, skey, inboxSourceKey, displayName, ex, subject);
								}
							}
						}
						// When stopping, the pending moves and deletes are dropped, so those items
						// stay in the inbox.
						if (!Go.StopRequested)
						{
							// Move or delete messages when not Stoping
							this.MoveItems(moves, inbox);
							this.DeleteItems(deletes, inbox);
						}
						// done stays false after a severe error, so the caller runs the pass again
						// from lastFilterDate.
						if (!storeSevereException)
						{
						// set the task to done
							done = true;
						}
					}
				}
			}
			#endregion Add StoreFolder and MailBoxFolder
			return lastFilterDate;
		}
		#endregion
		#region Middle Tier Api imports
		/// <summary>
		/// Indicates if Exchange 2007 envelope journaling is set
		/// </summary>
		/// <param name="message"></param>
		/// <returns></returns>
		private bool Is2007EnvelopeJournaled(CSCMessage message)
		{
			bool result = false;
			IIMessage msg = (IIMessage)message.COMObject;
			// year 2007 journaling test
			SSPropTagArray pt;
			SCODE code = msg.GetPropList(0, out pt);
			if (code == SCODE.S_OK)
			{
				System.Collections.Generic.List<PropTag> props = new System.Collections.Generic.List<PropTag>();
				foreach (uint t in pt.aulPropTag)
				{
					// Only tags at or above 0x80000000 are named properties, so only they are
					// resolved to names.
					if (t >= 0x80000000u)
					{
						props.Add((PropTag)t);
					}
				}
				if (props.Count > 0)
				{
					pt = new SSPropTagArray(props.ToArray());
					MMAPINAMEID[] names;
					code = msg.GetNamesFromIDs(ref pt, System.Guid.Empty, 0, out names);
					if (code == SCODE.S_OK)
					{
						// Detected when a named string property called x-ms-journal-report, in
						// this property set, is present, compared without regard to case.
						System.Guid guid = new Guid("{00020386-0000-0000-c000-000000000046}");
						foreach (MMAPINAMEID t in names)
						{
							if (
								(t.lpguid == guid) &&
								(t.ulKind == (uint)eMNID.MNID_STRING) &&
								(!string.IsNullOrEmpty(t.Kind.lpwstrName)) &&
								(t.Kind.lpwstrName.ToLower() == "x-ms-journal-report".ToLower())
							)
							{
								result = true;
								break;
							}
						}
					}
				}
			}
			return result;
		}
 
		/// <summary>
		/// Indicates if this is a journaled envelope message
		/// </summary>
		/// <param name="message"></param>
		/// <returns></returns>
		private bool IsEnvelopeJournaled(CSCMessage message)
		{
			bool result = false;
			string theClass = (string)message.GetTagValue(PropTags.PR_MESSAGE_CLASS_X, PropTags.PR_MESSAGE_CLASS, "");
			// The message class is trimmed and compared without regard to case.
			if (theClass.ToUpper().Trim() == "ExJournalReport".ToUpper())
			{
				result = true;
			}
			// year 2007 journaling support
			if (!result)
			{
				result = Is2007EnvelopeJournaled(message);
			}
			return result;
		}

		/// <summary>
		/// Collects the user mail boxes of every message embedded in this Exchange message
		/// </summary>
		/// <param name="entryID"></param>
		private void CollectEnvelopeJournaledSubscribtions(MessageEntryID entryID)
		{
			using (BTMessage msg = new BTMessage(true))
			{
				foreach (DataRow row in msg.GetEmbeddedMessageIdentifiers(entryID).Rows)
				{
					// Each embedded message found by the import gets its own subscription lookup.
					MessageEntryID meid = new MessageEntryID(Convert.ToInt32(row["EmbeddedMessageID"]),Convert.ToInt32(row["StoreID"]));
					CollectSubscribtions(meid);
				}
			}
		}

		/// <summary>
		/// Collects the user mail boxes the message went to: the address of each of its archived
		/// recipients records the message for this journal account, where a subscriber following the
		/// address (PR_SMTP_ADDRESS, lower case, Unicode) finds it.
		/// </summary>
		/// <param name="entryID"></param>
		private void CollectSubscribtions(MessageEntryID entryID)
		{
			PTMessagePart[] parts = PTMessagePart.GetParts(entryID, new MessagePart[] { MessagePart.MAPIRecipientsPart }).ToArray();
			if (parts.Length == 0)
			{
				return;
			}
			using (XMLMessage message = PTMAPIMessage.AssempleXMLMAPIParts(parts))
			using (BTExternalSubscriber subscriber = new BTExternalSubscriber())
			{
				IIMAPITable table;
				SSRowSet rows;
				message.GetRecipientTable(0, out table);
				table.SetColumns(new SSPropTagArray(new PropTag[] { PropTag.SMTP_ADDRESS_W }), 0);
				table.QueryRows(Int32.MaxValue, TBL.NONE, out rows);
				foreach (SSRow row in rows.aRow)
				{
					string address = row.lpProps[0].TagValue as string;
					if (address != null)
					{
						subscriber.Add(this.ObjectGuid, (int)PropTag.SMTP_ADDRESS_W, Encoding.Unicode.GetBytes(address.ToLower()), entryID);
					}
				}
			}
		}
		
		#endregion
	}
}
