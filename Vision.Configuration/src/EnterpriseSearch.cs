/*
 * A user control that docks a panel holding a "journaled only" checkbox above a StoreSearchGrids
 * control that fills the rest. Toggling the checkbox sets the grids' SearchJournaledMessages flag.
 * Selections the grids commit are re-raised through this control's own SelectionCommitToRevision
 * event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraNavBar;
using Vision.Common;
using Vision.Common.Identifiers;
using Vision.Content.Indexing.Searches;
using Vision.Tiers.Business;
using Vision.Tiers.Presentation;

namespace Vision.Configuration
{
	public class EnterpriseSearch : DevExpress.XtraEditors.XtraUserControl
	{

		
		private DevExpress.XtraEditors.CheckEdit chkOnlyJournaled;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private StoreSearchGrids storeSearchGrids1;
        private DevExpress.XtraEditors.PanelControl panelControl1;
        /// <summary>
        /// Raised with the same identifier list the inner grids passed to their own
        /// SelectionCommitToRevision event.
        /// </summary>
        public event MessageGrid.SelectionCommitToRevision_EventHandler SelectionCommitToRevision;

        public EnterpriseSearch()
        {
            InitializeComponent();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.chkOnlyJournaled = new DevExpress.XtraEditors.CheckEdit();
            this.storeSearchGrids1 = new StoreSearchGrids();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chkOnlyJournaled.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // panelControl1
            // 
            this.panelControl1.Controls.Add(this.chkOnlyJournaled);
            this.panelControl1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelControl1.Location = new System.Drawing.Point(0, 0);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new System.Drawing.Size(568, 32);
            this.panelControl1.TabIndex = 1;
            // 
            // chkOnlyJournaled
            // 
            this.chkOnlyJournaled.Location = new System.Drawing.Point(8, 8);
            this.chkOnlyJournaled.Name = "chkOnlyJournaled";
            // 
            // chkOnlyJournaled.Properties
            // 
            this.chkOnlyJournaled.Properties.Caption = "Search only journaled items";
            this.chkOnlyJournaled.Size = new System.Drawing.Size(160, 19);
            this.chkOnlyJournaled.TabIndex = 0;
            this.chkOnlyJournaled.CheckedChanged += new System.EventHandler(this.chkOnlyJournaled_CheckedChanged);
            // 
            // storeSearchGrids1
            // 
            this.storeSearchGrids1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.storeSearchGrids1.Location = new System.Drawing.Point(0, 32);
            this.storeSearchGrids1.Name = "storeSearchGrids1";
            this.storeSearchGrids1.Size = new System.Drawing.Size(568, 424);
            this.storeSearchGrids1.TabIndex = 0;
            this.storeSearchGrids1.SelectionCommitToRevision += new Vision.Configuration.MessageGrid.SelectionCommitToRevision_EventHandler(storeSearchGrids1_SelectionCommitToRevision);
            // 
            // EnterpriseSearch
            // 
            this.Controls.Add(this.storeSearchGrids1);
            this.Controls.Add(this.panelControl1);
            this.Name = "EnterpriseSearch";
            this.Size = new System.Drawing.Size(568, 456);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.chkOnlyJournaled.Properties)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// CheckedChanged fires only when the state changes, so until the user first toggles the
        /// box the grids keep whatever SearchJournaledMessages value they start with.
        /// </summary>
        private void chkOnlyJournaled_CheckedChanged(object sender, EventArgs e)
        {
          this.storeSearchGrids1.SearchJournaledMessages = this.chkOnlyJournaled.Checked;
        }

        private void storeSearchGrids1_SelectionCommitToRevision(System.Collections.Generic.List<Vision.Common.Identifiers.MessageShortTermIdentifier> entryID)
        {
          // With no subscribers the selection is dropped; the null check keeps an empty delegate
          // from being invoked.
          if (SelectionCommitToRevision != null)
            this.SelectionCommitToRevision(entryID);  
        }

    }

}
