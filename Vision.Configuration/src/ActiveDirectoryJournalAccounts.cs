using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;

using DevExpress.XtraEditors;
using Vision.Tiers.Business.Management;
using Vision.Common.MBXManagement;
using Vision.Common.ActiveDirectory;
using Vision.Content.Management;

namespace Vision.Configuration {

	public class ActiveDirectoryJournalAccounts : DevExpress.XtraEditors.XtraUserControl {

		private ActiveDirectory _Parent;
		/// <summary>
		/// Keyed by the lower-cased DN, so DNs differing only in case count as one account; kept in
		/// step with the list items.
		/// </summary>
		private Hashtable  _JournalAccounts   = new Hashtable();
		/// <summary>
		/// Used by FillJournalAccounts when each AD object is loaded; Parent_ConnectionEstablished
		/// replaces it on every connect.
		/// </summary>
		private string     _ADConnectPrefix   = "LDAP://";
		private bool       _ControlEnabled    = false;

		private System.Windows.Forms.ListView listJournalAccounts;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.Panel panelTop;
		private DevExpress.XtraEditors.LabelControl labelControl3;
		private DevExpress.XtraEditors.LabelControl labelControl2;
		private System.ComponentModel.IContainer components = null;

		private string ADConnectPrefix {
			get { return _ADConnectPrefix; }
		}

		public bool ControlEnabled {
			// Only the list background changes, gray when false and white when true; the list
			// still takes input.
			set {
				_ControlEnabled = value;

				if (value == false) {
					listJournalAccounts.BackColor = Color.Gray;
				}
				else {
					listJournalAccounts.BackColor = Color.White;
				}
			}

			get { return _ControlEnabled; }
		}

		public ActiveDirectory ParentControl {
			// Each assignment adds all three handlers to the given parent, so it must be set
			// before that parent raises its connection events.
			set { 
				_Parent = value; 
				_Parent.ConnectionEstablished += new ActiveDirectory.ConnectionEstablished_EventHandler(Parent_ConnectionEstablished );
				_Parent.ConnectionClosed      += new ActiveDirectory.ConnectionClosed_EventHandler(Parent_ConnectionClosed);
				_Parent.JournalAccountChange  += new ActiveDirectory.JournalAccount_EventHandler(Parent_JournalAccountChange);
			}
			get { return _Parent; }
		}

		public ActiveDirectoryJournalAccounts() {
			InitializeComponent();
		}

		#region Inhalt der Methode "Dispose" abändern
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion
		#region Code hinzufügen Code für "InitializeComponent" ersetzen

