/*
 * Builds a fixed-size dialog in code that shows the executing assembly's version and the database
 * version. The OK button closes it with DialogResult.OK, and as the accept button it also answers
 * Enter.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

namespace Vision.Configuration
{
	/// <summary>
	/// The console's name and the version of its assembly and of the archive database.
	/// </summary>
	public class About : DevExpress.XtraEditors.XtraForm
	{
		public About()
		{
			Text = "About";
			ClientSize = new System.Drawing.Size(360, 130);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
			string database;
			try
			{
				// The database is asked only when MainForm.PropertyColl is set; otherwise the
				// version line stays empty. A failure puts its message where the version would be,
				// and the dialog still opens.
				database = MainForm.PropertyColl != null ? Vision.Tiers.Business.BTBase.DatabaseVersion : "";
			}
			catch (Exception ex)
			{
				database = ex.Message;
			}
			Label text = new Label();
			text.Text = string.Format("ValvoLio Administration Tool\r\nVersion {0}\r\nDatabase version {1}", Assembly.GetExecutingAssembly().GetName().Version, database);
			text.SetBounds(12, 12, 336, 70);
			Button ok = new Button();
			ok.Text = "OK";
			ok.DialogResult = DialogResult.OK;
			ok.SetBounds(262, 94, 86, 26);
			Controls.AddRange(new Control[] { text, ok });
			AcceptButton = ok;
		}
	}
}
