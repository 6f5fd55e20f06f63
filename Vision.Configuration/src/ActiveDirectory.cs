/*
 * Connects the console to a directory domain, shows one of three views of it, and supplies the
 * archiving state each object has in the database. A connect click first loads the database states
 * into a cache keyed by object guid. It then raises ConnectionEstablished with the domain and the
 * global-catalog choice, and the views load on that event and query the cache through
 * DataBaseStateForADObject. Disconnecting drops the cache and raises ConnectionClosed. The servers
 * view edits each server's enabled flag and log-on type in place and writes them all on Save.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Vision.Common.ActiveDirectory;
using Vision.Tiers.Business.Management;

namespace Vision.Configuration
{
	/// <summary>
	/// The Active Directory section: connects to a domain (over LDAP or the global catalog) and
	/// shows its users tree, its journal accounts or its Exchange servers. The archiving state of
	/// each directory object comes from the database.
	/// </summary>
	public class ActiveDirectory : DevExpress.XtraEditors.XtraUserControl
	{
		public enum ActiveDirectoryControl
		{
			Users,
			JournalAccounts,
			Servers
		}

		public delegate void ConnectionEstablished_EventHandler(string domain, bool gc);
		public delegate void ConnectionClosed_EventHandler();
		public delegate void JournalAccount_EventHandler(object sender, JournalAccountEventArgs e);

		public event ConnectionEstablished_EventHandler ConnectionEstablished;
		public event ConnectionClosed_EventHandler ConnectionClosed;
		public event JournalAccount_EventHandler JournalAccountChange;

		private ActiveDirectoryControl _ControlActiveDirectory;
		/// <summary>
		/// Maps an object guid to true for a managed mailbox and false for a journal account. It is
		/// null while disconnected, which is exactly what Connected tests.
		/// </summary>
		private Dictionary<Guid, bool> _Managed;
		internal TextEdit txtDomain = new TextEdit();
		internal CheckEdit chkGlobalCatalog = new CheckEdit();
		internal SimpleButton cmdConnect = new SimpleButton();
		internal Panel panelView = new Panel();
		internal ActiveDirectoryTree Users = new ActiveDirectoryTree();
		internal ActiveDirectoryJournalAccounts JournalAccounts = new ActiveDirectoryJournalAccounts();
		internal ExchangeServers Servers = new ExchangeServers();

		public ActiveDirectory()
		{
			Panel panelTop = new Panel();
			panelTop.Dock = DockStyle.Top;
			panelTop.Height = 36;
			Label label = new Label();
			label.Text = "Domain";
			label.SetBounds(8, 10, 60, 20);
			txtDomain.SetBounds(70, 7, 200, 22);
			string[] domains = Vision.Tiers.Presentation.Logins.PTLogonScreen.GetDomainList();
			// Starts with the first domain the logon screen lists, or an empty box when it lists
			// none.
			txtDomain.Text = domains.Length > 0 ? domains[0] : "";
			chkGlobalCatalog.Properties.Caption = "Global catalog";
			chkGlobalCatalog.SetBounds(280, 7, 120, 22);
			cmdConnect.Text = "Connect";
			cmdConnect.SetBounds(405, 6, 90, 24);
			cmdConnect.Click += new EventHandler(cmdConnect_Click);
			panelTop.Controls.AddRange(new Control[] { label, txtDomain, chkGlobalCatalog, cmdConnect });
			panelView.Dock = DockStyle.Fill;
			// The Fill panel is added before the Top panel so that docking lays out the top bar
			// first and the view fills only the space below it.
			Controls.Add(panelView);
			Controls.Add(panelTop);

			Users.ParentControl = this;
			Users.JournalAccountChange += new JournalAccount_EventHandler(Users_JournalAccountChange);
			JournalAccounts.ParentControl = this;
			Servers.ParentControl = this;
			// Shows the Users view from the start. All three views are built once and kept, so
			// switching back to one keeps what it already holds.
			ControlActiveDirectory = ActiveDirectoryControl.Users;
		}

		public ActiveDirectoryControl ControlActiveDirectory
		{
			get { return _ControlActiveDirectory; }
			set
			{
				_ControlActiveDirectory = value;
				Control view = value == ActiveDirectoryControl.Users ? Users : value == ActiveDirectoryControl.JournalAccounts ? (Control)JournalAccounts : Servers;
				panelView.Controls.Clear();
				view.Dock = DockStyle.Fill;
				panelView.Controls.Add(view);
			}
		}

		internal bool Connected
		{
			get { return _Managed != null; }
		}

		/// <summary>
		/// Connecting reads the objects the database manages; the views then read the directory.
		/// A second click disconnects.
		/// </summary>
		internal void cmdConnect_Click(object sender, EventArgs e)
		{
			Cursor = Cursors.WaitCursor;
			try
			{
				if (Connected)
				{
					_Managed = null;
					if (ConnectionClosed != null)
					{
						ConnectionClosed();
					}
				}
				else
				{
					// States are loaded before ConnectionEstablished is raised, so views that load
					// on that event already see them. If loading throws, no event is raised.
					LoadStates();
					if (ConnectionEstablished != null)
					{
						ConnectionEstablished(txtDomain.Text, chkGlobalCatalog.Checked);
					}
				}
			}
			catch (Exception ex)
			{
				// Any failure leaves the control disconnected and shows the message. The inputs
				// and the button caption below are then set from Connected, whether or not an
				// error occurred.
				_Managed = null;
				MessageBox.Show(ex.Message);
			}
			// The domain and catalog inputs can only be changed while disconnected.
			txtDomain.Enabled = chkGlobalCatalog.Enabled = !Connected;
			cmdConnect.Text = Connected ? "Disconnect" : "Connect";
			Cursor = Cursors.Default;
		}

		/// <summary>
		/// The managed mailboxes of every domain (true) and the journal accounts (false).
		/// </summary>
		private void LoadStates()
		{
			Dictionary<Guid, bool> managed = new Dictionary<Guid, bool>();
			BTMBXManagement bt = new BTMBXManagement();
			foreach (DataRow domain in bt.GetActiveDirectoryDomains().Rows)
			{
				foreach (DataRow row in bt.GetActiveDirectoryManagableMailboxes(Convert.ToInt32(domain["Identifier"])).Rows)
				{
					managed[(Guid)row["Identifier"]] = true;
				}
			}
			// Journal objects are read after the mailboxes, so a guid found in both ends up false,
			// as a journal account.
			foreach (DataRow row in bt.NLGetADJournalingObjects().Rows)
			{
				managed[(Guid)row["Identifier"]] = false;
			}
			_Managed = managed;
		}

		internal System.Windows.Forms.CheckState DataBaseStateForADObject(ADObject adObject, out bool isJournal)
		{
			return DataBaseStateForADObject(adObject.ObjectGuid, out isJournal);
		}

		/// <summary>
		/// Checked for a managed mailbox; an object the database holds no state for follows its
		/// container (Indeterminate).
		/// </summary>
		internal System.Windows.Forms.CheckState DataBaseStateForADObject(Guid objectGuid, out bool isJournal)
		{
			bool managed;
			// isJournal is true only for a guid cached as false. A journal guid gives
			// Indeterminate with isJournal true, and a managed mailbox gives Checked with
			// isJournal false. An unknown guid, or any guid while disconnected, gives
			// Indeterminate with isJournal false, so Unchecked is never returned.
			isJournal = _Managed != null && _Managed.TryGetValue(objectGuid, out managed) && !managed;
			return _Managed != null && _Managed.TryGetValue(objectGuid, out managed) && managed ? System.Windows.Forms.CheckState.Checked : System.Windows.Forms.CheckState.Indeterminate;
		}

		private void Users_JournalAccountChange(object sender, JournalAccountEventArgs e)
		{
			if (_Managed != null)
			{
				// Updates the cache in place so later state queries see the new journal account
				// without a reload. The event is forwarded even while disconnected.
				_Managed[e.User.ADObject.ObjectGuid] = false;
			}
			if (JournalAccountChange != null)
			{
				JournalAccountChange(sender, e);
			}
		}
	}

	/// <summary>
	/// The Exchange servers of the connected domain: whether each is archived and how it is
	/// logged on to. Save writes the changed servers.
	/// </summary>
	internal class ExchangeServers : DevExpress.XtraEditors.XtraUserControl
	{
		private ActiveDirectory _Parent;
		internal ListView listServers = new ListView();
		internal ComboBoxEdit cboLogOnType = new ComboBoxEdit();
		internal SimpleButton cmdSave = new SimpleButton();

		public ExchangeServers()
		{
			listServers.View = View.Details;
			listServers.CheckBoxes = true;
			listServers.FullRowSelect = true;
			listServers.Columns.Add("Server", 200);
			listServers.Columns.Add("Log on", 120);
			listServers.Dock = DockStyle.Fill;
			listServers.ItemChecked += new ItemCheckedEventHandler(listServers_ItemChecked);
			listServers.SelectedIndexChanged += new EventHandler(listServers_SelectedIndexChanged);
			Panel panelBottom = new Panel();
			panelBottom.Dock = DockStyle.Bottom;
			panelBottom.Height = 36;
			Label label = new Label();
			label.Text = "Log on as";
			label.SetBounds(8, 10, 70, 20);
			cboLogOnType.SetBounds(80, 7, 150, 22);
			cboLogOnType.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
			cboLogOnType.Properties.Buttons.Add(new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo));
			cboLogOnType.Properties.Items.AddRange(Enum.GetNames(typeof(Vision.Common.Storage.ADExchangeServerLogOnType)));
			cboLogOnType.TextChanged += new EventHandler(cboLogOnType_TextChanged);
			cmdSave.Text = "Save";
			cmdSave.SetBounds(240, 6, 90, 24);
			cmdSave.Click += new EventHandler(cmdSave_Click);
			panelBottom.Controls.AddRange(new Control[] { label, cboLogOnType, cmdSave });
			Controls.Add(listServers);
			Controls.Add(panelBottom);
		}

		public ActiveDirectory ParentControl
		{
			get { return _Parent; }
			set
			{
				_Parent = value;
				// Each assignment adds these handlers again, so the parent is set once, as the
				// ActiveDirectory constructor does.
				_Parent.ConnectionEstablished += new ActiveDirectory.ConnectionEstablished_EventHandler(Parent_ConnectionEstablished);
				_Parent.ConnectionClosed += new ActiveDirectory.ConnectionClosed_EventHandler(Parent_ConnectionClosed);
			}
		}

		/// <summary>
		/// Every msExchExchangeServer object below the domain.
		/// </summary>
		private void Parent_ConnectionEstablished(string domain, bool gc)
		{
			// The prefix chooses a global-catalog or an LDAP path for the root built on the typed
			// domain; objects that are not ADExchangeServer are skipped.
			string prefix = gc ? "GC://" : "LDAP://";
			listServers.Items.Clear();
			foreach (ADObject found in new ADRoot(domain, domain, prefix).ExchangeServers)
			{
				ADExchangeServer server = found as ADExchangeServer;
				if (server != null)
				{
					ExchangeServer exchangeServer = new ExchangeServer(server);
					ListViewItem item = new ListViewItem(new string[] { exchangeServer.ToString(), exchangeServer.ExchangeServerLogOnType.ToString() });
					item.Tag = exchangeServer;
					item.Checked = exchangeServer.Enabled;
					listServers.Items.Add(item);
					// The directory object's dirty mark is cleared once the server is listed, so
					// the load itself leaves nothing marked unsaved.
					server.Dirty = false;
				}
			}
		}

		private void Parent_ConnectionClosed()
		{
			listServers.Items.Clear();
		}

		private ExchangeServer Selected
		{
			// Returns the first selected row's server, or null when no row is selected.
			get { return listServers.SelectedItems.Count > 0 ? (ExchangeServer)listServers.SelectedItems[0].Tag : null; }
		}

		private void listServers_ItemChecked(object sender, ItemCheckedEventArgs e)
		{
			ExchangeServer server = e.Item.Tag as ExchangeServer;
			// Writes only a real change, so a check event that repeats the current value leaves
			// the server untouched.
			if (server != null && server.Enabled != e.Item.Checked)
			{
				server.Enabled = e.Item.Checked;
			}
		}

		private void listServers_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (Selected != null)
			{
				// Showing the selection's type raises TextChanged, which writes nothing because
				// the text then matches the server's value.
				cboLogOnType.Text = Selected.ExchangeServerLogOnType.ToString();
			}
		}

		private void cboLogOnType_TextChanged(object sender, EventArgs e)
		{
			// Ignores empty text and text equal to the server's current type. Otherwise it parses
			// the name back to the enum, stores it on the server and shows it in the row's log-on
			// column.
			if (Selected != null && cboLogOnType.Text != "" && cboLogOnType.Text != Selected.ExchangeServerLogOnType.ToString())
			{
				Selected.ExchangeServerLogOnType = (Vision.Common.Storage.ADExchangeServerLogOnType)Enum.Parse(typeof(Vision.Common.Storage.ADExchangeServerLogOnType), cboLogOnType.Text);
				listServers.SelectedItems[0].SubItems[1].Text = cboLogOnType.Text;
			}
		}

		internal void cmdSave_Click(object sender, EventArgs e)
		{
			try
			{
				// Updates every listed server, changed or not. The first failure stops the loop
				// and shows its message: servers before it are written and clean, and those after
				// it are left as they were.
				foreach (ListViewItem item in listServers.Items)
				{
					ExchangeServer server = (ExchangeServer)item.Tag;
					server.Update();
					server.ADObject.Dirty = false;
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}
	}
}