		/// <summary>
		/// Required method for Windows Forms interface support. Do not change 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.listJournalAccounts = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.panelTop = new System.Windows.Forms.Panel();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.panelTop.SuspendLayout();
            this.SuspendLayout();
            // 
            // listJournalAccounts
            // 
            this.listJournalAccounts.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(245)))), ((int)(((byte)(241)))));
            this.listJournalAccounts.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
            this.listJournalAccounts.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listJournalAccounts.FullRowSelect = true;
            this.listJournalAccounts.LabelWrap = false;
            this.listJournalAccounts.Location = new System.Drawing.Point(0, 24);
            this.listJournalAccounts.MultiSelect = false;
            this.listJournalAccounts.Name = "listJournalAccounts";
            this.listJournalAccounts.Size = new System.Drawing.Size(304, 248);
            this.listJournalAccounts.TabIndex = 0;
            this.listJournalAccounts.UseCompatibleStateImageBehavior = false;
            this.listJournalAccounts.View = System.Windows.Forms.View.Details;
            this.listJournalAccounts.ItemActivate += new System.EventHandler(this.listJournalAccounts_ItemActivate);
            this.listJournalAccounts.SizeChanged += new System.EventHandler(this.listJournalAccounts_SizeChanged);
            this.listJournalAccounts.MouseUp += new System.Windows.Forms.MouseEventHandler(this.listJournalAccounts_MouseUp);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Name";
            this.columnHeader1.Width = 200;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "DN";
            this.columnHeader2.Width = 200;
            // 
            // panelTop
            // 
            this.panelTop.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(245)))), ((int)(((byte)(241)))));
            this.panelTop.Controls.Add(this.labelControl3);
            this.panelTop.Controls.Add(this.labelControl2);
            this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelTop.Location = new System.Drawing.Point(0, 0);
            this.panelTop.Name = "panelTop";
            this.panelTop.Size = new System.Drawing.Size(304, 24);
            this.panelTop.TabIndex = 6;
            // 
            // labelControl3
            // 
            this.labelControl3.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelControl3.Appearance.Options.UseFont = true;
            this.labelControl3.Location = new System.Drawing.Point(8, 8);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(83, 13);
            this.labelControl3.TabIndex = 3;
            this.labelControl3.Text = "Bold = Enabled";
            // 
            // labelControl2
            // 
            this.labelControl2.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelControl2.Appearance.Options.UseFont = true;
            this.labelControl2.Location = new System.Drawing.Point(104, 8);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(79, 13);
            this.labelControl2.TabIndex = 2;
            this.labelControl2.Text = "Italic = Disabled";
            // 
            // ActiveDirectoryJournalAccounts
            // 
            this.Appearance.BackColor = System.Drawing.SystemColors.Control;
            this.Appearance.Options.UseBackColor = true;
            this.Controls.Add(this.listJournalAccounts);
            this.Controls.Add(this.panelTop);
            this.Name = "ActiveDirectoryJournalAccounts";
            this.Size = new System.Drawing.Size(304, 272);
            this.panelTop.ResumeLayout(false);
            this.panelTop.PerformLayout();
            this.ResumeLayout(false);
        }
		#endregion

		#region EventHandler
		private void Parent_ConnectionEstablished(string domain, bool gc) {
			this.ControlEnabled = true;

			if (gc == false) _ADConnectPrefix = "LDAP://";
			else             _ADConnectPrefix = "GC://";

			FillJournalAccounts(domain);
		}

		private void Parent_ConnectionClosed() {
			// The list and the hashtable are cleared together so the duplicate check in
			// AddJournalAccount starts empty on the next connect.
			this.ControlEnabled = false;
			listJournalAccounts.Items.Clear();
			_JournalAccounts.Clear();
		}

		private void Parent_JournalAccountChange(object sender, JournalAccountEventArgs eventArgs) {
			// The account comes from the event's user alone, with no data row behind it.
			ActiveDirectoryJournalProperties acc = new ActiveDirectoryJournalProperties(eventArgs.User, null);
			AddJournalAccount(acc);
		}
		#endregion

		private void AddJournalAccount(ActiveDirectoryJournalProperties jc) 
		{
			// The entry is skipped when its DN is already known; adding "CN=J,DC=x" and then
			// "cn=j,dc=x" keeps only the first. The bold or italic font matches the legend labels.
			if (_JournalAccounts[jc.DN.ToLower()] == null) {
				_JournalAccounts[jc.DN.ToLower()] = jc;

				ListViewItem item = new ListViewItem(new string[] {jc.DisplayName, jc.DN});
				listJournalAccounts.Items.Add(item);
				item.Tag =jc;
				if (jc.Enabled == true) item.Font = new Font(item.Font.FontFamily.Name, item.Font.Size, FontStyle.Bold);
				else item.Font = new Font(item.Font.FontFamily.Name, item.Font.Size, FontStyle.Italic);
			}
		}

		private void FillJournalAccounts(string domain) {
			// Existing entries are dropped, then every journaling object is loaded and only rows
			// whose DomainName matches the domain, ignoring case, are kept.
			listJournalAccounts.Items.Clear();
			_JournalAccounts.Clear();

            BTMBXManagement mbm = new BTMBXManagement();


			DataTable dt = mbm.NLGetADJournalingObjects();

			foreach (DataRow dr in dt.Rows) {
				dr["Tag"].ToString();   

				if (domain.ToLower() == dr["DomainName"].ToString().ToLower()) 
				{

                    Guid objectGUID = (Guid)dr["Identifier"];
					ADUser adObject = (ADUser)ADObject.Initalize(objectGUID, domain, ADConnectPrefix);

					bool inherited;
					System.Windows.Forms.CheckState inheritedState = _Parent.DataBaseStateForADObject(objectGUID, out inherited);
					// When the AD lookup returns null, the properties are built from the data row
					// with a null management object.
					ADMBXManagementObject mbo = adObject != null ? new ADMBXManagementObject(adObject, inheritedState) : null;

					ActiveDirectoryJournalProperties jc = new ActiveDirectoryJournalProperties(mbo, dr);
					AddJournalAccount(jc);
				}
			}
		}

        private void listJournalAccounts_SizeChanged(object sender, EventArgs e) 
        {
			// For example, a 500-pixel list with a 200-pixel first column gives 297 for the DN
			// column, which never goes below 200.
			int width = listJournalAccounts.Width - listJournalAccounts.Columns[0].Width - 3;
			if (width > 200) {
				listJournalAccounts.Columns[1].Width = width;
			}
			else listJournalAccounts.Columns[1].Width = 200;
        }

		/// <summary>
		/// Also wired as the Properties menu handler. The dialog always opens on the general tab,
		/// and on Cancel with changes the earlier Enabled value is put back before the font is
		/// refreshed.
		/// </summary>
		private void listJournalAccounts_ItemActivate(object sender, EventArgs e) {
			if (listJournalAccounts.FocusedItem != null) {
				ListViewItem item = listJournalAccounts.FocusedItem;

				ActiveDirectoryJournalProperties jp = (ActiveDirectoryJournalProperties)item.Tag;
				jp.xtraTabControl1.SelectedTabPage = jp.tabGeneral;
				bool bEnabled = jp.Enabled;

				DialogResult result = jp.ShowDialog(this);
				if (result == DialogResult.Cancel && jp.Dirty) {
					jp.SetEnabled(bEnabled);
				}

				if (jp.Enabled == true) item.Font = new Font(item.Font.FontFamily.Name, item.Font.Size, FontStyle.Bold);
				else item.Font = new Font(item.Font.FontFamily.Name, item.Font.Size, FontStyle.Italic);
			}
		}

		private void listJournalAccounts_MouseUp(object sender, MouseEventArgs e) {
			// On each right-button release, the previous menu is disposed, and a new one is
			// attached only while an item has focus.
			if (e.Button == MouseButtons.Right) {
				if (listJournalAccounts.ContextMenu != null) {
					listJournalAccounts.ContextMenu.Dispose();
					listJournalAccounts.ContextMenu = null;
				}

				if (listJournalAccounts.FocusedItem != null) {
					ContextMenu c = new ContextMenu();
					c.MenuItems.Add("Remove from list", new EventHandler(this.DemoteJournalAccount_Clicked));
					c.MenuItems.Add("-");
					c.MenuItems.Add("Properties", new EventHandler(this.listJournalAccounts_ItemActivate));
					listJournalAccounts.ContextMenu = c;
				}
			}
		}

		private void DemoteJournalAccount_Clicked (object sender, EventArgs e) {
			this.Cursor = Cursors.WaitCursor;

			try {

				ListViewItem item = listJournalAccounts.FocusedItem;
                BTMBXManagement btmbm = new BTMBXManagement();

				ActiveDirectoryJournalProperties jc = item.Tag as ActiveDirectoryJournalProperties;
				// Accounts backed by an AD object get their journaling feature updated against the
				// object's parent GUID; all others are removed by GUID and domain identifier.
				if (jc.ADObject != null) {
					ADObject adObj = jc.ADObject.ADObject.OpenParent();

                    btmbm.NLUpdateJornalingFeature(jc.ADObject, adObj.ObjectGuid, false, false, Vision.Common.Storage.ADJournalAccountLogOnType.DontCreate);
				}
				else {
                    btmbm.RemoveJornalingAccount(jc.ObjectGUID, (int)jc.DomainID.Identifier);
				}

				// The item and its hashtable key are removed only when the call before them
				// succeeded; on an exception the message is shown, and the menu and cursor are
				// reset either way.
				item.Remove();
				_JournalAccounts.Remove(jc.DN.ToLower());

			} catch (Exception ex) {
				MessageBox.Show(ex.Message);
			}

			if (listJournalAccounts.ContextMenu != null) {
				listJournalAccounts.ContextMenu.Dispose();
				listJournalAccounts.ContextMenu = null;
			}

			this.Cursor = Cursors.Default;
		}
	}
}
