/*
 * Hosts one of two views in a single panel: a mailbox management view or a store search grid view.
 * Both views are created in the constructor. Switching views through ControlMailBox only changes
 * which one is docked. When a ManagementList is assigned, it is passed to the management view. A
 * mailbox selected in that list points the search grids at a store built from the selected row.
 * Its commit-to-revision events are re-raised through this control's own SelectionCommitToRevision
 * event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Vision.Common;
using DevExpress.XtraEditors;

namespace Vision.Configuration
{
	public class Mailboxes : DevExpress.XtraEditors.XtraUserControl
	{
		#region Private Members
			/// <summary>
			/// Backing delegate for the SelectionCommitToRevision event; it stays null until a
			/// handler is added.
			/// </summary>
			private MailBoxManagementList.SelectionCommitToRevision_EventHandler
				_SelectionCommitToRevision;

		#endregion

		/// <summary>
		/// The custom accessors lock on this instance so that adding and removing handlers at the
		/// same time cannot lose one.
		/// </summary>
		public event MailBoxManagementList.SelectionCommitToRevision_EventHandler
				SelectionCommitToRevision
		{
			add
			{
				lock (this)
				{
					_SelectionCommitToRevision = (MailBoxManagementList.SelectionCommitToRevision_EventHandler)
						System.Delegate.Combine(_SelectionCommitToRevision, value);
				}
			}
			remove
			{
				lock (this)
				{
					_SelectionCommitToRevision = (MailBoxManagementList.SelectionCommitToRevision_EventHandler)
						System.Delegate.Remove(_SelectionCommitToRevision, value);
				}
			}
		}

		#region Private/Protected Members
			private MailBoxControl _MailBoxControl;
			private MailBoxManagement _Management;
			private StoreSearchGrids _Searches;
			private MailBoxManagementList _ManagementList;
			private System.ComponentModel.Container components = null;
		#endregion

		#region Properties
			public MailBoxManagementList ManagementList
			{
				get
				{
					return _ManagementList;
				}
				// A null value reaches the management view first and then throws at the first
				// subscription below.
				set
				{
					_ManagementList = value;
					_Management.ManagementList = value;
					_ManagementList.MailBoxSelected += new MailBoxManagementList.MailBoxSelected_EventHandler(
						ManagementList_MailBoxSelected);
					_ManagementList.SelectionCommitToRevision += new
						MailBoxManagementList.SelectionCommitToRevision_EventHandler(
							ManagementList_SelectionCommitToRevision
							);
				}
			}

		/// <summary>
		/// Passes the entry IDs on unchanged to this control's subscribers and does nothing when
		/// there are none.
		/// </summary>
		private void ManagementList_SelectionCommitToRevision(
			List<StoreEntryID> entryID
			)
		{
			if (_SelectionCommitToRevision != null)
				_SelectionCommitToRevision(entryID);
		}

			public MailBoxManagement MailBoxManagement
			{
				get
				{
					return _Management;
				}
			}

			internal enum MailBoxControl
			{
				Management,
				Search
			}

			internal MailBoxControl ControlMailBox
			{
				get
				{
					return _MailBoxControl;
				}
				set
				{
					_MailBoxControl = value;
					// Clearing first keeps at most one view in the panel; a value outside the enum
					// leaves the panel empty.
					panelBottom.Controls.Clear();

					XtraUserControl control = null;
					switch (value)
					{
						case MailBoxControl.Management:
							control = _Management;
							break;
						case MailBoxControl.Search:
							control = _Searches;
							break;
					}
					if (control != null)
					{
						panelBottom.Controls.Add(control);

						control.TabIndex = 0;
						control.Dock = DockStyle.Fill;
					}
				}
			}
		#endregion

		public Mailboxes()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// *** Local Object Creation
				_Searches		= new StoreSearchGrids();
				_Management		= new MailBoxManagement();

				// Select Default Tab
				_Management.Enabled = false;
				// Going through the property rather than the field is what docks the disabled
				// management view into the panel.
				ControlMailBox = MailBoxControl.Management;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.panelBottom = new DevExpress.XtraEditors.PanelControl();
			((System.ComponentModel.ISupportInitialize)(this.panelBottom)).BeginInit();
			this.SuspendLayout();
			// 
			// panelBottom
			// 
			this.panelBottom.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelBottom.Location = new System.Drawing.Point(0, 0);
			this.panelBottom.Name = "panelBottom";
			this.panelBottom.Size = new System.Drawing.Size(448, 368);
			this.panelBottom.TabIndex = 0;
			this.panelBottom.Text = "panelControl1";
			// 
			// Mailboxes
			// 
			this.Controls.Add(this.panelBottom);
			this.Name = "Mailboxes";
			this.Size = new System.Drawing.Size(448, 368);
			((System.ComponentModel.ISupportInitialize)(this.panelBottom)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Each selection replaces the search grids' store with a new one built from the row;
		/// forceRefresh is not read here.
		/// </summary>
		private void ManagementList_MailBoxSelected(
        DataRow row, bool forceRefresh
            )
		{
			_Searches.Store = new StoreHelper(row);
		}

		private DevExpress.XtraEditors.PanelControl panelBottom;
	}
}
