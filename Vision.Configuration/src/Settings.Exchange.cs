/*
 * A DevExpress settings page that edits exchange options held in the shared MainForm.PropertyColl
 * collection. The constructor builds the controls, then SetupValues copies each stored property
 * into its editor while _SettingUp is true, so the TextChanged handlers do not write the loaded
 * values back. After that, the path, thread, time and port editors write their text, or their time
 * formatted by Common.ParseTimeToString, into FirstValue of the matching property. Thread count
 * and remoting port are range-checked both while typing and again when focus leaves. The
 * additional-properties list holds Property objects, and the numeric box beside it reads from and
 * writes into the selected one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.DXErrorProvider;

using Vision.Common.Storage;

namespace Vision.Configuration
{
	/// <summary>
	/// A configuration page for the exchange settings
	/// </summary>
	public class MainSettingsExchange : DevExpress.XtraEditors.XtraUserControl
	{
		/// <summary>
		/// Owns components created with it, such as styleController1, and is disposed with this
		/// control.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private DevExpress.XtraEditors.LabelControl labelControl6;
		private DevExpress.XtraEditors.LabelControl labelControl9;
		private DevExpress.XtraEditors.LabelControl labelControl7;
		private DevExpress.XtraEditors.LabelControl labelControl5;
		private DevExpress.XtraEditors.LabelControl labelControl4;
		private DevExpress.XtraEditors.LabelControl labelControl3;
		private DevExpress.XtraEditors.LabelControl labelControl2;
		private DevExpress.XtraEditors.LabelControl labelControl1;
		private DevExpress.XtraEditors.ButtonEdit txtAttachmentsPath;
		private DevExpress.XtraEditors.TextEdit txtThreadCount;
		private DevExpress.XtraEditors.ButtonEdit txtMessageClasses;
		private DevExpress.XtraEditors.TimeEdit timeLowPriorityTo;
		private DevExpress.XtraEditors.TimeEdit timeLowPriorityFrom;
		private DevExpress.XtraEditors.TimeEdit timeDisabledTo;
		private DevExpress.XtraEditors.TimeEdit timeDisabledFrom;
		private DevExpress.XtraEditors.TextEdit txtRemotingPort;
		private DevExpress.XtraEditors.StyleController styleController1;
		private DevExpress.XtraEditors.SimpleButton cmdDisabledClear;
		private DevExpress.XtraEditors.SimpleButton cmdLowPriorityClear;
		private DevExpress.XtraEditors.LabelControl labelControl8;
		private DevExpress.XtraEditors.LabelControl labelControl10;
		private DevExpress.XtraEditors.TextEdit txtAdditionalProperties;
		private DevExpress.XtraEditors.ListBoxControl listAdditionalProperties;
		private DevExpress.XtraEditors.CheckEdit chkUnlockAttachmentPath;
		private DevExpress.XtraEditors.PanelControl panelControl1;

		/// <summary>
		/// True while code is filling controls; write-back handlers check it so programmatic loads
		/// are not stored as user edits.
		/// </summary>
		bool _SettingUp = false;


		// Methods
		public MainSettingsExchange()
		{
			//
			// Required for Windows Form Designer support
			//
			this.InitializeComponent();
			// Must run after InitializeComponent because it uses the controls; it also appends
			// three list items, so calling it again would add duplicates.
			this.SetupValues();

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
			this.components = new System.ComponentModel.Container();
			this.timeLowPriorityTo = new DevExpress.XtraEditors.TimeEdit();
			this.styleController1 = new DevExpress.XtraEditors.StyleController(this.components);
			this.timeLowPriorityFrom = new DevExpress.XtraEditors.TimeEdit();
			this.labelControl6 = new DevExpress.XtraEditors.LabelControl();
			this.timeDisabledTo = new DevExpress.XtraEditors.TimeEdit();
			this.txtThreadCount = new DevExpress.XtraEditors.TextEdit();
			this.timeDisabledFrom = new DevExpress.XtraEditors.TimeEdit();
			this.labelControl9 = new DevExpress.XtraEditors.LabelControl();
			this.txtRemotingPort = new DevExpress.XtraEditors.TextEdit();
			this.labelControl7 = new DevExpress.XtraEditors.LabelControl();
			this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
			this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
			this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
			this.txtMessageClasses = new DevExpress.XtraEditors.ButtonEdit();
			this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
			this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
			this.txtAttachmentsPath = new DevExpress.XtraEditors.ButtonEdit();
			this.chkUnlockAttachmentPath = new DevExpress.XtraEditors.CheckEdit();
			this.labelControl8 = new DevExpress.XtraEditors.LabelControl();
			this.labelControl10 = new DevExpress.XtraEditors.LabelControl();
			this.txtAdditionalProperties = new DevExpress.XtraEditors.TextEdit();
			this.listAdditionalProperties = new DevExpress.XtraEditors.ListBoxControl();
			this.cmdDisabledClear = new DevExpress.XtraEditors.SimpleButton();
			this.cmdLowPriorityClear = new DevExpress.XtraEditors.SimpleButton();
			this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
			((System.ComponentModel.ISupportInitialize)(this.timeLowPriorityTo.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.styleController1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.timeLowPriorityFrom.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.timeDisabledTo.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtThreadCount.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.timeDisabledFrom.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtRemotingPort.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtMessageClasses.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtAttachmentsPath.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.chkUnlockAttachmentPath.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtAdditionalProperties.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.listAdditionalProperties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
			this.panelControl1.SuspendLayout();
			this.SuspendLayout();
			// 
			// timeLowPriorityTo
			// 
			this.timeLowPriorityTo.EditValue = new System.DateTime(2007, 10, 30, 0, 0, 0, 0);
			this.timeLowPriorityTo.Location = new System.Drawing.Point(257, 120);
			this.timeLowPriorityTo.Name = "timeLowPriorityTo";
			this.timeLowPriorityTo.Properties.Appearance.Options.UseTextOptions = true;
			this.timeLowPriorityTo.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
			this.timeLowPriorityTo.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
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
			// styleController1
			// 
			this.styleController1.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
			this.styleController1.ButtonsStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
			// 
			// timeLowPriorityFrom
			// 
			this.timeLowPriorityFrom.EditValue = new System.DateTime(2007, 10, 30, 0, 0, 0, 0);
			this.timeLowPriorityFrom.Location = new System.Drawing.Point(145, 120);
			this.timeLowPriorityFrom.Name = "timeLowPriorityFrom";
			this.timeLowPriorityFrom.Properties.Appearance.Options.UseTextOptions = true;
			this.timeLowPriorityFrom.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
			this.timeLowPriorityFrom.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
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
			this.labelControl6.Location = new System.Drawing.Point(225, 120);
			this.labelControl6.Name = "labelControl6";
			this.labelControl6.Size = new System.Drawing.Size(18, 13);
			this.labelControl6.TabIndex = 36;
			this.labelControl6.Text = "and";
			// 
			// timeDisabledTo
			// 
			this.timeDisabledTo.EditValue = new System.DateTime(2007, 10, 30, 0, 0, 0, 0);
			this.timeDisabledTo.Location = new System.Drawing.Point(257, 96);
			this.timeDisabledTo.Name = "timeDisabledTo";
			this.timeDisabledTo.Properties.Appearance.Options.UseTextOptions = true;
			this.timeDisabledTo.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
			this.timeDisabledTo.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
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
			// txtThreadCount
			// 
			this.txtThreadCount.EditValue = 0;
			this.txtThreadCount.Location = new System.Drawing.Point(145, 40);
			this.txtThreadCount.Name = "txtThreadCount";
			this.txtThreadCount.Properties.Appearance.Options.UseTextOptions = true;
			this.txtThreadCount.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
			this.txtThreadCount.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
			this.txtThreadCount.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
			this.txtThreadCount.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
			this.txtThreadCount.Properties.MaxLength = 2;
			this.txtThreadCount.Properties.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtThreadCount_Properties_KeyPress);
			this.txtThreadCount.Size = new System.Drawing.Size(32, 22);
			this.txtThreadCount.StyleController = this.styleController1;
			this.txtThreadCount.TabIndex = 1;
			this.txtThreadCount.EditValueChanged += new System.EventHandler(this.txtThreadCount_EditValueChanged);
			this.txtThreadCount.EditValueChanging += new DevExpress.XtraEditors.Controls.ChangingEventHandler(this.txtThreadCount_EditValueChanging);
			this.txtThreadCount.Leave += new System.EventHandler(this.txtThreadCount_Leave);
			this.txtThreadCount.TextChanged += new System.EventHandler(this.txtThreadCount_TextChanged);
			// 
			// timeDisabledFrom
			// 
			this.timeDisabledFrom.EditValue = new System.DateTime(2007, 10, 30, 0, 0, 0, 0);
			this.timeDisabledFrom.Location = new System.Drawing.Point(145, 96);
			this.timeDisabledFrom.Name = "timeDisabledFrom";
			this.timeDisabledFrom.Properties.Appearance.Options.UseTextOptions = true;
			this.timeDisabledFrom.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
			this.timeDisabledFrom.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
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
			// labelControl9
			// 
			this.labelControl9.Appearance.BackColor = System.Drawing.Color.Transparent;
			this.labelControl9.Appearance.Options.UseBackColor = true;
			this.labelControl9.Appearance.Options.UseTextOptions = true;
			this.labelControl9.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
			this.labelControl9.Location = new System.Drawing.Point(17, 149);
			this.labelControl9.Name = "labelControl9";
			this.labelControl9.Size = new System.Drawing.Size(75, 13);
			this.labelControl9.TabIndex = 32;
			this.labelControl9.Text = "Remoting port :";
			// 
			// txtRemotingPort
			// 
			this.txtRemotingPort.EditValue = 8085;
			this.txtRemotingPort.Location = new System.Drawing.Point(145, 145);
			this.txtRemotingPort.Name = "txtRemotingPort";
			this.txtRemotingPort.Properties.Appearance.Options.UseTextOptions = true;
			this.txtRemotingPort.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
			this.txtRemotingPort.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
			this.txtRemotingPort.Size = new System.Drawing.Size(56, 22);
			this.txtRemotingPort.StyleController = this.styleController1;
			this.txtRemotingPort.TabIndex = 7;
			this.txtRemotingPort.EditValueChanging += new DevExpress.XtraEditors.Controls.ChangingEventHandler(this.txtRemotingPort_EditValueChanging);
			this.txtRemotingPort.Leave += new System.EventHandler(this.txtRemotingPort_Leave);
			this.txtRemotingPort.TextChanged += new System.EventHandler(this.txtRemotingPort_TextChanged);
			// 
			// labelControl7
			// 
			this.labelControl7.Appearance.BackColor = System.Drawing.Color.Transparent;
			this.labelControl7.Appearance.Options.UseBackColor = true;
			this.labelControl7.Appearance.Options.UseTextOptions = true;
			this.labelControl7.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
			this.labelControl7.Location = new System.Drawing.Point(17, 120);
			this.labelControl7.Name = "labelControl7";
			this.labelControl7.Size = new System.Drawing.Size(111, 13);
			this.labelControl7.TabIndex = 30;
			this.labelControl7.Text = "Low priority between  :";
			// 
			// labelControl5
			// 
			this.labelControl5.Appearance.BackColor = System.Drawing.Color.Transparent;
			this.labelControl5.Appearance.Options.UseBackColor = true;
			this.labelControl5.Location = new System.Drawing.Point(225, 96);
			this.labelControl5.Name = "labelControl5";
			this.labelControl5.Size = new System.Drawing.Size(18, 13);
			this.labelControl5.TabIndex = 29;
			this.labelControl5.Text = "and";
			// 
			// labelControl4
			// 
			this.labelControl4.Appearance.BackColor = System.Drawing.Color.Transparent;
			this.labelControl4.Appearance.Options.UseBackColor = true;
			this.labelControl4.Appearance.Options.UseTextOptions = true;
			this.labelControl4.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
			this.labelControl4.Location = new System.Drawing.Point(17, 96);
			this.labelControl4.Name = "labelControl4";
			this.labelControl4.Size = new System.Drawing.Size(92, 13);
			this.labelControl4.TabIndex = 28;
			this.labelControl4.Text = "Disabled between :";
			// 
			// labelControl3
			// 
			this.labelControl3.Appearance.BackColor = System.Drawing.Color.Transparent;
			this.labelControl3.Appearance.Options.UseBackColor = true;
			this.labelControl3.Appearance.Options.UseTextOptions = true;
			this.labelControl3.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
			this.labelControl3.Location = new System.Drawing.Point(17, 64);
			this.labelControl3.Name = "labelControl3";
			this.labelControl3.Size = new System.Drawing.Size(126, 13);
			this.labelControl3.TabIndex = 27;
			this.labelControl3.Text = "Exclude message classes :";
			// 
			// txtMessageClasses
			// 
			this.txtMessageClasses.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right;
			this.txtMessageClasses.Location = new System.Drawing.Point(145, 64);
			this.txtMessageClasses.Name = "txtMessageClasses";
			this.txtMessageClasses.Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
			this.txtMessageClasses.Properties.Appearance.Options.UseBackColor = true;
			this.txtMessageClasses.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
			this.txtMessageClasses.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
																														new DevExpress.XtraEditors.Controls.EditorButton()});
			this.txtMessageClasses.Properties.ReadOnly = true;
			this.txtMessageClasses.Size = new System.Drawing.Size(328, 22);
			this.txtMessageClasses.StyleController = this.styleController1;
			this.txtMessageClasses.TabIndex = 2;
			this.txtMessageClasses.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.txtMessageClasses_ButtonClick);
			// 
			// labelControl2
			// 
			this.labelControl2.Appearance.BackColor = System.Drawing.Color.Transparent;
			this.labelControl2.Appearance.Options.UseBackColor = true;
			this.labelControl2.Appearance.Options.UseTextOptions = true;
			this.labelControl2.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
			this.labelControl2.Location = new System.Drawing.Point(17, 40);
			this.labelControl2.Name = "labelControl2";
			this.labelControl2.Size = new System.Drawing.Size(92, 13);
			this.labelControl2.TabIndex = 25;
			this.labelControl2.Text = "Threads (Max 10) :";
			// 
			// labelControl1
			// 
			this.labelControl1.Appearance.BackColor = System.Drawing.Color.Transparent;
			this.labelControl1.Appearance.Options.UseBackColor = true;
			this.labelControl1.Appearance.Options.UseTextOptions = true;
			this.labelControl1.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
			this.labelControl1.Location = new System.Drawing.Point(17, 16);
			this.labelControl1.Name = "labelControl1";
			this.labelControl1.Size = new System.Drawing.Size(93, 13);
			this.labelControl1.TabIndex = 24;
			this.labelControl1.Text = "Attachments path :";
			// 
			// txtAttachmentsPath
			// 
			this.txtAttachmentsPath.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right;
			this.txtAttachmentsPath.Enabled = false;
			this.txtAttachmentsPath.Location = new System.Drawing.Point(145, 16);
			this.txtAttachmentsPath.Name = "txtAttachmentsPath";
			this.txtAttachmentsPath.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
			this.txtAttachmentsPath.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
																														new DevExpress.XtraEditors.Controls.EditorButton()});
			this.txtAttachmentsPath.Size = new System.Drawing.Size(328, 22);
			this.txtAttachmentsPath.StyleController = this.styleController1;
			this.txtAttachmentsPath.TabIndex = 0;
			this.txtAttachmentsPath.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.txtAttachmentsPath_ButtonClick);
			this.txtAttachmentsPath.EditValueChanged += new System.EventHandler(this.txtAttachmentsPath_EditValueChanged);
			this.txtAttachmentsPath.TextChanged += new System.EventHandler(this.txtAttachmentsPath_TextChanged);
			// 
			// chkUnlockAttachmentPath
			// 
			this.chkUnlockAttachmentPath.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.chkUnlockAttachmentPath.Location = new System.Drawing.Point(473, 16);
			this.chkUnlockAttachmentPath.Name = "chkUnlockAttachmentPath";
			this.chkUnlockAttachmentPath.Properties.Caption = "Unlock";
			this.chkUnlockAttachmentPath.Size = new System.Drawing.Size(56, 19);
			this.chkUnlockAttachmentPath.TabIndex = 43;
			this.chkUnlockAttachmentPath.CheckedChanged += new System.EventHandler(this.chkUnlockAttachmentPath_CheckedChanged);
			// 
			// labelControl8
			// 
			this.labelControl8.Appearance.BackColor = System.Drawing.Color.Transparent;
			this.labelControl8.Appearance.Options.UseBackColor = true;
			this.labelControl8.Location = new System.Drawing.Point(25, 192);
			this.labelControl8.Name = "labelControl8";
			this.labelControl8.Size = new System.Drawing.Size(106, 13);
			this.labelControl8.TabIndex = 42;
			this.labelControl8.Text = "Additional properties :";
			// 
			// labelControl10
			// 
			this.labelControl10.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right;
			this.labelControl10.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
			this.labelControl10.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
			this.labelControl10.Location = new System.Drawing.Point(25, 176);
			this.labelControl10.Name = "labelControl10";
			this.labelControl10.Size = new System.Drawing.Size(515, 4);
			this.labelControl10.TabIndex = 41;
			// 
			// txtAdditionalProperties
			// 
			this.txtAdditionalProperties.EditValue = 0;
			this.txtAdditionalProperties.Location = new System.Drawing.Point(369, 208);
			this.txtAdditionalProperties.Name = "txtAdditionalProperties";
			this.txtAdditionalProperties.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
			this.txtAdditionalProperties.Properties.Mask.EditMask = "f0";
			this.txtAdditionalProperties.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.Numeric;
			this.txtAdditionalProperties.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			this.txtAdditionalProperties.Size = new System.Drawing.Size(64, 22);
			this.txtAdditionalProperties.StyleController = this.styleController1;
			this.txtAdditionalProperties.TabIndex = 40;
			this.txtAdditionalProperties.TextChanged += new System.EventHandler(this.txtAdditionalProperties_TextChanged);
			// 
			// listAdditionalProperties
			// 
			this.listAdditionalProperties.Location = new System.Drawing.Point(25, 208);
			this.listAdditionalProperties.Name = "listAdditionalProperties";
			this.listAdditionalProperties.Size = new System.Drawing.Size(336, 95);
			this.listAdditionalProperties.SortOrder = System.Windows.Forms.SortOrder.Ascending;
			this.listAdditionalProperties.TabIndex = 39;
			this.listAdditionalProperties.SelectedValueChanged += new System.EventHandler(this.listAdditionalProperties_SelectedValueChanged);
			// 
			// cmdDisabledClear
			// 
			this.cmdDisabledClear.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
			this.cmdDisabledClear.Location = new System.Drawing.Point(353, 96);
			this.cmdDisabledClear.Name = "cmdDisabledClear";
			this.cmdDisabledClear.Size = new System.Drawing.Size(56, 23);
			this.cmdDisabledClear.StyleController = this.styleController1;
			this.cmdDisabledClear.TabIndex = 38;
			this.cmdDisabledClear.Text = "Clear";
			this.cmdDisabledClear.Click += new System.EventHandler(this.cmdDisabledClear_Click);
			// 
			// cmdLowPriorityClear
			// 
			this.cmdLowPriorityClear.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
			this.cmdLowPriorityClear.Location = new System.Drawing.Point(353, 120);
			this.cmdLowPriorityClear.Name = "cmdLowPriorityClear";
			this.cmdLowPriorityClear.Size = new System.Drawing.Size(56, 23);
			this.cmdLowPriorityClear.StyleController = this.styleController1;
			this.cmdLowPriorityClear.TabIndex = 37;
			this.cmdLowPriorityClear.Text = "Clear";
			this.cmdLowPriorityClear.Click += new System.EventHandler(this.cmdLowPriorityClear_Click);
			// 
			// panelControl1
			// 
			this.panelControl1.Controls.Add(this.chkUnlockAttachmentPath);
			this.panelControl1.Controls.Add(this.labelControl1);
			this.panelControl1.Controls.Add(this.labelControl8);
			this.panelControl1.Controls.Add(this.labelControl5);
			this.panelControl1.Controls.Add(this.labelControl10);
			this.panelControl1.Controls.Add(this.labelControl7);
			this.panelControl1.Controls.Add(this.txtAdditionalProperties);
			this.panelControl1.Controls.Add(this.txtRemotingPort);
			this.panelControl1.Controls.Add(this.listAdditionalProperties);
			this.panelControl1.Controls.Add(this.labelControl9);
			this.panelControl1.Controls.Add(this.cmdDisabledClear);
			this.panelControl1.Controls.Add(this.timeDisabledFrom);
			this.panelControl1.Controls.Add(this.cmdLowPriorityClear);
			this.panelControl1.Controls.Add(this.txtThreadCount);
			this.panelControl1.Controls.Add(this.labelControl4);
			this.panelControl1.Controls.Add(this.timeDisabledTo);
			this.panelControl1.Controls.Add(this.timeLowPriorityTo);
			this.panelControl1.Controls.Add(this.txtMessageClasses);
			this.panelControl1.Controls.Add(this.labelControl2);
			this.panelControl1.Controls.Add(this.labelControl6);
			this.panelControl1.Controls.Add(this.labelControl3);
			this.panelControl1.Controls.Add(this.txtAttachmentsPath);
			this.panelControl1.Controls.Add(this.timeLowPriorityFrom);
			this.panelControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelControl1.Location = new System.Drawing.Point(0, 0);
			this.panelControl1.Name = "panelControl1";
			this.panelControl1.Size = new System.Drawing.Size(544, 360);
			this.panelControl1.TabIndex = 1;
			// 
			// MainSettingsExchange
			// 
			this.Appearance.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(247)), ((System.Byte)(245)), ((System.Byte)(241)));
			this.Appearance.Options.UseBackColor = true;
			this.Controls.Add(this.panelControl1);
			this.Name = "MainSettingsExchange";
			this.Size = new System.Drawing.Size(544, 360);
			((System.ComponentModel.ISupportInitialize)(this.timeLowPriorityTo.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.styleController1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.timeLowPriorityFrom.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.timeDisabledTo.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtThreadCount.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.timeDisabledFrom.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtRemotingPort.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtMessageClasses.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtAttachmentsPath.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.chkUnlockAttachmentPath.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtAdditionalProperties.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.listAdditionalProperties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
			this.panelControl1.ResumeLayout(false);
			this.panelControl1.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Only a UNC path is accepted; any other choice leaves the text unchanged, and an accepted
		/// path reaches the collection through txtAttachmentsPath_TextChanged.
		/// </summary>
		private void txtAttachmentsPath_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
		{
			// Open a folder browser
			string NewPath = FolderBrowse.FindFolder(txtAttachmentsPath.Text);	

			// if a UNC path was chosen then update the text box
			if (FolderBrowse.IsUNC(NewPath))							
			{
				this.txtAttachmentsPath.Text = NewPath;		
			}
		}

		// Methods
		/// <summary>
		/// Bind properties and update controls
		/// </summary>
		public void SetupValues()
		{
			// prevent value update
			_SettingUp = true;

			// attachments path
			this.txtAttachmentsPath.Text		= MainForm.PropertyColl[ConfigurationTags.SettingsForwardAttachmentsPath].StringValue();	
			// The excluded classes are shown joined by StringValue(" "); this editor is read-only
			// and changes only through the dialog button.
			this.txtMessageClasses.Text			= MainForm.PropertyColl[ConfigurationTags.SettingsMessageClassesExclude].StringValue(" ");	

			// disabled from
			timeDisabledFrom.Time	= Common.ParseTimeDate(MainForm.PropertyColl[ConfigurationTags.SettingsDisabledFrom].StringValue());

			// disabled to
			timeDisabledTo.Time		= Common.ParseTimeDate(MainForm.PropertyColl[ConfigurationTags.SettingsDisabledTo].StringValue());

			// low priority from
			timeLowPriorityFrom.Time		= Common.ParseTimeDate(MainForm.PropertyColl[ConfigurationTags.SettingsLowPriorityFrom].StringValue());	

			// Times are parsed from their stored strings by Common.ParseTimeDate; any TextChanged
			// raised by these assignments is ignored because _SettingUp is set.
			timeLowPriorityTo.Time		= Common.ParseTimeDate(MainForm.PropertyColl[ConfigurationTags.SettingsLowPriorityTo].StringValue());	

			// remoting port
			txtRemotingPort.Text		= MainForm.PropertyColl[ConfigurationTags.SettingsRemotingPort].StringValue();

			// threads
			txtThreadCount.Text			= MainForm.PropertyColl[ConfigurationTags.SettingsThreadCount].StringValue();	

			// additional properties

			listAdditionalProperties.Items.Add(MainForm.PropertyColl[ConfigurationTags.PropertyCount]);
			// The items are the Property objects from the indexer, so
			// txtAdditionalProperties_TextChanged writes into them directly rather than into
			// copies held by this control.
			listAdditionalProperties.Items.Add(MainForm.PropertyColl[ConfigurationTags.PropertySize]);
			listAdditionalProperties.Items.Add(MainForm.PropertyColl[ConfigurationTags.PropertyPages]);
			// When this raises SelectedValueChanged, that handler loads the first property's value
			// and then resets _SettingUp to false, so this step must stay at the end of the setup.
			this.listAdditionalProperties.SelectedIndex = 0;

			// allow value update
			_SettingUp = false;
		}

		private void panel1_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{

		}

		private void txtAttachmentsPath_TextChanged(object sender, System.EventArgs e)
		{
			if (!_SettingUp)
			{
				MainForm.PropertyColl[ConfigurationTags.SettingsForwardAttachmentsPath].FirstValue		= this.txtAttachmentsPath.Text;	
			}

		}

		private void txtThreadCount_TextChanged(object sender, System.EventArgs e)
		{
			if (!_SettingUp)
			{
				// Stores the text as typed; txtThreadCount_Leave later rewrites the text, which
				// runs this handler again with the normalized value.
				MainForm.PropertyColl[ConfigurationTags.SettingsThreadCount].FirstValue		= this.txtThreadCount.Text;	
			}
		}

		private void timeDisabledFrom_TextChanged(object sender, System.EventArgs e)
		{
			if (!_SettingUp)
			{
				// Stores the time as the string produced by Common.ParseTimeToString, the
				// counterpart of the parse used in SetupValues.
				MainForm.PropertyColl[ConfigurationTags.SettingsDisabledFrom].FirstValue	= Common.ParseTimeToString(timeDisabledFrom.Time);	
			}
		}

		private void timeDisabledTo_TextChanged(object sender, System.EventArgs e)
		{
			if (!_SettingUp)
			{
				MainForm.PropertyColl[ConfigurationTags.SettingsDisabledTo].FirstValue	= Common.ParseTimeToString(timeDisabledTo.Time);	
			}
		}

		private void timeLowPriorityFrom_TextChanged(object sender, System.EventArgs e)
		{
			if (!_SettingUp)
			{
				MainForm.PropertyColl[ConfigurationTags.SettingsLowPriorityFrom].FirstValue		= Common.ParseTimeToString(timeLowPriorityFrom.Time);	
			}
		}

		private void timeLowPriorityTo_TextChanged(object sender, System.EventArgs e)
		{
			if (!_SettingUp)
			{
				MainForm.PropertyColl[ConfigurationTags.SettingsLowPriorityTo].FirstValue		= Common.ParseTimeToString(timeLowPriorityTo.Time);	
			}
		}

		private void txtRemotingPort_TextChanged(object sender, System.EventArgs e)
		{
			if (!_SettingUp)
			{
				MainForm.PropertyColl[ConfigurationTags.SettingsRemotingPort].FirstValue		= this.txtRemotingPort.Text;
			}
		}

		private void txtThreadCount_Properties_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
		}

		private void txtThreadCount_EditValueChanged(object sender, System.EventArgs e)
		{
			
		}

		/// <summary>
		/// Vets each edit before it is accepted: "12" is over 10 and cancelled, "0" becomes "3",
		/// "ab" throws in Convert and is cancelled, and an empty string passes so the box can be
		/// cleared while typing.
		/// </summary>
		private void txtThreadCount_EditValueChanging(object sender, DevExpress.XtraEditors.Controls.ChangingEventArgs e)
		{
			try
			{
				// A null NewValue throws here, and the catch cancels the edit.
				if (e.NewValue.ToString() != "")
				{
					if (Convert.ToInt32(e.NewValue) > 10)
					{
						e.Cancel = true;
					}
					else if (Convert.ToInt32(e.NewValue) == 0) 
					{
						e.NewValue = "3";
					}
				}

			}
			catch
			{				
				e.Cancel = true;
			}
		}

		/// <summary>
		/// Normalizes the final text on leaving: empty, over 10, zero or unparseable becomes "3",
		/// and otherwise the number is reformatted, so "07" becomes "7".
		/// </summary>
		private void txtThreadCount_Leave(object sender, System.EventArgs e)
		{
			try
			{
				if (this.txtThreadCount.Text == "")
				{
					this.txtThreadCount.Text = "3";
				}
				else if (Convert.ToInt32(this.txtThreadCount.Text) > 10)
				{
					this.txtThreadCount.Text = "3";
				}
				else if (Convert.ToInt32(this.txtThreadCount.Text) == 0) 
				{
					this.txtThreadCount.Text = "3";
				}
				else 
				{
					this.txtThreadCount.Text = Convert.ToInt32(txtThreadCount.Text).ToString();
				}
			}
			catch
			{				
				this.txtThreadCount.Text = "3";
			}
		}

		/// <summary>
		/// Same scheme as the thread count with a ceiling of 10000: "20000" is cancelled, "0"
		/// becomes "8085", and non-numeric input is cancelled.
		/// </summary>
		private void txtRemotingPort_EditValueChanging(object sender, DevExpress.XtraEditors.Controls.ChangingEventArgs e)
		{
			try
			{
				if (e.NewValue.ToString() != "")
				{
					if (Convert.ToInt32(e.NewValue) > 10000)
					{
						e.Cancel = true;
					}
					else if (Convert.ToInt32(e.NewValue) == 0) 
					{
						e.NewValue = "8085";
					}
				}

			}
			catch
			{				
				e.Cancel = true;
			}
		}

		/// <summary>
		/// Normalizes on leaving: empty, over 10000, zero or unparseable becomes "8085", and
		/// otherwise "080" becomes "80".
		/// </summary>
		private void txtRemotingPort_Leave(object sender, System.EventArgs e)
		{
			try
			{
				if (this.txtRemotingPort.Text == "")
				{
					this.txtRemotingPort.Text = "8085";
				}
				else if (Convert.ToInt32(this.txtRemotingPort.Text) > 10000)
				{
					this.txtRemotingPort.Text = "8085";
				}
				else if (Convert.ToInt32(this.txtRemotingPort.Text) == 0) 
				{
					this.txtRemotingPort.Text = "8085";
				}
				else 
				{
					this.txtRemotingPort.Text = Convert.ToInt32(txtRemotingPort.Text).ToString();
				}
			}
			catch
			{				
				this.txtRemotingPort.Text = "8085";
			}		
		}

		private void txtAttachmentsPath_EditValueChanged(object sender, System.EventArgs e)
		{

		}

		private void txtMessageClasses_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
		{
			// The dialog starts from the current stored values; its result is read back after it
			// closes.
			Vision.Configuration.ExcludeMessageClasses dlg = new Vision.Configuration.ExcludeMessageClasses(MainForm.PropertyColl[ConfigurationTags.SettingsMessageClassesExclude].Values);
			dlg.ShowDialog(this);

			// see if the string has changed
			Property Excludes = new Property(ConfigurationTags.SettingsMessageClassesExclude, dlg.ToArray());

			// The result is formatted with the same separator as the display, so values are
			// replaced only when the visible text would change; this editor has no TextChanged
			// handler, so the collection is updated here.
			if (this.txtMessageClasses.Text != Excludes.StringValue(" "))
			{
				MainForm.PropertyColl[ConfigurationTags.SettingsMessageClassesExclude].Values = dlg.ToArray();
				this.txtMessageClasses.Text	= MainForm.PropertyColl[ConfigurationTags.SettingsMessageClassesExclude].StringValue(" ");						
			}
		}

		private void cmdLowPriorityClear_Click(object sender, System.EventArgs e)
		{
			// Both ends are reset to midnight; any resulting TextChanged stores the cleared value.
			timeLowPriorityFrom.Time = Common.ParseTimeDate("00:00");
			timeLowPriorityTo.Time	 = Common.ParseTimeDate("00:00");
		}

		private void cmdDisabledClear_Click(object sender, System.EventArgs e)
		{
			timeDisabledFrom.Time = Common.ParseTimeDate("00:00");
			timeDisabledTo.Time	  = Common.ParseTimeDate("00:00");
		}

		private void listAdditionalProperties_SelectedValueChanged(object sender, System.EventArgs e)
		{
			// Stops txtAdditionalProperties_TextChanged from writing the loaded value back into
			// the same property; the flag is set to false afterwards, not restored to its earlier
			// value.
			_SettingUp = true;

			if (listAdditionalProperties.SelectedItem != null)
			{
				txtAdditionalProperties.EditValue = ((Property)listAdditionalProperties.SelectedItem).FirstValue;
			}

			_SettingUp = false;
		}

		private void txtAdditionalProperties_TextChanged(object sender, System.EventArgs e)
		{
			// Writes the numeric editor's text, under its whole-number "f0" mask, into the
			// selected Property, skipped while loading or when nothing is selected.
			if (!_SettingUp && listAdditionalProperties.SelectedItem != null)
			{
				((Property)listAdditionalProperties.SelectedItem).FirstValue = txtAdditionalProperties.Text;
			}
		}

		private void chkUnlockAttachmentPath_CheckedChanged(object sender, System.EventArgs e)
		{
			// The path editor starts disabled in the designer and is editable only while Unlock is
			// checked.
			txtAttachmentsPath.Enabled = this.chkUnlockAttachmentPath.Checked;
		}
	}
}
