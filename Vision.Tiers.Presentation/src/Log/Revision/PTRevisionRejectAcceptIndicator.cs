/*
 * Shows a small progress window that rejects or approves revision requests on a BackgroundWorker,
 * so the UI stays responsive, and then closes itself. The work starts when the form is first shown
 * and deletes either one request or each request of a list, passing the rejection flag, chain
 * flag, log and description to Delete. Pressing Cancel only raises the worker's cancellation flag,
 * which is read in two places: between items of the list and, for a single request, through that
 * request's Deleted event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Vision.Tiers.Business.Revision;

namespace Vision.Tiers.Presentation.Log.Revision
{
	internal class PTRevisionRejectAcceptIndicator : Form
	{
		private List<PTRevisionRequest> _ReqList;
		private PTRevisionRequest _Req;
		private bool _Rejection;
		private bool _AllInChain;
		private PTRevisionLog _Log;
		private int _Count;
		private string _Description = "";

		private System.ComponentModel.IContainer components;
		private System.ComponentModel.BackgroundWorker backgroundWorker1;
		protected internal System.Windows.Forms.Button Cancel;
		private DevExpress.XtraEditors.MarqueeProgressBarControl marqueeProgressBarControl1;

		/// <summary>
		/// Subscribing to Deleted lets a Cancel click reach the request while its own Delete runs;
		/// RunWorkerCompleted removes the handler again.
		/// </summary>
		public PTRevisionRejectAcceptIndicator(PTRevisionRequest req, bool rejection, bool allInChain, PTRevisionLog log, string description)
		{
			InitializeComponent();

			Text = rejection ? "Rejecting requests" : "Approving requests";

			_Req = req;
			_Rejection = rejection;
			_AllInChain = allInChain;
			_Log = log;
			_Description = description;

			_Req.Deleted += new PTRevisionRequest.DeletedEventHandler(Req_Deleted);
		}

		/// <summary>
		/// No event is hooked here, so a list can only be cancelled between requests: a request
		/// whose Delete has begun runs to its end.
		/// </summary>
		public PTRevisionRejectAcceptIndicator(List<PTRevisionRequest> list, bool rejection, bool allInChain, PTRevisionLog log, string description)
		{
			InitializeComponent();

			Text = rejection ? "Rejecting requests" : "Approving requests";

			_ReqList = list;
			_Rejection = rejection;
			_AllInChain = allInChain;
			_Log = log;
			_Description = description;
			_Count = list.Count;
		}

		/// <summary>
		/// Copying CancellationPending into e.Cancel tells the request that Cancel was pressed.
		/// </summary>
		private void Req_Deleted(PTRevisionRequest sender, int items, System.ComponentModel.CancelEventArgs e)
		{
			e.Cancel = backgroundWorker1.CancellationPending;
		}

		/// <summary>
		/// Runs on a worker thread; each constructor sets only one of _Req and _ReqList, so only
		/// one branch does work.
		/// </summary>
		private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
		{
			if(_Req != null)
			{
				_Req.Delete(_Rejection, _AllInChain, _Log, _Description);
			}
			else
				if(_ReqList != null)
				{
					foreach(PTRevisionRequest r in _ReqList)
					{
						if(backgroundWorker1.CancellationPending)
						{
							// Requests deleted before the break stay deleted; e.Cancel makes
							// RunWorkerCompleted see e.Cancelled as true.
							e.Cancel = true;
							break;
						}
						r.Delete(_Rejection, _AllInChain, _Log, _Description);
					}
				}
		}

		private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			if(_Req != null)
			{
				_Req.Deleted -= new PTRevisionRequest.DeletedEventHandler(Req_Deleted);
			}
		
			// An exception thrown in DoWork arrives here as e.Error; the form shows its message
			// and still closes.
			if (e.Error != null)
			{
	            MessageBox.Show(this, e.Error.Message);
			}

			Close();
		}

		private void Cancel_Click(object sender, EventArgs e)
		{
			// CancelAsync only sets the flag. Work stops only where the flag is read.
			if(!backgroundWorker1.CancellationPending)
			{
				backgroundWorker1.CancelAsync();
			}
		}

		/// <summary>
		/// Starting here, on the UI thread, ties the completion handler to that thread, where
		/// MessageBox and Close may be called.
		/// </summary>
		private void PTRevisionCommitIndicator_Shown(object sender, EventArgs e)
		{
			backgroundWorker1.RunWorkerAsync();
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.Cancel = new System.Windows.Forms.Button();
			this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
			this.marqueeProgressBarControl1 = new DevExpress.XtraEditors.MarqueeProgressBarControl();
			((System.ComponentModel.ISupportInitialize)(this.marqueeProgressBarControl1.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// Cancel
			// 
			this.Cancel.Location = new System.Drawing.Point(107, 36);
			this.Cancel.Name = "Cancel";
			this.Cancel.Size = new System.Drawing.Size(75, 23);
			this.Cancel.TabIndex = 2;
			this.Cancel.Text = "&Cancel";
			this.Cancel.UseVisualStyleBackColor = true;
			this.Cancel.Click += new System.EventHandler(this.Cancel_Click);
			// 
			// backgroundWorker1
			// 
			this.backgroundWorker1.WorkerSupportsCancellation = true;
			this.backgroundWorker1.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker1_DoWork);
			this.backgroundWorker1.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker1_RunWorkerCompleted);
			// 
			// marqueeProgressBarControl1
			// 
			this.marqueeProgressBarControl1.Location = new System.Drawing.Point(2, 12);
			this.marqueeProgressBarControl1.Name = "marqueeProgressBarControl1";
			this.marqueeProgressBarControl1.Size = new System.Drawing.Size(288, 18);
			this.marqueeProgressBarControl1.TabIndex = 3;
			// 
			// PTRevisionRejectAcceptIndicator
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(292, 71);
			this.Controls.Add(this.marqueeProgressBarControl1);
			this.Controls.Add(this.Cancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "PTRevisionRejectAcceptIndicator";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "PTRevisionCommitIndicator";
			this.Shown += new System.EventHandler(this.PTRevisionCommitIndicator_Shown);
			((System.ComponentModel.ISupportInitialize)(this.marqueeProgressBarControl1.Properties)).EndInit();
			this.ResumeLayout(false);
		}
	}
}
