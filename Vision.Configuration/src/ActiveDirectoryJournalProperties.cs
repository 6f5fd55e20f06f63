/*
 * Shows and edits the journaling settings of one directory account in a two-tab dialog. The
 * settings are archiving on or off, logon source, delete after import, the low-priority and
 * disabled time windows, and the last-processed date. The constructor stores the directory object
 * and its row, then Init loads the saved settings through BTMBXManagement by object GUID and
 * copies them into backing fields and editors. Each editor change handler writes through a
 * property setter, which raises the Dirty flag held on the ADMBXManagementObject, and
 * CheckForDirtyApply enables Apply from that flag. Apply and OK call UpdateAccount, which saves
 * only when dirty and then clears the flag; with no resolved directory object, identity values
 * come from the DataRow instead.
 */
using System;
using System.Data;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.DirectoryServices;
using DevExpress.XtraEditors;

using Vision.Common;
using Vision.Common.ActiveDirectory;
using Vision.Common.MBXManagement;
using Vision.Common.Storage;

using Vision.Tiers.Business.Management;

namespace Vision.Configuration
{
    public class ActiveDirectoryJournalProperties : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// Previous task date
        /// </summary>
        private DateTime _LastProcessed = System.DateTime.MinValue;

        /// <summary>
        /// "00:00" for both start and end is the value the clear buttons restore.
        /// </summary>
        private string _LowPriorityStart = "00:00";
        /// <summary>
        /// Times are held as strings produced by Common.ParseTimeToString, and Common.ParseTimeDate
        /// turns them back into editor times.
        /// </summary>
        private string _LowPriorityEnd = "00:00";
        private string _DisabledStart = "00:00";
        private string _DisabledEnd = "00:00";

        /// <summary>
        /// Stays false unless Init finds a non-null DeleteItemsAfterImport column.
        /// </summary>
        private bool _DeleteItemsAfterImport = false;

        /// <summary>
        /// May be null for an unresolved account; DN, Label, ObjectGUID and Dirty then fall back to
        /// _ObjectRow or to fixed values.
        /// </summary>
        private ADMBXManagementObject _ADObject;
        /// <summary>
        /// Read for its Tag, Identifier and ADDomainID columns.
        /// </summary>
        private DataRow _ObjectRow;

        /// <summary>
        /// Left false when Init finds no journaling row or a null Enabled column.
        /// </summary>
        private bool _Enabled;
        /// <summary>
        /// This default matches the designer state of chkServerSettingsForLogin, whose EditValue
        /// starts as true.
        /// </summary>
        private ADJournalAccountLogOnType _LogonType = ADJournalAccountLogOnType.FromServer;

        internal DevExpress.XtraTab.XtraTabControl xtraTabControl1;
        internal DevExpress.XtraTab.XtraTabPage tabGeneral;
        private DevExpress.XtraTab.XtraTabPage tabFeatures;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.CheckEdit chkEnable;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.TimeEdit timeLowPriorityFrom;
        private DevExpress.XtraEditors.LabelControl labelControl6;
        private DevExpress.XtraEditors.TimeEdit timeDisabledTo;
        private DevExpress.XtraEditors.TimeEdit timeDisabledFrom;
        private DevExpress.XtraEditors.LabelControl labelControl7;
        private DevExpress.XtraEditors.LabelControl labelControl5;
        private DevExpress.XtraEditors.LabelControl labelControl4;
        private DevExpress.XtraEditors.TimeEdit timeLowPriorityTo;
        private DevExpress.XtraEditors.LabelControl labelControl8;
        private DevExpress.XtraEditors.SimpleButton cmdOK;
        private DevExpress.XtraEditors.SimpleButton cmdCancel;
        private DevExpress.XtraEditors.SimpleButton cmdApply;
        private DevExpress.XtraEditors.CheckEdit chkJournalDeleteAfterImport;
        private DevExpress.XtraEditors.SimpleButton cmdLowPriorityClear;
        private DevExpress.XtraEditors.SimpleButton cmdDisabledClear;
        private DevExpress.XtraEditors.SimpleButton cmdLastProcessedClear;
        private System.Windows.Forms.Panel panel1;
        private DevExpress.XtraEditors.StyleController styleController1;
        private DevExpress.XtraEditors.TextEdit txtADObjectName;
        private DevExpress.XtraEditors.TextEdit txtLastProcessed;
        private DevExpress.XtraEditors.CheckEdit chkServerSettingsForLogin;
        /// <summary>
        /// Owns styleController1 and is disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Setting the checkbox raises its change handler, which also assigns Enabled; the second
        /// assignment carries the same value.
        /// </summary>
        internal void SetEnabled(bool enabled)
        {
            chkEnable.Checked = enabled;
            Enabled = enabled;
        }

        /// <summary>
        /// This setter goes through Dirty, which tolerates a missing directory object, as do the
        /// other setters.
        /// </summary>
        internal bool Enabled 
        {
            get{ return _Enabled;}
            set
            {
                // The value is compared before it is stored, so assigning an equal value leaves
                // the flag alone; these setters only raise the flag, and UpdateAccount clears it
                // after a save.
                if(_Enabled != value)
                    Dirty = true;

                _Enabled = value;
            }
        }

