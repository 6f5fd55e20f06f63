using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace Vision.Tiers.Presentation.Messages
{
	/// <summary>
	/// The small screen that pop when user receives a new message
	/// </summary>
	public class PTMessageShow : XtraForm
	{
		#region DATA MEMBERS ***********************************************************************
		/// <summary>
		/// Message
		/// </summary>
		private PTMessage _Message;
		/// <summary>
		/// MessageView
		/// </summary>
		private PTMessageView ptMessageView1;
        private System.ComponentModel.IContainer components;
		#endregion
		
		#region CONSTRUCTORS ***********************************************************************
		/// <summary>
		/// Initializes a new instance of the PTMessageShow class
		/// </summary>
		/// <param name="m">Message</param>
		public PTMessageShow(PTMessage m)
		{
			InitializeComponent();
			
			// The message is only stored here; ptMessageView1.Source stays null until the form is
			// first shown.
			this._Message = m;
			
			// The caption shows the subject at once, while the message body is handed to the view
			// only in Message_Shown.
			this.Text = m.Subject;
		}
		#endregion
		
		#region METHODS ****************************************************************************
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed components are released only on an explicit Dispose, not from the finalizer
			// path.
			if(disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			// The base call must run in both paths so the form's own handle and controls are
			// released.
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PTMessageShow));
            this.ptMessageView1 = new Vision.Tiers.Presentation.Messages.PTMessageView();
            this.SuspendLayout();
            // 
            // ptMessageView1
            // 
            this.ptMessageView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ptMessageView1.Location = new System.Drawing.Point(5, 5);
            this.ptMessageView1.Name = "ptMessageView1";
            this.ptMessageView1.Size = new System.Drawing.Size(710, 484);
            this.ptMessageView1.Source = null;
            this.ptMessageView1.TabIndex = 0;
            // 
            // PTMessageShow
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
            this.ClientSize = new System.Drawing.Size(720, 494);
            this.Controls.Add(this.ptMessageView1);
            // The form's resources (its icon) were not shipped: a stock icon stands in.
            this.Icon = System.Drawing.SystemIcons.Application;
            this.KeyPreview = true;
            this.Name = "Message";
            this.Padding = new System.Windows.Forms.Padding(5);
            this.Text = "Message";
            this.Shown += new System.EventHandler(this.Message_Shown);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Message_KeyPress);
            this.ResumeLayout(false);
        }
		#endregion
		
		#region EVENT HANDLERS *********************************************************************
		/// <summary>
		/// Display the loaded message
		/// </summary>
		/// <param name="sender">Sender</param>
		/// <param name="e">EventArgs</param>
		private void Message_Shown(object sender, EventArgs e)
		{
			//Load the message and set the variables
			ptMessageView1.Source = this._Message;
		}
		/// <summary>
		/// ESCAPE closes the form 
		/// </summary>
		/// <param name="sender">Sender</param>
		/// <param name="e">KeyPressEventArgs</param>
		private void Message_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Code is 27 so check for this
			if(e.KeyChar == '\x001B') 
			{
				// DialogResult is set before Close so a caller using ShowDialog sees Cancel when
				// Escape dismisses the popup.
				this.DialogResult = DialogResult.Cancel;
				this.Close(); 
			} 
		}
		#endregion
		#endregion
	}
}
