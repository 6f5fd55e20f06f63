/*
 * Shows the details of a directory account identified by a security identifier. The SID is either
 * passed in directly or read as binary from a login row's Data column. Both constructors go
 * through Init, which builds the controls, shows the SID text at once and starts a background
 * worker to fetch the rest. The worker binds to the directory object by SID, copies a fixed set of
 * attributes into a plain string dictionary and returns it to the completion handler. That handler
 * fills the name, login and description labels, with fallbacks for empty values. Close or Escape
 * asks a running worker to cancel and then closes the form.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using Vision.Common;
using Vision.Common.Storage;
using Vision.Tiers.Business;
using System.Security.Principal;
using System.DirectoryServices;
using Vision.Common.IO;

namespace Vision.Tiers.Presentation.Logins
{
    public class PTActiveDirectoryObjectDetails: Form
    {
        /// <summary>
        /// Text is set after Init because InitializeComponent assigns the class name as the
        /// caption, which would otherwise overwrite it.
        /// </summary>
        public PTActiveDirectoryObjectDetails(SecurityIdentifier sid, string text) {
            Init(sid);
            this.Text = text;
        }        
        /// <summary>
        /// When no row is found for loginID, Init(null) marks the SID as unknown and no directory
        /// lookup is started.
        /// </summary>
        public PTActiveDirectoryObjectDetails(ItemPrimaryKey2 loginID, string text) {
            BTLogin login = new BTLogin();
            DataRow loginRow = login.Get(loginID);
            if (loginRow != null) {
                // The Data column is read as a binary SID starting at offset 0.
                SecurityIdentifier sid = new SecurityIdentifier((byte[])loginRow["Data"], 0);
                Init(sid);
            } else {
                Init(null);
            }
            
            this.Text = text;
        }
        /// <summary>
        /// Every control is created here, so nothing may touch the labels before this call runs.
        /// </summary>
        private void Init(SecurityIdentifier sid) {
            InitializeComponent();

            if (sid != null) {
                lblSID.Text = sid.ToString();
                
                // Both labels show the placeholder until the worker completes; the UPN label
                // copies the display-name label's text.
                lblDisplayName.Text = "<Please wait...>";
                lblUPN.Text = lblDisplayName.Text;

                // The SID is passed as the worker argument, so DoWork reads it from e.Argument
                // instead of touching the form from the worker thread.
                backgroundWorker1.RunWorkerAsync(sid);
            } else {
                lblSID.Text = "<Unknown>";
            }
        }

        /// <summary>
        /// Runs on a worker thread. Any exception is caught, which leaves e.Result null, and the
        /// completion handler then shows &lt;Unknown&gt;.
        /// </summary>
        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e) {
            Dictionary<string, string> searchResults = new Dictionary<string, string>();

            try {
                // load the attributes we need for determining the type
                searchResults.Add("objectSID", "");
                // Every key is added up front so that the completion handler can index any of them
                // without a missing-key error.
                searchResults.Add("displayName", "");
                searchResults.Add("sAMAccountName", "");
                searchResults.Add("sAMAccountType", "");
                searchResults.Add("userPrincipalName", "");
                searchResults.Add("description", "");
                searchResults.Add("cn", "");

                // read the object
                using (DirectoryEntry entry = new DirectoryEntry(string.Format("LDAP://<SID={0}>",
                    ((SecurityIdentifier)e.Argument).ToString()))) {
                    // some DirectoryEntries were becoming unserializable, so we 
                    // extract all the properties into a plain Dictionary
                    string[] propertyNames = new string[searchResults.Keys.Count];
                    searchResults.Keys.CopyTo(propertyNames, 0);
                    // RefreshCache loads only the named attributes into the entry's property
                    // cache.
                    entry.RefreshCache(propertyNames);
                    foreach (string propertyName in propertyNames) {
                        if (entry.Properties.Contains(propertyName) && entry.Properties[propertyName].Count > 0) {
                            searchResults[propertyName] = entry.Properties[propertyName].Value.ToString();
                        } else {
                            // An attribute that is missing or has no values becomes "", which the
                            // completion handler treats as absent.
                            searchResults[propertyName] = "";
                        }
                    }
                }

                e.Result = searchResults;
            } catch {
                ;
            }
        }

        private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
            // Labels are only updated when the run was not cancelled.
            if (!e.Cancelled) {
                Dictionary<string, string> searchResults = e.Result as Dictionary<string, string>;
                if (searchResults == null) {
                    lblDisplayName.Text = "<Unknown>";
                    lblUPN.Text = lblDisplayName.Text;
                } else {
                    // An empty displayName falls back to cn, so displayName "" with cn "Backup"
                    // shows "Backup". Likewise, an empty userPrincipalName falls back to
                    // sAMAccountName.
                    lblDisplayName.Text = searchResults["displayName"] != "" ? searchResults["displayName"] : searchResults["cn"] ;
                    lblUPN.Text = searchResults["userPrincipalName"] != "" ? searchResults["userPrincipalName"] : searchResults["sAMAccountName"];
                    lblDescription.Text = searchResults["description"];
                }
            }
        }

        private void PTActiveDirectoryObjectDetails_KeyPress(object sender, KeyPressEventArgs e) {
            // Because KeyPreview is set, the form sees character code 27 (ASCII escape) from any
            // focused control and handles it the same way as Close.
            if (e.KeyChar == 27) {
                cmdCancel_Click(sender, e);
            }
        }

        private void cmdCancel_Click(object sender, EventArgs e) {
            // Cancellation is only requested while the worker is running.
            if (backgroundWorker1.IsBusy) {
                backgroundWorker1.CancelAsync();
            }
            Close();
        }
        
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button cmdCancel;
        private System.Windows.Forms.Label lblDisplayNameLabel;
        private System.Windows.Forms.Label lblDisplayName;
        private System.Windows.Forms.Label lblUPN;
        private System.Windows.Forms.Label lblUPNLabel;
        private System.Windows.Forms.Label lblSID;
        private System.Windows.Forms.Label lblSIDLabel;
        private System.Windows.Forms.Label lblDescription;
        private System.Windows.Forms.Label lblDescriptionLabel;
        private System.ComponentModel.BackgroundWorker backgroundWorker1;
        private void InitializeComponent() {
            this.panel1 = new System.Windows.Forms.Panel();
            this.cmdCancel = new System.Windows.Forms.Button();
            this.lblDisplayNameLabel = new System.Windows.Forms.Label();
            this.lblDisplayName = new System.Windows.Forms.Label();
            this.lblUPN = new System.Windows.Forms.Label();
            this.lblUPNLabel = new System.Windows.Forms.Label();
            this.lblSID = new System.Windows.Forms.Label();
            this.lblSIDLabel = new System.Windows.Forms.Label();
            this.lblDescription = new System.Windows.Forms.Label();
            this.lblDescriptionLabel = new System.Windows.Forms.Label();
            this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.cmdCancel);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 134);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(392, 31);
            this.panel1.TabIndex = 2;
            // 
            // cmdCancel
            // 
            this.cmdCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdCancel.Location = new System.Drawing.Point(305, 0);
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.Size = new System.Drawing.Size(75, 23);
            this.cmdCancel.TabIndex = 1;
            this.cmdCancel.Text = "&Close";
            this.cmdCancel.UseVisualStyleBackColor = true;
            this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
            // 
            // lblDisplayNameLabel
            // 
            this.lblDisplayNameLabel.Location = new System.Drawing.Point(12, 22);
            this.lblDisplayNameLabel.Name = "lblDisplayNameLabel";
            this.lblDisplayNameLabel.Size = new System.Drawing.Size(78, 16);
            this.lblDisplayNameLabel.TabIndex = 3;
            this.lblDisplayNameLabel.Text = "Name: ";
            // 
            // lblDisplayName
            // 
            this.lblDisplayName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblDisplayName.Location = new System.Drawing.Point(87, 22);
            this.lblDisplayName.Name = "lblDisplayName";
            this.lblDisplayName.Size = new System.Drawing.Size(293, 16);
            this.lblDisplayName.TabIndex = 4;
            this.lblDisplayName.Text = "<Unknown>";
            // 
            // lblUPN
            // 
            this.lblUPN.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblUPN.Location = new System.Drawing.Point(87, 38);
            this.lblUPN.Name = "lblUPN";
            this.lblUPN.Size = new System.Drawing.Size(293, 16);
            this.lblUPN.TabIndex = 6;
            this.lblUPN.Text = "<Unknown>";
            // 
            // lblUPNLabel
            // 
            this.lblUPNLabel.Location = new System.Drawing.Point(12, 38);
            this.lblUPNLabel.Name = "lblUPNLabel";
            this.lblUPNLabel.Size = new System.Drawing.Size(78, 16);
            this.lblUPNLabel.TabIndex = 5;
            this.lblUPNLabel.Text = "Login: ";
            // 
            // lblSID
            // 
            this.lblSID.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblSID.Location = new System.Drawing.Point(87, 54);
            this.lblSID.Name = "lblSID";
            this.lblSID.Size = new System.Drawing.Size(293, 16);
            this.lblSID.TabIndex = 10;
            // 
            // lblSIDLabel
            // 
            this.lblSIDLabel.Location = new System.Drawing.Point(12, 54);
            this.lblSIDLabel.Name = "lblSIDLabel";
            this.lblSIDLabel.Size = new System.Drawing.Size(78, 16);
            this.lblSIDLabel.TabIndex = 9;
            this.lblSIDLabel.Text = "SID: ";
            // 
            // lblDescription
            // 
            this.lblDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblDescription.Location = new System.Drawing.Point(87, 70);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new System.Drawing.Size(293, 60);
            this.lblDescription.TabIndex = 12;
            // 
            // lblDescriptionLabel
            // 
            this.lblDescriptionLabel.Location = new System.Drawing.Point(12, 70);
            this.lblDescriptionLabel.Name = "lblDescriptionLabel";
            this.lblDescriptionLabel.Size = new System.Drawing.Size(78, 16);
            this.lblDescriptionLabel.TabIndex = 11;
            this.lblDescriptionLabel.Text = "Description: ";
            // 
            // backgroundWorker1
            // 
            this.backgroundWorker1.WorkerSupportsCancellation = true;
            this.backgroundWorker1.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker1_DoWork);
            this.backgroundWorker1.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker1_RunWorkerCompleted);
            // 
            // PTActiveDirectoryObjectDetails
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(392, 165);
            this.Controls.Add(this.lblDescription);
            this.Controls.Add(this.lblDescriptionLabel);
            this.Controls.Add(this.lblSID);
            this.Controls.Add(this.lblSIDLabel);
            this.Controls.Add(this.lblUPN);
            this.Controls.Add(this.lblUPNLabel);
            this.Controls.Add(this.lblDisplayName);
            this.Controls.Add(this.lblDisplayNameLabel);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.KeyPreview = true;
            this.Name = "PTActiveDirectoryObjectDetails";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "PTActiveDirectoryObjectDetails";
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.PTActiveDirectoryObjectDetails_KeyPress);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
