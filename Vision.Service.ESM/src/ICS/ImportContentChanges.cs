/*
 * Archives the messages in one Exchange folder that changed after a saved date-time mark, and
 * handles the deletions and moves that ICS reports for that folder. ProcessWithMAPI first reads
 * the folder's source key and the user name. GetTracker depends on that source key being set.
 * GetTracker then collects the recent messages, and each one is passed to ProcessMessage, oldest
 * first. ProcessMessage either re-files a message already on record or opens the message and
 * commits it through MessageProcess. The mark is saved every 250 successful rows and once more at
 * the end.
 */
using System;
using System.IO;
using System.Data;
using System.Data.SqlClient;
using Vision.Common;
using Vision.Common.Enums;
using Vision.Common.Exceptions;
using Vision.Common.Storage;
using Vision.MAPI.Wrap;
using Vision.MAPI.Wrap.Client;
using Vision.MAPI.Wrap.Common;
using Vision.MAPI.CSharp.Client;
using Vision.MAPI.CSharp.Client.Collections;
using Vision.MAPI.CSharp.Client.Items;
using Vision.MAPI.CSharp.Client.Values;
using Vision.Exchange.Archiving;
using Vision.Tiers.Business;

namespace Vision.Service.ESM.ICS
{
	/// <summary>
	/// Import changes for contents
	/// </summary>
	internal class ImportContentChanges : CCExchangeImportContentsChanges
	{
		#region Instance Variables

		private CSCFolder _MAPIFolder = null;
		private CSCMsgStore _MAPIStore = null;
		private ItemPrimaryKey2 _StoreID = null;
		private ItemPrimaryKey2 _FolderID = null;
		/// <summary>
		/// Holds the excluded message-class patterns; IsMessageClassPermitted rebuilds it when it
		/// is null or its 15-second lifetime has passed.
		/// </summary>
		private ObjectCache _MessageClasses = null;
		private string _UserName = "";
		private string _FolderPath = "";
		/// <summary>
		/// Set by ProcessWithMAPI. GetTracker reads it and the error logs use it, so neither may
		/// run before it is set.
		/// </summary>
		private byte[] _FolderSourceKey;
		/// <summary>
		/// Counts ProcessMessage calls over the life of the instance and drives the periodic
		/// garbage collection.
		/// </summary>
		private int _Count = 0;

		#endregion

		#region Constructors

		/// <summary>
		/// Stores the folder, store and keys; the user name and folder source key stay empty until
		/// ProcessWithMAPI runs.
		/// </summary>
		internal ImportContentChanges(CSCFolder mapiFolder, CSCMsgStore mapiStore, ItemPrimaryKey2 storeID, ItemPrimaryKey2 parentFolderID, ItemPrimaryKey2 folderID, MBX mbx, string folderPath)
		{
			_FolderPath = folderPath;
			_MAPIFolder = mapiFolder;
			_MAPIStore = mapiStore;
			_StoreID = storeID;
			_FolderID = folderID;
		}

		~ImportContentChanges()
		{
			Dispose();
		}

		#endregion

		#region Support Methods

