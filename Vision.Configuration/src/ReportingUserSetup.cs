/*
 * Lets the user choose one account as the status-report user and set whether reports are deleted
 * after sending, keeping both in BTConfiguration. On open, the stored value is put in
 * txtReportingUser.Tag and turned into an account name on a background worker while the box shows
 * "Please wait...". Tag holds the value that gets saved and Text only what is shown. OK writes Tag
 * and the checkbox back to configuration.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ValvoLio.Management.ID;
using ValvoLio.Management.Accounts;
using Vision.Common.Security;
using Vision.Tiers.Business.Accounts;
using System.Security.Principal;
using Vision.Tiers.Business;
using Vision.Common.Storage;
using DevExpress.XtraEditors;

namespace Vision.Configuration
{
    public class ReportingUserSetup : Form
    {
        private IContainer components;
        private SimpleButton simpleButton1;
        private TextEdit txtReportingUser;
        private LabelControl labelControl1;
        private Button cmdOK;
        private Button cmdCancel;
        private SimpleButton simpleButton2;
        private BackgroundWorker backgroundWorker1;
        private CheckEdit checkEdit1;

        public ReportingUserSetup()
        {
            InitializeComponent();

            using (BTConfiguration configuration = new BTConfiguration(true))
            {
                string ssid = configuration.GetTagValue(ConfigurationTags.common_reportsUser, "");
                // Any stored value other than "0" counts as checked; a missing tag defaults to "0"
                // and leaves the box unchecked.
                checkEdit1.Checked = (configuration.GetTagValue(ConfigurationTags.common_deleteReportAfterSending, "0") == "0") ? false : true;
                LoadData(ssid);
            }
        }



        /// <summary>
        /// Tag is set before the lookup starts so RunWorkerCompleted can fall back to it on error.
        /// An empty value skips the lookup. Calling this while a lookup is still running makes
        /// RunWorkerAsync throw, which the button handler's catch shows as a message.
        /// </summary>
        private void LoadData(string userData)
        {
            txtReportingUser.Tag = userData;
            if (userData != "")
            {
                txtReportingUser.Text = "Please wait...";
                backgroundWorker1.RunWorkerAsync(txtReportingUser.Tag.ToString());
            }
            else
                txtReportingUser.Text = "";
        }

        private void simpleButton1_Click(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;
            try
            {


                ADUserGroupLookup lookup = new ADUserGroupLookup(true, true);
                lookup.MultiSelect = false;
                if (lookup.ShowDialog(this) == DialogResult.OK)
                {
                    // The single selection's string form is passed on and later parsed as a SID
                    // string in backgroundWorker1_DoWork.
                    LoadData(lookup.Selected[0].ToString());

                }
            }
            catch (Exception exx)
            {
                MessageBox.Show(exx.Message);
            }

            Cursor = Cursors.Default;

        }

        void ADTree_ReporingUserSelected(ISelectedUser user)
        {
            Cursor = Cursors.WaitCursor;
            try
            {
                ADUserGroupLookup lookup = new ADUserGroupLookup(true, true);
                lookup.MultiSelect = false;
                if (lookup.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                {
                    txtReportingUser.Text = lookup.Selected[0].ToString();
                    txtReportingUser.Tag = txtReportingUser.Text;
                }
            }
            catch (Exception eee)
            {
                MessageBox.Show(eee.Message);
            }

            Cursor = Cursors.Default;
        }


        private void cmdCancel_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// cmdOK has DialogResult OK, so the form closes after this runs. It saves Tag, the raw
        /// selection, not the displayed name; a null Tag is saved as "".
        /// </summary>
        private void cmdOK_Click(object sender, EventArgs e)
        {

            using (BTConfiguration configuration = new BTConfiguration(true))
            {
                configuration.SetTagValue(ConfigurationTags.common_reportsUser, txtReportingUser.Tag != null ? txtReportingUser.Tag.ToString() : "");
                configuration.SetTagValue(ConfigurationTags.common_deleteReportAfterSending, checkEdit1.Checked);
            }
        }

        private void txtReportingUser_EditValueChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Both must be cleared so OK saves an empty reporting user, which LoadData treats as "no
        /// lookup".
        /// </summary>
        private void simpleButton2_Click(object sender, EventArgs e)
        {
            txtReportingUser.Text = "";
            txtReportingUser.Tag = "";
        }

        /// <summary>
        /// Runs on the UI thread, so controls can be set here. On failure the box shows the raw
        /// stored value instead of a name.
        /// </summary>
        private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                MessageBox.Show(e.Error.Message);
                txtReportingUser.Text = txtReportingUser.Tag.ToString();
            }
            else
            {
                txtReportingUser.Text = (string)e.Result;
            }
        }

        /// <summary>
        /// Runs off the UI thread and must not touch controls. A string that is not a valid SID
        /// makes the constructor throw, and that exception arrives as e.Error.
        /// </summary>
        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            SecurityIdentifier sid = new SecurityIdentifier(e.Argument.ToString());
            using (Account account = new Account(sid, "", null))
                e.Result = account.AccountName;

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// txtReportingUser is disabled, so only the select and delete buttons change its value.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ReportingUserSetup));
            this.simpleButton1 = new SimpleButton();
            this.txtReportingUser = new TextEdit();
            this.labelControl1 = new LabelControl();
            this.cmdOK = new Button();
            this.cmdCancel = new Button();
            this.simpleButton2 = new SimpleButton();
            this.backgroundWorker1 = new BackgroundWorker();
            this.checkEdit1 = new CheckEdit();
            ((ISupportInitialize)(this.txtReportingUser.Properties)).BeginInit();
            ((ISupportInitialize)(this.checkEdit1.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // simpleButton1
            // 
            this.simpleButton1.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.simpleButton1.Image = (Image)resources.GetObject("simpleButton1.Image");
            this.simpleButton1.Location = new Point(287, 30);
            this.simpleButton1.Name = "simpleButton1";
            this.simpleButton1.Size = new Size(25, 23);
            this.simpleButton1.TabIndex = 1;
            this.simpleButton1.ToolTip = "Select user";
            this.simpleButton1.Click += new EventHandler(this.simpleButton1_Click);
            // 
            // txtReportingUser
            // 
            this.txtReportingUser.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.txtReportingUser.Enabled = false;
            this.txtReportingUser.Location = new Point(12, 31);
            this.txtReportingUser.Name = "txtReportingUser";
            this.txtReportingUser.Properties.Appearance.BackColor = Color.WhiteSmoke;
            this.txtReportingUser.Properties.Appearance.ForeColor = Color.Black;
            this.txtReportingUser.Properties.Appearance.Options.UseBackColor = true;
            this.txtReportingUser.Properties.Appearance.Options.UseForeColor = true;
            this.txtReportingUser.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Style3D;
            this.txtReportingUser.Size = new Size(269, 22);
            this.txtReportingUser.TabIndex = 0;
            this.txtReportingUser.EditValueChanged += new EventHandler(this.txtReportingUser_EditValueChanged);
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new Point(12, 12);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new Size(150, 13);
            this.labelControl1.TabIndex = 3;
            this.labelControl1.Text = "User for sending status reports";
            // 
            // cmdOK
            // 
            this.cmdOK.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.cmdOK.DialogResult = DialogResult.OK;
            this.cmdOK.Location = new Point(182, 59);
            this.cmdOK.Name = "cmdOK";
            this.cmdOK.Size = new Size(75, 23);
            this.cmdOK.TabIndex = 2;
            this.cmdOK.Text = "OK";
            this.cmdOK.Click += new EventHandler(this.cmdOK_Click);
            // 
            // cmdCancel
            // 
            this.cmdCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.cmdCancel.DialogResult = DialogResult.Cancel;
            this.cmdCancel.Location = new Point(263, 59);
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.Size = new Size(75, 23);
            this.cmdCancel.TabIndex = 3;
            this.cmdCancel.Text = "Cancel";
            this.cmdCancel.Click += new EventHandler(this.cmdCancel_Click);
            // 
            // simpleButton2
            // 
            this.simpleButton2.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.simpleButton2.Image = (Image)resources.GetObject("simpleButton2.Image");
            this.simpleButton2.Location = new Point(313, 30);
            this.simpleButton2.Name = "simpleButton2";
            this.simpleButton2.Size = new Size(25, 23);
            this.simpleButton2.TabIndex = 4;
            this.simpleButton2.ToolTip = "Delete";
            this.simpleButton2.Click += new EventHandler(this.simpleButton2_Click);
            // 
            // backgroundWorker1
            // 
            this.backgroundWorker1.DoWork += new DoWorkEventHandler(this.backgroundWorker1_DoWork);
            this.backgroundWorker1.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.backgroundWorker1_RunWorkerCompleted);
            // 
            // checkEdit1
            // 
            this.checkEdit1.Location = new Point(12, 61);
            this.checkEdit1.Name = "checkEdit1";
            this.checkEdit1.Properties.Caption = "Delete report after sending.";
            this.checkEdit1.Size = new Size(161, 19);
            this.checkEdit1.TabIndex = 5;
            // 
            // ReportingUserSetup
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(344, 97);
            this.Controls.Add(this.checkEdit1);
            this.Controls.Add(this.simpleButton2);
            this.Controls.Add(this.cmdOK);
            this.Controls.Add(this.cmdCancel);
            this.Controls.Add(this.labelControl1);
            this.Controls.Add(this.txtReportingUser);
            this.Controls.Add(this.simpleButton1);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.MinimumSize = new Size(350, 119);
            this.Name = "ReportingUserSetup";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "ValvoLio status reports";
            ((ISupportInitialize)(this.txtReportingUser.Properties)).EndInit();
            ((ISupportInitialize)(this.checkEdit1.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
