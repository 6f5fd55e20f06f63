/*
 * A settings page that shows the full-text index options from the shared MainForm.PropertyColl and
 * writes each edit straight back into that collection. The constructor builds the controls, then
 * SetupValues fills them while _SettingUp is raised, so the TextChanged handlers skip writing back
 * the values being loaded. Schedule times are converted between stored strings and TimeEdit values
 * through Common.ParseTimeDate and Common.ParseTimeToString. Eight further numeric properties
 * share one list and one numeric field. The reset and optimize buttons act at once instead of
 * changing PropertyColl.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraTab;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Layout;
using DevExpress.XtraGrid.Views.Grid;
using Vision.Common.Storage;
using Vision.Tiers.Business;

namespace Vision.Configuration
{
	public class MainSettingsFullTextIndex : DevExpress.XtraEditors.XtraUserControl 
	{
		/// <summary>
		/// True only inside SetupValues and listAdditionalProperties_SelectedValueChanged. Each
		/// handler that stores a value returns without storing while it is set. The selection
		/// handler sets it back to false itself, so the flag is already false by the time
		/// SetupValues selects the first list item.
		/// </summary>
		bool _SettingUp = false;
		
		private DevExpress.XtraEditors.LabelControl labelControl1;
		private DevExpress.XtraEditors.LabelControl labelControl2;
		private DevExpress.XtraEditors.LabelControl labelControl3;
		private DevExpress.XtraEditors.LabelControl labelControl4;
		private DevExpress.XtraEditors.LabelControl labelControl5;
		private DevExpress.XtraEditors.LabelControl labelControl7;
		private DevExpress.XtraEditors.LabelControl labelControl6;
        private DevExpress.XtraEditors.ButtonEdit txtFullTextIndexPath;
		private DevExpress.XtraEditors.TextEdit txtThreadCount;
		private DevExpress.XtraEditors.TimeEdit timeLowPriorityTo;
		private DevExpress.XtraEditors.TimeEdit timeLowPriorityFrom;
		private DevExpress.XtraEditors.TimeEdit timeDisabledFrom;
		private DevExpress.XtraEditors.TimeEdit timeDisabledTo;
		private DevExpress.XtraEditors.ButtonEdit txtExtensionAliases;
		private DevExpress.XtraEditors.StyleController styleController1;
		private DevExpress.XtraEditors.LabelControl labelControl8;
		private DevExpress.XtraEditors.LabelControl labelControl9;
		private DevExpress.XtraEditors.ListBoxControl listAdditionalProperties;
		private DevExpress.XtraEditors.TextEdit txtAdditionalProperties;
		private DevExpress.XtraEditors.SimpleButton cmdDisabledClear;
		private DevExpress.XtraEditors.SimpleButton cmdLowPriorityClear;
		private DevExpress.XtraEditors.CheckEdit chkUnlockIndexPath;
		private DevExpress.XtraEditors.SimpleButton cmdResetIndex;
		private DevExpress.XtraEditors.SimpleButton cmdOptimizeOnNextStart;
		private DevExpress.XtraEditors.PanelControl panelControl1;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

        /// <summary>
        /// InitializeComponent must run first. It creates the controls that SetupValues fills and
        /// attaches the handlers that fire while they are filled.
        /// </summary>
        public MainSettingsFullTextIndex()
        {
            InitializeComponent();
            SetupValues();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // components holds styleController1, which InitializeComponent created with
            // this.components as its container. base.Dispose releases the child controls.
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
			this.components = new System.ComponentModel.Container();
			this.txtFullTextIndexPath = new DevExpress.XtraEditors.ButtonEdit();
			this.styleController1 = new DevExpress.XtraEditors.StyleController(this.components);
			this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
			this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
			this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
			this.txtExtensionAliases = new DevExpress.XtraEditors.ButtonEdit();
			this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
			this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
			this.labelControl7 = new DevExpress.XtraEditors.LabelControl();
			this.timeDisabledFrom = new DevExpress.XtraEditors.TimeEdit();
			this.txtThreadCount = new DevExpress.XtraEditors.TextEdit();
			this.timeDisabledTo = new DevExpress.XtraEditors.TimeEdit();
			this.timeLowPriorityTo = new DevExpress.XtraEditors.TimeEdit();
			this.timeLowPriorityFrom = new DevExpress.XtraEditors.TimeEdit();
			this.labelControl6 = new DevExpress.XtraEditors.LabelControl();
			this.cmdOptimizeOnNextStart = new DevExpress.XtraEditors.SimpleButton();
			this.cmdResetIndex = new DevExpress.XtraEditors.SimpleButton();
			this.chkUnlockIndexPath = new DevExpress.XtraEditors.CheckEdit();
			this.cmdDisabledClear = new DevExpress.XtraEditors.SimpleButton();
			this.cmdLowPriorityClear = new DevExpress.XtraEditors.SimpleButton();
			this.labelControl9 = new DevExpress.XtraEditors.LabelControl();
			this.labelControl8 = new DevExpress.XtraEditors.LabelControl();
			this.txtAdditionalProperties = new DevExpress.XtraEditors.TextEdit();
			this.listAdditionalProperties = new DevExpress.XtraEditors.ListBoxControl();
			this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
			((System.ComponentModel.ISupportInitialize)(this.txtFullTextIndexPath.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.styleController1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtExtensionAliases.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.timeDisabledFrom.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtThreadCount.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.timeDisabledTo.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.timeLowPriorityTo.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.timeLowPriorityFrom.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.chkUnlockIndexPath.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtAdditionalProperties.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.listAdditionalProperties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
			this.panelControl1.SuspendLayout();
			this.SuspendLayout();
			// 
			// txtFullTextIndexPath
			// 
			this.txtFullTextIndexPath.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.txtFullTextIndexPath.Enabled = false;
			this.txtFullTextIndexPath.Location = new System.Drawing.Point(144, 15);
			this.txtFullTextIndexPath.Name = "txtFullTextIndexPath";
			this.txtFullTextIndexPath.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Style3D;
			this.txtFullTextIndexPath.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
																															  new DevExpress.XtraEditors.Controls.EditorButton()});
			this.txtFullTextIndexPath.Size = new System.Drawing.Size(248, 22);
			this.txtFullTextIndexPath.StyleController = this.styleController1;
			this.txtFullTextIndexPath.TabIndex = 0;
			this.txtFullTextIndexPath.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.txtFullTextIndexPath_ButtonClick);
			this.txtFullTextIndexPath.EditValueChanged += new System.EventHandler(this.txtFullTextIndexPath_EditValueChanged);
			this.txtFullTextIndexPath.TextChanged += new System.EventHandler(this.txtFullTextIndexPath_TextChanged);
			// 
			// styleController1
			// 
			this.styleController1.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Style3D;
			this.styleController1.ButtonsStyle = DevExpress.XtraEditors.Controls.BorderStyles.Style3D;
			// 
			// labelControl1
			// 
			this.labelControl1.Appearance.BackColor = System.Drawing.Color.Transparent;
			this.labelControl1.Appearance.Options.UseBackColor = true;
			this.labelControl1.Appearance.Options.UseTextOptions = true;
			this.labelControl1.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
			this.labelControl1.Location = new System.Drawing.Point(16, 15);
			this.labelControl1.Name = "labelControl1";
			this.labelControl1.Size = new System.Drawing.Size(97, 13);
			this.labelControl1.TabIndex = 1;
			this.labelControl1.Text = "Fulltext index path :";
			// 
			// labelControl2
			// 
			this.labelControl2.Appearance.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(247)), ((System.Byte)(245)), ((System.Byte)(241)));
			this.labelControl2.Appearance.Options.UseBackColor = true;
			this.labelControl2.Appearance.Options.UseTextOptions = true;
			this.labelControl2.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
			this.labelControl2.Location = new System.Drawing.Point(13, 357);
			this.labelControl2.Name = "labelControl2";
			this.labelControl2.Size = new System.Drawing.Size(92, 13);
			this.labelControl2.TabIndex = 3;
			this.labelControl2.Text = "Threads (Max 15) :";
			this.labelControl2.Visible = false;
			// 
			// labelControl3
			// 
			this.labelControl3.Appearance.BackColor = System.Drawing.Color.Transparent;
			this.labelControl3.Appearance.Options.UseBackColor = true;
			this.labelControl3.Appearance.Options.UseTextOptions = true;
			this.labelControl3.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
			this.labelControl3.Location = new System.Drawing.Point(16, 47);
			this.labelControl3.Name = "labelControl3";
			this.labelControl3.Size = new System.Drawing.Size(97, 13);
			this.labelControl3.TabIndex = 5;
			this.labelControl3.Text = "File extension alias :";
			// 
			// txtExtensionAliases
			// 
			this.txtExtensionAliases.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.txtExtensionAliases.Location = new System.Drawing.Point(144, 47);
			this.txtExtensionAliases.Name = "txtExtensionAliases";
			this.txtExtensionAliases.Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
			this.txtExtensionAliases.Properties.Appearance.Options.UseBackColor = true;
			this.txtExtensionAliases.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Style3D;
			this.txtExtensionAliases.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
																													  new DevExpress.XtraEditors.Controls.EditorButton()});
			this.txtExtensionAliases.Properties.ReadOnly = true;
			this.txtExtensionAliases.Size = new System.Drawing.Size(248, 22);
			this.txtExtensionAliases.StyleController = this.styleController1;
			this.txtExtensionAliases.TabIndex = 2;
			this.txtExtensionAliases.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.txtExtensionAliases_ButtonClick);
			this.txtExtensionAliases.TextChanged += new System.EventHandler(this.txtExtensionAliases_TextChanged);
			// 
			// labelControl4
			// 
			this.labelControl4.Appearance.BackColor = System.Drawing.Color.Transparent;
			this.labelControl4.Appearance.Options.UseBackColor = true;
			this.labelControl4.Appearance.Options.UseTextOptions = true;
			this.labelControl4.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
			this.labelControl4.Location = new System.Drawing.Point(16, 79);
			this.labelControl4.Name = "labelControl4";
			this.labelControl4.Size = new System.Drawing.Size(92, 13);
			this.labelControl4.TabIndex = 7;
			this.labelControl4.Text = "Disabled between :";
			// 
			// labelControl5
			// 
			this.labelControl5.Appearance.BackColor = System.Drawing.Color.Transparent;
			this.labelControl5.Appearance.Options.UseBackColor = true;
			this.labelControl5.Location = new System.Drawing.Point(224, 87);
			this.labelControl5.Name = "labelControl5";
			this.labelControl5.Size = new System.Drawing.Size(18, 13);
			this.labelControl5.TabIndex = 9;
			this.labelControl5.Text = "and";
			this.labelControl5.Click += new System.EventHandler(this.labelControl5_Click);
			// 
			// labelControl7
			// 
			this.labelControl7.Appearance.BackColor = System.Drawing.Color.Transparent;
			this.labelControl7.Appearance.Options.UseBackColor = true;
			this.labelControl7.Appearance.Options.UseTextOptions = true;
			this.labelControl7.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
			this.labelControl7.Location = new System.Drawing.Point(16, 103);
			this.labelControl7.Name = "labelControl7";
			this.labelControl7.Size = new System.Drawing.Size(111, 13);
			this.labelControl7.TabIndex = 11;
			this.labelControl7.Text = "Low priority between  :";
			// 
			// timeDisabledFrom
			// 
			this.timeDisabledFrom.EditValue = new System.DateTime(2007, 10, 30, 0, 0, 0, 0);
			this.timeDisabledFrom.Location = new System.Drawing.Point(144, 79);
			this.timeDisabledFrom.Name = "timeDisabledFrom";
			this.timeDisabledFrom.Properties.Appearance.Options.UseTextOptions = true;
			this.timeDisabledFrom.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
			this.timeDisabledFrom.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Style3D;
			this.timeDisabledFrom.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
																													 new DevExpress.XtraEditors.Controls.EditorButton()});
			this.timeDisabledFrom.Properties.DisplayFormat.FormatString = "t";
			this.timeDisabledFrom.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
			this.timeDisabledFrom.Properties.Mask.EditMask = "t";
			this.timeDisabledFrom.Size = new System.Drawing.Size(72, 22);
			this.timeDisabledFrom.StyleController = this.styleController1;
			this.timeDisabledFrom.TabIndex = 3;
			this.timeDisabledFrom.TextChanged += new System.EventHandler(this.timeDisabledFrom_TextChanged);
			// 
			// txtThreadCount
			// 
			this.txtThreadCount.EditValue = 0;
			this.txtThreadCount.Location = new System.Drawing.Point(141, 357);
			this.txtThreadCount.Name = "txtThreadCount";
			this.txtThreadCount.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Style3D;
			this.txtThreadCount.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			this.txtThreadCount.Size = new System.Drawing.Size(32, 22);
			this.txtThreadCount.StyleController = this.styleController1;
			this.txtThreadCount.TabIndex = 1;
			this.txtThreadCount.Visible = false;
			this.txtThreadCount.EditValueChanging += new DevExpress.XtraEditors.Controls.ChangingEventHandler(this.txtThreadCount_EditValueChanging);
			this.txtThreadCount.Leave += new System.EventHandler(this.txtThreadCount_Leave);
			this.txtThreadCount.TextChanged += new System.EventHandler(this.txtThreadCount_TextChanged);
			// 
			// timeDisabledTo
			// 
			this.timeDisabledTo.EditValue = new System.DateTime(2007, 10, 30, 0, 0, 0, 0);
			this.timeDisabledTo.Location = new System.Drawing.Point(256, 79);
			this.timeDisabledTo.Name = "timeDisabledTo";
			this.timeDisabledTo.Properties.Appearance.Options.UseTextOptions = true;
			this.timeDisabledTo.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
			this.timeDisabledTo.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Style3D;
			this.timeDisabledTo.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
																													 new DevExpress.XtraEditors.Controls.EditorButton()});
			this.timeDisabledTo.Properties.DisplayFormat.FormatString = "t";
			this.timeDisabledTo.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
			this.timeDisabledTo.Properties.Mask.EditMask = "t";
			this.timeDisabledTo.Size = new System.Drawing.Size(72, 22);
			this.timeDisabledTo.StyleController = this.styleController1;
			this.timeDisabledTo.TabIndex = 4;
			this.timeDisabledTo.TextChanged += new System.EventHandler(this.timeDisabledTo_TextChanged);
			// 
			// timeLowPriorityTo
			// 
			this.timeLowPriorityTo.EditValue = new System.DateTime(2007, 10, 30, 0, 0, 0, 0);
			this.timeLowPriorityTo.Location = new System.Drawing.Point(256, 103);
			this.timeLowPriorityTo.Name = "timeLowPriorityTo";
			this.timeLowPriorityTo.Properties.Appearance.Options.UseTextOptions = true;
			this.timeLowPriorityTo.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
			this.timeLowPriorityTo.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Style3D;
			this.timeLowPriorityTo.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
																													  new DevExpress.XtraEditors.Controls.EditorButton()});
			this.timeLowPriorityTo.Properties.DisplayFormat.FormatString = "t";
			this.timeLowPriorityTo.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
			this.timeLowPriorityTo.Properties.Mask.EditMask = "t";
			this.timeLowPriorityTo.Size = new System.Drawing.Size(72, 22);
			this.timeLowPriorityTo.StyleController = this.styleController1;
			this.timeLowPriorityTo.TabIndex = 6;
			this.timeLowPriorityTo.TextChanged += new System.EventHandler(this.timeLowPriorityTo_TextChanged);
			// 
			// timeLowPriorityFrom
			// 
			this.timeLowPriorityFrom.EditValue = new System.DateTime(2007, 10, 30, 0, 0, 0, 0);
			this.timeLowPriorityFrom.Location = new System.Drawing.Point(144, 103);
			this.timeLowPriorityFrom.Name = "timeLowPriorityFrom";
			this.timeLowPriorityFrom.Properties.Appearance.Options.UseTextOptions = true;
			this.timeLowPriorityFrom.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
			this.timeLowPriorityFrom.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Style3D;
			this.timeLowPriorityFrom.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
																														new DevExpress.XtraEditors.Controls.EditorButton()});
			this.timeLowPriorityFrom.Properties.DisplayFormat.FormatString = "t";
			this.timeLowPriorityFrom.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
			this.timeLowPriorityFrom.Properties.Mask.EditMask = "t";
			this.timeLowPriorityFrom.Size = new System.Drawing.Size(72, 22);
			this.timeLowPriorityFrom.StyleController = this.styleController1;
			this.timeLowPriorityFrom.TabIndex = 5;
			this.timeLowPriorityFrom.TextChanged += new System.EventHandler(this.timeLowPriorityFrom_TextChanged);
			// 
			// labelControl6
			// 
			this.labelControl6.Appearance.BackColor = System.Drawing.Color.Transparent;
			this.labelControl6.Appearance.Options.UseBackColor = true;
			this.labelControl6.Location = new System.Drawing.Point(224, 111);
			this.labelControl6.Name = "labelControl6";
			this.labelControl6.Size = new System.Drawing.Size(18, 13);
			this.labelControl6.TabIndex = 20;
			this.labelControl6.Text = "and";
			this.labelControl6.Click += new System.EventHandler(this.labelControl6_Click);
			// 
			// cmdOptimizeOnNextStart
			// 
			this.cmdOptimizeOnNextStart.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.Style3D;
			this.cmdOptimizeOnNextStart.Location = new System.Drawing.Point(24, 308);
			this.cmdOptimizeOnNextStart.Name = "cmdOptimizeOnNextStart";
			this.cmdOptimizeOnNextStart.Size = new System.Drawing.Size(96, 23);
			this.cmdOptimizeOnNextStart.StyleController = this.styleController1;
			this.cmdOptimizeOnNextStart.TabIndex = 46;
			this.cmdOptimizeOnNextStart.Text = "Optimize ";
			this.cmdOptimizeOnNextStart.Click += new System.EventHandler(this.cmdOptimizeOnNextStart_Click);
			// 
			// cmdResetIndex
			// 
			this.cmdResetIndex.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.Style3D;
			this.cmdResetIndex.Location = new System.Drawing.Point(24, 279);
			this.cmdResetIndex.Name = "cmdResetIndex";
			this.cmdResetIndex.Size = new System.Drawing.Size(96, 23);
			this.cmdResetIndex.StyleController = this.styleController1;
			this.cmdResetIndex.TabIndex = 45;
			this.cmdResetIndex.Text = "Reset index flags";
			this.cmdResetIndex.Click += new System.EventHandler(this.cmdResetIndex_Click);
			// 
			// chkUnlockIndexPath
			// 
			this.chkUnlockIndexPath.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.chkUnlockIndexPath.Location = new System.Drawing.Point(392, 15);
			this.chkUnlockIndexPath.Name = "chkUnlockIndexPath";
			this.chkUnlockIndexPath.Properties.Caption = "Unlock";
			this.chkUnlockIndexPath.Size = new System.Drawing.Size(56, 19);
			this.chkUnlockIndexPath.TabIndex = 44;
			this.chkUnlockIndexPath.CheckedChanged += new System.EventHandler(this.chkUnlockIndexPath_CheckedChanged);
			// 
			// cmdDisabledClear
			// 
			this.cmdDisabledClear.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.Style3D;
			this.cmdDisabledClear.Location = new System.Drawing.Point(352, 79);
			this.cmdDisabledClear.Name = "cmdDisabledClear";
			this.cmdDisabledClear.Size = new System.Drawing.Size(56, 23);
			this.cmdDisabledClear.StyleController = this.styleController1;
			this.cmdDisabledClear.TabIndex = 26;
			this.cmdDisabledClear.Text = "Clear";
			this.cmdDisabledClear.Click += new System.EventHandler(this.cmdDisabledClear_Click);
			// 
			// cmdLowPriorityClear
			// 
			this.cmdLowPriorityClear.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.Style3D;
			this.cmdLowPriorityClear.Location = new System.Drawing.Point(352, 103);
			this.cmdLowPriorityClear.Name = "cmdLowPriorityClear";
			this.cmdLowPriorityClear.Size = new System.Drawing.Size(56, 23);
			this.cmdLowPriorityClear.StyleController = this.styleController1;
			this.cmdLowPriorityClear.TabIndex = 25;
			this.cmdLowPriorityClear.Text = "Clear";
			this.cmdLowPriorityClear.Click += new System.EventHandler(this.cmdLowPriorityClear_Click);
			// 
			// labelControl9
			// 
			this.labelControl9.Appearance.BackColor = System.Drawing.Color.Transparent;
			this.labelControl9.Appearance.Options.UseBackColor = true;
			this.labelControl9.Location = new System.Drawing.Point(24, 151);
			this.labelControl9.Name = "labelControl9";
			this.labelControl9.Size = new System.Drawing.Size(106, 13);
			this.labelControl9.TabIndex = 24;
			this.labelControl9.Text = "Additional properties :";
			// 
			// labelControl8
			// 
			this.labelControl8.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.labelControl8.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
			this.labelControl8.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Style3D;
			this.labelControl8.Location = new System.Drawing.Point(24, 135);
			this.labelControl8.Name = "labelControl8";
			this.labelControl8.Size = new System.Drawing.Size(415, 4);
			this.labelControl8.TabIndex = 23;
			// 
			// txtAdditionalProperties
			// 
			this.txtAdditionalProperties.EditValue = 0;
			this.txtAdditionalProperties.Location = new System.Drawing.Point(344, 167);
			this.txtAdditionalProperties.Name = "txtAdditionalProperties";
			this.txtAdditionalProperties.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Style3D;
			this.txtAdditionalProperties.Properties.Mask.EditMask = "f0";
			this.txtAdditionalProperties.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.Numeric;
			this.txtAdditionalProperties.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			this.txtAdditionalProperties.Size = new System.Drawing.Size(64, 22);
			this.txtAdditionalProperties.StyleController = this.styleController1;
			this.txtAdditionalProperties.TabIndex = 8;
			this.txtAdditionalProperties.TextChanged += new System.EventHandler(this.txtAdditionalProperties_TextChanged);
			// 
			// listAdditionalProperties
			// 
			this.listAdditionalProperties.Location = new System.Drawing.Point(24, 167);
			this.listAdditionalProperties.Name = "listAdditionalProperties";
			this.listAdditionalProperties.Size = new System.Drawing.Size(312, 95);
			this.listAdditionalProperties.SortOrder = System.Windows.Forms.SortOrder.Ascending;
			this.listAdditionalProperties.TabIndex = 7;
			this.listAdditionalProperties.SelectedValueChanged += new System.EventHandler(this.listAdditionalProperties_SelectedValueChanged);
			// 
			// panelControl1
			// 
			this.panelControl1.Controls.AddRange(new System.Windows.Forms.Control[] {
																						this.cmdOptimizeOnNextStart,
																						this.labelControl1,
																						this.cmdResetIndex,
																						this.labelControl6,
																						this.chkUnlockIndexPath,
																						this.timeLowPriorityFrom,
																						this.cmdDisabledClear,
																						this.labelControl7,
																						this.cmdLowPriorityClear,
																						this.labelControl5,
																						this.labelControl9,
																						this.labelControl4,
																						this.labelControl8,
																						this.txtExtensionAliases,
																						this.txtAdditionalProperties,
																						this.txtThreadCount,
																						this.listAdditionalProperties,
																						this.timeLowPriorityTo,
																						this.labelControl3,
																						this.labelControl2,
																						this.txtFullTextIndexPath,
																						this.timeDisabledFrom,
																						this.timeDisabledTo});
			this.panelControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelControl1.Location = new System.Drawing.Point(0, 0);
			this.panelControl1.Name = "panelControl1";
			this.panelControl1.Size = new System.Drawing.Size(448, 337);
			this.panelControl1.TabIndex = 1;
			// 
			// MainSettingsFullTextIndex
			// 
			this.Appearance.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(247)), ((System.Byte)(245)), ((System.Byte)(241)));
			this.Appearance.Options.UseBackColor = true;
			this.Controls.Add(this.panelControl1);
			this.Name = "MainSettingsFullTextIndex";
			this.Size = new System.Drawing.Size(448, 337);
			((System.ComponentModel.ISupportInitialize)(this.txtFullTextIndexPath.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.styleController1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtExtensionAliases.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.timeDisabledFrom.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtThreadCount.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.timeDisabledTo.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.timeLowPriorityTo.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.timeLowPriorityFrom.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.chkUnlockIndexPath.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtAdditionalProperties.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.listAdditionalProperties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
			this.panelControl1.ResumeLayout(false);
			this.panelControl1.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion

		public void SetupValues() 
		{
			// Raised while the controls are filled from the stored settings, so the TextChanged
			// handlers skip writing the values they are being loaded with back into
			// MainForm.PropertyColl. Any new handler that writes a setting must check this flag
			// too.
			_SettingUp = true;

			// The path editor starts disabled, but its text is loaded here whether or not it is
			// unlocked.
			txtFullTextIndexPath.Text = MainForm.PropertyColl[ConfigurationTags.FulltextPath].StringValue();
			// Extension aliases are shown joined by spaces. The field is read-only and only
			// changes through the dialog behind its button.
			txtExtensionAliases.Text = MainForm.PropertyColl[ConfigurationTags.FulltextExtensionAliases].StringValue(" ");

			// Each stored time string becomes a DateTime for the TimeEdit. The four TextChanged
			// handlers below turn it back into a string with ParseTimeToString.
			timeDisabledFrom.Time = Common.ParseTimeDate(MainForm.PropertyColl[ConfigurationTags.FullTextMarkDisabledFrom].StringValue());
			timeDisabledTo.Time = Common.ParseTimeDate(MainForm.PropertyColl[ConfigurationTags.FullTextMarkDisabledTo].StringValue());
			timeLowPriorityFrom.Time = Common.ParseTimeDate(MainForm.PropertyColl[ConfigurationTags.FullTextMarkLowPriorityFrom].StringValue());
			timeLowPriorityTo.Time = Common.ParseTimeDate(MainForm.PropertyColl[ConfigurationTags.FullTextMarkLowPriorityTo].StringValue());
			// The thread count editor and its label are hidden, but the value is still loaded and
			// can still be stored through txtThreadCount_TextChanged.
			txtThreadCount.Text = MainForm.PropertyColl[ConfigurationTags.FullTextDefinedMaxThreads].StringValue();
			
			ArrayList arraylist=new ArrayList();

			// Eight Property objects from PropertyColl are listed, not their values. Edits made
			// through txtAdditionalProperties therefore land on these same objects.
			arraylist.Add(MainForm.PropertyColl[ConfigurationTags.FullTextMaxAllocatedMemData]);
			arraylist.Add(MainForm.PropertyColl[ConfigurationTags.FullTextMaxAllocatedMemDataIDLE]);

			arraylist.Add(MainForm.PropertyColl[ConfigurationTags.FullTextMaxCPUU]);
			arraylist.Add(MainForm.PropertyColl[ConfigurationTags.FullTextMaxCPUUIDLE]);

			arraylist.Add(MainForm.PropertyColl[ConfigurationTags.FullTextMaxDiskUsage]);
			arraylist.Add(MainForm.PropertyColl[ConfigurationTags.FullTextMaxDiskUsageIDLE]);

			arraylist.Add(MainForm.PropertyColl[ConfigurationTags.FullTextMaxDiskUsageMessage]);

			arraylist.Add(MainForm.PropertyColl[ConfigurationTags.FullTextMarkLowPriorityToMaximum]);

			// Sorting uses the Property objects' own comparison. The list control also sorts
			// ascending, so index 0 below is the first item in sorted order.
			arraylist.Sort();

			// Items are appended to whatever the list already holds, so each call to SetupValues
			// adds all eight properties again.
			listAdditionalProperties.Items.AddRange(arraylist.ToArray());
			// Selecting an item fires listAdditionalProperties_SelectedValueChanged, which loads
			// that property's value into txtAdditionalProperties.
			listAdditionalProperties.SelectedIndex=0;

					
			_SettingUp = false;
		}

		/// <summary>
		/// Runs on every change while typing. An empty value passes, anything above 15 is refused,
		/// and 0 becomes "3". For example, typing "20" keeps the old text, while "12" is accepted
		/// here and only replaced later by txtThreadCount_Leave. A null new value throws inside the
		/// try and is refused like letters.
		/// </summary>
		private void txtThreadCount_EditValueChanging(object sender, DevExpress.XtraEditors.Controls.ChangingEventArgs e)
		{
			try
			{
				// An empty value passes through so the field can be cleared while typing;
				// txtThreadCount_Leave replaces it with 3 when focus leaves.
				if(e.NewValue.ToString()=="") 
				{
					return;
				}
				else if(System.Convert.ToInt32(e.NewValue)>15) 
				{
					e.Cancel=true;
				}
				else if(System.Convert.ToInt32(e.NewValue)==0) 
				{
					e.NewValue="3";
				}
			}
			catch
			{
				// Anything Convert.ToInt32 cannot read, such as letters, cancels the change so the
				// previous text stays.
				e.Cancel=true; 
			}
		}

		/// <summary>
		/// Normalizes the value when focus leaves. Empty text, 0, anything above 10 and unreadable
		/// text all become "3". Other numbers are rewritten through ToInt32, so "07" becomes "7".
		/// Because this limit of 10 is lower than the 15 allowed while typing, 11 to 15 survive
		/// typing but not leaving. Every assignment fires txtThreadCount_TextChanged, which stores
		/// the result.
		/// </summary>
		private void txtThreadCount_Leave(object sender, System.EventArgs e)
		{
			try 
			{
				if(txtThreadCount.Text=="") txtThreadCount.Text="3";
				else if(System.Convert.ToInt32(txtThreadCount.Text)>10) 
				{
					txtThreadCount.Text="3";
				}
				else if(System.Convert.ToInt32(txtThreadCount.Text)==0) 
				{
					txtThreadCount.Text="3";
				}
                else { txtThreadCount.Text = System.Convert.ToInt32(txtThreadCount.Text).ToString(); }
			}
			catch {txtThreadCount.Text="3";}
		}

		/// <summary>
		/// Does nothing; the path is stored by txtFullTextIndexPath_TextChanged.
		/// </summary>
		private void txtFullTextIndexPath_EditValueChanged(object sender, System.EventArgs e)
		{
		
		}

		/// <summary>
		/// The button belongs to an editor that is disabled until chkUnlockIndexPath is ticked, so
		/// a folder can only be chosen while unlocked. The dialog opens at the current path.
		/// </summary>
		private void txtFullTextIndexPath_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
		{
			string ResultPath=FolderBrowse.FindFolder(txtFullTextIndexPath.Text);
			// A folder is kept only when FolderBrowse.IsUNC accepts it; any other choice,
			// including cancelling the dialog, leaves the path as it was.
			if(FolderBrowse.IsUNC(ResultPath)) {txtFullTextIndexPath.Text=ResultPath;}
		}

		/// <summary>
		/// Stores on every text change, so a path typed by hand is written into PropertyColl one
		/// keystroke at a time, partial paths included.
		/// </summary>
		private void txtFullTextIndexPath_TextChanged(object sender, System.EventArgs e)
		{
			if(!_SettingUp) 
			{
                MainForm.PropertyColl[ConfigurationTags.FulltextPath].FirstValue = txtFullTextIndexPath.Text; ;
			}
		}

		/// <summary>
		/// This also stores the "3" or the reformatted number that txtThreadCount_Leave writes.
		/// </summary>
		private void txtThreadCount_TextChanged(object sender, System.EventArgs e)
		{
			if(!_SettingUp) 
			{
				MainForm.PropertyColl[ConfigurationTags.FullTextDefinedMaxThreads].FirstValue = txtThreadCount.Text;
			}
		}

		/// <summary>
		/// Does nothing; alias changes are stored in txtExtensionAliases_ButtonClick before the
		/// text is set.
		/// </summary>
		private void txtExtensionAliases_TextChanged(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// The value stored is ParseTimeToString of the control's Time, not its displayed text. Its
		/// format therefore follows that helper rather than the "t" display mask. The three
		/// handlers below follow the same pattern.
		/// </summary>
		private void timeDisabledFrom_TextChanged(object sender, System.EventArgs e)
		{
			if(!_SettingUp) 
			{
				MainForm.PropertyColl[ConfigurationTags.FullTextMarkDisabledFrom].FirstValue = Common.ParseTimeToString(timeDisabledFrom.Time);
			}
		}
			
		private void timeDisabledTo_TextChanged(object sender, System.EventArgs e)
		{
			if(!_SettingUp) 
			{
				MainForm.PropertyColl[ConfigurationTags.FullTextMarkDisabledTo].FirstValue = Common.ParseTimeToString(timeDisabledTo.Time);
			}
		}

		private void timeLowPriorityFrom_TextChanged(object sender, System.EventArgs e)
		{
			if(!_SettingUp) 
			{
				MainForm.PropertyColl[ConfigurationTags.FullTextMarkLowPriorityFrom].FirstValue = Common.ParseTimeToString(timeLowPriorityFrom.Time);
			}
		}

		private void timeLowPriorityTo_TextChanged(object sender, System.EventArgs e)
		{
			if(!_SettingUp) 
			{
				MainForm.PropertyColl[ConfigurationTags.FullTextMarkLowPriorityTo].FirstValue = Common.ParseTimeToString(timeLowPriorityTo.Time);
			}
		}

		private void txtExtensionAliases_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
		{
			// The dialog starts from the property's current Values array.
			ExtensionAliases FrmExtensionAliases=new ExtensionAliases(MainForm.PropertyColl[ConfigurationTags.FulltextExtensionAliases].Values);
			FrmExtensionAliases.ShowDialog(this);

			// The dialog's result is not checked, so whatever ToArray returns after it closes is
			// used. The temporary Property only serves to format that array with StringValue(" ")
			// for the comparison below.
			Property PropertyTemp=new Property(ConfigurationTags.FulltextExtensionAliases,FrmExtensionAliases.ToArray());

			// The property and the text field are only updated when the dialog's result, joined by
			// spaces, differs from what is shown now.
			if(txtExtensionAliases.Text != PropertyTemp.StringValue(" ") )
			{
				// Values is set first and the text is then read back from the property, so the
				// field shows the stored list in the same joined form SetupValues uses.
				MainForm.PropertyColl[ConfigurationTags.FulltextExtensionAliases].Values = FrmExtensionAliases.ToArray();
				txtExtensionAliases.Text = MainForm.PropertyColl[ConfigurationTags.FulltextExtensionAliases].StringValue(" ");
			}
		}

		private void listAdditionalProperties_SelectedValueChanged(object sender, System.EventArgs e)
		{
			// Setting EditValue below fires txtAdditionalProperties_TextChanged; the flag keeps it
			// from writing the value it just read back onto the selected property.
			_SettingUp = true;

			// With no item selected, the numeric field keeps the value it showed before.
			if(listAdditionalProperties.SelectedItem!=null)
			{
				txtAdditionalProperties.EditValue=((Property)listAdditionalProperties.SelectedItem).FirstValue;
			}

			_SettingUp = false;
		}

		private void textEdit1_TextChanged(object sender, System.EventArgs e)
		{
		
		}

		/// <summary>
		/// The field has a numeric mask with no decimals, and its text is stored as the property's
		/// first value.
		/// </summary>
		private void txtAdditionalProperties_TextChanged(object sender, System.EventArgs e)
		{
			if(!_SettingUp) 
			{
				// Edits go straight into the Property object held in the list, the same instance
				// that SetupValues took from MainForm.PropertyColl, so no separate save step is
				// needed.
				if(listAdditionalProperties.SelectedItem!=null)
				{
					((Property)listAdditionalProperties.SelectedItem).FirstValue=txtAdditionalProperties.Text;
				}
			}
		}

		private void labelControl6_Click(object sender, System.EventArgs e)
		{
		
		}

		private void labelControl5_Click(object sender, System.EventArgs e)
		{
		
		}

		private void cmdLowPriorityClear_Click(object sender, System.EventArgs e)
		{
			// The low-priority times are cleared through EditValue, while the disabled times below
			// are cleared through Time. In both cases the TextChanged handlers store the cleared
			// values, because _SettingUp is false at this point.
			timeLowPriorityFrom.EditValue=Common.ParseTimeDate("00:00");
			timeLowPriorityTo.EditValue=Common.ParseTimeDate("00:00");
		}

		/// <summary>
		/// Clearing sets both disabled times to midnight. Each assignment fires its TextChanged
		/// handler, which stores the midnight value.
		/// </summary>
		private void cmdDisabledClear_Click(object sender, System.EventArgs e)
		{
			timeDisabledFrom.Time=Common.ParseTimeDate("00:00");
			timeDisabledTo.Time=Common.ParseTimeDate("00:00");
		}

		/// <summary>
		/// The index path editor starts out disabled and can only be edited while this box is
		/// ticked.
		/// </summary>
		private void chkUnlockIndexPath_CheckedChanged(object sender, System.EventArgs e)
		{
			txtFullTextIndexPath.Enabled = chkUnlockIndexPath.Checked;
		}

		private void cmdResetIndex_Click(object sender, System.EventArgs e)
		{
			// The wait cursor is shown before the confirmation, so it stays while the message box
			// is open.
			this.Cursor = Cursors.WaitCursor;
			try 
			{
				// String.Format has no arguments here and returns the message text unchanged.
				DialogResult Result=MessageBox.Show(String.Format("1. This can take several minutes depending on the amount of messages stored!\r\n2. It is recommended to stop the Indexing service during this process!\r\n\r\nDo you wish to continue?"), "Reset index flags", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk );
				// Lets the form repaint where the message box was before the work below runs under
				// the wait cursor.
				Application.DoEvents();

				if(Result == DialogResult.Yes) 
				{
					// Only the index version is incremented on this form; the confirmation message
					// warns that the work can take several minutes.
					BTApllication.IncrementIndexVersion();
				}
			}
			catch(Exception Excep) 
			{
				// Any exception from IncrementIndexVersion is shown as its message only, and the
				// form stays open.
				MessageBox.Show(Excep.Message);
			}
			// The cursor is restored after the catch block, so it is also reset when an error is
			// shown.
			this.Cursor = Cursors.Default;
		}

		private void cmdOptimizeOnNextStart_Click(object sender, System.EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;

			try 
			{
				// The message box opens under the wait cursor, just as in cmdResetIndex_Click.
				DialogResult Result=MessageBox.Show(String.Format("This will optimize the full text index when avialable for this action!\r\n\r\nDo you wish to continue?"), "Optimize full text index", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk );
				Application.DoEvents();

				if(Result == DialogResult.Yes) 
				{
					// The optimisation flag is written through its own BTConfiguration and
					// committed at once, so it does not wait for the rest of this page's settings
					// to be saved.
					using( BTConfiguration Config=new BTConfiguration(true) )
					{
						// The flag is written as true. Nothing on this page ever writes it back to
						// false.
						Config.SetTagValue(ConfigurationTags.FullTextOptimizeIndex, true);
					    Config.Commit();
					}
				}
			}
			catch(Exception Excep) 
			{
				// An error from creating, setting or committing the configuration is shown here.
				// In that case the flag may not have been saved.
				MessageBox.Show(Excep.Message);
			}

			this.Cursor = Cursors.Default;		
		}
	}
}