		/// <summary>
		/// Builds a table of messages modified after the saved mark minus one second. Because the
		/// scan stops at the first message that is not newer, only a prefix of the folder is read.
		/// Example: saved mark 10:00:00 gives cutoff 09:59:59; a message at 10:00:00 is kept, and
		/// one at 09:59:59 ends the scan.
		/// </summary>
		private DataTable GetTracker()
		{
			DataTable tracker = new DataTable();

			// Get saved sync state
			DateTime syncState = FolderProcess.GetDateTimeSyncState(_FolderSourceKey, _StoreID);
			// Subtract a second because this is not an inclusive
			// query and if some items come in with the same date-time
			// mark they will not be exported.
			syncState = syncState.AddSeconds(-1);

			using (CSCMessageCollection messages = _MAPIFolder.Messages(0))
			{
				PropTag[] sortProps = new PropTag[4];
				sortProps[0] = PropTag.PR_LAST_MODIFICATION_TIME;
				sortProps[1] = PropTag.PR_ENTRYID;
				sortProps[2] = PropTag.PR_SOURCE_KEY;
				sortProps[3] = PropTag.PR_CHANGE_KEY;
				// Limits the rows the table returns to these four properties.
				messages.SetColumns(sortProps);
				tracker.Columns.Add(new DataColumn("PR_LAST_MODIFICATION_TIME", Type.GetType("System.DateTime")));
				tracker.Columns.Add(new DataColumn("Index", Type.GetType("System.Int32")));
				tracker.Columns.Add(new DataColumn("PR_ENTRYID", Type.GetType("System.Byte[]")));
				tracker.Columns.Add(new DataColumn("PR_SOURCE_KEY", Type.GetType("System.Byte[]")));
				tracker.Columns.Add(new DataColumn("PR_CHANGE_KEY", Type.GetType("System.Byte[]")));
				// The early break below relies on this sort yielding the newest messages first.
				messages.SortMessages(PropTag.PR_LAST_MODIFICATION_TIME, false);

				foreach (CSCMessage message in messages)
				{
					try
					{
						// A message with no modification time gets DateTime.MinValue, which is
						// never after the cutoff, so it ends the scan.
						DateTime modificationTime = (DateTime)message.GetTagValue(PropTag.PR_LAST_MODIFICATION_TIME, DateTime.MinValue);

						if (modificationTime > syncState)
						{
							byte[] entryId = (byte[])message.GetTagValue(PropTag.PR_ENTRYID, null);
							byte[] sourceKey = (byte[])message.GetTagValue(PropTag.PR_SOURCE_KEY, null);
							byte[] changeKey = (byte[])message.GetTagValue(PropTag.PR_CHANGE_KEY, null);

							// Index records the row's zero-based insertion position.
							tracker.Rows.Add(new object[] { modificationTime, tracker.Rows.Count, entryId, sourceKey, changeKey });

							// Writes progress every 100 collected rows; the Progress field is
							// always printed as 0.
							if (tracker.Rows.Count % 100 == 0)
							{
								string progress = string.Format("Mailbox: {0}\r\n\tFolder: {1}\r\n\t\tSteps: {2}, Progress: {3}",
									_UserName, _FolderPath, tracker.Rows.Count, 0);
								Console.WriteLine(progress);
							}
						}
						else
							break; // Drop out because we have processed all the ones that we need to.
					}
					finally
					{
						// Each message wrapper is disposed on every iteration, including the one
						// that breaks out of the loop.
						message?.Dispose();
					}
				}
			}

			return tracker;
		}

		#endregion

		#region ICS Overrides

