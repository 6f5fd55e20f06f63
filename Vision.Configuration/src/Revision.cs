/*
 * Builds the compliance screens: RevisionHolder shows either the request list above the
 * uncommitted list in a split, or a revision log, and relays the log-on and log-off events of its
 * request list. RequestList creates and fills the list views used by both panels, one line per
 * request group, tagged with the group's index. RevisionRequests reads the requests either through
 * an auditor session or, while logged off, from a newly loaded collection, and approves or rejects
 * a whole selected group under one new log. RevisionUncomitted gathers mailboxes and messages into
 * a pending collection; a successful commit raises Committed, which makes the holder reread the
 * requests. RevisionAdmins edits the list of auditor SIDs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Security.Principal;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Vision.Common;
using Vision.Common.Identifiers;
using Vision.Common.Storage;
using Vision.Tiers.Presentation.Log.Revision;
using Vision.Tiers.Presentation.Messages;

namespace Vision.Configuration.Revision
{
	/// <summary>
	/// The compliance section: the stored deletion requests with the items not yet committed as
	/// requests, or the revision log.
	/// </summary>
	public class RevisionHolder : DevExpress.XtraEditors.XtraUserControl
	{
		public enum RevisionControlEnum
		{
			Log,
			Requests
		}

		/// <summary>
		/// Relayed from the inner RevisionRequests, so callers subscribe here instead of on the
		/// nested control.
		/// </summary>
		public event RevisionRequests.RevisionSessionStateChanged_EventHandler RevisionSessionLoggedOn;
		public event RevisionRequests.RevisionSessionStateChanged_EventHandler RevisionSessionLoggedOff;

		private RevisionControlEnum _RevisionControl;
		private SplitContainerControl _Split = new SplitContainerControl();
		/// <summary>
		/// Created the first time the log view is picked, then kept and refreshed on every later
		/// pick.
		/// </summary>
		private PTRevisionLogControl _Log;
		internal RevisionRequests Requests = new RevisionRequests();
		internal RevisionUncomitted Uncomitted = new RevisionUncomitted();

		public RevisionHolder()
		{
			_Split.Horizontal = false;
			_Split.Panel1.Controls.Add(Requests);
			_Split.Panel2.Controls.Add(Uncomitted);
			Requests.Dock = Uncomitted.Dock = DockStyle.Fill;
			_Split.SplitterPosition = 250;
			Requests.RevisionSessionLoggedOn += delegate { if (RevisionSessionLoggedOn != null) RevisionSessionLoggedOn(); };
			Requests.RevisionSessionLoggedOff += delegate { if (RevisionSessionLoggedOff != null) RevisionSessionLoggedOff(); };
			// After a commit the request list is reread at once, so the new requests appear above
			// without another switch.
			Uncomitted.Committed += delegate { Requests.RefreshRequests(); };
			// The requests are read when the view is chosen, not while the console starts.
			_RevisionControl = RevisionControlEnum.Requests;
			_Split.Dock = DockStyle.Fill;
			Controls.Add(_Split);
		}

		public RevisionControlEnum RevisionControl
		{
			get { return _RevisionControl; }
			set
			{
				_RevisionControl = value;
				Control view;
				if (value == RevisionControlEnum.Log)
				{
					// The same log control is reused; Refresh runs on every pick, not only the
					// first.
					_Log = _Log ?? new PTRevisionLogControl();
					_Log.Refresh();
					view = _Log;
				}
				else
				{
					// The requests are reread from the store each time this view is picked.
					Requests.RefreshRequests();
					view = _Split;
				}
				// The previous view is only removed from Controls; its object stays in its field
				// for the next switch.
				Controls.Clear();
				view.Dock = DockStyle.Fill;
				Controls.Add(view);
			}
		}
	}

	/// <summary>
	/// Lists requests per mailbox and kind, one line per group, with its number of items.
	/// </summary>
	internal static class RequestList
	{
		internal static ListView Create()
		{
			ListView list = new ListView();
			list.View = View.Details;
			list.FullRowSelect = true;
			list.Columns.Add("Mailbox", 200);
			list.Columns.Add("Request", 120);
			list.Columns.Add("Items", 60);
			list.Dock = DockStyle.Fill;
			return list;
		}

		/// <summary>
		/// Rows whose Index equals their ParentIndex are the group headers and get no line of their
		/// own; each other row becomes one line. For example, rows (Index 1, Parent 1) and (Index
		/// 2, Parent 1) give a single line that shows header 1's text, the type of row 2 and the
		/// count of GetRequests(2).
		/// </summary>
		internal static void Fill(ListView list, PTRevisionStoreRequestCollection requests)
		{
			// The list is cleared first, so every call replaces its lines instead of adding to
			// them.
			list.Items.Clear();
			foreach (DataRow row in requests.Rows)
			{
				int index = (int)row["Index"];
				if (index == (int)row["ParentIndex"])
				{
					continue;
				}
				PTRevisionRequest header = requests.GetStoreRequest((int)row["ParentIndex"]);
				// When no header is found for the parent index, the row's StoreID stands in for
				// the mailbox name.
				ListViewItem item = new ListViewItem(new string[] { header != null ? header.ToString() : row["StoreID"].ToString(),
					((RevisionStoreRequest)(short)row["Type"]).ToString(), requests.GetRequests(index).Count.ToString() });
				// Process reads this tag to find the group of the selected line.
				item.Tag = index;
				list.Items.Add(item);
			}
		}
	}

	/// <summary>
	/// The stored requests. Approving or rejecting a group needs an auditor's session, which the
	/// log-on opens; while it is open the console's navigation is locked.
	/// </summary>
	public class RevisionRequests : DevExpress.XtraEditors.XtraUserControl
	{
		public delegate void RevisionSessionStateChanged_EventHandler();

		public event RevisionSessionStateChanged_EventHandler RevisionSessionLoggedOn;
		public event RevisionSessionStateChanged_EventHandler RevisionSessionLoggedOff;

		/// <summary>
		/// Null means logged off; SetSession is the one place that changes it and the controls that
		/// depend on it.
		/// </summary>
		private PTRevisionSession _Session;
		/// <summary>
		/// Process takes the selected group from this collection, so it has to be the one the list
		/// was last filled from.
		/// </summary>
		private PTRevisionStoreRequestCollection _Requests;
		internal TextEdit txtUser = new TextEdit();
		internal TextEdit txtPassword = new TextEdit();
		internal TextEdit txtDomain = new TextEdit();
		internal SimpleButton cmdLogOn = new SimpleButton();
		internal ListView listRequests = RequestList.Create();
		internal TextEdit txtReason = new TextEdit();
		internal SimpleButton cmdApprove = new SimpleButton();
		internal SimpleButton cmdReject = new SimpleButton();
		internal LabelControl lblStatus = new LabelControl();

		public RevisionRequests()
		{
			Panel top = new Panel();
			top.Dock = DockStyle.Top;
			top.Height = 60;
			txtPassword.PasswordChar = '*';
			int x = 8;
			// Each label and field pair takes a 128-pixel column; after the three pairs x is 392,
			// where the log-on button goes, with the status label at 492.
			foreach (KeyValuePair<string, Control> field in new Dictionary<string, Control> { { "User", txtUser }, { "Password", txtPassword }, { "Domain", txtDomain } })
			{
				Label label = new Label();
				label.Text = field.Key;
				label.SetBounds(x, 8, 120, 16);
				field.Value.SetBounds(x, 26, 120, 22);
				top.Controls.Add(label);
				top.Controls.Add(field.Value);
				x += 128;
			}
			cmdLogOn.Text = "Log on";
			cmdLogOn.SetBounds(x, 25, 90, 24);
			cmdLogOn.Click += new EventHandler(cmdLogOn_Click);
			lblStatus.SetBounds(x + 100, 29, 300, 16);
			top.Controls.Add(cmdLogOn);
			top.Controls.Add(lblStatus);

			Panel bottom = new Panel();
			bottom.Dock = DockStyle.Bottom;
			bottom.Height = 34;
			Label reason = new Label();
			reason.Text = "Reason";
			reason.SetBounds(8, 10, 60, 16);
			txtReason.SetBounds(70, 6, 260, 22);
			cmdApprove.Text = "Approve";
			cmdApprove.SetBounds(340, 5, 90, 24);
			// Process takes a rejection flag, so Approve passes false and Reject passes true.
			cmdApprove.Click += delegate { Process(false); };
			cmdReject.Text = "Reject";
			cmdReject.SetBounds(436, 5, 90, 24);
			cmdReject.Click += delegate { Process(true); };
			bottom.Controls.AddRange(new Control[] { reason, txtReason, cmdApprove, cmdReject });
			// The list is added first so that docking handles it last and it fills the space left
			// by the top and bottom panels.
			Controls.Add(listRequests);
			Controls.Add(top);
			Controls.Add(bottom);
			// _Session is still null here, so nothing changes state and no log-off event is
			// raised; only the logged-off state of the controls is set.
			SetSession(null);
		}

		internal void RefreshRequests()
		{
			try
			{
				// With a session its own Requests collection is used as it is; without one a new
				// collection is created and loaded.
				_Requests = _Session != null ? _Session.Requests : new PTRevisionStoreRequestCollection();
				if (_Session == null)
				{
					_Requests.Load();
				}
				RequestList.Fill(listRequests, _Requests);
			}
			catch (Exception ex)
			{
				lblStatus.Text = ex.Message;
			}
		}

		internal void cmdLogOn_Click(object sender, EventArgs e)
		{
			Cursor = Cursors.WaitCursor;
			try
			{
				// The same button logs off: an open session is disposed and cleared.
				if (_Session != null)
				{
					_Session.Dispose();
					SetSession(null);
				}
				else
				{
					// If the session cannot be created, SetSession is not reached, so the control
					// stays logged off and the error is shown.
					SetSession(new PTRevisionSession(txtUser.Text, txtPassword.Text, txtDomain.Text));
				}
				// Runs after both log-on and log-off, so the list always matches the new state.
				RefreshRequests();
			}
			catch (Exception ex)
			{
				lblStatus.Text = ex.Message;
			}
			Cursor = Cursors.Default;
		}

		private void SetSession(PTRevisionSession session)
		{
			// Taken before the field is overwritten, so it compares the old and new states: null
			// to a session raises LoggedOn, a session to null raises LoggedOff, and null to null
			// raises nothing.
			bool changed = (session == null) != (_Session == null);
			_Session = session;
			cmdLogOn.Text = session != null ? "Log off" : "Log on";
			// The credential fields are editable only while logged off, and the approve and reject
			// buttons only while logged on.
			txtUser.Enabled = txtPassword.Enabled = txtDomain.Enabled = session == null;
			cmdApprove.Enabled = cmdReject.Enabled = session != null;
			lblStatus.Text = session != null ? "Logged on as " + session.SID : "";
			if (changed && session != null && RevisionSessionLoggedOn != null)
			{
				RevisionSessionLoggedOn();
			}
			else if (changed && session == null && RevisionSessionLoggedOff != null)
			{
				RevisionSessionLoggedOff();
			}
		}

		/// <summary>
		/// Approves or rejects every request of the selected group, logged under the reason.
		/// </summary>
		private void Process(bool rejection)
		{
			// Without a session or a selected line there is nothing to do, and no message is
			// shown.
			if (_Session == null || listRequests.SelectedItems.Count == 0)
			{
				return;
			}
			Cursor = Cursors.WaitCursor;
			try
			{
				List<PTRevisionRequest> requests = _Requests.GetRequests((int)listRequests.SelectedItems[0].Tag);
				// The first request decides the kind of log entry: a DeleteStore group that is
				// rejected is logged as StoreDeleteRejection, and any other group, an empty one
				// included, is logged as an item deletion.
				bool store = requests.Count > 0 && requests[0].Type == RevisionStoreRequest.DeleteStore;
				RevisionLogEntry type = store ? (rejection ? RevisionLogEntry.StoreDeleteRejection : RevisionLogEntry.StoreDeleteApproval)
					: (rejection ? RevisionLogEntry.ItemDeleteRejection : RevisionLogEntry.ItemDeleteApproval);
				PTRevisionLog log = _Session.StartNewLog(txtReason.Text, type);
				// A copy of the list is iterated, so changes to the group's list during Delete do
				// not affect the loop.
				foreach (PTRevisionRequest request in requests.ToArray())
				{
					request.Delete(rejection, false, log, txtReason.Text);
				}
				// The list is refilled from the same collection without reloading it from the
				// store.
				RequestList.Fill(listRequests, _Requests);
			}
			catch (Exception ex)
			{
				lblStatus.Text = ex.Message;
			}
			Cursor = Cursors.Default;
		}
	}

	/// <summary>
	/// Mailboxes and messages picked in the mailbox list and the searches, kept until they are
	/// committed as deletion requests with a reason.
	/// </summary>
	public class RevisionUncomitted : DevExpress.XtraEditors.XtraUserControl
	{
		internal event EventHandler Committed;

		/// <summary>
		/// Replaced by a new collection, not emptied, after a commit or a clear.
		/// </summary>
		private PTRevisionStoreRequestCollection _Pending = new PTRevisionStoreRequestCollection();
		internal ListView listPending = RequestList.Create();
		internal TextEdit txtReason = new TextEdit();
		internal SimpleButton cmdCommit = new SimpleButton();
		internal SimpleButton cmdClear = new SimpleButton();

		public RevisionUncomitted()
		{
			Label caption = new Label();
			caption.Text = "Uncommitted items";
			caption.Dock = DockStyle.Top;
			Panel bottom = new Panel();
			bottom.Dock = DockStyle.Bottom;
			bottom.Height = 34;
			Label reason = new Label();
			reason.Text = "Reason";
			reason.SetBounds(8, 10, 60, 16);
			txtReason.SetBounds(70, 6, 260, 22);
			cmdCommit.Text = "Commit";
			cmdCommit.SetBounds(340, 5, 90, 24);
			cmdCommit.Click += new EventHandler(cmdCommit_Click);
			cmdClear.Text = "Clear";
			cmdClear.SetBounds(436, 5, 90, 24);
			// Clear drops the pending items without storing anything.
			cmdClear.Click += delegate { _Pending = new PTRevisionStoreRequestCollection(); RequestList.Fill(listPending, _Pending); };
			bottom.Controls.AddRange(new Control[] { reason, txtReason, cmdCommit, cmdClear });
			Controls.Add(listPending);
			Controls.Add(caption);
			Controls.Add(bottom);
		}

		public void LoadList(List<StoreEntryID> list)
		{
			_Pending.Add(list);
			RequestList.Fill(listPending, _Pending);
		}

		public void LoadList(List<MessageShortTermIdentifier> list)
		{
			List<MessageEntryID> messages = new List<MessageEntryID>();
			foreach (MessageShortTermIdentifier id in list)
			{
				// Each message identifier is looked up through PTMessage.Initialize to get the
				// entry id that the collection takes.
				messages.Add(PTMessage.Initialize(id).EntryID2);
			}
			_Pending.Add(messages);
			RequestList.Fill(listPending, _Pending);
		}

		internal void cmdCommit_Click(object sender, EventArgs e)
		{
			try
			{
				// Only when Commit returns normally are the pending items dropped and Committed
				// raised; on failure they stay in the list and can be committed again.
				_Pending.Commit(txtReason.Text, true);
				_Pending = new PTRevisionStoreRequestCollection();
				RequestList.Fill(listPending, _Pending);
				if (Committed != null)
				{
					Committed(this, EventArgs.Empty);
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}
	}

	/// <summary>
	/// The accounts (by SID) that may log on as auditors.
	/// </summary>
	public class RevisionAdmins : DevExpress.XtraEditors.XtraForm
	{
		internal ListBox listAdmins = new ListBox();
		internal TextBox txtSID = new TextBox();

		public RevisionAdmins()
		{
			Text = "Administrators";
			ClientSize = new System.Drawing.Size(420, 280);
			StartPosition = FormStartPosition.CenterParent;
			listAdmins.SetBounds(12, 12, 396, 200);
			txtSID.SetBounds(12, 220, 220, 22);
			Button add = new Button();
			add.Text = "Add";
			add.SetBounds(240, 219, 80, 24);
			add.Click += delegate { Change(true); };
			Button remove = new Button();
			remove.Text = "Remove";
			remove.SetBounds(328, 219, 80, 24);
			remove.Click += delegate { Change(false); };
			Button close = new Button();
			close.Text = "Close";
			close.DialogResult = DialogResult.Cancel;
			close.SetBounds(328, 250, 80, 24);
			Controls.AddRange(new Control[] { listAdmins, txtSID, add, remove, close });
			CancelButton = close;
			Fill();
		}

		/// <summary>
		/// Each call reads a new PTRevisionLogAdminCollection, so after an add or a remove the list
		/// shows what is stored.
		/// </summary>
		private void Fill()
		{
			listAdmins.Items.Clear();
			foreach (PTRevisionLogAdmin admin in new PTRevisionLogAdminCollection())
			{
				listAdmins.Items.Add(admin.SID.Value);
			}
		}

		/// <summary>
		/// Adds the SID typed, or removes the SID selected.
		/// </summary>
		internal void Change(bool add)
		{
			try
			{
				PTRevisionLogAdminCollection admins = new PTRevisionLogAdminCollection();
				if (add)
				{
					// The trimmed text must parse as a SID; text that does not parse throws, and
					// the catch block shows the message.
					admins.Add(new SecurityIdentifier(txtSID.Text.Trim()));
				}
				else if (listAdmins.SelectedItem != null)
				{
					// With nothing selected, nothing is removed and the list is just reread.
					admins.Remove(new SecurityIdentifier((string)listAdmins.SelectedItem));
				}
				Fill();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}
	}
}
