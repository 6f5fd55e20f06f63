using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Vision.Common;
using Vision.Common.Enums;
using Vision.MAPI.Wrap.Common;
using ValvoLio.OL.Addin.Items;
using ValvoLio.OL.Addin.WebService.PB;
using ValvoLio.OL.Addin.WebService.PB.Result;

namespace ValvoLio.OL.Addin.ProjectBinder
{
    /// <summary>
    /// The project lists of the tree and the sending of Outlook items to a project.
    /// </summary>
    partial class ProjectsAdvisor
    {
        /// <summary>
        /// The main projects, or the sub projects of a parent, each taken through the cache. Null
        /// after a failure the user has seen.
        /// </summary>
        public ProjectCollection LoadProjects(ProjectItem parent)
        {
            ProjectCollection pc = null;
            try
            {
                using (Project access = Web.ProjectAccess.ProjectWebAccessor)
                {
                    pc = new ProjectCollection(parent == null ? access.GetMainProjects() : access.GetProjects(parent.Identifier));
                    foreach (ProjectItem p in pc)
                    {
                        p.IsRootInView = parent == null;
                        CheckCache(this, p);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            return pc;
        }

        /// <summary>
        /// Sends the items selected in Outlook to the project, one call per folder they are in, and
        /// announces the project with its new count. Items the archive cannot name (never archived)
        /// are left out; their errors come back with those of the server.
        /// </summary>
        public ImportResult ImportExchangeItems(object sender, ProjectItem project, OutlookExtCallback callBack)
        {
            List<EENTRYID> entryIDs = callBack.SelectedItems;
            Dictionary<Guid, ExportBaseData> folders = new Dictionary<Guid, ExportBaseData>();
            List<string> errors = new List<string>();
            for (int i = 0; i < entryIDs.Count; i++)
            {
                ExchangeItemImportInitilalize item = new ExchangeItemImportInitilalize(entryIDs[i], callBack, i);
                if (!item.Resolved)
                {
                    errors.Add(item.Error.Message);
                    continue;
                }
                ExportBaseData folder;
                if (!folders.TryGetValue(item.ParentCheckSum, out folder))
                {
                    folder = new ExportBaseData(item.ParentEntryID);
                    folder.FolderSourceKey = FolderSourceKey(callBack.MapiSession, item.ParentEntryID);
                    folders.Add(item.ParentCheckSum, folder);
                }
                folder.Items.Add(item.ImportItem);
            }

            ImportResult result = new ImportResult();
            try
            {
                SSPropValue[] store = callBack.StoreProperties;
                using (Project access = Web.ProjectAccess.ProjectWebAccessor)
                {
                    Guid sessionID = Guid.NewGuid();
                    foreach (ExportBaseData folder in folders.Values)
                    {
                        folder.MailBoxRecordKey = (byte[])store[0].TagValue;
                        folder.MailBox = store[1].TagValue as string;
                        result.Add(new ImportResult(access.ImportExchangeItems(project.Identifier,
                            folder.Items.ToArray(), folder.FolderSourceKey, folder.MailBox, sessionID)));
                    }
                }

                // The count comes with the project as the server has it now; the lists fetched so
                // far are out of date.
                ProjectItem updated = OpenProject(project.Identifier);
                if (updated != null)
                {
                    updated.MessageData = null;
                    updated.MessageDataFetched = false;
                    this.AnnounceProjectUpdated(sender, updated);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

            result.Errors.AddRange(errors);
            return result;
        }

        private static byte[] FolderSourceKey(IIMAPISession session, byte[] folderEntryID)
        {
            uint type;
            IIUnknown unknown;
            int hr = session.OpenEntry(new EENTRYID(folderEntryID), Guid.Empty, 0, out type, out unknown);
            if (hr != 0)
                throw new System.ComponentModel.Win32Exception(hr);
            using (IIMAPIProp folder = (IIMAPIProp)unknown)
            {
                SSPropValue[] props;
                folder.GetProps(new SSPropTagArray(new PropTag[] { PropTag.PR_SOURCE_KEY }), MAPIDEF.NONE, out props);
                return props[0].TagValue as byte[];
            }
        }
    }
}