        /// <summary>
        /// Set by chkLogonType_CheckedChanged and passed to NLUpdateJornalingFeature by Save.
        /// </summary>
        internal ADJournalAccountLogOnType LogOnType
        {
            get { return _LogonType; }
            set
            {
                if (_LogonType != value)
                    Dirty = true;

                _LogonType = value;
            }
        }

        internal string LowPriorityStart 
        {
            get {return _LowPriorityStart;}
            set
            {
                if(_LowPriorityStart != value)
                    Dirty = true;

                _LowPriorityStart = value;
            }
        }

        internal string LowPriorityEnd 
        {
            get{return _LowPriorityEnd;}
            set
            {
                if(_LowPriorityEnd != value)
                    Dirty = true;

                _LowPriorityEnd = value;
            }
        }

        internal string DisabledStart
        {
            get {return _DisabledStart;}
            set
            {
                if(_DisabledStart != value)
                    Dirty = true;

                _DisabledStart = value;
            }
        }

        internal string DisabledEnd 
        {
            get{return _DisabledEnd;}
            set
            {
                if(_DisabledEnd != value)
                    Dirty = true;

                _DisabledEnd = value;
            }
        }

        internal bool DeleteItemsAfterImport
        {
            get{return _DeleteItemsAfterImport;}
            set
            {
                if(_DeleteItemsAfterImport != value)
                    Dirty = true;

                _DeleteItemsAfterImport = value;
            }
        }

        /// <summary>
        /// DateTime equality compares ticks only, so a value that differs only in Kind does not
        /// count as a change.
        /// </summary>
        internal DateTime LastProcessed
        {
            get{return _LastProcessed;}
            set
            {
                if(_LastProcessed != value)
                    Dirty = true;

                _LastProcessed = value;
            }
        }

        /// <summary>
        /// Read-only; CheckForDirtyApply reads it to decide whether Apply follows the dirty flag.
        /// </summary>
        internal ADMBXManagementObject ADObject
        {
            get
            {
                return _ADObject;
            }
        }

        /// <summary>
        /// The directory object is cast to ADUser, so this property expects a user object.
        /// </summary>
        public string DisplayName 
        {
            get
            {
                // For an unresolved account the label text is returned, for example a Tag of
                // "jdoe" gives "jdoe - Unresolved".
                if(_ADObject == null)
                    return this.Label;

                return ((ADUser)_ADObject.ADObject).DisplayName;
            }
        }

        public string DN  
        {
            get
            {
                // Init puts this value in txtADObjectName, so an unresolved account shows its
                // label there and in ToString.
                if(_ADObject == null)
                    return this.Label;

                return _ADObject.ADObject.DN;
            }
        }
        
        /// <summary>
        /// An unresolved account is labelled from the Tag column of its row.
        /// </summary>
        public string Label 
        {
            get
            {
                // This path dereferences _ObjectRow, so an unresolved account needs a row.
                if(_ADObject == null)
                    return _ObjectRow["Tag"].ToString() + " - Unresolved";

                return _ADObject.ToString();
            }
        }
        
        /// <summary>
        /// With no resolved directory object the form always reports itself dirty, and setting the
        /// flag does nothing.
        /// </summary>
        public bool Dirty
        {
            get
            {
                if(_ADObject == null) return true;

                return _ADObject.Dirty;
            }
            set
            {
                if(_ADObject != null)
                    _ADObject.Dirty = value;
            }
        }
        
        /// <summary>
        /// An unresolved account takes its GUID from the Identifier column of its row.
        /// </summary>
        public Guid ObjectGUID
        {
            get
            {
                if(_ADObject == null)
                    return (Guid)_ObjectRow["Identifier"];
                else
                    return this._ADObject.ADObject.ObjectGuid;
            }
        }
        
        /// <summary>
        /// Without a row there is no domain key, and null is returned.
        /// </summary>
        public ItemPrimaryKey2 DomainID
        {
            get
            {
                if(_ObjectRow == null) return null;

                // Convert.ToInt32 takes a numeric value or numeric string; a DBNull column throws
                // InvalidCastException.
                return new ItemPrimaryKey2(Convert.ToInt32(_ObjectRow["ADDomainID"]));
            }
        }

        #region Initialization

