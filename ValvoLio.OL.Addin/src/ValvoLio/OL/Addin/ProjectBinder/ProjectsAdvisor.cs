using System;
using ValvoLio.OL.Addin.WebService.PB;
using ValvoLio.OL.Addin.Items;
using System.Collections;
using System.Windows.Forms;

namespace ValvoLio.OL.Addin.ProjectBinder
{
    /// <summary>
    /// Class that encapusaltes functions for the mananagement of projects...
    /// this is a singleton class
    /// </summary>
    partial class ProjectsAdvisor
    {
        // local members....
        Hashtable _AddedProjets = new Hashtable();
        ProjectCollection _Favorites = null;

        /// <summary>
        /// private constructor
        /// </summary>
        private ProjectsAdvisor()
        {
        }
                
        #region Events
        public event ProjectEvent_EventHandler FavoritesRemoved;
        public event ProjectEvent_EventHandler FavoritesAdded;
        public event ProjectEvent_EventHandler ProjectDeleted;
        public event ProjectEvent_EventHandler ProjectUpdated;
        public event ProjectEventAdded_EventHandler ProjectAdded;        
        public event ProjectFavoritesFetched_EventHandler ProjectFavoritesFetched;                
        #endregion

        #region Singleton

        /// <summary>
        /// This one lock guards both the instance creation and the client count.
        /// </summary>
        private static object LockCheck = new object();
        static ProjectsAdvisor Instance = null;

        /// <summary>
        /// Gets an instance pointer to this singleton class
        /// </summary>
        static ProjectsAdvisor AdvisorInstance
        {
            get
            {
                lock (ProjectsAdvisor.LockCheck)
                {
                    if (ProjectsAdvisor.Instance == null)
                        ProjectsAdvisor.Instance = new ProjectsAdvisor();

                    return ProjectsAdvisor.Instance;
                }
            }
        }
        static int AdviseCount = 0;
        /// <summary>
        /// The lock is taken again inside AdvisorInstance; this works because Monitor locks are
        /// re-entrant on the same thread.
        /// </summary>
        internal static ProjectsAdvisor Advise()
        {
            lock (ProjectsAdvisor.LockCheck)
            {
                // increment our count as we have a new client using us...
                ProjectsAdvisor.AdviseCount++;
                // and return the singleton...
                return ProjectsAdvisor.AdvisorInstance;
            }
        }

        /// <summary>
        /// Every Advise must be paired with one UnAdvise. When the count reaches zero, the project
        /// cache is emptied.
        /// </summary>
        internal void UnAdvise()
        {
            lock (ProjectsAdvisor.LockCheck)
            {
                // decrement the count of clients using us....
                ProjectsAdvisor.AdviseCount--;

                // ensure not negative...
                if (ProjectsAdvisor.AdviseCount < 0)
                    ProjectsAdvisor.AdviseCount = 0;

                // check for empty...
                if (ProjectsAdvisor.AdviseCount == 0)
                {
                    // reset our internals as we have no clients...

                    // ensure items are well cleared out...
                    this._AddedProjets.Clear();
                }
            }
        }
        #endregion

        /// <summary>
        /// Called by a client to announce that a project has been added to the 
        /// Favorites
        /// All clients advised with the Favorites_Added event will be notified
        /// </summary>
        /// <param name="sender">reference to the originator of the event</param>
        /// <param name="p">reference fo the project added to the Favorites</param>
        private void AnnounceFavotitesAdded(object sender, ProjectItem p)
        {
            // The flag is set before listeners run, so handlers already see the project as a
            // favourite.
            p.Favorite = true;

            if (this.FavoritesAdded != null)
                this.FavoritesAdded(sender, p);
        }

        /// <summary>
        /// Called by a client to announce that a project has been removed from
        /// the Favorites
        /// All clients advised with the Favorites_Removed event will be notified
        /// </summary>
        /// <param name="sender">reference to the originator of the event</param>
        /// <param name="p">reference to the project removed from the Favorites</param>
        private void AnnounceFavotitesRemoved(object sender, ProjectItem p)
        {
            p.Favorite = false;

            if (this.FavoritesRemoved != null)
                this.FavoritesRemoved(sender, p);
        }

        /// <summary>
        /// Called by a client to announce that a project has been deleted
        /// </summary>
        /// <param name="sender">reference to the originator of the event</param>
        /// <param name="p">reference to the projet that has been deleted</param>
        private void AnnounceProjectDeleted(object sender, ProjectItem p)
        {
            // ensure notification...
            this.AnnounceFavotitesRemoved(this, p);

            // The favourites-removed event is raised first, with this advisor as sender, so
            // listeners drop the favourite before they see the deletion.
            if (this.ProjectDeleted != null)
                this.ProjectDeleted(sender, p);

            // remove this project from our cache...
            this._AddedProjets[p.Identifier] = null;

        }

