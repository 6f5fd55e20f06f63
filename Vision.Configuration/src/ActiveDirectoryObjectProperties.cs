/*
 * Shows a three-state check box for one directory object's archiving state. OK stores a changed
 * state through BTMBXManagement.Manage, keyed by the parent's guid; Cancel closes without touching
 * the object.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Vision.Common.ActiveDirectory;
using Vision.Common.MBXManagement;
using Vision.Tiers.Business.Management;

namespace Vision.Configuration
{
	/// <summary>
	/// A directory object's archiving state: archived, not archived, or as its container
	/// (Indeterminate). OK stores a changed state under the object's parent.
	/// </summary>
	public class ActiveDirectoryObjectProperties : DevExpress.XtraEditors.XtraForm
	{
		private ADMBXManagementObject _Object;
		internal CheckEdit chkArchive = new CheckEdit();
		internal SimpleButton cmdOK = new SimpleButton();
		private SimpleButton cmdCancel = new SimpleButton();

		public ActiveDirectoryObjectProperties(ADMBXManagementObject mbxObject)
		{
			_Object = mbxObject;
			Text = mbxObject.ADObject.ToString();
			ClientSize = new System.Drawing.Size(460, 150);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
			Label dn = new Label();
			dn.Text = mbxObject.ADObject.DN;
			dn.SetBounds(12, 12, 436, 36);
			chkArchive.Properties.Caption = "Archive mailboxes (grey: as the container)";
			chkArchive.ThreeState = true;
			chkArchive.CheckState = mbxObject.State;
			chkArchive.SetBounds(12, 56, 436, 22);
			cmdOK.Text = "OK";
			cmdOK.SetBounds(268, 110, 86, 26);
			cmdOK.Click += new EventHandler(cmdOK_Click);
			cmdCancel.Text = "Cancel";
			cmdCancel.DialogResult = DialogResult.Cancel;
			cmdCancel.SetBounds(362, 110, 86, 26);
			Controls.AddRange(new Control[] { dn, chkArchive, cmdOK, cmdCancel });
			AcceptButton = cmdOK;
			CancelButton = cmdCancel;
		}

		internal void cmdOK_Click(object sender, EventArgs e)
		{
			try
			{
				// An unchanged box stores nothing, and the dialog still closes with OK.
				if (chkArchive.CheckState != _Object.State)
				{
					// Setting State marks the object dirty. The mark is cleared only after Manage
					// returns, so on a failure the object keeps the new state and stays dirty. The
					// message is then shown and the dialog stays open, because DialogResult is not
					// set.
					_Object.State = chkArchive.CheckState;
					// A domain has no parent; it is stored under its own guid.
					Guid parent = _Object.ADObject is ADRoot ? _Object.ADObject.ObjectGuid : _Object.ADObject.OpenParent().ObjectGuid;
					new BTMBXManagement().Manage(_Object, parent);
					_Object.Dirty = false;
				}
				DialogResult = DialogResult.OK;
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}
	}
}