		/// <summary>
		/// Drives a full pass over the folder: collect recent messages, process them oldest first,
		/// and advance the stored mark. Stops between rows when Go.StopRequested is set.
		/// </summary>
		internal void ProcessWithMAPI()
		{
			CSCValue folderIDVal = _MAPIFolder[PropTag.PR_SOURCE_KEY];
			// Save for later use
			_FolderSourceKey = (byte[])folderIDVal.TagValue;

			_UserName = (string)_MAPIStore.GetTagValue(PropTag.PR_USER_NAME_W, PropTag.PR_USER_NAME_A, "");

			DataTable tracker = GetTracker();
			int totalItems = tracker.Rows.Count;
			int counter = 1;
			DateTime modificationTime = DateTime.MinValue;

			// Sort the rows so we always process the oldest changes first
			foreach (DataRow row in tracker.Select("", "PR_LAST_MODIFICATION_TIME ASC"))
			{
				if (Go.StopRequested)
					break;

				// A property that was null is stored as DBNull and comes out here as null. A row
				// missing any key is skipped, but it still advances the mark.
				byte[] entryId = row["PR_ENTRYID"] is byte[] ? (byte[])row["PR_ENTRYID"] : null;
				byte[] sourceKey = row["PR_SOURCE_KEY"] is byte[] ? (byte[])row["PR_SOURCE_KEY"] : null;
				byte[] changeKey = row["PR_CHANGE_KEY"] is byte[] ? (byte[])row["PR_CHANGE_KEY"] : null;
				string subject = "";

				try
				{
					if (entryId != null && sourceKey != null && changeKey != null)
						ProcessMessage(entryId, sourceKey, changeKey, _FolderID, ref subject);

					// Reached only if ProcessMessage did not throw, so a failed row does not move
					// the mark itself, although later successful rows can move it past that row.
					modificationTime = (DateTime)row["PR_LAST_MODIFICATION_TIME"];
					string message = string.Format("Mailbox: {0}\r\n\tFolder: {1}\r\n\t\tSteps: {2}, Progress: {3}\r\n\t\t\tModification date: {4}",
							_UserName, _FolderPath, totalItems, counter, modificationTime.ToString("yyyy-MM-dd HH:mm:ss"));
					Console.WriteLine(message);

					counter++;
					// counter starts at 1 and rises after each successful row, so the mark is
					// saved after 249, 499, 749 ... successes.
					if (counter % 250 == 0)
					{
						FolderProcess.SetDateTimeSyncState((byte[])folderIDVal.TagValue, _StoreID, modificationTime);
					}
				}
				catch (MAPIException me)
				{
					// Converts the native error code to an SCODE so it can be compared with
					// MAPI_E_NOT_FOUND.
					SCODE s = (SCODE)ToolBox.IntToUint(me.NativeErrorCode);
					// Not-found errors are dropped silently; the message may have gone
					// between scan and open.
					if (s != SCODE.MAPI_E_NOT_FOUND)
						MBX.LogImportError(_StoreID, sourceKey, _FolderSourceKey, _FolderPath, me, subject);
				}
				catch (SqlException sqlEx)
				{
					// Non-severe SQL errors are swallowed and the loop moves on to the next row.
					if (BTApllication.IsSQLExeptionSevere(sqlEx))
						MBX.LogImportError(_StoreID, sourceKey, _FolderSourceKey, _FolderPath, sqlEx, subject);
				}
				catch (IOException)
				{
					// IO and access errors abort the whole pass before the final mark is saved.
					throw;
				}
				catch (UnauthorizedAccessException)
				{
					throw;
				}
				catch (Exception e)
				{
					MBX.LogImportError(_StoreID, sourceKey, _FolderSourceKey, _FolderPath, e, subject);
				}
			}

			// Update folder tracker state
			if (modificationTime != DateTime.MinValue)
				FolderProcess.SetDateTimeSyncState((byte[])folderIDVal.TagValue, _StoreID, modificationTime);
		}

		/// <summary>
		/// Accepted without action; new and changed messages are picked up by the timestamp scan in
		/// ProcessWithMAPI.
		/// </summary>
		public override SCODE ImportMessageChange(uint cValue, SSPropValue[] lppPropArray, uint ulFlags, ref IIMessage lppMessage)
		{
			return SCODE.Ok; //Don't do anything
		}

		/// <summary>
		/// Resolves the entry ID from the source folder key and the message source key through the
		/// store's manage interface. It opens the message from the store and, if that succeeds,
		/// hands it to ProcessMessage. The store interface is disposed in every case.
		/// </summary>
		private void ProcessMessageMove(byte[] sourceKey, byte[] changeKey, byte[] pbSourceKeySrcFolder, ItemPrimaryKey2 folderID, ref string subject)
		{
			EENTRYID entryID = null;
			CCExchangeManageStore store = (CCExchangeManageStore)_MAPIStore.COMObject.COMPointer;
			try
			{
				//Lets try get this folder...
				store.EntryIDFromSourceKey(pbSourceKeySrcFolder, sourceKey, out entryID);
				CSCMessage msg = _MAPIStore.OpenMessage(entryID.ID);
				if (msg != null)
					using (msg)
						ProcessMessage(entryID.ID, sourceKey, changeKey, folderID, ref subject);
			}
			finally
			{
				store?.Dispose();
			}
		}

