/*
 * Builds the Project Binder window: a row of commands above a tree of projects, with a status bar
 * below. The tree fills lazily: main projects when the form loads, and a node's sub projects when
 * it is first expanded, in place of a placeholder child. Button clicks only call the
 * ProjectsAdvisor, and the tree changes solely through the advisor's events, whose projects are
 * found in the tree by identifier. The advisor is subscribed in the constructor and released when
 * the form closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Outlook = Microsoft.Office.Interop.Outlook;
using ValvoLio.OL.Addin.Items;
using ValvoLio.OL.Addin.Localization;
using ValvoLio.OL.Addin.WebService.PB.Result;

namespace ValvoLio.OL.Addin.ProjectBinder
{
    /// <summary>
    /// The Project Binder's tree: the main projects with their sub projects below them, each with
    /// the number of its messages; favourites are shown bold. Projects are created, deleted and made
    /// favourites here, and the items selected in Outlook are sent to the selected project.
    /// </summary>
    class Explorer : Form
    {
        private Outlook.Explorer _Explorer = null;
        /// <summary>
        /// Gives ImportExchangeItems the items selected in Outlook and the store they belong to.
        /// </summary>
        private OutlookExtCallback _CallBack = null;
        /// <summary>
        /// Comes from ProjectsAdvisor.Advise in the constructor and is handed back through UnAdvise
        /// in OnFormClosed.
        /// </summary>
        private ProjectsAdvisor _Advisor = null;
        private TreeView _Tree = new TreeView();
        /// <summary>
        /// Holds the name for new main and sub projects; the clicks trim it and ignore it when it
        /// is blank.
        /// </summary>
        private TextBox _Name = new TextBox();
        private StatusBar _Status = new StatusBar();

        internal Explorer(Outlook.Explorer explorer, OutlookExtCallback callBack)
        {
            _Explorer = explorer;
            _CallBack = callBack;
            this.Text = string.Format("{0} - {1}", Connect.SharedAddinName, Localized.Word(Localized.Words.ProjectBinder));
            this.Size = new Size(460, 480);

            FlowLayoutPanel commands = new FlowLayoutPanel();
            commands.Dock = DockStyle.Top;
            commands.AutoSize = true;
            Label label = new Label();
            label.Text = Localized.Sentence(Localized.Sentences.NameOfNewProject);
            label.AutoSize = true;
            label.Margin = new Padding(3, 7, 3, 3);
            _Name.Name = "txtProjectName";
            _Name.Width = 220;
            commands.Controls.Add(label);
            commands.Controls.Add(_Name);
            commands.Controls.Add(Command("cmdNewProject", Localized.Words.NewProject, NewProject_Click));
            commands.Controls.Add(Command("cmdNewSubProject", Localized.Words.NewSubProject, NewSubProject_Click));
            commands.Controls.Add(Command("cmdDelete", Localized.Words.Delete, Delete_Click));
            commands.Controls.Add(Command("cmdAddToFavorites", Localized.Words.AddToFavorites, AddToFavorites_Click));
            commands.Controls.Add(Command("cmdSendItems", Localized.Words.SendSelectedItems, SendItems_Click));
            _Tree.Name = "treeProjects";
            _Tree.Dock = DockStyle.Fill;
            // Keeps the selected project visible while the name box or a button has focus, since
            // most commands act on that selection.
            _Tree.HideSelection = false;
            _Tree.BeforeExpand += new TreeViewCancelEventHandler(Tree_BeforeExpand);
            _Status.Name = "statusProjects";
            // The fill-docked tree is added first so that it docks last and takes the space left
            // by the commands at the top and the status bar at the bottom.
            this.Controls.Add(_Tree);
            this.Controls.Add(commands);
            this.Controls.Add(_Status);

            // The click handlers never edit the tree themselves, so these handlers are the only
            // path by which created, deleted or changed projects appear in it.
            _Advisor = ProjectsAdvisor.Advise();
            _Advisor.ProjectAdded += new ProjectEventAdded_EventHandler(Advisor_ProjectAdded);
            _Advisor.ProjectDeleted += new ProjectEvent_EventHandler(Advisor_ProjectDeleted);
            _Advisor.ProjectUpdated += new ProjectEvent_EventHandler(Advisor_ProjectUpdated);
            _Advisor.FavoritesAdded += new ProjectEvent_EventHandler(Advisor_Favorites);
            _Advisor.FavoritesRemoved += new ProjectEvent_EventHandler(Advisor_Favorites);
        }

        private Button Command(string name, Localized.Words text, EventHandler click)
        {
            Button button = new Button();
            button.Name = name;
            button.Text = Localized.Word(text);
            button.AutoSize = true;
            button.Click += click;
            return button;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // A null result means the advisor has already shown the failure, and the tree stays
            // empty.
            ProjectCollection projects = _Advisor.LoadProjects(null);
            if (projects != null)
            {
                foreach (ProjectItem p in projects)
                    _Tree.Nodes.Add(NewNode(p));
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // New delegates of the same method and target compare equal, so -= removes the
            // handlers added in the constructor; otherwise later events would still reach this
            // closed form.
            _Advisor.ProjectAdded -= new ProjectEventAdded_EventHandler(Advisor_ProjectAdded);
            _Advisor.ProjectDeleted -= new ProjectEvent_EventHandler(Advisor_ProjectDeleted);
            _Advisor.ProjectUpdated -= new ProjectEvent_EventHandler(Advisor_ProjectUpdated);
            _Advisor.FavoritesAdded -= new ProjectEvent_EventHandler(Advisor_Favorites);
            _Advisor.FavoritesRemoved -= new ProjectEvent_EventHandler(Advisor_Favorites);
            // Runs only after every handler is removed, which pairs it with the Advise call in the
            // constructor.
            _Advisor.UnAdvise();
            base.OnFormClosed(e);
        }

        /// <summary>
        /// A node whose sub projects are fetched when it is first expanded; until then it holds an
        /// empty child.
        /// </summary>
        private TreeNode NewNode(ProjectItem p)
        {
            TreeNode node = new TreeNode();
            Show(node, p);
            // The placeholder shows an expand mark even for a project without sub projects; such a
            // node is simply left with no children after its first expansion.
            node.Nodes.Add(new TreeNode());
            return node;
        }

        private void Show(TreeNode node, ProjectItem p)
        {
            node.Tag = p;
            node.Text = p.ToString();
            // Each favourite gets its own bold Font; null makes the node use the tree's font
            // again.
            node.NodeFont = p.Favorite ? new Font(_Tree.Font, FontStyle.Bold) : null;
        }

        private void Tree_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            // Only the untouched placeholder triggers a fetch: a single child with no Tag. A node
            // whose one child is a real sub project is not mistaken for it, because real nodes
            // carry their ProjectItem.
            if (e.Node.Nodes.Count == 1 && e.Node.Nodes[0].Tag == null)
            {
                // The node is cleared before loading, so a failed load (null) leaves it empty and
                // it is not fetched again.
                e.Node.Nodes.Clear();
                ProjectCollection projects = _Advisor.LoadProjects((ProjectItem)e.Node.Tag);
                if (projects != null)
                {
                    foreach (ProjectItem p in projects)
                        e.Node.Nodes.Add(NewNode(p));
                }
            }
        }

        /// <summary>
        /// Searches depth-first and returns the first node whose project has the identifier. For
        /// example, with sub project 7 under main project 3, node 3 and then its children are
        /// checked before the next main project. Placeholders have no Tag and are skipped.
        /// </summary>
        private TreeNode Find(TreeNodeCollection nodes, int identifier)
        {
            foreach (TreeNode node in nodes)
            {
                if (node.Tag != null && ((ProjectItem)node.Tag).Identifier == identifier)
                    return node;
                TreeNode found = Find(node.Nodes, identifier);
                if (found != null)
                    return found;
            }
            return null;
        }

        private ProjectItem Selected
        {
            // Null when no node is selected.
            get { return _Tree.SelectedNode == null ? null : (ProjectItem)_Tree.SelectedNode.Tag; }
        }

        /// <summary>
        /// A sub project goes below its parent only once the parent's projects were fetched;
        /// otherwise the fetch brings it.
        /// </summary>
        private void Advisor_ProjectAdded(object sender, ProjectItem p, ProjectItem parent)
        {
            // For a sub project of parent 5, the event is dropped when node 5 is not in the tree
            // or still holds its placeholder; a null parent adds the project at the root.
            TreeNode parentNode = parent == null ? null : Find(_Tree.Nodes, parent.Identifier);
            if (parent != null && (parentNode == null || parentNode.Nodes.Count == 1 && parentNode.Nodes[0].Tag == null))
                return;
            TreeNode node = NewNode(p);
            (parentNode == null ? _Tree.Nodes : parentNode.Nodes).Add(node);
            // The new project becomes the selection, so a sub project created right after it goes
            // below it.
            _Tree.SelectedNode = node;
        }

        private void Advisor_ProjectDeleted(object sender, ProjectItem p)
        {
            // Removing the node also removes any sub projects already loaded under it.
            TreeNode node = Find(_Tree.Nodes, p.Identifier);
            if (node != null)
                node.Remove();
        }

        private void Advisor_ProjectUpdated(object sender, ProjectItem p)
        {
            TreeNode node = Find(_Tree.Nodes, p.Identifier);
            // Show replaces the Tag with the announced item, so later commands act on the updated
            // ProjectItem; children and expansion are left as they are.
            if (node != null)
                Show(node, p);
        }

        private void Advisor_Favorites(object sender, ProjectItem p)
        {
            // A change of favourite only changes how the node looks: Show sets bold from
            // p.Favorite.
            Advisor_ProjectUpdated(sender, p);
        }

        private void NewProject_Click(object sender, EventArgs e)
        {
            // A blank or whitespace-only name is ignored without any message.
            if (_Name.Text.Trim() != "")
                _Advisor.CreateMainProject(this, _Name.Text.Trim(), "", false);
        }

        private void NewSubProject_Click(object sender, EventArgs e)
        {
            // The new project goes below the selected one, which may itself be a sub project.
            if (_Name.Text.Trim() != "" && Selected != null)
                _Advisor.CreateProject(this, _Name.Text.Trim(), "", false, Selected);
        }

        private void Delete_Click(object sender, EventArgs e)
        {
            // The node disappears only when the advisor's ProjectDeleted event comes back.
            if (Selected != null)
                _Advisor.DeleteProject(this, Selected);
        }

        private void AddToFavorites_Click(object sender, EventArgs e)
        {
            // The bold font appears once FavoritesAdded comes back through Advisor_Favorites.
            if (Selected != null)
                _Advisor.AddToFavorites(this, Selected);
        }

        /// <summary>
        /// Sends the items selected in Outlook to the selected project and tells how many it took;
        /// the reasons of items left out follow.
        /// </summary>
        private void SendItems_Click(object sender, EventArgs e)
        {
            ProjectItem p = Selected;
            if (p == null)
                return;
            Cursor.Current = Cursors.WaitCursor;
            // If the call returns, result is not null: the advisor shows server failures itself,
            // and items it could not resolve come back in result.Errors.
            ImportResult result = _Advisor.ImportExchangeItems(this, p, _CallBack);
            // Imported is the count the server took; with 5 items selected and 2 never archived,
            // it may show 3, and the 2 reasons follow.
            _Status.Text = string.Format(Localized.Sentence(Localized.Sentences.ItemsSent), result.Imported, p.Name);
            if (result.Errors.Count > 0)
                _Status.Text += " " + string.Join(" ", result.Errors.ToArray());
            Cursor.Current = Cursors.Default;
        }
    }
}
