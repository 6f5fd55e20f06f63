/*
 * Shows an Active Directory hierarchy as a tree that loads its children only when needed. When the
 * parent ActiveDirectory control reports a connection, a root node is built, and each container
 * node carries a placeholder child until selecting or expanding it replaces the placeholder with
 * the users and containers fetched from the directory. Each node's tag pairs the directory object
 * with a check state from the database. Nodes whose own state is Indeterminate take their font and
 * marker from the nearest ancestor that has a definite state. A right-click menu can promote a
 * user to journal account: it raises JournalAccountChange so listeners may cancel, then updates
 * the business tier and removes the node. The remaining classes hold time-formatting and
 * file-saving helpers, a status view over two database rows, a connection-string wrapper, an
 * Exchange server wrapper with a dirty flag, and the journal event arguments.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using DevExpress.XtraEditors;
using DevExpress.Data;
using DevExpress.XtraGrid.Columns;
using Vision.Common.ActiveDirectory;
using Vision.Common.MBXManagement;
using Vision.Common.Storage.Filter;
using Vision.Tiers.Business.Search;
using Vision.Tiers.Business.Management;
using Vision.Common.Logging;
using Vision.Common;
using System.Windows.Forms;

namespace Vision.Configuration
{
	/// <summary>
	/// Zusammenfassung für ActiveDirectoryTree.
	/// </summary>
	public class ActiveDirectoryTree : DevExpress.XtraEditors.XtraUserControl
	{
		#region JournalAccountChange

        /// <summary>
        /// Occurs when a journal account change.
        /// </summary>
		internal event ActiveDirectory.JournalAccount_EventHandler JournalAccountChange;

		#endregion //JournalAccountChange

        /// <summary>
        /// Set only through ParentControl. It must be assigned before any tree is built, because
        /// BuildTree and Parent_ConnectionEstablished ask it for each object's database state.
        /// </summary>
        private ActiveDirectory _Parent;
        /// <summary>
        /// Backing field for ControlEnabled. It becomes true when a connection is established and
        /// false when it is closed.
        /// </summary>
        private bool _ControlEnabled;

        /// <summary>
        /// Gets the AD connect prefix.
        /// </summary>
        /// <value>The AD connect prefix.</value>
        private string ADConnectPrefix
        {
            get { return _ADConnectPrefix; }
        }

        private string _ADConnectPrefix = "LDAP://";

        private System.Windows.Forms.TreeView treeADObjects;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private System.ComponentModel.IContainer components;
        private DevExpress.XtraEditors.PanelControl panelControl1;

        /// <summary>
        /// Gets or sets a value indicating whether the control is enabled.
        /// </summary>
        /// <value><c>true</c> if control is enabled; otherwise, <c>false</c>.</value>
		public bool ControlEnabled
		{
			get { return _ControlEnabled; }
			set
			{
				_ControlEnabled = value;
				// Only the tree's background colour changes, gray when disabled and white when
				// enabled; the tree's own Enabled property is not touched.
				if ( ! value )
				{
					this.treeADObjects.BackColor = Color.Gray;
				}
				else
				{
					this.treeADObjects.BackColor = Color.White;
				}
			}
		}

        /// <summary>
        /// Gets or sets the parent control.
        /// </summary>
        /// <value>The parent control.</value>
		public ActiveDirectory ParentControl
		{
			get { return _Parent; }
			set
			{
				_Parent = value;
				// These subscriptions tie the tree to the parent's connection: an established
				// connection builds the root node, and a closed one clears every node.
				_Parent.ConnectionEstablished	+=new ActiveDirectory.ConnectionEstablished_EventHandler(Parent_ConnectionEstablished);
				_Parent.ConnectionClosed		+=new ActiveDirectory.ConnectionClosed_EventHandler(Parent_ConnectionClosed);
			}
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="ActiveDirectoryTree"/> class.
        /// </summary>
		public ActiveDirectoryTree()
		{
			// This call is necessary for the Windows Forms designer.
			InitializeComponent();
		}

	    /// <summary>
	    /// Clean up any resources being used.
	    /// </summary>
	    protected override void Dispose( bool disposing )
	    {
	        if( disposing && (components != null) )
	        {
	            components.Dispose();
	        }
	        base.Dispose( disposing );
	    }

        /// <summary>
        /// Initializes the component.
        /// </summary>
		private void InitializeComponent()
		{
            this.treeADObjects = new System.Windows.Forms.TreeView();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            this.SuspendLayout();
            // 
            // treeADObjects
            // 
            this.treeADObjects.BackColor = System.Drawing.Color.White;
            this.treeADObjects.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeADObjects.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte) (0)));
            this.treeADObjects.HideSelection = false;
            this.treeADObjects.HotTracking = true;
            this.treeADObjects.Location = new System.Drawing.Point(0, 23);
            this.treeADObjects.Name = "treeADObjects";
            this.treeADObjects.Size = new System.Drawing.Size(368, 241);
            this.treeADObjects.TabIndex = 0;
            this.treeADObjects.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeADObjects_BeforeExpand);
            this.treeADObjects.MouseUp += new System.Windows.Forms.MouseEventHandler(this.treeADObjects_MouseUp);
            this.treeADObjects.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeADObjects_AfterSelect);
            this.treeADObjects.MouseDown += new System.Windows.Forms.MouseEventHandler(this.treeADObjects_MouseDown);
            // 
            // labelControl1
            // 
            this.labelControl1.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.labelControl1.Appearance.Options.UseFont = true;
            this.labelControl1.Location = new System.Drawing.Point(5, 5);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(152, 13);
            this.labelControl1.TabIndex = 1;
            this.labelControl1.Text = "Bold and  * = Explicit Policy";
            // 
            // labelControl2
            // 
            this.labelControl2.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Italic);
            this.labelControl2.Appearance.Options.UseFont = true;
            this.labelControl2.Location = new System.Drawing.Point(277, 5);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(79, 13);
            this.labelControl2.TabIndex = 2;
            this.labelControl2.Text = "Italic = Disabled";
            // 
            // labelControl3
            // 
            this.labelControl3.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.labelControl3.Appearance.Options.UseFont = true;
            this.labelControl3.Location = new System.Drawing.Point(173, 5);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(83, 13);
            this.labelControl3.TabIndex = 3;
            this.labelControl3.Text = "Bold = Enabled";
            // 
            // panelControl1
            // 
            this.panelControl1.Controls.Add(this.labelControl1);
            this.panelControl1.Controls.Add(this.labelControl3);
            this.panelControl1.Controls.Add(this.labelControl2);
            this.panelControl1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelControl1.Location = new System.Drawing.Point(0, 0);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new System.Drawing.Size(368, 23);
            this.panelControl1.TabIndex = 5;
            // 
            // ActiveDirectoryTree
            // 
            this.Controls.Add(this.treeADObjects);
            this.Controls.Add(this.panelControl1);
            this.Name = "ActiveDirectoryTree";
            this.Size = new System.Drawing.Size(368, 264);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            this.panelControl1.PerformLayout();
            this.ResumeLayout(false);

		}

		/// <summary>
		/// The placeholder has empty text and an ADDummyObject tag. Its presence gives the node an
		/// expand glyph, and BuildTree reads a first child tagged this way as "children not fetched
		/// yet".
		/// </summary>
		private void AddDummyObject( System.Windows.Forms.TreeNode node )
		{
			System.Windows.Forms.TreeNode		newNode		= new System.Windows.Forms.TreeNode("");
			newNode.Tag		= new ADDummyObject();
			node.Nodes.Add( newNode );
		}

		/// <summary>
		/// Fetches a node's children only once: the load runs only while the placeholder is the
		/// first child, so later selects or expands of the same node just restyle it. The cast
		/// below expects the tag to be an ADMBXManagementObject wrapping an ADChildContainer;
		/// errors are caught at the end of this method and shown in a message box, so callers
		/// normally receive no exception.
		/// </summary>
		private void BuildTree( System.Windows.Forms.TreeNode node )
		{
			// Repainting is suspended while many nodes are added. EndUpdate sits after the catch,
			// so it is reached even when loading fails.
			this.treeADObjects.BeginUpdate();
			try
			{
				if ( node.Nodes.Count > 0 )
				{
					// Any other kind of first child means the node is already loaded, and control
					// goes straight to the restyle loop.
					if ( node.Nodes[0].Tag is ADDummyObject )
					{
						//Have to add objects
						ADMBXManagementObject		mbxObj			= (ADMBXManagementObject)node.Tag;
 						 // The placeholder is removed before the query starts. If the query fails,
 						 // the catch below restores it.
 						 node.Nodes[0].Remove();

						//Look for Ad Objects (child)
						bool				isJournalAccount;
						try
						{
						// Each child is placed by its type. A container gets a node only if it has
						// mail-enabled users, plus its own placeholder. A user gets a node unless
						// the database marks it as a journal account. Null entries and other
						// object types are skipped.
						foreach ( ADObject adObj in ((ADChildContainer)mbxObj.ADObject).UsersAndGroupsAndOrgUnits )
						{
							if ( adObj != null )
							{
								isJournalAccount = false;
								// Returns the stored check state and reports, through the out
								// flag, whether the object is a journal account. The call is made
								// for every non-null child, including containers that are then
								// skipped.
								CheckState dbState = _Parent.DataBaseStateForADObject( adObj, out isJournalAccount );
								if ( adObj is ADChildContainer )
								{
									ADChildContainer		adObjContainer	= (ADChildContainer)adObj;
									// Containers without mail-enabled users are left out entirely,
									// so no branch appears that would contain no users.
									if ( adObjContainer.HasMailEnabledUsers )
									{
										System.Windows.Forms.TreeNode		newNode			= new System.Windows.Forms.TreeNode( adObj.ToString() );
										newNode.Tag = new ADMBXManagementObject( adObj, dbState );
										node.Nodes.Add( newNode );

										//Add a dummy node, so the object can be expanded if needed
										AddDummyObject( newNode );
									}
								}
								else if ( adObj is ADUser )
								{
									// Journal accounts are hidden. This matches
									// PromoteToJournalAccount_Clicked, which removes the node
									// right after a promotion.
									if ( ! isJournalAccount )
									{
										System.Windows.Forms.TreeNode	newNode		= new System.Windows.Forms.TreeNode( adObj.ToString() );
										ADMBXManagementObject		nodeObj		= new ADMBXManagementObject( adObj, dbState );
										newNode.Tag = nodeObj;
										node.Nodes.Add( newNode );
									}
								}
							}
						}
						}
						catch
						{
							// Partial children are dropped and the dummy restored, so a later
							// expand queries the directory again.
							node.Nodes.Clear();
							AddDummyObject( node );
							// The rethrow lands in this method's outer catch, which shows the full
							// exception text to the user.
							throw;
						}
					}
				}

				// Restyles every direct child, whether it was loaded just now or earlier, so fonts
				// and asterisks follow any states that changed since.
				foreach ( TreeNode aNode in node.Nodes )
				{
					ChangeFontAndText( aNode );
				}

			}
			catch(Exception ex)
			{
				// Shows ex.ToString(), including the stack trace, whereas the AfterSelect handler
				// shows only the message.
				System.Windows.Forms.MessageBox.Show( ex.ToString() );
			}

			// Paired with BeginUpdate above. It runs after the catch, which swallows all
			// exceptions.
			this.treeADObjects.EndUpdate();
		}

		/// <summary>
		/// Sets the node's font and text from its effective state. It then recurses only into
		/// children whose own state is Indeterminate, because only those take their look from an
		/// ancestor; children with a definite state of their own are unaffected by a change here.
		/// </summary>
		private void ChangeFontAndText( System.Windows.Forms.TreeNode node )
		{
			if ( node.Tag != null && node.Tag is ADMBXManagementObject )
			{
				node.NodeFont	= this.GetFontForState( node );
				node.Text		= this.GetTextForState( node );

				//Update chilren, if discrepancy
				foreach ( TreeNode childNode in node.Nodes )
				{
					if ( childNode.Tag is ADMBXManagementObject && ( ( ADMBXManagementObject) childNode.Tag ).State == CheckState.Indeterminate )
					{
						ChangeFontAndText( childNode );
					}
				}
			}
		}

		/// <summary>
		/// The text is the directory object's string. A "*" is appended only when the node's own
		/// state is Checked. Example: an Indeterminate user under a Checked unit is shown bold
		/// without a star, while a Checked user is shown bold with "*". Nodes without a management
		/// tag keep their current text.
		/// </summary>
		private string GetTextForState( System.Windows.Forms.TreeNode node )
		{
			string			retNode			= node.Text;
			ADMBXManagementObject		mbxObj	= node.Tag as ADMBXManagementObject;
			if ( mbxObj != null )
			{
				retNode = mbxObj.ADObject.ToString();
				if ( GetCorrectStateForFont( node ) == CheckState.Checked && mbxObj.State == CheckState.Checked )
				{
					retNode = retNode + "*";
				}
			}
			
			return retNode;
		}

		/// <summary>
		/// Builds a new Font on each call. An effective state of Checked keeps the tree's own
		/// style, which the designer sets to bold; Unchecked, and an Indeterminate state with no
		/// definite ancestor, both give italic.
		/// </summary>
		private Font GetFontForState( System.Windows.Forms.TreeNode node )
		{
			Font font = null;
			if ( GetCorrectStateForFont( node ) == CheckState.Checked )
			{
				font =new Font( this.treeADObjects.Font.FontFamily, this.treeADObjects.Font.Size, this.treeADObjects.Font.Style );
			}
			else 
			{
				font =new Font( this.treeADObjects.Font.FontFamily, this.treeADObjects.Font.Size, FontStyle.Italic );
			}
			return font;
		}
		
		/// <summary>
		/// Returns the node's own state when it is definite. For an Indeterminate node it walks up
		/// through the parents to the first one with a non-Indeterminate state. Example: user
		/// Indeterminate, unit Indeterminate, domain root Checked gives Checked. If every tagged
		/// ancestor up to the root is Indeterminate, the default Unchecked is returned.
		/// </summary>
		private CheckState GetCorrectStateForFont( TreeNode node )
		{
			CheckState		state	= CheckState.Unchecked;
			ADMBXManagementObject		mbxObj = node.Tag as ADMBXManagementObject;

			if ( mbxObj != null )
			{
				if ( mbxObj.State == CheckState.Indeterminate)
				{
					TreeNode		aNode	= node.Parent;
					while ( aNode != null )
					{
						mbxObj		= aNode.Tag as ADMBXManagementObject;

						if ( mbxObj != null )
						{
							if ( mbxObj.State == CheckState.Indeterminate )
							{
								aNode = aNode.Parent;
							}
							else
							{
								state	= mbxObj.State;
								break;
							}
						}
					} //end while
				}
				else
				{
					state = mbxObj.State;
				}
			}

			return state;
		}

		#region -> Parent eventhandling
        /// <summary>
        /// Parent_s the connection established.
        /// </summary>
        /// <param name="domain">The domain.</param>
        /// <param name="gc">if set to <c>true</c> [gc].</param>
		private void Parent_ConnectionEstablished( string domain, bool gc )
		{
			// The domain is passed to ADRoot twice. The root gets its database state and styling,
			// then a placeholder, and the placeholder must be added before BuildTree, which loads
			// only nodes that have one. The root is therefore filled right away. The later
			// selection fires AfterSelect, whose BuildTree finds no placeholder and only restyles.
			ControlEnabled			= true;

            _ADConnectPrefix        = (gc ? "GC://" : "LDAP://");
			ADRoot				adRoot	= new ADRoot( domain, domain, ADConnectPrefix );
			System.Windows.Forms.TreeNode	node	= new System.Windows.Forms.TreeNode( adRoot.ToString() );
			bool isJournalAccount		= false;
			CheckState	dbState			= _Parent.DataBaseStateForADObject( adRoot, out isJournalAccount );
			
			node.Tag                    = new ADMBXManagementObject( adRoot, dbState );

			this.ChangeFontAndText( node );

			//Add a node, so expandable
			AddDummyObject( node );

			//Add to tree
			treeADObjects.Nodes.Add( node );
			this.BuildTree( node );

			treeADObjects.SelectedNode = node;
			treeADObjects.Select();
		}

        /// <summary>
        /// Parent_s the connection closed.
        /// </summary>
		private void Parent_ConnectionClosed()
		{
			// Grays the tree and drops all nodes, together with their loaded children and states;
			// the next connection builds everything again.
			ControlEnabled = false;
			treeADObjects.Nodes.Clear();
		}
		#endregion

        /// <summary>
        /// Treeads the object_ after select.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.TreeViewEventArgs"/> instance containing the event data.</param>
		private void treeADObjects_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			// Selecting a node loads its children the same way expanding it does. The finally
			// block restores the cursor on every path.
			this.Cursor			= System.Windows.Forms.Cursors.WaitCursor;
			try
			{
				this.BuildTree( e.Node );
			}
			catch( System.Exception ex )
			{
				System.Windows.Forms.MessageBox.Show( ex.Message );
			}
			finally
			{
				this.Cursor			= System.Windows.Forms.Cursors.Default;
			}
		}

        /// <summary>
        /// Treeads the object_ before expand.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.TreeViewCancelEventArgs"/> instance containing the event data.</param>
		private void treeADObjects_BeforeExpand( object sender, System.Windows.Forms.TreeViewCancelEventArgs e )
		{
			// Children are fetched just before the node opens, so the placeholder is replaced
			// before it can be seen.
			this.Cursor			= System.Windows.Forms.Cursors.WaitCursor;
			try
			{
				this.BuildTree( e.Node );
			}
			catch( System.Exception ex )
			{
				System.Windows.Forms.MessageBox.Show( ex.ToString() );
			}
			this.Cursor			= System.Windows.Forms.Cursors.Default;
		}
		#region -> RightClick and menu items
        /// <summary>
        /// Treeads the object_ mouse down.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.MouseEventArgs"/> instance containing the event data.</param>
		private void treeADObjects_MouseDown( object sender, System.Windows.Forms.MouseEventArgs e )
		{
			// On each right-click the previous menu is disposed and a new one is built for the
			// node under the pointer. Clicking empty space leaves the tree with no menu.
			if ( e.Button == System.Windows.Forms.MouseButtons.Right )
			{
				if ( treeADObjects.ContextMenu != null )
				{
					treeADObjects.ContextMenu.Dispose();
					treeADObjects.ContextMenu		= null;
				}

				System.Windows.Forms.TreeNode node = treeADObjects.GetNodeAt( e.X, e.Y );
				if ( node != null )
				{
					System.Windows.Forms.ContextMenu	menu	= new System.Windows.Forms.ContextMenu();

					// Users get "Set as Journal Account" and a separator above Properties; every
					// other object gets Properties only.
					if ( ((ADMBXManagementObject)node.Tag).ADObject is ADUser )
					{
						this.treeADObjects.ContextMenu = menu;

						menu.MenuItems.Add( "Set as Journal Account", new System.EventHandler( this.PromoteToJournalAccount_Clicked ) );
						menu.MenuItems.Add( "-" );
					}
					menu.MenuItems.Add( "Properties",	   new System.EventHandler( this.NodeProperties_Clicked ) );
					
					
					// Selecting the clicked node fires AfterSelect, which loads it, and it makes
					// the node the SelectedNode that both menu handlers act on. The menu is
					// assigned on mouse down so it is in place when the tree opens its context
					// menu for this same click.
					treeADObjects.SelectedNode = node;
					treeADObjects.ContextMenu = menu;

				}

			}
		}

        /// <summary>
        /// Treeads the object_ mouse up.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.MouseEventArgs"/> instance containing the event data.</param>
		private void treeADObjects_MouseUp( object sender, System.Windows.Forms.MouseEventArgs e )
		{

		}
        /// <summary>
        /// Nodes the properties_ clicked.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void NodeProperties_Clicked( object sender, EventArgs e )
		{
			// Opens the properties dialog modally for the selected node's object. Restyling the
			// node afterwards picks up any state the dialog left on the object, including on its
			// Indeterminate descendants.
			this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
			try
			{
				if ( treeADObjects.SelectedNode != null )
				{
					if ( treeADObjects.SelectedNode.Tag != null )
					{
						ADMBXManagementObject		mbxObj = (ADMBXManagementObject)treeADObjects.SelectedNode.Tag;
						ActiveDirectoryObjectProperties  props = new ActiveDirectoryObjectProperties( mbxObj );
						props.ShowDialog( this );
						ChangeFontAndText( treeADObjects.SelectedNode );
					}
				}
			}
			catch(Exception ex)
			{
				System.Windows.Forms.MessageBox.Show(ex.Message);
			}
			this.Cursor = System.Windows.Forms.Cursors.Default;
		}

        /// <summary>
        /// Promotes to journal account_ clicked.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void PromoteToJournalAccount_Clicked(object sender, EventArgs e)
		{
			// Asks for confirmation, then raises JournalAccountChange with promote set to true. If
			// no handler cancels, the object's state is reset, it is passed to Manage and then to
			// the journaling update, both with the parent object's GUID, and its node is removed.
			// Errors show their message, and the menu is disposed afterwards either way.
			this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
			try
			{
				if ( treeADObjects.SelectedNode != null )
				{
					if ( ((ADMBXManagementObject)treeADObjects.SelectedNode.Tag).ADObject is ADUser )
					{
						ADMBXManagementObject mbxObj = (ADMBXManagementObject) treeADObjects.SelectedNode.Tag;
						if ( MessageBox.Show(String.Format("Do you wish to promote {0} as journal account", mbxObj.ADObject.ToString()), "", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
						{
							JournalAccountEventArgs change = new JournalAccountEventArgs( mbxObj, true );
							// With no subscribers, Cancel stays false and the promotion goes
							// ahead.
							if ( JournalAccountChange != null )
							{
								JournalAccountChange(this, change );
							}

							if ( ! change.Cancel )
							{
								BTMBXManagement _BT = new BTMBXManagement();
								ADMBXManagementObject mainObject = mbxObj;
								// OpenParent supplies the parent directory object, whose
								// ObjectGuid is given to both business-tier calls below.
								ADObject adObject = mainObject.ADObject.OpenParent();
								//Reset the selected values of the main
								mainObject.State = CheckState.Unchecked;
								_BT.Manage( mainObject, adObject.ObjectGuid );
								_BT.NLUpdateJornalingFeature(mainObject, adObject.ObjectGuid, true, false, Vision.Common.Storage.ADJournalAccountLogOnType.Default);
								// Removing the node matches BuildTree's filter on journal
								// accounts, so the tree shows what a reload would show.
								treeADObjects.SelectedNode.Remove();
							}
						}
					}
				}

			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message);
			}

			// The menu is disposed after its own click handler runs; the next right-click builds a
			// new one.
			if ( treeADObjects.ContextMenu != null )
			{
				treeADObjects.ContextMenu.Dispose();
				treeADObjects.ContextMenu		= null;
			}
			this.Cursor = System.Windows.Forms.Cursors.Default;
		}
		#endregion

	}


	/// <summary>
	/// Static helpers shared by the configuration screens, plus a row-count delegate.
	/// </summary>
	internal class Common
	{
		public delegate void RowCountChanged_EventHandler( int count );

		/// <summary>
		/// OverwritePrompt is off, so choosing an existing file gives no warning. The copy runs
		/// only when the user confirms with OK; Cancel does nothing.
		/// </summary>
		internal static void SaveFile( string source, string displayName, System.Windows.Forms.IWin32Window window )
		{

			System.Windows.Forms.SaveFileDialog		win		= new System.Windows.Forms.SaveFileDialog();
			
			win.OverwritePrompt	= false;
			win.CheckPathExists	= true;
			win.Title			= displayName;
			win.FileName		= displayName;
			System.Windows.Forms.DialogResult		result	= win.ShowDialog( window );

			if ( result == System.Windows.Forms.DialogResult.OK )
			{
				FileCopy.CopyFiles( source, win.FileName );
			}
		}
		
		/// <summary>
		/// Writes the whole dataset as XML to dest. A null dataset writes nothing and shows "No
		/// data".
		/// </summary>
		internal static void SaveFile( System.Data.DataSet ds, string dest )
		{
			if (ds != null)
			{
				ds.WriteXml(dest);
			}
			else
			{
				System.Windows.Forms.MessageBox.Show( "No data" );
			}
		}

		/// <summary>
		/// Returns DateTime.MinValue instead of throwing for unparseable or null input.
		/// </summary>
		internal static DateTime ParseTimeDate( string time )
		{
			try
			{
				return DateTime.Parse( time );
			}
			catch
			{
				return DateTime.MinValue;
			}
			
		}
		/// <summary>
		/// Parses the string and formats only hour and minute. Example: "14:05:30" gives "14:05".
		/// Any parse failure gives "00:00".
		/// </summary>
		internal static string ParseTimeToString( string time)
		{
			try
			{
				DateTime dt = DateTime.Parse(time);
				return ParseTimeToString(dt);
			}
			catch 
			{
				return "00:00";
			}
		}
		internal static string ParseTimeToString( DateTime time )
		{
			try
			{
				// Each part is padded by the int overload. Example: 9:05 gives "09:05".
				return String.Format( "{0}:{1}", ParseTimeToString(time.Hour), ParseTimeToString(time.Minute));
			}
			catch
			{
				return "00:00";
			}
		}

		internal static string ParseTimeToString( int time )
		{
			try
			{
				// Values below 10 get a leading zero: 7 gives "07", while 12 stays "12".
				if ( time < 10 )
				{
					return "0" + time.ToString();
				}
				else
				{
					return time.ToString();
				}

			}
			catch
			{
				return "00";
			}
		}
	}

	/// <summary>
	/// Zusammenfassung für AppStatus.
	/// </summary>
	internal class AppStatus
	{
        /// <summary>
        /// Gets the culture.
        /// </summary>
        /// <value>The culture.</value>
		private System.Globalization.CultureInfo Culture 
		{
			get 
			{
				// A neutral culture is replaced with a specific one, because the percentage
				// formatting below uses its NumberFormat.
				System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;

				if (culture.IsNeutralCulture) 
				{
					culture = culture = System.Globalization.CultureInfo.CreateSpecificCulture(culture.Name);
				}
				return culture;
			}
		}

        /// <summary>
        /// DataRow
        /// </summary>
		private System.Data.DataRow _Row;

        /// <summary>
        /// Additional function to get informations about the MS SQL server.
        /// </summary>
        private System.Data.DataRow _DBStatRow;

        /// <summary>
        /// Gets the version.
        /// </summary>
        /// <value>The version.</value>
		public string Version
		{
			get {return Vision.Tiers.Business.BTBase.DatabaseVersion;}
		}

        /// <summary>
        /// Gets the mail boxes.
        /// </summary>
        /// <value>The mail boxes.</value>
		public long MailBoxes
		{
			// A DBNull column reads as 0. Every count property below uses the same pattern.
			get {return Convert.ToInt64(_Row["MailBoxCount"] != DBNull.Value ? _Row["MailBoxCount"] : 0);}
		} 

        /// <summary>
        /// Gets the indexed message count.
        /// </summary>
        /// <value>The indexed message count.</value>
		public long IndexedMessageCount
		{
			get {return Convert.ToInt64(_Row["IndexedMessageCount"] != DBNull.Value ? _Row["IndexedMessageCount"] : 0);}
		} 

        /// <summary>
        /// Gets the indexed message percent.
        /// </summary>
        /// <value>The indexed message percent.</value>
		public string IndexedMessagePercent
		{
			get 
			{
				// Either count being zero gives "0 %".
				if (this.TotalMessageCount > 0 && this.IndexedMessageCount > 0)
				{
					decimal d    = ((decimal)this.IndexedMessageCount / (decimal)this.TotalMessageCount) * 100;
					string indexedPercent = d.ToString(this.Culture);

					string currencyDecimalSeparator = this.Culture.NumberFormat.CurrencyDecimalSeparator;

					// Cuts the decimal part to two digits without rounding, splitting on the
					// culture's currency decimal separator. Example: 1 of 3 gives 33.3333…, which
					// becomes "33.33 %" in a culture using ".". An exact 50 has no separator and
					// gives "50 %".
					if (indexedPercent.IndexOf(currencyDecimalSeparator) > -1) 
					{
						string[] split = indexedPercent.Split(currencyDecimalSeparator.ToCharArray());
						string val     = split[1] != null ? split[1] : "00";

						if (val.Length > 2) 
						{
							val = val.Substring(0,2);
						}

						indexedPercent = string.Format("{0}{1}{2}", split[0] != null ? split[0] : "0", currencyDecimalSeparator, val);
					}

					return indexedPercent + " %";
				}
				else
				{
					return "0 %";
				}
			}
		} //end get

        /// <summary>
        /// Gets the indexed attachement reduction percent.
        /// </summary>
        /// <value>The indexed attachement reduction percent.</value>
		public string IndexedAttachementReductionPercent
		{
			get 
			{
				if ( this.TotalAttachmentCount > 0 && this.SingleInstanceAttachmentCount > 0)
				{
					// Gives 100 minus the single-instance share, and the cast to long drops any
					// fraction. Example: 250 single-instance attachments of 1000 gives 25, then
					// "75 %". A zero count gives "0 %".
					decimal d				= ((decimal)this.SingleInstanceAttachmentCount / (decimal)this.TotalAttachmentCount) * 100 ;
					d						= 100 - d;
					return ( (long) d ).ToString() + " %";
				}
				else
				{
					return "0 %";
				}
			}
		}

        /// <summary>
        /// Gets the journaled message count.
        /// </summary>
        /// <value>The journaled message count.</value>
		public long JournaledMessageCount
		{
			get {return Convert.ToInt64(_Row["JournaledMessageCount"] != DBNull.Value ? _Row["JournaledMessageCount"] : 0);}
		} 

        /// <summary>
        /// Gets the total message count.
        /// </summary>
        /// <value>The total message count.</value>
		public long TotalMessageCount
		{
			get {return Convert.ToInt64(_Row["TotalMessageCount"] != DBNull.Value ? _Row["TotalMessageCount"] : 0);}
		}

        /// <summary>
        /// Gets the total attachment count.
        /// </summary>
        /// <value>The total attachment count.</value>
		public long TotalAttachmentCount
		{
			get {return Convert.ToInt64(_Row["TotalAttachmentCount"] != DBNull.Value ? _Row["TotalAttachmentCount"] : 0);}
		} 

        /// <summary>
        /// Gets the single instance attachment count.
        /// </summary>
        /// <value>The single instance attachment count.</value>
		public long SingleInstanceAttachmentCount
		{
			get {return Convert.ToInt64(_Row["SingleInstanceAttachmentCount"] != DBNull.Value ? _Row["SingleInstanceAttachmentCount"] : 0);}
		}

        /// <summary>
        /// Gets the single instance attachment data.
        /// </summary>
        /// <value>The single instance attachment data.</value>
		public long SingleInstanceAttachmentData
		{
			get {return Convert.ToInt64(_Row["SingleInstanceAttachmentData"] != DBNull.Value ? _Row["SingleInstanceAttachmentData"] : 0);}
		}


        /// <summary>
        /// Gets the last message import.
        /// </summary>
        /// <value>The last message import.</value>
		public string LastMessageImport
		{
			get 
			{
				if (_Row["LastMessageImport"] == DBNull.Value)
				{
					return "";
				}
				else
				{
					System.DateTime lmi = (System.DateTime)_Row["LastMessageImport"];
					// ToLocalTime treats a value of unspecified kind as UTC. The result is
					// formatted with "G" in the current culture, and DBNull gives an empty string.
					return lmi.ToLocalTime().ToString("G");
				}
			}
		} //end get

        /// <summary>
        /// Gets the last message indexed.
        /// </summary>
        /// <value>The last message indexed.</value>
		public string LastMessageIndexed
		{
			get 
			{
				if (_Row["LastMessageIndexed"] == DBNull.Value)
				{
					return "";
				}
				else
				{
					System.DateTime lmi = (System.DateTime)_Row["LastMessageIndexed"];
					return lmi.ToLocalTime().ToString("G");
				}
			}
		} //end get

        /// <summary>
        /// Gets the last journal message import.
        /// </summary>
        /// <value>The last journal message import.</value>
		public string LastJournalMessageImport
		{
			get 
			{
				if (_Row["LastJournalMessageImport"] == DBNull.Value)
				{
					return "";
				}
				else
				{
					System.DateTime lmi = (System.DateTime)_Row["LastJournalMessageImport"];
					return lmi.ToLocalTime().ToString("G");
				}
			}
		} //end get

        public string DBSize 
        {
            // Reads the raw db_size column from the second status row. Convert.ToString turns
            // DBNull into an empty string.
            get { return Convert.ToString(_DBStatRow["db_size"]); }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AppStatus"/> class.
        /// </summary>
		public AppStatus()
		{
			// Both rows are fetched once, at construction, and every property reads these
			// snapshots. Fresh figures need a new AppStatus.
			Vision.Tiers.Business.BTApllication BT = new Vision.Tiers.Business.BTApllication( true );

			_Row = BT.GetApplicationStatus();
			_DBStatRow = BT.GetDatabaseStatus2();
        }
	} //end class

    /// <summary>
    /// Zusammenfassung für DatabaseConnectionString.
    /// </summary>
    internal class DatabaseConnectionString
    {
        /// <summary>
        /// Starts empty so the properties return builder defaults if loading the stored string
        /// fails.
        /// </summary>
        private System.Data.SqlClient.SqlConnectionStringBuilder _Builder = new System.Data.SqlClient.SqlConnectionStringBuilder();

        public string User
        {
            get { return _Builder.UserID; }
        }

        public string Password
        {
            get { return _Builder.Password; }
        }

        public string Server
        {
            get { return _Builder.DataSource; }
        }

        public string Database
        {
            get { return _Builder.InitialCatalog; }
            // Database is the only settable part; a change is kept only after Save.
            set { _Builder.InitialCatalog = value; }
        }

        public int TimeOut
        {
            get { return _Builder.ConnectTimeout; }
        }

        public bool WindowsAuthentication
        {
            get { return _Builder.IntegratedSecurity; }
        }


        public DatabaseConnectionString()
        {
            try
            {
                // Any failure, such as a missing or malformed string, is swallowed and the empty
                // builder stays. TimeOut then reads 15, WindowsAuthentication false, and the other
                // properties are empty.
                _Builder = new System.Data.SqlClient.SqlConnectionStringBuilder( Vision.Tiers.Business.BTBase.GetConnectionString() );
            }
            catch {}
        }

        internal void Save()
        {
            // Writes the whole builder string back, including the keys that did not change.
            Vision.Tiers.Business.BTBase.SetConnectionString(_Builder.ToString());
        }

        public override string ToString()
        {
            return _Builder.ToString();
        }

    }

    /// <summary>
    /// Wraps an Exchange server directory object. Its enabled flag and logon type are loaded from
    /// the business tier at construction.
    /// </summary>
    public class ExchangeServer
    {
        private Vision.Common.Storage.ADExchangeServerLogOnType _ExchangeServerLogOnType;
        private Vision.Common.ActiveDirectory.ADExchangeServer _ADObject;
        private bool _Enabled;
        private string _DBConnection = "";

        public ExchangeServer( ADExchangeServer adObject )
        {
            this._ADObject = adObject;
            BTExchangeServer bt        = new BTExchangeServer();
            this._Enabled                 = bt.IsServerEnabled(adObject);
            this._ExchangeServerLogOnType = bt.LogOnType(adObject);
        }

        internal Vision.Common.Storage.ADExchangeServerLogOnType ExchangeServerLogOnType
        {
            get { return _ExchangeServerLogOnType; }
            set 
            {
                // Any assignment marks the object Dirty, even one that sets the same value, so
                // Update will write.
                _ADObject.Dirty = true;
                _ExchangeServerLogOnType = value;
            }
        }

        internal bool Enabled 
        {
            get { return _Enabled; }
            set 
            {
                _ADObject.Dirty = true;
                _Enabled=value;
            }
        }
        
        internal Vision.Common.ActiveDirectory.ADExchangeServer ADObject
        {
            get { return _ADObject; }
        }

        internal void Update()
        {
            // Untouched servers are skipped. Insert receives the object together with both current
            // settings.
            if ( _ADObject.Dirty )
            {
                 BTExchangeServer bt = new BTExchangeServer( this._DBConnection );
                 bt.Insert( this._ADObject, this._Enabled, this._ExchangeServerLogOnType );
            }
        }


        public override string ToString()
        {
            // Returns the server's Name.
            return this._ADObject.Name;
        }

   }

    /// <summary>
    /// An event that is used for journal account changes
    /// </summary>
    public class JournalAccountEventArgs : System.EventArgs
    {
        private Vision.Common.MBXManagement.ADMBXManagementObject _User;
        private bool _Promote;
        private bool _Cancel;

        /// <summary>
        /// Gets or sets a value indicating whether cancel is enabled.
        /// </summary>
        /// <value><c>true</c> if cancel is enabled; otherwise, <c>false</c>.</value>
        public bool Cancel
        {
            // Handlers set this flag. PromoteToJournalAccount_Clicked reads it after raising the
            // event and skips every update when it is true.
            get { return _Cancel; }
            set { _Cancel= value; }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="JournalAccountEventArgs"/> is promote.
        /// </summary>
        /// <value><c>true</c> if promote; otherwise, <c>false</c>.</value>
        public bool Promote
        {
            // Read-only; the only place in this document that raises the event passes true.
            get { return _Promote; }
        }

        /// <summary>
        /// Gets the user.
        /// </summary>
        /// <value>The user.</value>
        public Vision.Common.MBXManagement.ADMBXManagementObject User
        {
            // Gives handlers the node's own tag object, the same one later reset and passed to the
            // business tier.
            get {return _User;}
        }


		/// <summary>
		/// Initialize an instance of JournalAccountEventArgs
		/// </summary>
		public JournalAccountEventArgs(Vision.Common.MBXManagement.ADMBXManagementObject user, bool promote)
		{
			// Cancel starts false, so the promotion proceeds unless a handler sets it.
			_User = user;
			_Promote = promote;
		}

    }

} //End Namespace