		/// <summary>
		/// PingExchangeMessage decides the path. When it returns true, the stored record is moved
		/// to folderID. Otherwise the message is opened from _MAPIFolder and archived, unless its
		/// class is excluded or it is a draft.
		/// </summary>
		private void ProcessMessage(byte[] entryID, byte[] sourceKey, byte[] changeKey, ItemPrimaryKey2 folderID, ref string subject)
		{
			_Count++;

			// On every 2500th call this forces a collection and runs pending finalizers, so
			// wrappers from earlier messages are cleaned up.
			if (_Count % 2500 == 0)
			{
				GC.Collect();
				GC.WaitForPendingFinalizers();
			}

			bool updatingMessage = false;
			using (BTMessage btm = new BTMessage(true)) // Use remote
			{
				try
				{
					updatingMessage = btm.PingExchangeMessage(_StoreID, sourceKey, changeKey);
				}
				catch
				{
					// Retries once after one second; a second failure goes up to the handlers in
					// ProcessWithMAPI.
					System.Threading.Thread.Sleep(1000);
					updatingMessage = btm.PingExchangeMessage(_StoreID, sourceKey, changeKey);
				}
			}

			if (!updatingMessage)
			{
				using (CSCMessage msg = _MAPIFolder.OpenMessage(entryID))
				{
					// The subject is set through ref before archiving, so the caller's error log
					// can include it if a later step throws.
					subject = (string)msg.GetTagValue(PropTag.PR_SUBJECT_W, PropTag.PR_SUBJECT_A, "");

					// Based on flag settings this message will be excluded from further processing
					if (IsMessageClassPermitted(msg) && !IsDraft(msg))
					{
						using (MessageProcess messageProcessor = new MessageProcess(_StoreID, folderID, msg, false))
							messageProcessor.Commit();
					}
				}
			}
			else
			{
				using (BTMessage btMessage = new BTMessage())
				{
					DataRow messageRow = btMessage.GetExchangeMessageIDs(_StoreID, sourceKey, changeKey);
					// Converts the record's Identifier column to a 64-bit key and moves that
					// record into folderID.
					btMessage.SetFolder(new ItemPrimaryKey2(Convert.ToInt64(messageRow["Identifier"])), _StoreID, folderID);
					btMessage.Commit();
				}
			}
		}

		/// <summary>
		/// The message is a draft when MSGFLAG_UNSENT is set; a missing flags property defaults to
		/// 0, which means not a draft.
		/// </summary>
		private bool IsDraft(CSCMessage message)
		{
			MSGFLAG msgFlags = (MSGFLAG)(int)message.GetTagValue(PropTag.PR_MESSAGE_FLAGS, 0);

			if ((msgFlags & MSGFLAG.MSGFLAG_UNSENT) == MSGFLAG.MSGFLAG_UNSENT)
				return true;

			return false;
		}

		/// <summary>
		/// Matching is case-insensitive and ignores surrounding spaces. A pattern ending in *
		/// matches by prefix: "ipm.note*" excludes "IPM.Note.SMIME" without recording it. An exact
		/// match such as "IPM.Appointment" excludes the message and also adds it to the excluded
		/// list. A lone "*" excludes every class, including an empty one.
		/// </summary>
		private bool IsMessageClassPermitted(CSCMessage message)
		{
			bool returnValue = true;
			// Retrieve the flags info from the caching object
			if (_MessageClasses == null)
			{
				using (BTConfiguration bt = new BTConfiguration(true))
				{
					string[] excludedValues = (string[])bt.GetTagValues(ConfigurationTags.ExcludedMessageClasses);
					_MessageClasses = new Vision.Common.ObjectCache(excludedValues, new TimeSpan(0, 0, 15));
				}
			}
			else if (_MessageClasses.TimedOut)
			{
				using (BTConfiguration bt = new BTConfiguration(true))
				{
					string[] excludedValues = (string[])bt.GetTagValues(ConfigurationTags.ExcludedMessageClasses);
					_MessageClasses = new Vision.Common.ObjectCache(excludedValues, new TimeSpan(0, 0, 15));
				}
			}

			string messageClass = (string)message.GetTagValue(PropTag.PR_MESSAGE_CLASS_W, PropTag.PR_MESSAGE_CLASS_A, "");

			string compareText = messageClass.Trim().ToLower();

			foreach (string item in (string[])_MessageClasses.Val)
			{
				string itemLowered = item.Trim().ToLower();

				// A wildcard pattern that does not match moves on through continue, so a wildcard
				// is never tested as an exact match.
				if (itemLowered.EndsWith("*"))
				{
					string itemSub = itemLowered.Substring(0, itemLowered.Length - 1);
					if (!compareText.StartsWith(itemSub))
						continue;
					else
					{
						// A wildcard has been found... don't process this item
						returnValue = false;
						break;
					}
				}

				if (compareText.Equals(itemLowered))
				{
					// We have found a match, we don't want to process the email, but we want to log the exception (we can delete the email from exchange to clean up)
					byte[] sourceKey = (byte[])message.GetTagValue(PropTag.PR_SOURCE_KEY, new byte[] { });
					DateTime creationTime = (DateTime)message.GetTagValue(PropTag.PR_CREATION_TIME, DateTime.MaxValue);

					BTMessage btmsg = new BTMessage(true); // Use remote
					btmsg.ExchangeMessageAddToExcludedList(_StoreID, sourceKey, messageClass, creationTime);

					returnValue = false;
					break;
				}
			}

			return returnValue;
		}