        /// <summary>
        /// Called by a client to announce that a project has been updated
        /// </summary>
        /// <param name="sender">reference to the originator of the event</param>
        /// <param name="p">reference to the projet that has been updated</param>
        public void AnnounceProjectUpdated(object sender, ProjectItem p)
        {
            if (this.ProjectUpdated != null)
                this.ProjectUpdated(sender, p);
        }


        /// <summary>
        /// Entry point for use when fetching Projects for the Web service and 
        /// reusing items that maybe already loaded in memory
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <param name="p">Newly fetched project</param>
        public void CheckCache(object sender, ProjectItem p)
        {
            // A null entry counts as "not cached", so keys cleared by a project deletion are
            // refilled here like new ones.
            if (this._AddedProjets[p.Identifier] == null)
            {
                this._AddedProjets[p.Identifier] = p;
            }
            else
            {
                // The project is already cached, so the fresh instance takes over data fetched
                // earlier. This way message and attachment data are not fetched again.
                ProjectItem temp = (ProjectItem)this._AddedProjets[p.Identifier];

                p.MessageData = temp.MessageData;
                p.MessageDataFetched = temp.MessageDataFetched;

                p.AttachmentData = temp.AttachmentData;
                p.AttachmentDataFetched = temp.AttachmentDataFetched;

                // A favourite flag on either the cached or the fresh instance is kept, so a
                // flag set through the announce methods survives a reload.
                p.Favorite = p.Favorite || temp.Favorite;

                // Listeners only hear of a reload when the name differs from the cached copy;
                // other changed fields raise no event.
                if (p.Name != temp.Name)
                    this.AnnounceProjectUpdated(sender, p);

                // The fresh instance replaces the cached one, so later lookups and copies start
                // from the most recent object.
                this._AddedProjets[p.Identifier] = p;
            }
        }

        /// <summary>
        /// Called by a client to announce that a project was added to the list
        /// </summary>
        /// <param name="sender">reference to the originator of the event</param>
        /// <param name="p">reference to the project that has been added</param>
        private void AnnounceProjectAdded(object sender, ProjectItem p, ProjectItem parent)
        {
            if (this.ProjectAdded != null)
                this.ProjectAdded(sender, p, parent);
        }

        /// <summary>
        /// Creates a root project
        /// </summary>
        /// <param name="sender">reference to the object that caused this event</param>
        /// <param name="name">new project name</param>
        /// <param name="comments">new project comments</param>
        /// <param name="addToFavorites">flag controling if to add project to Favorites</param>
        /// <returns></returns>
        public ProjectItem CreateMainProject(object sender, string name,
            string comments, bool addToFavorites)
        {
            ProjectItem p = null;

            try
            {
                using (Project access = Web.ProjectAccess.ProjectWebAccessor)
                {
                    // The server returns the new project as a one-row data page, and only its
                    // first row is used.
                    DataPage dp = access.CreateMainProject(name, comments, addToFavorites);

                    ProjectCollection pc = new ProjectCollection(dp);
                    p = pc[0];					

                    // this will be a root in the tree here...
                    p.IsRootInView = true;

                    // The project goes into the cache before any event fires, so handlers that
                    // call CheckCache or OpenProject reuse this instance.
                    CheckCache(sender, p);

                    // A null parent marks the new project as a root for ProjectAdded listeners.
                    this.AnnounceProjectAdded(sender, p, null);

                    // The server already stored the favourite through the flag passed above; this
                    // only updates local listeners.
                    if (addToFavorites)
                        this.AnnounceFavotitesAdded(sender, p);

                }
            }
            catch (Exception ex)
            {
                // On any failure, including a web service error, the user sees the message and
                // null is returned. Callers must handle a null project.
                MessageBox.Show(ex.Message);
            }

            return p;
        }

