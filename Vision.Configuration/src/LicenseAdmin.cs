/*
 * Shows the status, key, product type, trial flag and expiry date read from the License class, and
 * activates a key the user types. The status is read when the form opens and again after each
 * activation attempt.
 */
using System;
using System.Windows.Forms;
using ValvoLio.License.Client;

namespace Vision.Configuration
{
	/// <summary>
	/// The licence of this server as the licence client sees it, and the activation of a key.
	/// </summary>
	public class LicenseAdmin : DevExpress.XtraEditors.XtraForm
	{
		internal Label lblStatus = new Label();
		internal TextBox txtKey = new TextBox();
		internal Button cmdActivate = new Button();

		public LicenseAdmin()
		{
			Text = "License";
			ClientSize = new System.Drawing.Size(460, 190);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
			lblStatus.SetBounds(12, 12, 436, 100);
			txtKey.SetBounds(12, 120, 340, 22);
			cmdActivate.Text = "Activate";
			cmdActivate.SetBounds(362, 118, 86, 26);
			cmdActivate.Click += new EventHandler(cmdActivate_Click);
			Button close = new Button();
			close.Text = "Close";
			close.DialogResult = DialogResult.Cancel;
			close.SetBounds(362, 154, 86, 26);
			Controls.AddRange(new Control[] { lblStatus, txtKey, cmdActivate, close });
			CancelButton = close;
			ShowStatus();
		}

		private void ShowStatus()
		{
			try
			{
				// Any failure while reading the licence replaces the whole status text with the
				// exception message.
				lblStatus.Text = string.Format("Status: {0}\r\nKey: {1}\r\nProduct: {2}\r\nTrial: {3}\r\nExpires: {4:d}",
					License.GetLicenseKeyStatusAsText(), License.LicenseKey, License.ProductType, License.IsTrial, License.ExpirationDate);
			}
			catch (Exception ex)
			{
				lblStatus.Text = ex.Message;
			}
		}

		internal void cmdActivate_Click(object sender, EventArgs e)
		{
			Cursor = Cursors.WaitCursor;
			try
			{
				string encrypted;
				// The typed key is trimmed of surrounding spaces before activation.
				ValvoLio.License.Common.enValidationError result = new License.LicenseValidator().ActivateLicense(txtKey.Text.Trim(), out encrypted);
				// The status is refreshed before the result is appended, because ShowStatus
				// replaces the label text.
				ShowStatus();
				lblStatus.Text += "\r\nActivation: " + result;
			}
			catch (Exception ex)
			{
				// On an exception the status shown last stays, and the message is appended below
				// it.
				lblStatus.Text += "\r\nActivation: " + ex.Message;
			}
			Cursor = Cursors.Default;
		}
	}
}