		/// <summary>
		/// The following callbacks accept their calls without acting on them.
		/// </summary>
		public override SCODE UpdateState(Vision.Common.COM.IStream lpStream)
		{
			return SCODE.Ok;
		}

		public override SCODE Config(Vision.Common.COM.IStream lpStream, uint ulFlags)
		{
			return SCODE.Ok;
		}

		/// <summary>
		/// Reports success and supplies no error details.
		/// </summary>
		public override SCODE GetLastError(uint hResult, uint ulFlags, out MMAPIERROR lppMAPIError)
		{
			lppMAPIError = null;
			return SCODE.Ok;
		}

		/// <summary>
		/// Marks every source key in the list as Deleted for this store, with a single commit at
		/// the end.
		/// </summary>
		public override SCODE ImportMessageDeletion(uint ulFlags, EENTRYLIST lpSourceEntryList)
		{
			using (BTMessage bt = new BTMessage(true)) // Use remote
			{
				foreach (SSBinary binary in lpSourceEntryList.lpbin)
					bt.SetExchangeMessageStatus(binary.lpb, RowStatus.Deleted, _StoreID);

				bt.Commit();
			}

			return SCODE.Ok;
		}

		/// <summary>
		/// Ensures the source folder is on record, records the move from the old source key to the
		/// new one, and then archives the message under its new source key. The destination change
		/// number is passed as its change key.
		/// </summary>
		public override SCODE ImportMessageMove(
			uint cbSourceKeySrcFolder,
			byte[] pbSourceKeySrcFolder,
			uint cbSourceKeySrcMessage,
			byte[] pbSourceKeySrcMessage,
			uint cbPCLMessage,
			byte[] pbPCLMessage,
			uint cbSourceKeyDestMessage,
			byte[] pbSourceKeyDestMessage,
			uint cbChangeNumDestMessage,
			byte[] pbChangeNumDestMessage)
		{
			ItemPrimaryKey2 folderID = ConfirmFolderExistance(pbSourceKeySrcFolder);

			using (BTMessage bt = new BTMessage())
			{
				bt.ExchangeMessageMove(pbSourceKeySrcMessage, pbSourceKeyDestMessage, _StoreID);
				bt.Commit();
			}

			string subject = "";
			ProcessMessageMove(pbSourceKeyDestMessage, pbChangeNumDestMessage, pbSourceKeySrcFolder, folderID, ref subject);

			return SCODE.Ok;
		}

		/// <summary>
		/// Passing null as the message key makes EntryIDFromSourceKey resolve the folder itself.
		/// The folder is then opened and registered through FolderProcess.AddFolder, which returns
		/// its key.
		/// </summary>
		private ItemPrimaryKey2 ConfirmFolderExistance(byte[] pbSourceKeySrcFolder)
		{
			ItemPrimaryKey2 folderID = null;
			EENTRYID entryID = null;
			CCExchangeManageStore store = (CCExchangeManageStore)_MAPIStore.COMObject.COMPointer;
			try
			{
				//Lets try get this folder...
				store.EntryIDFromSourceKey(pbSourceKeySrcFolder, null, out entryID);
				using (CSCFolder folder = _MAPIStore.OpenFolder(entryID.ID))
				{
					folderID = FolderProcess.AddFolder(folder, null, _StoreID, FolderFlags.None);
				}
			}
			finally
			{
				store?.Dispose();
			}
			return folderID;
		}

		public override SCODE ImportPerUserReadStateChange(uint cElements, RREADSTATE lpReadState)
		{
			return SCODE.Ok;
		}

		/// <summary>
		/// Only suppresses finalization; the folder and store given to the constructor are not
		/// released here.
		/// </summary>
		public override void Dispose()
		{
			GC.SuppressFinalize(this);
		}

		#endregion
	}
}
