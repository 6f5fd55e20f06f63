/*
 * Shows a fixed dialog for searching accounts in a chosen domain or server and picking them as
 * security identifiers. The constructor fills the domain box from PTLogonScreen.GetDomainList and
 * selects the first entry. Text changes cascade: a non-empty domain enables the search box, and
 * non-empty search text enables the Search button. Search, or Enter in the search box, opens an
 * LDAP directory entry and hands it with the filter flags to the embedded PTSecurityList. That
 * list holds the results and selection, and the List, Selected and MultiSelect properties pass
 * straight through to it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.DirectoryServices;
using System.Security.Principal;
using Vision.Tiers.Presentation.Logins;

namespace Vision.Configuration
{
	public class ADUserGroupLookup : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button cmdOK;
		private System.Windows.Forms.Button cmdCancel;
		private System.Windows.Forms.TextBox txtExternalAccountSearch;
		private System.Windows.Forms.Label lblDomainList;
		private System.Windows.Forms.ComboBox cboADList;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Button cmdSearch;
		private PTSecurityList ptSecurityList1;
		
		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private bool _OnlyMail = true;
		private bool _OnlyUsers = true;

		
		/// <summary>
		/// Read-only passthrough of the list's current selection, hidden from designer
		/// serialization so the designer does not try to persist it.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public List<SecurityIdentifier> Selected
		{
			get
			{
				return ptSecurityList1.Selected;
			}
		}

		public List<SecurityIdentifier> List
		{
			get
			{
				return ptSecurityList1.List;
			}
			set
			{
				ptSecurityList1.List = value;
			}
		}

		public bool MultiSelect
		{
			get
			{
				return ptSecurityList1.MultiSelect;
			}
			set
			{
				ptSecurityList1.MultiSelect = value;
			}
		}

		/// <summary>
		/// When onlyMail is true, onlyUsers is ignored and users-only is forced. Because the search
		/// passes !_OnlyUsers as the third Init argument, a mail lookup therefore never includes
		/// groups.
		/// </summary>
		public ADUserGroupLookup(bool onlyUsers, bool onlyMail) 
		{
			InitializeComponent();
			_OnlyMail = onlyMail;
			if (onlyMail)
			{
				_OnlyUsers = true;
			}
			else
			{
				_OnlyUsers = onlyUsers;
			}

            foreach (string domainName in PTLogonScreen.GetDomainList())
                cboADList.Items.Add(domainName);

			if (cboADList.Items.Count > 0)
				cboADList.SelectedIndex = 0;
		}

		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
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

		#region Vom Windows Form-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.txtExternalAccountSearch = new System.Windows.Forms.TextBox();
			this.cmdSearch = new System.Windows.Forms.Button();
			this.cmdOK = new System.Windows.Forms.Button();
			this.cmdCancel = new System.Windows.Forms.Button();
			this.lblDomainList = new System.Windows.Forms.Label();
			this.cboADList = new System.Windows.Forms.ComboBox();
			this.label3 = new System.Windows.Forms.Label();
			this.ptSecurityList1 = new Vision.Tiers.Presentation.Logins.PTSecurityList();
			this.SuspendLayout();
			// 
			// txtExternalAccountSearch
			// 
			this.txtExternalAccountSearch.Enabled = false;
			this.txtExternalAccountSearch.Location = new System.Drawing.Point(136, 40);
			this.txtExternalAccountSearch.Name = "txtExternalAccountSearch";
			this.txtExternalAccountSearch.Size = new System.Drawing.Size(272, 20);
			this.txtExternalAccountSearch.TabIndex = 0;
			this.txtExternalAccountSearch.TextChanged += new System.EventHandler(this.txtExternalAccountSearch_TextChanged);
			this.txtExternalAccountSearch.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtExternalAccountSearch_KeyDown);
			// 
			// cmdSearch
			// 
			this.cmdSearch.Enabled = false;
			this.cmdSearch.Location = new System.Drawing.Point(136, 64);
			this.cmdSearch.Name = "cmdSearch";
			this.cmdSearch.Size = new System.Drawing.Size(75, 23);
			this.cmdSearch.TabIndex = 2;
			this.cmdSearch.Text = "Search";
			this.cmdSearch.Click += new System.EventHandler(this.cmdSearch_Click);
			// 
			// cmdOK
			// 
			this.cmdOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.cmdOK.Location = new System.Drawing.Point(245, 304);
			this.cmdOK.Name = "cmdOK";
			this.cmdOK.Size = new System.Drawing.Size(75, 23);
			this.cmdOK.TabIndex = 4;
			this.cmdOK.Text = "OK";
			this.cmdOK.Click += new System.EventHandler(this.cmdOK_Click);
			// 
			// cmdCancel
			// 
			this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cmdCancel.Location = new System.Drawing.Point(333, 304);
			this.cmdCancel.Name = "cmdCancel";
			this.cmdCancel.Size = new System.Drawing.Size(75, 23);
			this.cmdCancel.TabIndex = 5;
			this.cmdCancel.Text = "Cancel";
			this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
			// 
			// lblDomainList
			// 
			this.lblDomainList.Location = new System.Drawing.Point(8, 8);
			this.lblDomainList.Name = "lblDomainList";
			this.lblDomainList.Size = new System.Drawing.Size(136, 23);
			this.lblDomainList.TabIndex = 13;
			this.lblDomainList.Text = "Domain or Server :";
			// 
			// cboADList
			// 
			this.cboADList.Location = new System.Drawing.Point(136, 8);
			this.cboADList.Name = "cboADList";
			this.cboADList.Size = new System.Drawing.Size(272, 21);
			this.cboADList.TabIndex = 1;
			this.cboADList.TextChanged += new System.EventHandler(this.cboADList_TextChanged);
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(8, 40);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(136, 23);
			this.label3.TabIndex = 15;
			this.label3.Text = "Search for :";
			// 
			// ptSecurityList1
			// 
			this.ptSecurityList1.Location = new System.Drawing.Point(8, 93);
			this.ptSecurityList1.MultiSelect = true;
			this.ptSecurityList1.Name = "ptSecurityList1";
			this.ptSecurityList1.Size = new System.Drawing.Size(400, 205);
			this.ptSecurityList1.TabIndex = 3;
			// 
			// ADUserGroupLookup
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(418, 335);
			this.Controls.Add(this.ptSecurityList1);
			this.Controls.Add(this.txtExternalAccountSearch);
			this.Controls.Add(this.cboADList);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.lblDomainList);
			this.Controls.Add(this.cmdOK);
			this.Controls.Add(this.cmdCancel);
			this.Controls.Add(this.cmdSearch);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ADUserGroupLookup";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "AD lookup";
			this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.ADUserGroupLookup_KeyPress);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private void cboADList_TextChanged(object sender, System.EventArgs e)
		{
			bool searchBoxEnable = false;
			if (cboADList.Text != "")
				searchBoxEnable = true;

			txtExternalAccountSearch.Enabled = searchBoxEnable;

			// Re-runs the search-text check so the Search button state matches the current text
			// after the domain changes; the handler ignores its arguments, so nulls are passed.
			txtExternalAccountSearch_TextChanged(null, null);
		}

		private void txtExternalAccountSearch_TextChanged(object sender, System.EventArgs e)
		{
			if (txtExternalAccountSearch.Text != "")
				cmdSearch.Enabled = true;
			else
				cmdSearch.Enabled = false;
		}

		private void cmdCancel_Click(object sender, System.EventArgs e)
		{
			base.Close();
		}

		private void cmdSearch_Click(object sender, System.EventArgs e)
		{
			Cursor = Cursors.WaitCursor;
			try
			{
				using (DirectoryEntry de = new DirectoryEntry("LDAP://" + cboADList.Text))
				{
					ptSecurityList1.Init(de, txtExternalAccountSearch.Text, !_OnlyUsers, _OnlyMail);
				}
			}
			catch(Exception ex)
			{
				// Any failure, such as an unreachable server, is shown as the full exception text,
				// and the cursor is reset afterwards.
				MessageBox.Show(ex.ToString());
			}
			Cursor = Cursors.Default;			
		}

		private void cmdOK_Click(object sender, System.EventArgs e)
		{
		}

		private void txtExternalAccountSearch_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter)
			{
				cmdSearch_Click(sender,e);
				e.SuppressKeyPress = true; // Pling-Ton unterdr?cken
			}
			else if (e.KeyCode == Keys.Escape)
			{
				// Escape is only marked handled here; closing is done by the form's KeyPress
				// handler, which receives keys first because KeyPreview is on.
				e.Handled = true;
			}
		}

		private void ADUserGroupLookup_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (e.KeyChar == 27) // Escape
			{
				Close();
				e.Handled = true; // Pling-Ton unterdr?cken
			}
		}
	}
}