        /// <summary>
        /// Both references are stored before Init runs, because Init reads DN and ObjectGUID, which
        /// fall back to the row only when the directory object is null.
        /// </summary>
        internal ActiveDirectoryJournalProperties(ADMBXManagementObject obj, DataRow row)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            _ADObject = obj;
            _ObjectRow = row;
            Init(obj, row);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Wires each editor's change event to a handler that copies its value into a property.
        /// cmdApply starts disabled, cmdCancel carries DialogResult.Cancel, and the four time
        /// editors start at midnight with the short time mask "t".
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.cmdOK = new DevExpress.XtraEditors.SimpleButton();
            this.styleController1 = new DevExpress.XtraEditors.StyleController(this.components);
            this.cmdCancel = new DevExpress.XtraEditors.SimpleButton();
            this.cmdApply = new DevExpress.XtraEditors.SimpleButton();
            this.xtraTabControl1 = new DevExpress.XtraTab.XtraTabControl();
            this.tabGeneral = new DevExpress.XtraTab.XtraTabPage();
            this.chkServerSettingsForLogin = new DevExpress.XtraEditors.CheckEdit();
            this.txtLastProcessed = new DevExpress.XtraEditors.TextEdit();
            this.txtADObjectName = new DevExpress.XtraEditors.TextEdit();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.chkEnable = new DevExpress.XtraEditors.CheckEdit();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.cmdLastProcessedClear = new DevExpress.XtraEditors.SimpleButton();
            this.tabFeatures = new DevExpress.XtraTab.XtraTabPage();
            this.cmdDisabledClear = new DevExpress.XtraEditors.SimpleButton();
            this.cmdLowPriorityClear = new DevExpress.XtraEditors.SimpleButton();
            this.labelControl8 = new DevExpress.XtraEditors.LabelControl();
            this.timeLowPriorityFrom = new DevExpress.XtraEditors.TimeEdit();
            this.labelControl6 = new DevExpress.XtraEditors.LabelControl();
            this.timeDisabledTo = new DevExpress.XtraEditors.TimeEdit();
            this.timeDisabledFrom = new DevExpress.XtraEditors.TimeEdit();
            this.labelControl7 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.timeLowPriorityTo = new DevExpress.XtraEditors.TimeEdit();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.chkJournalDeleteAfterImport = new DevExpress.XtraEditors.CheckEdit();
            this.panel1 = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.styleController1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xtraTabControl1)).BeginInit();
            this.xtraTabControl1.SuspendLayout();
            this.tabGeneral.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chkServerSettingsForLogin.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtLastProcessed.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtADObjectName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkEnable.Properties)).BeginInit();
            this.tabFeatures.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.timeLowPriorityFrom.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeDisabledTo.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeDisabledFrom.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeLowPriorityTo.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkJournalDeleteAfterImport.Properties)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // cmdOK
            // 
            this.cmdOK.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.Style3D;
            this.cmdOK.Location = new System.Drawing.Point(24, 224);
            this.cmdOK.Name = "cmdOK";
            this.cmdOK.Size = new System.Drawing.Size(75, 23);
            this.cmdOK.StyleController = this.styleController1;
            this.cmdOK.TabIndex = 1;
            this.cmdOK.Text = "&OK";
            this.cmdOK.Click += new System.EventHandler(this.cmdOK_Click);
            // 
            // styleController1
            // 
            this.styleController1.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Style3D;
            this.styleController1.ButtonsStyle = DevExpress.XtraEditors.Controls.BorderStyles.Style3D;
            // 
            // cmdCancel
            // 
            this.cmdCancel.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.Style3D;
            this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cmdCancel.Location = new System.Drawing.Point(104, 224);
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.Size = new System.Drawing.Size(75, 23);
            this.cmdCancel.StyleController = this.styleController1;
            this.cmdCancel.TabIndex = 2;
            this.cmdCancel.Text = "&Cancel";
            this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
            // 
            // cmdApply
            // 
            this.cmdApply.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.Style3D;
            this.cmdApply.Enabled = false;
            this.cmdApply.Location = new System.Drawing.Point(184, 224);
            this.cmdApply.Name = "cmdApply";
            this.cmdApply.Size = new System.Drawing.Size(75, 23);
            this.cmdApply.StyleController = this.styleController1;
            this.cmdApply.TabIndex = 3;
            this.cmdApply.Text = "&Apply";
            this.cmdApply.Click += new System.EventHandler(this.cmdApply_Click);
            // 
            // xtraTabControl1
            // 
            this.xtraTabControl1.Appearance.BackColor = System.Drawing.SystemColors.Control;
            this.xtraTabControl1.Appearance.Options.UseBackColor = true;
            this.xtraTabControl1.Location = new System.Drawing.Point(8, 8);
            this.xtraTabControl1.Name = "xtraTabControl1";
            this.xtraTabControl1.PageImagePosition = DevExpress.XtraTab.TabPageImagePosition.Far;
            this.xtraTabControl1.PaintStyleName = "Standard";
            this.xtraTabControl1.SelectedTabPage = this.tabGeneral;
            this.xtraTabControl1.Size = new System.Drawing.Size(256, 208);
            this.xtraTabControl1.TabIndex = 0;
            this.xtraTabControl1.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.tabGeneral,
            this.tabFeatures});
            this.xtraTabControl1.Text = "xtraTabControl1";
            // 
            // tabGeneral
            // 
            this.tabGeneral.Appearance.PageClient.BackColor = System.Drawing.SystemColors.Control;
            this.tabGeneral.Appearance.PageClient.Options.UseBackColor = true;
            this.tabGeneral.Controls.Add(this.chkServerSettingsForLogin);
            this.tabGeneral.Controls.Add(this.txtLastProcessed);
            this.tabGeneral.Controls.Add(this.txtADObjectName);
            this.tabGeneral.Controls.Add(this.labelControl2);
            this.tabGeneral.Controls.Add(this.chkEnable);
            this.tabGeneral.Controls.Add(this.labelControl1);
            this.tabGeneral.Controls.Add(this.cmdLastProcessedClear);
            this.tabGeneral.Name = "tabGeneral";
            this.tabGeneral.Size = new System.Drawing.Size(252, 184);
            this.tabGeneral.Text = "General";
            // 
            // chkServerSettingsForLogin
            // 
            this.chkServerSettingsForLogin.EditValue = true;
            this.chkServerSettingsForLogin.Location = new System.Drawing.Point(8, 88);
            this.chkServerSettingsForLogin.Name = "chkServerSettingsForLogin";
            this.chkServerSettingsForLogin.Properties.Caption = "Use server settings for logon";
            this.chkServerSettingsForLogin.Size = new System.Drawing.Size(240, 19);
            this.chkServerSettingsForLogin.StyleController = this.styleController1;
            this.chkServerSettingsForLogin.TabIndex = 17;
            this.chkServerSettingsForLogin.CheckedChanged += new System.EventHandler(this.chkLogonType_CheckedChanged);
            // 
            // txtLastProcessed
            // 
            this.txtLastProcessed.Location = new System.Drawing.Point(8, 144);
            this.txtLastProcessed.Name = "txtLastProcessed";
            this.txtLastProcessed.Properties.Appearance.BackColor = System.Drawing.SystemColors.Control;
            this.txtLastProcessed.Properties.Appearance.Options.UseBackColor = true;
            this.txtLastProcessed.Properties.AppearanceDisabled.BackColor = System.Drawing.SystemColors.Control;
            this.txtLastProcessed.Properties.AppearanceDisabled.Options.UseBackColor = true;
            this.txtLastProcessed.Properties.ReadOnly = true;
            this.txtLastProcessed.Size = new System.Drawing.Size(152, 20);
            this.txtLastProcessed.TabIndex = 13;
            // 
            // txtADObjectName
            // 
            this.txtADObjectName.Location = new System.Drawing.Point(8, 24);
            this.txtADObjectName.Name = "txtADObjectName";
            this.txtADObjectName.Properties.Appearance.BackColor = System.Drawing.SystemColors.Control;
            this.txtADObjectName.Properties.Appearance.Options.UseBackColor = true;
            this.txtADObjectName.Properties.AppearanceDisabled.BackColor = System.Drawing.SystemColors.Control;
            this.txtADObjectName.Properties.AppearanceDisabled.Options.UseBackColor = true;
            this.txtADObjectName.Properties.ReadOnly = true;
            this.txtADObjectName.Size = new System.Drawing.Size(240, 20);
            this.txtADObjectName.TabIndex = 12;
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(8, 128);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(72, 13);
            this.labelControl2.TabIndex = 11;
            this.labelControl2.Text = "Last processed";
            // 
            // chkEnable
            // 
            this.chkEnable.Location = new System.Drawing.Point(8, 56);
            this.chkEnable.Name = "chkEnable";
            this.chkEnable.Properties.Caption = "Enable for Mailbox management";
            this.chkEnable.Size = new System.Drawing.Size(240, 19);
            this.chkEnable.StyleController = this.styleController1;
            this.chkEnable.TabIndex = 2;
            this.chkEnable.CheckedChanged += new System.EventHandler(this.chkEnable_CheckedChanged);
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(8, 8);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(39, 13);
            this.labelControl1.TabIndex = 0;
            this.labelControl1.Text = "Account";
            this.labelControl1.Click += new System.EventHandler(this.labelControl1_Click);
            // 
            // cmdLastProcessedClear
            // 
            this.cmdLastProcessedClear.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.Style3D;
            this.cmdLastProcessedClear.Location = new System.Drawing.Point(184, 144);
            this.cmdLastProcessedClear.Name = "cmdLastProcessedClear";
            this.cmdLastProcessedClear.Size = new System.Drawing.Size(56, 23);
            this.cmdLastProcessedClear.StyleController = this.styleController1;
            this.cmdLastProcessedClear.TabIndex = 2;
            this.cmdLastProcessedClear.Text = "Clear";
            this.cmdLastProcessedClear.Click += new System.EventHandler(this.cmdLastProcessedClear_Click);
            // 
            // tabFeatures
            // 
            this.tabFeatures.Appearance.PageClient.BackColor = System.Drawing.SystemColors.Control;
            this.tabFeatures.Appearance.PageClient.Options.UseBackColor = true;
            this.tabFeatures.Controls.Add(this.cmdDisabledClear);
            this.tabFeatures.Controls.Add(this.cmdLowPriorityClear);
            this.tabFeatures.Controls.Add(this.labelControl8);
            this.tabFeatures.Controls.Add(this.timeLowPriorityFrom);
            this.tabFeatures.Controls.Add(this.labelControl6);
            this.tabFeatures.Controls.Add(this.timeDisabledTo);
            this.tabFeatures.Controls.Add(this.timeDisabledFrom);
            this.tabFeatures.Controls.Add(this.labelControl7);
            this.tabFeatures.Controls.Add(this.labelControl5);
            this.tabFeatures.Controls.Add(this.labelControl4);
            this.tabFeatures.Controls.Add(this.timeLowPriorityTo);
            this.tabFeatures.Controls.Add(this.labelControl3);
            this.tabFeatures.Controls.Add(this.chkJournalDeleteAfterImport);
            this.tabFeatures.Name = "tabFeatures";
            this.tabFeatures.Size = new System.Drawing.Size(252, 184);
            this.tabFeatures.Text = "Features";
            // 
            // cmdDisabledClear
            // 
            this.cmdDisabledClear.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.Style3D;
            this.cmdDisabledClear.Location = new System.Drawing.Point(192, 128);
            this.cmdDisabledClear.Name = "cmdDisabledClear";
            this.cmdDisabledClear.Size = new System.Drawing.Size(48, 23);
            this.cmdDisabledClear.StyleController = this.styleController1;
            this.cmdDisabledClear.TabIndex = 6;
            this.cmdDisabledClear.Text = "Clear";
            this.cmdDisabledClear.Click += new System.EventHandler(this.cmdDisabledClear_Click);
            // 
            // cmdLowPriorityClear
            // 
            this.cmdLowPriorityClear.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.Style3D;
            this.cmdLowPriorityClear.Location = new System.Drawing.Point(192, 72);
            this.cmdLowPriorityClear.Name = "cmdLowPriorityClear";
            this.cmdLowPriorityClear.Size = new System.Drawing.Size(48, 23);
            this.cmdLowPriorityClear.StyleController = this.styleController1;
            this.cmdLowPriorityClear.TabIndex = 3;
            this.cmdLowPriorityClear.Text = "Clear";
            this.cmdLowPriorityClear.Click += new System.EventHandler(this.cmdLowPriorityClear_Click);
            // 
            // labelControl8
            // 
            this.labelControl8.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelControl8.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.labelControl8.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Style3D;
            this.labelControl8.Location = new System.Drawing.Point(6, 102);
            this.labelControl8.Name = "labelControl8";
            this.labelControl8.Size = new System.Drawing.Size(240, 4);
            this.labelControl8.TabIndex = 45;
            // 
            // timeLowPriorityFrom
            // 
            this.timeLowPriorityFrom.EditValue = new System.DateTime(2007, 10, 30, 0, 0, 0, 0);
            this.timeLowPriorityFrom.Location = new System.Drawing.Point(8, 72);
            this.timeLowPriorityFrom.Name = "timeLowPriorityFrom";
            this.timeLowPriorityFrom.Properties.Appearance.Options.UseTextOptions = true;
            this.timeLowPriorityFrom.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.timeLowPriorityFrom.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Style3D;
            this.timeLowPriorityFrom.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.timeLowPriorityFrom.Properties.DisplayFormat.FormatString = "t";
            this.timeLowPriorityFrom.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.timeLowPriorityFrom.Properties.Mask.EditMask = "t";
            this.timeLowPriorityFrom.Size = new System.Drawing.Size(64, 22);
            this.timeLowPriorityFrom.StyleController = this.styleController1;
            this.timeLowPriorityFrom.TabIndex = 1;
            this.timeLowPriorityFrom.TextChanged += new System.EventHandler(this.timeLowPriorityFrom_TextChanged);
            // 
            // labelControl6
            // 
            this.labelControl6.Location = new System.Drawing.Point(80, 72);
            this.labelControl6.Name = "labelControl6";
            this.labelControl6.Size = new System.Drawing.Size(18, 13);
            this.labelControl6.TabIndex = 44;
            this.labelControl6.Text = "and";
            // 
            // timeDisabledTo
            // 
            this.timeDisabledTo.EditValue = new System.DateTime(2007, 10, 30, 0, 0, 0, 0);
            this.timeDisabledTo.Location = new System.Drawing.Point(120, 128);
            this.timeDisabledTo.Name = "timeDisabledTo";
            this.timeDisabledTo.Properties.Appearance.Options.UseTextOptions = true;
            this.timeDisabledTo.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.timeDisabledTo.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Style3D;
            this.timeDisabledTo.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.timeDisabledTo.Properties.DisplayFormat.FormatString = "t";
            this.timeDisabledTo.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.timeDisabledTo.Properties.Mask.EditMask = "t";
            this.timeDisabledTo.Size = new System.Drawing.Size(64, 22);
            this.timeDisabledTo.StyleController = this.styleController1;
            this.timeDisabledTo.TabIndex = 5;
            this.timeDisabledTo.EditValueChanged += new System.EventHandler(this.timeDisabledTo_EditValueChanged);
            // 
            // timeDisabledFrom
            // 
            this.timeDisabledFrom.EditValue = new System.DateTime(2007, 10, 30, 0, 0, 0, 0);
            this.timeDisabledFrom.Location = new System.Drawing.Point(8, 128);
            this.timeDisabledFrom.Name = "timeDisabledFrom";
            this.timeDisabledFrom.Properties.Appearance.Options.UseTextOptions = true;
            this.timeDisabledFrom.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.timeDisabledFrom.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Style3D;
            this.timeDisabledFrom.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.timeDisabledFrom.Properties.DisplayFormat.FormatString = "t";
            this.timeDisabledFrom.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.timeDisabledFrom.Properties.Mask.EditMask = "t";
            this.timeDisabledFrom.Size = new System.Drawing.Size(64, 22);
            this.timeDisabledFrom.StyleController = this.styleController1;
            this.timeDisabledFrom.TabIndex = 4;
            this.timeDisabledFrom.TextChanged += new System.EventHandler(this.timeDisabledFrom_TextChanged);
            // 
            // labelControl7
            // 
            this.labelControl7.Location = new System.Drawing.Point(8, 56);
            this.labelControl7.Name = "labelControl7";
            this.labelControl7.Size = new System.Drawing.Size(111, 13);
            this.labelControl7.TabIndex = 43;
            this.labelControl7.Text = "Low priority between  :";
            // 
            // labelControl5
            // 
            this.labelControl5.Location = new System.Drawing.Point(80, 128);
            this.labelControl5.Name = "labelControl5";
            this.labelControl5.Size = new System.Drawing.Size(18, 13);
            this.labelControl5.TabIndex = 42;
            this.labelControl5.Text = "and";
            // 
            // labelControl4
            // 
            this.labelControl4.Location = new System.Drawing.Point(8, 112);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new System.Drawing.Size(92, 13);
            this.labelControl4.TabIndex = 41;
            this.labelControl4.Text = "Disabled between :";
            // 
            // timeLowPriorityTo
            // 
            this.timeLowPriorityTo.EditValue = new System.DateTime(2007, 10, 30, 0, 0, 0, 0);
            this.timeLowPriorityTo.Location = new System.Drawing.Point(120, 72);
            this.timeLowPriorityTo.Name = "timeLowPriorityTo";
            this.timeLowPriorityTo.Properties.Appearance.Options.UseTextOptions = true;
            this.timeLowPriorityTo.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.timeLowPriorityTo.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Style3D;
            this.timeLowPriorityTo.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.timeLowPriorityTo.Properties.DisplayFormat.FormatString = "t";
            this.timeLowPriorityTo.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.timeLowPriorityTo.Properties.Mask.EditMask = "t";
            this.timeLowPriorityTo.Size = new System.Drawing.Size(64, 22);
            this.timeLowPriorityTo.StyleController = this.styleController1;
            this.timeLowPriorityTo.TabIndex = 2;
            this.timeLowPriorityTo.TextChanged += new System.EventHandler(this.timeLowPriorityTo_TextChanged);
            // 
            // labelControl3
            // 
            this.labelControl3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelControl3.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.labelControl3.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Style3D;
            this.labelControl3.Location = new System.Drawing.Point(8, 46);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(238, 4);
            this.labelControl3.TabIndex = 1;
            // 
            // chkJournalDeleteAfterImport
            // 
            this.chkJournalDeleteAfterImport.Location = new System.Drawing.Point(8, 21);
            this.chkJournalDeleteAfterImport.Name = "chkJournalDeleteAfterImport";
            this.chkJournalDeleteAfterImport.Properties.Caption = "Delete items after import";
            this.chkJournalDeleteAfterImport.Size = new System.Drawing.Size(232, 19);
            this.chkJournalDeleteAfterImport.StyleController = this.styleController1;
            this.chkJournalDeleteAfterImport.TabIndex = 0;
            this.chkJournalDeleteAfterImport.CheckedChanged += new System.EventHandler(this.chkJournalDeleteAfterImport_CheckedChanged);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.Control;
            this.panel1.Controls.Add(this.cmdOK);
            this.panel1.Controls.Add(this.xtraTabControl1);
            this.panel1.Controls.Add(this.cmdApply);
            this.panel1.Controls.Add(this.cmdCancel);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(274, 255);
            this.panel1.TabIndex = 0;
            // 
            // ActiveDirectoryJournalProperties
            // 
            this.Appearance.BackColor = System.Drawing.Color.FromArgb(247, 245, 241);
            this.Appearance.Options.UseBackColor = true;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
            this.ClientSize = new System.Drawing.Size(274, 255);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ActiveDirectoryJournalProperties";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "ActiveDirectoryJournalProperties";
            this.Load += new System.EventHandler(this.ActiveDirectoryJournalProperties_Load);
            ((System.ComponentModel.ISupportInitialize)(this.styleController1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xtraTabControl1)).EndInit();
            this.xtraTabControl1.ResumeLayout(false);
            this.tabGeneral.ResumeLayout(false);
            this.tabGeneral.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chkServerSettingsForLogin.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtLastProcessed.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtADObjectName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkEnable.Properties)).EndInit();
            this.tabFeatures.ResumeLayout(false);
            this.tabFeatures.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.timeLowPriorityFrom.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeDisabledTo.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeDisabledFrom.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeLowPriorityTo.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkJournalDeleteAfterImport.Properties)).EndInit();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// Backing fields are written before the matching editors so that the change events fired
        /// by the editors pass equal values to the property setters and do not mark the object
        /// dirty on load.
        /// </summary>
        internal void Init(ADMBXManagementObject obj, DataRow objectRow)
        {
            // The prefix is added to the caption the form has at this point, which after
            // InitializeComponent is the designer text.
            this.Text = "Journal account: " + this.Text;

            txtADObjectName.Text = this.DN;
            txtADObjectName.ToolTip = this.DN;

            // The query is keyed by ObjectGUID, which for an unresolved account is the Identifier
            // column of the row.
            BTMBXManagement bt = new BTMBXManagement();
            DataTable dt = bt.NLGetADJournalingObject(this.ObjectGUID);

            // With no journaling row the dialog keeps its defaults: archiving off, all windows
            // "00:00", no last-processed date and server logon.
            if (dt.Rows.Count == 0)
            {
                _Enabled = false;
                return;
            }

            // Only the first returned row is read.
            DataRow oRow = dt.Rows[0];

            // Each column is optional: a DBNull value leaves the field at its default and the
            // editor at its designer value of midnight.
            if (oRow["ThreadPriorityLowHoursStart"] != DBNull.Value)
            {
                _LowPriorityStart = Common.ParseTimeToString(oRow["ThreadPriorityLowHoursStart"].ToString());
                this.timeLowPriorityFrom.Time = Common.ParseTimeDate(this._LowPriorityStart);
            }

            if (oRow["ThreadPriorityLowHoursEnd"] != DBNull.Value)
            {
                _LowPriorityEnd = Common.ParseTimeToString(oRow["ThreadPriorityLowHoursEnd"].ToString());
                this.timeLowPriorityTo.Time = Common.ParseTimeDate(this._LowPriorityEnd);
            }

            if (oRow["DisabledHoursStart"] != DBNull.Value)
            {
                _DisabledStart = Common.ParseTimeToString(oRow["DisabledHoursStart"].ToString());
                this.timeDisabledFrom.Time = Common.ParseTimeDate(this._DisabledStart);
            }

            if (oRow["DisabledHoursEnd"] != DBNull.Value)
            {
                _DisabledEnd = Common.ParseTimeToString(oRow["DisabledHoursEnd"].ToString());
                this.timeDisabledTo.Time = Common.ParseTimeDate(this._DisabledEnd);
            }

            if (oRow["DeleteItemsAfterImport"] != DBNull.Value)
            {
                // Convert.ToBoolean accepts a bool or a number, where zero is false and anything
                // else is true.
                _DeleteItemsAfterImport = Convert.ToBoolean(oRow["DeleteItemsAfterImport"]);
                this.chkJournalDeleteAfterImport.Checked = _DeleteItemsAfterImport;
            }

            if (oRow["LastProcessed"] != DBNull.Value)
            {
                // The stored date is converted to local time before display, and this local value
                // is what Save passes back.
                _LastProcessed = Convert.ToDateTime(oRow["LastProcessed"]).ToLocalTime();
                // The date is shown in the current culture's default format.
                this.txtLastProcessed.Text = _LastProcessed.ToString();
            }

            if (oRow["Enabled"] != DBNull.Value)
            {
                _Enabled = Convert.ToBoolean(oRow["Enabled"]);
                // Setting Checked raises chkEnable_CheckedChanged, which writes the same value
                // back through Enabled.
                this.chkEnable.Checked = _Enabled;
            }

            // The stored integer is cast straight to the enum; a missing value is shown as server
            // logon.
            if (oRow["LogOnType"] != DBNull.Value)
            {
                _LogonType =  (ADJournalAccountLogOnType) Convert.ToInt32(oRow["LogOnType"]);

                // Any stored value other than FromServer unchecks the box, and the handler then
                // sets FromEntry.
                if ( _LogonType == ADJournalAccountLogOnType.FromServer)
                {
                    chkServerSettingsForLogin.Checked = true;
                }
                else
                {
                    chkServerSettingsForLogin.Checked = false;
                }
            }
            else
            {
                chkServerSettingsForLogin.Checked = true;
            }
        }
                
        /// <summary>
        /// Return the name of the object as it appear in the management tree
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // The name in the management tree gets an "(Enabled)" suffix when archiving is on.
            if(Enabled)
                return this.DN + " (Enabled)";
            else
                return this.DN;
        }

        /// <summary>
        /// Serialization of the obhect
        /// </summary>
        internal void Save()
        {
            // The GUID of the directory parent of the account is read from its objectGUID bytes
            // and passed with the feature settings.
            BTMBXManagement bt = new BTMBXManagement();

            // Replaced inside the using block; if the parent has no objectGUID, the cast yields
            // null and the Guid constructor throws ArgumentNullException, which reaches the Apply
            // or OK handler.
            Guid parentDomainObjectGUID = Guid.Empty;

            // Both entries are disposed when the statement ends; _ADObject is dereferenced here
            // without a check, so Save needs a resolved directory object.
            using (DirectoryEntry myEntry = _ADObject.ADObject.OpenEntry())
            using (DirectoryEntry parentEntry = myEntry.Parent)
                parentDomainObjectGUID = new Guid((byte[])parentEntry.Properties["objectGUID"].Value);

            // The feature settings are written first and the process date second, as two separate
            // calls.
            bt.NLUpdateJornalingFeature(this._ADObject, parentDomainObjectGUID, true,
                _LowPriorityStart, _LowPriorityEnd, _DisabledStart, _DisabledEnd, _DeleteItemsAfterImport, _Enabled, LogOnType);

            bt.SetProcessDate(_ADObject, _LastProcessed);
        }

        #endregion

        #region Events

        private void labelControl1_Click(object sender, EventArgs e)
        {
        }      

        /// <summary>
        /// The editor time is converted to the string form the fields hold; the setter marks the
        /// object dirty only on a real change, and Apply then follows the flag.
        /// </summary>
        private void timeLowPriorityTo_TextChanged(object sender, EventArgs e)
        {
            this.LowPriorityEnd = Common.ParseTimeToString(this.timeLowPriorityTo.Time);
            this.CheckForDirtyApply();
        }

        private void timeLowPriorityFrom_TextChanged(object sender, EventArgs e)
        {
            // Same pattern for the start of the low-priority window.
            this.LowPriorityStart = Common.ParseTimeToString(this.timeLowPriorityFrom.Time); ;
            this.CheckForDirtyApply();
        }

        private void timeDisabledFrom_TextChanged(object sender, EventArgs e)
        {
            // Same pattern for the start of the disabled window.
            this.DisabledStart = Common.ParseTimeToString(this.timeDisabledFrom.Time); ;
            this.CheckForDirtyApply();
        }

        /// <summary>
        /// Unlike the other three time editors, this one is wired to EditValueChanged.
        /// </summary>
        private void timeDisabledTo_EditValueChanged(object sender, EventArgs e)
        {
            this.DisabledEnd = Common.ParseTimeToString(this.timeDisabledTo.Time); ;
            this.CheckForDirtyApply();
        }

        private void chkJournalDeleteAfterImport_CheckedChanged(object sender, EventArgs e)
        {
            // Reached both from user clicks and from Init setting Checked.
            this.DeleteItemsAfterImport = this.chkJournalDeleteAfterImport.Checked;
            this.CheckForDirtyApply();
        }

        private void chkEnable_CheckedChanged(object sender, EventArgs e)
        {
            // Also reached from SetEnabled and from Init, where the value equals the field and
            // nothing becomes dirty.
            this.Enabled = chkEnable.Checked;
            this.CheckForDirtyApply();
        }

        /// <summary>
        /// Only the editors are reset here; their change handlers push "00:00" into the properties
        /// and mark them dirty when the value differs.
        /// </summary>
        private void cmdLowPriorityClear_Click(object sender, EventArgs e)
        {
            this.timeLowPriorityFrom.Time = Common.ParseTimeDate("00:00");
            this.timeLowPriorityTo.Time = Common.ParseTimeDate("00:00");
            this.CheckForDirtyApply();
        }

        /// <summary>
        /// The same reset applies to the disabled window; "00:00" to "00:00" is the cleared state.
        /// </summary>
        private void cmdDisabledClear_Click(object sender, EventArgs e)
        {
            this.timeDisabledFrom.Time = Common.ParseTimeDate("00:00");
            this.timeDisabledTo.Time = Common.ParseTimeDate("00:00");
            this.CheckForDirtyApply();

        }

        /// <summary>
        /// If there is no directory object, Apply keeps its current state instead of following a
        /// dirty flag.
        /// </summary>
        private void CheckForDirtyApply()
        {
            cmdApply.Enabled = (ADObject != null) ? ADObject.Dirty : cmdApply.Enabled;
        }

        private void cmdApply_Click(object sender, EventArgs e)
        {
            // The cursor is reset after the try block, so it returns to the default on both the
            // success and the error path.
            this.Cursor = Cursors.WaitCursor;
            try
            {
                bool sucess = UpdateAccount();
                if (sucess)
                {
                    // An exception from the save skips this line, so Apply stays enabled and the
                    // user can try again.
                    cmdApply.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Dirty is cleared only after Save returns, so if Save throws, the object stays dirty and
        /// the caller shows the message. A clean object counts as success without any save.
        /// </summary>
        private bool UpdateAccount()
        {
            // Returns true both after a save and when nothing was dirty; a failed save throws
            // instead of returning false.
            bool sucess = false;
            if (_ADObject.Dirty)
            {
                this.Save();
                _ADObject.Dirty = false;
                sucess = true;
            }
            else
            {
                sucess = true;
            }
            return sucess;
        }

        private void cmdOK_Click(object sender, EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;
            try
            {
                // Same save path as Apply; on failure the message is shown and the dialog stays
                // open.
                bool sucess = UpdateAccount();
                if (sucess)
                {
                    cmdApply.Enabled = false;
                    this.DialogResult = DialogResult.OK;
                    // The dialog is hidden rather than closed, with DialogResult already set to OK
                    // for the caller.
                    this.Hide();
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
            this.Cursor = Cursors.Default;
        }

        private void cmdCancel_Click(object sender, EventArgs e)
        {
            // Closing does not save or clear the dirty flag on the directory object; DialogResult
            // comes from the designer setting Cancel.
            this.Close();
        }

        /// <summary>
        /// DateTime.MinValue stands for no last-processed date and is saved as such by Save.
        /// </summary>
        private void cmdLastProcessedClear_Click(object sender, EventArgs e)
        {
            this.LastProcessed = DateTime.MinValue;
            // The box is emptied to match, since ToString on MinValue would show a date.
            this.txtLastProcessed.Text = "";
            this.CheckForDirtyApply();
        }

        private void ActiveDirectoryJournalProperties_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Unchecking selects logon from the entry; checking selects the server settings.
        /// </summary>
        private void chkLogonType_CheckedChanged(object sender, EventArgs e)
        {

            if(chkServerSettingsForLogin.Checked)
            {
                LogOnType = ADJournalAccountLogOnType.FromServer;
            }
            else
            {
                LogOnType = ADJournalAccountLogOnType.FromEntry;
            }
            // Also runs when Init sets Checked, where the logon type already matches and Apply
            // stays as it was.
            CheckForDirtyApply();
        }
        #endregion Events
    }
}
