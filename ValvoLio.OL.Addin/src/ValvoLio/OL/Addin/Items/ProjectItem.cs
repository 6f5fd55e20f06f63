using System;
using System.Data;
using Vision.Common.Data;

namespace ValvoLio.OL.Addin.Items
{
    public delegate void ProjectEvent_EventHandler(object sender, ProjectItem p);
    public delegate void ProjectEventAdded_EventHandler(object sender, ProjectItem p, ProjectItem parent);
    public delegate void ProjectFavoritesFetched_EventHandler(ProjectCollection favorites, Exception error);

    /// <summary>
    /// One project of the Project Binder, as a row of the server's project page gives it, with the
    /// message and attachment lists fetched for it so far.
    /// </summary>
    public class ProjectItem
    {
        internal ProjectItem(DataRow row, bool favorite)
        {
            Identifier = Convert.ToInt32(row["Identifier"]);
            ParentIdentifier = Convert.ToInt32(row["ParentIdentifier"]);
            Name = Convert.ToString(row["Name"]);
            Comments = Convert.ToString(row["Comments"]);
            MessageCount = Convert.ToInt32(row["MessageCount"]);
            Favorite = favorite;
        }

        public int Identifier { get; private set; }

        /// <summary>
        /// Zero for a main project.
        /// </summary>
        public int ParentIdentifier { get; private set; }

        public string Name { get; private set; }
        public string Comments { get; private set; }
        public int MessageCount { get; private set; }
        public bool Favorite { get; set; }

        /// <summary>
        /// Set for a project shown at the top of a view: a main project or a favourite.
        /// </summary>
        public bool IsRootInView { get; set; }

        public MessageListDataSet MessageData { get; set; }
        public bool MessageDataFetched { get; set; }
        public AttachmentListDataSet AttachmentData { get; set; }
        public bool AttachmentDataFetched { get; set; }

        public override string ToString()
        {
            return string.Format("{0} ({1})", Name, MessageCount);
        }
    }
}
