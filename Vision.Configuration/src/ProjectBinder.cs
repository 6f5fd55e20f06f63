/*
 * Lets a user pick a database on the server, connect to it, and maintain its list of managers
 * shown in a PTSecurityList. The combo's button fills it with database names, typing a name
 * enables Connect, and Connect loads every manager SID through Managers.GetAll. While connected
 * the database combo is locked and Add and Remove act on that database. Add takes accounts from an
 * ADUserGroupLookup dialog and inserts them, and Remove deletes the accounts selected in the list.
 * Each handler builds its connection string anew from cboDatabase.Text and shows any exception in
 * a message box.
 */
using System;
using System.Data;
using System.Drawing;
using System.ComponentModel;
using System.Collections.Generic;
using System.Security.Principal;
using System.Windows.Forms;

using Vision.Common;
using Vision.Tiers.Business;
using Vision.Tiers.Business.Administration;
using Vision.Tiers.Business.CLR;
using Vision.Tiers.Presentation.Controller;

using Vision.Configuration.PB;

namespace Vision.Configuration
{
	public class ProjectBinder : DevExpress.XtraEditors.XtraUserControl
	{
		private System.Windows.Forms.Panel panel1;
		private DevExpress.XtraEditors.LabelControl labelControl5;
		private DevExpress.XtraEditors.ComboBoxEdit cboDatabase;
		private DevExpress.XtraEditors.LabelControl labelControl3;
		private DevExpress.XtraEditors.SimpleButton cmdRemoveAccount;
		private DevExpress.XtraEditors.SimpleButton cmdAddAccount;
		private DevExpress.XtraEditors.LabelControl labelControl4;
		private DevExpress.XtraEditors.StyleController styleController1;
		private DevExpress.XtraEditors.SimpleButton cmdConnect;
		private Vision.Tiers.Presentation.Logins.PTSecurityList ptSecurityList1;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Only builds the controls; Add, Remove and Connect start disabled until a database name
		/// is typed and a connection is made.
		/// </summary>
		public ProjectBinder()
		{
			InitializeComponent();
			
		}
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			this.panel1 = new System.Windows.Forms.Panel();
			this.cmdConnect = new DevExpress.XtraEditors.SimpleButton();
			this.styleController1 = new DevExpress.XtraEditors.StyleController(this.components);
			this.cmdRemoveAccount = new DevExpress.XtraEditors.SimpleButton();
			this.cmdAddAccount = new DevExpress.XtraEditors.SimpleButton();
			this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
			this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
			this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
			this.cboDatabase = new DevExpress.XtraEditors.ComboBoxEdit();
			this.ptSecurityList1 = new Vision.Tiers.Presentation.Logins.PTSecurityList();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.styleController1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cboDatabase.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.ptSecurityList1);
			this.panel1.Controls.Add(this.cmdConnect);
			this.panel1.Controls.Add(this.cmdRemoveAccount);
			this.panel1.Controls.Add(this.cmdAddAccount);
			this.panel1.Controls.Add(this.labelControl4);
			this.panel1.Controls.Add(this.labelControl3);
			this.panel1.Controls.Add(this.labelControl5);
			this.panel1.Controls.Add(this.cboDatabase);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(584, 328);
			this.panel1.TabIndex = 0;
			// 
			// cmdConnect
			// 
			this.cmdConnect.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
			this.cmdConnect.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.Style3D;
			this.cmdConnect.Enabled = false;
			this.cmdConnect.Location = new System.Drawing.Point(496, 40);
			this.cmdConnect.Name = "cmdConnect";
			this.cmdConnect.Size = new System.Drawing.Size(75, 23);
			this.cmdConnect.StyleController = this.styleController1;
			this.cmdConnect.TabIndex = 1;
			this.cmdConnect.Text = "&Connect";
			this.cmdConnect.Click += new System.EventHandler(this.cmdConnect_Click);
			// 
			// styleController1
			// 
			this.styleController1.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Style3D;
			this.styleController1.ButtonsStyle = DevExpress.XtraEditors.Controls.BorderStyles.Style3D;
			// 
			// cmdRemoveAccount
			// 
			this.cmdRemoveAccount.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.Style3D;
			this.cmdRemoveAccount.Enabled = false;
			this.cmdRemoveAccount.Location = new System.Drawing.Point(96, 229);
			this.cmdRemoveAccount.Name = "cmdRemoveAccount";
			this.cmdRemoveAccount.Size = new System.Drawing.Size(75, 23);
			this.cmdRemoveAccount.StyleController = this.styleController1;
			this.cmdRemoveAccount.TabIndex = 5;
			this.cmdRemoveAccount.Text = "&Remove";
			this.cmdRemoveAccount.Click += new System.EventHandler(this.cmdRemoveAccount_Click);
			// 
			// cmdAddAccount
			// 
			this.cmdAddAccount.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.Style3D;
			this.cmdAddAccount.Enabled = false;
			this.cmdAddAccount.Location = new System.Drawing.Point(8, 229);
			this.cmdAddAccount.Name = "cmdAddAccount";
			this.cmdAddAccount.Size = new System.Drawing.Size(75, 23);
			this.cmdAddAccount.StyleController = this.styleController1;
			this.cmdAddAccount.TabIndex = 4;
			this.cmdAddAccount.Text = "&Add";
			this.cmdAddAccount.Click += new System.EventHandler(this.cmdAddAccount_Click);
			// 
			// labelControl4
			// 
			this.labelControl4.Location = new System.Drawing.Point(8, 96);
			this.labelControl4.Name = "labelControl4";
			this.labelControl4.Size = new System.Drawing.Size(54, 13);
			this.labelControl4.TabIndex = 21;
			this.labelControl4.Text = "Managers :";
			// 
			// labelControl3
			// 
			this.labelControl3.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.labelControl3.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
			this.labelControl3.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Style3D;
			this.labelControl3.Location = new System.Drawing.Point(8, 72);
			this.labelControl3.Name = "labelControl3";
			this.labelControl3.Size = new System.Drawing.Size(550, 4);
			this.labelControl3.TabIndex = 15;
			// 
			// labelControl5
			// 
			this.labelControl5.Appearance.Options.UseTextOptions = true;
			this.labelControl5.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
			this.labelControl5.Location = new System.Drawing.Point(8, 8);
			this.labelControl5.Name = "labelControl5";
			this.labelControl5.Size = new System.Drawing.Size(53, 13);
			this.labelControl5.TabIndex = 8;
			this.labelControl5.Text = "Database :";
			// 
			// cboDatabase
			// 
			this.cboDatabase.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.cboDatabase.Location = new System.Drawing.Point(80, 8);
			this.cboDatabase.Name = "cboDatabase";
			this.cboDatabase.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Style3D;
			this.cboDatabase.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
																											   new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.cboDatabase.Size = new System.Drawing.Size(496, 22);
			this.cboDatabase.StyleController = this.styleController1;
			this.cboDatabase.TabIndex = 0;
			this.cboDatabase.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.cboDatabase_ButtonClick);
			this.cboDatabase.TextChanged += new System.EventHandler(this.cboDatabase_TextChanged);
			// 
			// ptSecurityList1
			// 
			this.ptSecurityList1.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.ptSecurityList1.Location = new System.Drawing.Point(8, 115);
			this.ptSecurityList1.Name = "ptSecurityList1";
			this.ptSecurityList1.Size = new System.Drawing.Size(568, 108);
			this.ptSecurityList1.TabIndex = 22;
			// 
			// ProjectBinder
			// 
			this.Controls.Add(this.panel1);
			this.Name = "ProjectBinder";
			this.Size = new System.Drawing.Size(584, 328);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.styleController1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cboDatabase.Properties)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		private void cmdAddAccount_Click(object sender, System.EventArgs e)
		{
		    // Every exception is caught below, so the cursor reset after the catch still runs.
		    this.Cursor = Cursors.WaitCursor;
			try
			{
				ADUserGroupLookup lookup = new ADUserGroupLookup(false,false);
				DialogResult r = lookup.ShowDialog(this);

				if(r==DialogResult.OK)
				{

					// Each selected account is inserted and then added to the list. An exception
					// stops the loop, leaving accounts already handled in both the database and
					// the list.
					foreach(System.Security.Principal.SecurityIdentifier sid in lookup.Selected)
					{
						Vision.Configuration.DatabaseConnectionString connect = new DatabaseConnectionString();
						connect.Database = cboDatabase.Text;
						string cs = connect.ToString();

						Managers manager = new Managers(cs);

							System.Security.Principal.SecurityIdentifier managerSid = sid;
							int identifier = 0;
							// The account recorded as the one who added the manager is a
							// WindowsIdentifier built with no arguments.
							manager.Add(managerSid, new Vision.Common.WindowsIdentifier(), out identifier);

							ptSecurityList1.Add(sid);
					}
				}
			}
			catch(Exception xe)
			{
				MessageBox.Show(xe.Message);
			}
			this.Cursor = Cursors.Default;
		}

		private void cboDatabase_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
		{

			this.Cursor = Cursors.WaitCursor;
			try
			{
				// Database is left unset here, so the connection string reaches the server itself
				// to list its databases.
				Vision.Configuration.DatabaseConnectionString connect = new DatabaseConnectionString();
				string cs = connect.ToString();

				string[] dbs = MSSqlDatabases.GetDatabaseNames(cs);

				foreach(string s in dbs)
				{
					// Names already in the combo are skipped, so clicking the button again adds no
					// duplicates.
					if(!cboDatabase.Properties.Items.Contains(s))
					{
						cboDatabase.Properties.Items.Add(s);
					}
				}
			}
			catch(Exception xe)
			{
				MessageBox.Show(xe.Message);
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

		private void cboDatabase_TextChanged(object sender, System.EventArgs e)
		{
			// Connect can only be clicked while a database name is present.
			if(cboDatabase.Text!="")
			{
				cmdConnect.Enabled = true;
			}
			else
			{
				cmdConnect.Enabled = false;
			}
		}

		private void cmdConnect_Click(object sender, System.EventArgs e)
		{
	   		this.Cursor = Cursors.WaitCursor;
			try
			{
				// Tag doubles as the connection flag: null means disconnected, any object means
				// connected, and the button text flips with it.
				if(cmdConnect.Tag==null)
				{
					Vision.Configuration.DatabaseConnectionString connect = new DatabaseConnectionString();
					connect.Database = cboDatabase.Text;
					string cs = connect.ToString();
					
					// Nothing in the control changes unless CanConnect succeeds; otherwise only a
					// message is shown.
					if(MSSqlDatabases.CanConnect(cs))
					{

						Managers manager = new Vision.Configuration.PB.Managers(cs);
						DataTable d = manager.GetAll();

						List<SecurityIdentifier> l = new List<SecurityIdentifier>();
						foreach(DataRow r in d.Rows)
						{
							try
							{
								// A row whose SID bytes do not form a valid SecurityIdentifier is
								// skipped, so the remaining managers still load.
								l.Add(new SecurityIdentifier((byte[])r["SID"],0));

							}
							catch
							{
							}
						}

						ptSecurityList1.List = l;


						cmdConnect.Text = "&Disconnect";
						cmdConnect.Tag = new object();
						// The combo is locked while connected, so the Add and Remove handlers,
						// which read cboDatabase.Text, act on the same database that was loaded.
						cboDatabase.Enabled = false;
						cmdAddAccount.Enabled = true;
						cmdRemoveAccount.Enabled = true;
					}
					else
					{
						MessageBox.Show("Unable to connect!");
					}

				}
				else
				{
					// Disconnecting only resets the controls and empties the list; no database
					// call is made.
					cmdConnect.Text = "&Connect";
					cmdConnect.Tag = null;
					cboDatabase.Enabled = true;
					cmdAddAccount.Enabled = false;
					cmdRemoveAccount.Enabled = false;
					ptSecurityList1.List = new List<SecurityIdentifier>();
				}
			}
			catch(Exception xe)
			{
				MessageBox.Show(xe.Message);
			}
			this.Cursor = Cursors.Default;
		}

		private void cmdRemoveAccount_Click(object sender, System.EventArgs e)
		{
		    this.Cursor = Cursors.WaitCursor;
			try
			{
				// Each selected SID is removed from the manager table through its SID row and then
				// from the list. A SID with no row in the SID table is still deleted from the
				// list.
				foreach(System.Security.Principal.SecurityIdentifier sid in this.ptSecurityList1.Selected)
				{
					Vision.Configuration.DatabaseConnectionString connect = new DatabaseConnectionString();
					connect.Database = cboDatabase.Text;
					string cs = connect.ToString();

					Managers manager = new Managers(cs);

					manager.Remove(sid);

					ptSecurityList1.Delete(sid);
				}
			}
			catch(Exception xe)
			{
				MessageBox.Show(xe.Message);
			}
			this.Cursor = Cursors.Default;
		}

	}
}
