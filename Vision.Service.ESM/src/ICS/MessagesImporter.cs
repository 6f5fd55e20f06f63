/*
 * Imports the messages of one MAPI folder into the archive incrementally. Process asks GetTracker
 * for the messages modified after the folder's stored sync time. It replays them oldest first
 * through ProcessMessage and periodically writes the reached modification time back as the new
 * sync state. ProcessMessage either imports a message the archive does not yet hold or moves a
 * known one to this folder; a new message must first pass IsMessageClassPermitted and IsDraft. The
 * class list cache and the call counter are instance state kept across calls, so one importer can
 * serve several folders.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;

namespace Vision.Service.ESM.ICS
{
    internal class MessagesImporter
    {
        /// <summary>
        /// Cached copy of the configured message class patterns; IsMessageClassPermitted rebuilds
        /// it when it is null or after its 15-second lifetime has passed.
        /// </summary>
        private Vision.Common.ObjectCache _MessageClasses;
        /// <summary>
        /// Counts ProcessMessage calls over the importer's lifetime, so a full garbage collection
        /// runs every 2500 messages.
        /// </summary>
        private int _Count;

        public MessagesImporter()
        {
        }

        /// <summary>
        /// Builds an in-memory list of the messages changed since the folder's sync time. Each row
        /// holds the modification time, a running Index (0, 1, 2 in arrival order) and the three
        /// keys Process needs to find and reopen the message.
        /// </summary>
        private DataTable GetTracker(Vision.MAPI.CSharp.Client.Items.CSCFolder folder, string folderPath, string userName, Vision.Common.ItemPrimaryKey2 storeID)
        {
            byte[] folderSourceKey = (byte[])folder.GetTagValue(Vision.Common.Enums.PropTag.PR_SOURCE_KEY, null);
            DataTable dataTable = new DataTable();
            dataTable.Columns.Add(new DataColumn("PR_LAST_MODIFICATION_TIME", typeof(DateTime)));
            dataTable.Columns.Add(new DataColumn("Index", typeof(int)));
            dataTable.Columns.Add(new DataColumn("PR_ENTRYID", typeof(byte[])));
            dataTable.Columns.Add(new DataColumn("PR_SOURCE_KEY", typeof(byte[])));
            dataTable.Columns.Add(new DataColumn("PR_CHANGE_KEY", typeof(byte[])));

            // The sync point is looked up by the folder's source key for this store.
            DateTime syncState = Vision.Exchange.Archiving.FolderProcess.GetDateTimeSyncState(folderSourceKey, storeID);
            // Moving the threshold back one second means a message stamped exactly at the saved
            // time (saved 10:00:00, threshold 09:59:59) is collected again; ProcessMessage's
            // archive lookup then treats it as already present.
            syncState = syncState.AddSeconds(-1);

            using (MAPI.CSharp.Client.Collections.CSCMessageCollection messages = folder.Messages(0))
            {
                Vision.Common.Enums.PropTag[] columns = new Vision.Common.Enums.PropTag[] {
                    Vision.Common.Enums.PropTag.PR_LAST_MODIFICATION_TIME,
                    Vision.Common.Enums.PropTag.PR_ENTRYID,
                    Vision.Common.Enums.PropTag.PR_SOURCE_KEY,
                    Vision.Common.Enums.PropTag.PR_CHANGE_KEY
                };
                // Restricting the table to these four properties keeps each row small; only they
                // are read below.
                messages.SetColumns(columns);
                messages.SortMessages(Vision.Common.Enums.PropTag.PR_LAST_MODIFICATION_TIME, false);

                DateTime lastModificationTime = DateTime.MinValue;
                foreach (MAPI.CSharp.Client.Items.CSCMessage message in messages)
                {
                    using (message)
                    {
                        lastModificationTime = (DateTime)message.GetTagValue(Vision.Common.Enums.PropTag.PR_LAST_MODIFICATION_TIME, DateTime.MinValue);
                        // The loop stops at the first message that is not newer than the
                        // threshold, so only the leading run of the sorted table is collected in
                        // this pass.
                        if (lastModificationTime > syncState)
                        {
                            byte[] entryID = (byte[])message.GetTagValue(Vision.Common.Enums.PropTag.PR_ENTRYID, null);
                            byte[] sourceKey = (byte[])message.GetTagValue(Vision.Common.Enums.PropTag.PR_SOURCE_KEY, null);
                            byte[] changeKey = (byte[])message.GetTagValue(Vision.Common.Enums.PropTag.PR_CHANGE_KEY, null);

                            dataTable.Rows.Add(lastModificationTime, dataTable.Rows.Count, entryID, sourceKey, changeKey);

                            // Outside service mode, a progress line is printed every 100 collected
                            // rows; Progress is always 0 here.
                            if ((!Go.AsService) && ((dataTable.Rows.Count % 100) == 0))
                            {
                                string text = string.Format("Mailbox: {0}\r\n\tFolder: {1}\r\n\t\tSteps: {2}, Progress: {3}", userName, folderPath, dataTable.Rows.Count, 0);
                                System.Console.WriteLine(text);
                            }
                        }
                        else
                            break;
                    }
                }
            }

            return dataTable;
        }

        /// <summary>
        /// Drives the incremental import of one folder: it collects the changed messages, handles
        /// them in ascending modification time and saves progress, so a later run resumes after the
        /// last completed message.
        /// </summary>
        internal void Process(MAPI.CSharp.Client.Items.CSCFolder folder, Vision.Common.ItemPrimaryKey2 folderID, Vision.Common.ItemPrimaryKey2 storeID, MAPI.CSharp.Client.Items.CSCMsgStore store, string folderPath)
        {
            byte[] folderSourceKey = (byte[])folder.GetTagValue(Vision.Common.Enums.PropTag.PR_SOURCE_KEY, null);
            
            string userName = (string)store.GetTagValue(Vision.Common.Enums.PropTag.PR_USER_NAME_W, Vision.Common.Enums.PropTag.PR_USER_NAME, "");

            DataTable tracker = GetTracker(folder, folderPath, userName, storeID);

            int steps = tracker.Rows.Count;
            int index = 1;
            DateTime lastModificationTime = DateTime.MinValue;
            // Process all the messages
            DataRow[] rows = tracker.Select("", "PR_LAST_MODIFICATION_TIME ASC");
            // Select with an empty filter returns every row, sorted ascending so that the saved
            // sync time only moves forward.
            foreach (DataRow row in rows)
            {
                // A stop request ends the loop early; the code after the loop still saves the last
                // completed time.
                if (Go.StopRequested)
                    break;

                byte[] entryID = row["PR_ENTRYID"] is byte[] ? (byte[])row["PR_ENTRYID"] : null;
                byte[] sourceKey = row["PR_SOURCE_KEY"] is byte[] ? (byte[])row["PR_SOURCE_KEY"] : null;
                byte[] changeKey = row["PR_CHANGE_KEY"] is byte[] ? (byte[])row["PR_CHANGE_KEY"] : null;
                
                string subject = "";

                try
                {
                    // A row lacking any of the three keys is not imported, but it still advances
                    // the index and the recorded time.
                    if (entryID != null && sourceKey != null && changeKey != null)
                        this.ProcessMessage(entryID, sourceKey, changeKey, folderID, folder, storeID, ref subject);

                    // Only reached when ProcessMessage did not throw, so the recorded time is that
                    // of the last row handled without error.
                    lastModificationTime = (DateTime)row["PR_LAST_MODIFICATION_TIME"];
                    if (!Go.AsService)
                    {
                        string text = string.Format("Mailbox: {0}\r\n\tFolder: {1}\r\n\t\tSteps: {2}, Progress: {3}\r\n\t\t\tModification date: {4}", userName, folderPath, steps, index, lastModificationTime.ToString("yyyy-MM-dd HH:mm:ss"));
                        System.Console.WriteLine(text);
                    }
                    index++;
                    // Checkpoint: index is 1-based and is incremented first, so the sync state is
                    // saved after the 249th, 499th, ... row, which limits rework if the run is
                    // interrupted.
                    if ((index%250) == 0)
                        Vision.Exchange.Archiving.FolderProcess.SetDateTimeSyncState(folderSourceKey, storeID, lastModificationTime);
                }
                catch (Vision.Common.Exceptions.MAPIException ex)
                {
                    Vision.Common.Enums.SCODE scode = (Vision.Common.Enums.SCODE)Vision.Common.ToolBox.IntToUint(ex.NativeErrorCode);
                    // A message that vanished between listing and opening is skipped silently; a
                    // network error aborts the whole folder, and any other MAPI error is logged
                    // before the loop moves on.
                    if (scode == Vision.Common.Enums.SCODE.MAPI_E_NOT_FOUND)
                        continue;
                    else
                    {
                        if (scode == Vision.Common.Enums.SCODE.MAPI_E_NETWORK_ERROR)
                            throw ex;
                        else
                            MBX.LogImportError(storeID, sourceKey, folderSourceKey, folderPath, ex, subject);
                    }
                }
                catch (SqlException ex)
                {
                    // SQL errors that are not severe are dropped without logging.
                    if (Vision.Tiers.Business.BTApllication.IsSQLExeptionSevere(ex))
                        MBX.LogImportError(storeID, sourceKey, folderSourceKey, folderPath, ex, subject);
                }
                catch (IOException)
                {
                    // File and access errors propagate to the caller instead of being logged per
                    // message.
                    throw;
                }
                catch (UnauthorizedAccessException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    MBX.LogImportError(storeID, sourceKey, folderSourceKey, folderPath, ex, subject);
                }
            }

            // Set the last modification date in the folder     
            if (lastModificationTime != DateTime.MinValue)
                Vision.Exchange.Archiving.FolderProcess.SetDateTimeSyncState(folderSourceKey, storeID, lastModificationTime);
        }

        /// <summary>
        /// Handles one message. The subject is passed back by ref so Process can name the message
        /// when it logs an error, provided the error occurs after the subject was read.
        /// </summary>
        private void ProcessMessage(byte[] entryID, byte[] sourceKey, byte[] changeKey,Vision.Common.ItemPrimaryKey2 folderID, MAPI.CSharp.Client.Items.CSCFolder folder, Vision.Common.ItemPrimaryKey2 storeID, ref string subject)
        {
            _Count++;
            // Every 2500th call forces a collection and waits for pending finalizers.
            if (_Count%2500 == 0)
                {
                    System.GC.Collect();
                    System.GC.WaitForPendingFinalizers();
                }
            bool found = false;

            using (Vision.Tiers.Business.BTMessage bm = new Vision.Tiers.Business.BTMessage(true))
            {
                try
                {

                    // Checks whether the archive already holds this message for the store, keyed
                    // by source and change key. On any failure it waits one second and tries once
                    // more; a second failure propagates to the handlers in Process.
                    found = bm.PingExchangeMessage(storeID, sourceKey, changeKey);
                }
                catch (Exception)
                {
                    System.Threading.Thread.Sleep(1000);
                    found = bm.PingExchangeMessage(storeID, sourceKey, changeKey);
                }
            }

            if (!found)
            {
                // Normal message import

                using (MAPI.CSharp.Client.Items.CSCMessage message = folder.OpenMessage(entryID))
                {
                    subject = (string)message.GetTagValue(Vision.Common.Enums.PropTag.PR_SUBJECT_W, Vision.Common.Enums.PropTag.PR_SUBJECT, "");

                    // A message whose class matches a configured pattern, or that is an unsent
                    // draft, is read but not imported.
                    if (this.IsMessageClassPermitted(message, storeID) && !(this.IsDraft(message)))
                    {
                        // MessageProcess is built for this store and folder and then committed to
                        // archive the message.
                        using (Vision.Exchange.Archiving.MessageProcess mp = new Vision.Exchange.Archiving.MessageProcess(storeID, folderID, message, false))
                        {
                            mp.Commit();
                        }
                    }
                }
            }
            else
            {
                // If we already have the message - we reset the folder every time in order for the state of messages to be correct (in case something is corrupted after a delivery) - maybe a bad decision
                using (Vision.Tiers.Business.BTMessage bm = new Vision.Tiers.Business.BTMessage())
                {
                    // For a known message, its archive Identifier is looked up and the record is
                    // assigned to this folder, so a message that changed folders follows the move.
                    DataRow row = bm.GetExchangeMessageIDs(storeID, sourceKey, changeKey);
                    bm.SetFolder(new Vision.Common.ItemPrimaryKey2(System.Convert.ToInt64(row["Identifier"])), storeID, folderID);
                    bm.Commit();
                }
            }
        }

        private bool IsDraft(MAPI.CSharp.Client.Items.CSCMessage message)
        {
            // A missing flags property defaults to 0, which counts as not a draft; only the
            // MSGFLAG_UNSENT bit is tested.
            Vision.Common.Enums.MSGFLAG flags = (Vision.Common.Enums.MSGFLAG)message.GetTagValue(Vision.Common.Enums.PropTag.PR_MESSAGE_FLAGS, 0);
            if ((flags & Vision.Common.Enums.MSGFLAG.MSGFLAG_UNSENT) == Vision.Common.Enums.MSGFLAG.MSGFLAG_UNSENT)
                return true;
            return false;
        }

        /// <summary>
        /// Returns false when the message class matches any configured pattern. Both sides are
        /// trimmed and compared in lowercase. A pattern ending in * matches by prefix, so
        /// 'ipm.note*' matches 'IPM.Note.SMIME' and a lone '*' matches every class. Other patterns
        /// need an exact match, and only an exact match also records the message in the excluded
        /// list. An empty list permits every message.
        /// </summary>
        private bool IsMessageClassPermitted(MAPI.CSharp.Client.Items.CSCMessage message, Vision.Common.ItemPrimaryKey2 storeID)
        {
            bool boolAllowed = true;

            // The first call loads the list from configuration; later calls reuse it until the
            // cache reports a timeout after 15 seconds.
            if(_MessageClasses == null)
            {
                using (Vision.Tiers.Business.BTConfiguration bt = new Vision.Tiers.Business.BTConfiguration(true))
                {
                    string[] messageClasses = bt.GetTagValues(Vision.Common.Storage.ConfigurationTags.SYSTEM_IMPORT_AllowedMessageClasses);
                    _MessageClasses = new Vision.Common.ObjectCache(messageClasses, new TimeSpan(0,0,15));
                }
            }
            else if(_MessageClasses.TimedOut)
            {
                using (Vision.Tiers.Business.BTConfiguration bt = new Vision.Tiers.Business.BTConfiguration(true))
                {
                    string[] messageClasses = bt.GetTagValues(Vision.Common.Storage.ConfigurationTags.SYSTEM_IMPORT_AllowedMessageClasses);
                    _MessageClasses = new Vision.Common.ObjectCache(messageClasses, new TimeSpan(0,0,15));
                }
            }

            string messageClass = (string)message.GetTagValue(Vision.Common.Enums.PropTag.PR_MESSAGE_CLASS_W, Vision.Common.Enums.PropTag.PR_MESSAGE_CLASS, "");
            string lowercaseMessageClass = messageClass.Trim().ToLower();

            foreach (string str in (string[])_MessageClasses.Val)
            {
                string lowercaseMessageClassAux = str.Trim().ToLower();

                if (lowercaseMessageClassAux.EndsWith("*"))
                {
                    string auxString = lowercaseMessageClassAux.Substring(0, lowercaseMessageClassAux.Length - 1);
                    
                    if (lowercaseMessageClass.StartsWith(auxString))
                    {
                        boolAllowed = false;
                        break;
                    }
                }
                else if (lowercaseMessageClass.Equals(lowercaseMessageClassAux))
                {
                    // add message class to the excluded list
                    byte[] sourceKey = (byte[])message.GetTagValue(Vision.Common.Enums.PropTag.PR_SOURCE_KEY, new byte[0]);
                    // When a property is missing, the exclusion is recorded with an empty source
                    // key and DateTime.MaxValue as the creation date.
                    DateTime creationDate = (DateTime)message.GetTagValue(Vision.Common.Enums.PropTag.PR_CREATION_TIME, DateTime.MaxValue);
                    using (Vision.Tiers.Business.BTMessage btMessage = new Vision.Tiers.Business.BTMessage(true))
                        btMessage.ExchangeMessageAddToExcludedList(storeID, sourceKey, messageClass, creationDate);

                    boolAllowed = false;
                    break;
                }
            }

            return boolAllowed;   
        }
    }
}