        /// <summary>
        /// Creats a historical project
        /// </summary>
        /// <param name="sender">reference to the object that caused this event</param>
        /// <param name="name">new project name</param>
        /// <param name="comments">new project comments</param>
        /// <param name="addToFavorites">flag controling if to add project to Favorites</param>
        /// <param name="parent">Work Space this new project is to be created under</param>
        /// <returns></returns>
        public ProjectItem CreateProject(object sender, string name, string comments,
            bool addToFavorites, ProjectItem parent)
        {
            ProjectItem p = null;

            try
            {
                using (Project access = Web.ProjectAccess.ProjectWebAccessor)
                {
                    // The parent must not be null, because its identifier is read before the call.
                    // A null parent ends in the message box and a null result.
                    DataPage dp = access.CreateProject(name, comments,
                        parent.Identifier, addToFavorites);

                    ProjectCollection pc = new ProjectCollection(dp);
                    p = pc[0];

                    CheckCache(sender, p);

                    this.AnnounceProjectAdded(sender, p, parent);

                    if (addToFavorites)
                        this.AnnounceFavotitesAdded(sender, p);

                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

            return p;
        }

        /// <summary>
        /// Removes a project from the system
        /// </summary>
        /// <param name="sender">reference to the object that caused this event</param>
        /// <param name="project">project to be removed</param>
        public void DeleteProject(object sender, ProjectItem project)
        {
            try
            {
                using (Project access = Web.ProjectAccess.ProjectWebAccessor)
                {
                    // request the removal fromt he server...
                    access.RemoveProject(project.Identifier);
                    // notify everyone...
                    this.AnnounceProjectDeleted(sender, project);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Adds the passed project to the users Favorites
        /// </summary>
        /// <param name="sender">reference to the object that caused this event</param>
        /// <param name="project">project to be added</param>
        public void AddToFavorites(object sender, ProjectItem project)
        {
            try
            {
                using (Project access = Web.ProjectAccess.ProjectWebAccessor)
                {
                    access.AddToFavorites(project.Identifier);                    
                }
                // A favourite is shown as a root in the view, the same as a created main project.
                project.IsRootInView = true;

                this.AnnounceFavotitesAdded(sender, project);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Removes the passed project from the users Favorites
        /// </summary>
        /// <param name="sender">reference to the object that caused this event</param>
        /// <param name="project">project to be removed</param>
        public void RemoveFromFavorites(object sender, ProjectItem project)
        {
            try
            {
                using (Project access = Web.ProjectAccess.ProjectWebAccessor)
                {
                    access.RemoveFromFavorites(project.Identifier);                    
                }
                // Listeners are notified only after the server accepted the removal. If the call
                // fails, local state stays as it was.
                this.AnnounceFavotitesRemoved(sender, project);
                project.Favorite = false;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Loads the Favorites from the server asynchronously
        /// </summary>
        /// <param name="access">reference of the Project Web service</param>
        public void LoadFavoritesAsync(Project access)
        {
            // A handler is attached on every call; results arrive in GetFavoritesCompleted and are
            // not returned from here.
            access.GetFavoritesCompleted += new GetFavoritesCompletedEventHandler(Access_GetFavoritesCompleted);
            access.GetFavoritesAsync();                     
        }

        /// <summary>
        /// Called to alert us, that we completed gathering our Favorites from the server
        /// </summary>
        /// <param name="sender">reference of the object calling us</param>
        /// <param name="e">reference of the asynchronous completion arguments</param>
        private void Access_GetFavoritesCompleted(object sender, GetFavoritesCompletedEventArgs e)
        {
            // A cancelled fetch raises no event at all, so listeners waiting on
            // ProjectFavoritesFetched are never called.
            if (!e.Cancelled)
            {
                // first check for any communication errors...
                if (e.Error == null)
                {
                    // create our collection from the data returned...
                    this._Favorites = new ProjectCollection(e.Result.Page, true);

                    // check for cache'd items and replace them...
                    foreach (ProjectItem p in this._Favorites)
                        CheckCache(this, p);
                }

                // Listeners are called even when the fetch failed. In that case they get the
                // favourites from the previous successful load, or null if none has loaded yet,
                // together with the error.
                if (this.ProjectFavoritesFetched != null)
                    this.ProjectFavoritesFetched(this._Favorites, e.Error);
            }

        }

        /// <summary>
        /// Opens a project
        /// </summary>
        /// <param name="identifier">database id of the project to be opened</param>
        /// <returns>An instance of the ProjectItem class that represents 
        /// the properties of this project
        /// </returns>
        public ProjectItem OpenProject(int identifier)
        {
            ProjectItem p = null;

            try
            {
                using (Project access = Web.ProjectAccess.ProjectWebAccessor)
                {
                    DataPage dp = access.GetProject(identifier);
                    // The false argument is passed to the collection constructor, as opposed to
                    // the true used when loading favourites.
                    ProjectCollection pc = new ProjectCollection(dp, false);
                    p = pc[0];

                    CheckCache(this, p);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

            // Returns null when the fetch failed, after the user has seen the error.
            return p;
        }


    }
}
