/*
 * A resizable tool window, owned by Outlook's window, that lists the user's favourite projects.
 * The constructor subscribes to a ProjectsAdvisor. OnLoad gets the project web accessor and asks
 * the advisor to fetch the favourites in the background. The fetched handler then replaces the
 * list, and the added, removed and updated events keep it in step, matching projects by
 * Identifier. Closing detaches the handlers, unadvises, disposes the accessor and the owner
 * wrapper, and sets WindowClosing. Removal from the list is left to the advisor's event.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Outlook = Microsoft.Office.Interop.Outlook;
using ValvoLio.OL.Addin.Items;
using ValvoLio.OL.Addin.Localization;
using ValvoLio.OL.Addin.ProjectBinder;
using ValvoLio.OL.Addin.WebService.PB;

namespace ValvoLio.OL.Addin
{
    /// <summary>
    /// The user's favourite projects, in a tool window over Outlook's window. The list is fetched
    /// from the Project Binder when the window opens and follows the projects added to, removed from
    /// or changed among the favourites while it is open.
    /// </summary>
    class Favorites2 : Form
    {
        private ForegroundWindow _Owner = null;
        private Outlook.Explorer _Explorer = null;
        private OutlookExtCallback _CallBack = null;
        private ProjectsAdvisor _Advisor = null;
        /// <summary>
        /// Set in OnLoad and disposed on close; it stays null if the window never loaded.
        /// </summary>
        private Project _Access = null;
        private ListBox _List = new ListBox();
        private Button _Remove = new Button();
        /// <summary>
        /// Set to true once the window has closed and never reset.
        /// </summary>
        private bool _WindowClosing = false;

        internal Favorites2(ForegroundWindow owner, Outlook.Explorer explorer, OutlookExtCallback callBack)
        {
            _Owner = owner;
            _Explorer = explorer;
            _CallBack = callBack;
            this.Text = string.Format("{0} - {1}", Connect.SharedAddinName, Localized.Word(Localized.Words.Favorites));
            this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            this.ShowInTaskbar = false;
            this.Size = new Size(260, 360);
            _List.Dock = DockStyle.Fill;
            // Lets the docked list fill its area exactly instead of shrinking to a whole number of
            // rows.
            _List.IntegralHeight = false;
            _Remove.Dock = DockStyle.Bottom;
            _Remove.Text = Localized.Word(Localized.Words.RemoveFromFavorites);
            _Remove.Click += new EventHandler(Remove_Click);
            this.Controls.Add(_List);
            // The button is added last, so it is docked to the bottom first and the list fills the
            // rest.
            this.Controls.Add(_Remove);

            // The handlers are attached here, before OnLoad starts the fetch, so the fetched event
            // cannot arrive unhandled.
            _Advisor = ProjectsAdvisor.Advise();
            _Advisor.ProjectFavoritesFetched += new ProjectFavoritesFetched_EventHandler(Advisor_ProjectFavoritesFetched);
            _Advisor.FavoritesAdded += new ProjectEvent_EventHandler(Advisor_FavoritesAdded);
            _Advisor.FavoritesRemoved += new ProjectEvent_EventHandler(Advisor_FavoritesRemoved);
            _Advisor.ProjectUpdated += new ProjectEvent_EventHandler(Advisor_ProjectUpdated);
        }

        internal bool WindowClosing
        {
            get { return _WindowClosing; }
        }

        /// <summary>
        /// Shown over Outlook's window, which owns it.
        /// </summary>
        internal new void Show()
        {
            // A second call only brings the open window forward instead of showing it again.
            if (!this.Visible)
                base.Show(_Owner.CluedWindow);
            this.Activate();
        }

        internal ListBox.ObjectCollection Projects
        {
            get { return _List.Items; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            _Access = Web.ProjectAccess.ProjectWebAccessor;
            _Advisor.LoadFavoritesAsync(_Access);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            _WindowClosing = true;
            // A new delegate for the same method and instance equals the one added, so -= removes
            // the earlier subscription.
            _Advisor.ProjectFavoritesFetched -= new ProjectFavoritesFetched_EventHandler(Advisor_ProjectFavoritesFetched);
            _Advisor.FavoritesAdded -= new ProjectEvent_EventHandler(Advisor_FavoritesAdded);
            _Advisor.FavoritesRemoved -= new ProjectEvent_EventHandler(Advisor_FavoritesRemoved);
            _Advisor.ProjectUpdated -= new ProjectEvent_EventHandler(Advisor_ProjectUpdated);
            _Advisor.UnAdvise();
            if (_Access != null)
                _Access.Dispose();
            // The window disposes the owner wrapper it was given, so the caller must not reuse it
            // afterwards.
            _Owner.Dispose();
            base.OnFormClosed(e);
        }

        private void Advisor_ProjectFavoritesFetched(ProjectCollection favorites, Exception error)
        {
            if (error != null)
            {
                // After an error the list keeps whatever it held before.
                MessageBox.Show(this, error.Message);
                return;
            }
            _List.Items.Clear();
            foreach (ProjectItem p in favorites)
                _List.Items.Add(p);
        }

        private void Advisor_FavoritesAdded(object sender, ProjectItem p)
        {
            // A project already listed under the same Identifier is not added a second time.
            if (IndexOf(p) < 0)
                _List.Items.Add(p);
        }

        private void Advisor_FavoritesRemoved(object sender, ProjectItem p)
        {
            int index = IndexOf(p);
            // Only the first match is removed.
            if (index >= 0)
                _List.Items.RemoveAt(index);
        }

        /// <summary>
        /// The fresh instance of a listed project replaces the old one.
        /// </summary>
        private void Advisor_ProjectUpdated(object sender, ProjectItem p)
        {
            int index = IndexOf(p);
            if (index >= 0)
                _List.Items[index] = p;
        }

        /// <summary>
        /// Matches by Identifier rather than by reference, since events may carry a different
        /// instance of a project already listed. Returns -1 when there is no match.
        /// </summary>
        private int IndexOf(ProjectItem p)
        {
            for (int i = 0; i < _List.Items.Count; i++)
            {
                if (((ProjectItem)_List.Items[i]).Identifier == p.Identifier)
                    return i;
            }
            return -1;
        }

        private void Remove_Click(object sender, EventArgs e)
        {
            ProjectItem p = _List.SelectedItem as ProjectItem;
            // Does nothing when no project is selected. The list is not changed here; the project
            // leaves it only when the advisor raises FavoritesRemoved.
            if (p != null)
                _Advisor.RemoveFromFavorites(this, p);
        }
    }
}
