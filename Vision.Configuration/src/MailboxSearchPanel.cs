/*
 * MailboxSearchPanel hosts a StoreSearchGrids and keeps the last row reported by a
 * MailBoxManagementList's MailBoxSelected event. StoreHelper reads the key, identifier and source
 * columns from a store DataRow, or holds only a source when it is built without a row.
 */
using System;
using Vision.Common;
using Vision.Common.Storage;
using System.Data;

namespace Vision.Configuration
{
    public class MailboxSearchPanel : DevExpress.XtraEditors.XtraUserControl
    {
        #region Private variabiles...
        
        private DataRow _ActiveRow = null;
        private System.Windows.Forms.Panel panel1;
        private MailBoxManagementList _ManagementList = null;
        private StoreSearchGrids storeSearchGrids1;
        private DevExpress.XtraEditors.StyleController styleController1;
        private System.ComponentModel.IContainer components;

        #endregion

        /// <summary>
        /// The parent must be non-null, because the panel subscribes to its MailBoxSelected event
        /// here.
        /// </summary>
        public MailboxSearchPanel(MailBoxManagementList parent)
        {
            InitializeComponent();
            _ManagementList = parent;
            _ManagementList.MailBoxSelected +=new MailBoxManagementList.MailBoxSelected_EventHandler(ManagementList_MailBoxSelected);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panel1 = new System.Windows.Forms.Panel();
            this.storeSearchGrids1 = new StoreSearchGrids();
            this.styleController1 = new DevExpress.XtraEditors.StyleController(this.components);
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.styleController1)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.storeSearchGrids1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(576, 408);
            this.panel1.TabIndex = 0;
            // 
            // storeSearchGrids1
            // 
            this.storeSearchGrids1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.storeSearchGrids1.Location = new System.Drawing.Point(0, 0);
            this.storeSearchGrids1.Name = "storeSearchGrids1";
            this.storeSearchGrids1.Size = new System.Drawing.Size(576, 408);
            this.storeSearchGrids1.TabIndex = 0;
            // 
            // styleController1
            // 
            this.styleController1.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Style3D;
            this.styleController1.ButtonsStyle = DevExpress.XtraEditors.Controls.BorderStyles.Style3D;
            // 
            // MailboxSearchPanel
            // 
            this.Controls.Add(this.panel1);
            this.Name = "MailboxSearchPanel";
            this.Size = new System.Drawing.Size(576, 408);
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.styleController1)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Only the row is kept. forceRefresh is ignored.
        /// </summary>
        void ManagementList_MailBoxSelected(DataRow row, Boolean forceRefresh)
        {
            _ActiveRow = row;
        }
    }

    public class StoreHelper
    {

        private DataRow _Row = null;
        private StoreSource _Source;

        /// <summary>
        /// Gives Guid.Empty when there is no row. The StoreKey column must hold a boxed Guid.
        /// </summary>
        public Guid Key
        {
            get
            {
                if (_Row == null)
                    return Guid.Empty;

                return (Guid)_Row["StoreKey"];
            }
        }

        public ItemPrimaryKey2 Identifier
        {
            get
            {
                if (_Row == null)
                    return null;

                // This is a direct (int) cast, unlike the Convert.ToInt32 used by StoreID, so the
                // column must hold a boxed int.
                return new ItemPrimaryKey2((int)_Row["StoreIdentifier"]);
            }
        }

        /// <summary>
        /// A helper built from a row reads the source from that row. A helper built from a source
        /// returns the stored value.
        /// </summary>
        public StoreSource Source
        {
            get
            {
                if (_Row == null)
                    return _Source;

                return (StoreSource)Convert.ToInt32(_Row["StoreSource"]);
            }
        }

        public StoreHelper(DataRow row)
        {
            _Row = row;
        }

        public StoreHelper(StoreSource source)
        {
            _Source = source;
        }
    }
}
