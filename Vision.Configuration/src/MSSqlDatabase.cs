/*
 * Builds a SQL Server connection panel whose fields start from a DatabaseConnectionString, with
 * the saved-connection box ticked when BTBase reports a saved connection string. The database
 * dropdown is filled on demand by asking the server's master database for its database names.
 * Connect either clears BTBase.TemporaryConnectionString, to use the saved connection, or sets it
 * to the composed string once that string opens and the database carries an application id. It
 * then reads an AppStatus, shows it, locks the inputs and raises ConnectionEstablished. Disconnect
 * clears the temporary string, unlocks the inputs and raises ConnectionClosed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Vision.Tiers.Business;

namespace Vision.Configuration
{
	/// <summary>
	/// The connection section: either the connection saved on this machine or a SQL Server picked
	/// by server, authentication and database. A connection that opens and answers the status
	/// query is reported through ConnectionEstablished with its settings.
	/// </summary>
	public class MSSqlDatabase : DevExpress.XtraEditors.XtraUserControl
	{
		internal delegate void ConnectionEstablished_EventHandler(PropertyCollection properties);
		public delegate void ConnectionClosed_EventHandler();

		/// <summary>
		/// Raised only at the end of a Connect where every step succeeded, with a newly created
		/// PropertyCollection.
		/// </summary>
		internal event ConnectionEstablished_EventHandler ConnectionEstablished;
		/// <summary>
		/// Raised only by the Disconnect button, after the temporary connection string has been
		/// cleared.
		/// </summary>
		public event ConnectionClosed_EventHandler ConnectionClosed;

		internal CheckEdit chkSavedConnection = new CheckEdit();
		internal TextEdit txtServer = new TextEdit();
		internal CheckEdit chkWindowsAuthentication = new CheckEdit();
		internal TextEdit txtUser = new TextEdit();
		internal TextEdit txtPassword = new TextEdit();
		internal ComboBoxEdit cboDatabase = new ComboBoxEdit();
		internal SimpleButton cmdConnect = new SimpleButton();
		internal SimpleButton cmdDisconnect = new SimpleButton();
		internal LabelControl lblStatus = new LabelControl();
		internal LabelControl lblApplicationStatus = new LabelControl();

		public MSSqlDatabase()
		{
			DatabaseConnectionString saved = new DatabaseConnectionString();
			chkSavedConnection.Properties.Caption = "Use the connection saved on this machine";
			// Ticked only when GetConnectionString returns a non-empty string; otherwise the
			// server fields below decide the connection.
			chkSavedConnection.Checked = BTBase.GetConnectionString() != "";
			txtServer.Text = saved.Server;
			chkWindowsAuthentication.Properties.Caption = "Windows authentication";
			chkWindowsAuthentication.Checked = saved.WindowsAuthentication;
			txtUser.Text = saved.User;
			txtPassword.PasswordChar = '*';
			cboDatabase.Text = saved.Database;
			// The combo button is what raises ButtonClick, so the database names are fetched only
			// when the user opens the list, not while the panel is built.
			cboDatabase.Properties.Buttons.Add(new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo));
			cboDatabase.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(cboDatabase_ButtonClick);
			cmdConnect.Text = "Connect";
			cmdConnect.Click += new EventHandler(cmdConnect_Click);
			cmdDisconnect.Text = "Disconnect";
			// Stays disabled until a Connect succeeds; SetConnected then swaps the two buttons.
			cmdDisconnect.Enabled = false;
			cmdDisconnect.Click += new EventHandler(cmdDisconnect_Click);
			lblStatus.AutoSizeMode = LabelAutoSizeMode.None;
			lblStatus.ForeColor = Color.DarkRed;
			lblApplicationStatus.AutoSizeMode = LabelAutoSizeMode.None;

			Control[] rows = { chkSavedConnection, Row("Server", txtServer), chkWindowsAuthentication, Row("User", txtUser),
				Row("Password", txtPassword), Row("Database", cboDatabase) };
			// The six rows are stacked 28 pixels apart from y 12, so after the loop top is 12 + 6
			// × 28 = 180: the buttons sit at 180, the status label at 212 and the application
			// status at 256.
			int top = 12;
			foreach (Control row in rows)
			{
				row.SetBounds(12, top, 420, 22);
				Controls.Add(row);
				top += 28;
			}
			cmdConnect.SetBounds(12, top, 100, 24);
			cmdDisconnect.SetBounds(120, top, 100, 24);
			lblStatus.SetBounds(12, top + 32, 420, 40);
			lblApplicationStatus.SetBounds(12, top + 76, 420, 200);
			Controls.AddRange(new Control[] { cmdConnect, cmdDisconnect, lblStatus, lblApplicationStatus });
		}

		private static Control Row(string caption, Control editor)
		{
			Panel row = new Panel();
			Label label = new Label();
			label.Text = caption;
			label.Width = 120;
			label.Dock = DockStyle.Left;
			editor.Dock = DockStyle.Fill;
			// The label is added after the editor so that docking handles it first and it takes
			// its 120 pixels on the left; the Fill editor then gets the remaining width.
			row.Controls.Add(editor);
			row.Controls.Add(label);
			return row;
		}

		/// <summary>
		/// The SQL Server connection of the fields, with the database picked.
		/// </summary>
		private string ServerConnectionString(string database)
		{
			// With Windows authentication ticked, the user and password fields are not passed on
			// at all.
			if (chkWindowsAuthentication.Checked)
			{
				return MSSqlDatabases.GetConnectionStrings(txtServer.Text, database, 15);
			}
			return MSSqlDatabases.GetConnectionStrings(txtServer.Text, txtUser.Text, txtPassword.Text, database, 15);
		}

		private void cboDatabase_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
		{
			Cursor = Cursors.WaitCursor;
			try
			{
				// The old names are removed before the query, so a server that fails leaves an
				// empty list and its error in lblStatus.
				cboDatabase.Properties.Items.Clear();
				// The names are read through master, so the list can be filled before any archive
				// database has been picked.
				foreach (string name in MSSqlDatabases.GetDatabaseNames(ServerConnectionString("master")))
				{
					cboDatabase.Properties.Items.Add(name);
				}
				lblStatus.Text = "";
			}
			catch (Exception ex)
			{
				lblStatus.Text = ex.Message;
			}
			Cursor = Cursors.Default;
		}

		/// <summary>
		/// A picked SQL Server database must carry the application id in its System table. The
		/// status query then proves the connection before the settings are handed on.
		/// </summary>
		internal void cmdConnect_Click(object sender, EventArgs e)
		{
			Cursor = Cursors.WaitCursor;
			try
			{
				// With the saved connection, no test is made here; clearing the temporary string
				// leaves the status query below as the only check.
				if (chkSavedConnection.Checked)
				{
					BTBase.TemporaryConnectionString = null;
				}
				else
				{
					string connection = ServerConnectionString(cboDatabase.Text);
					// The test connection is closed by the using block; only its connection string
					// is kept.
					using (System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(connection))
					{
						conn.Open();
						// An empty application id is turned into an exception so that it reaches
						// the same catch block and is shown like any other failure.
						if (MSSqlDatabases.DataBaseAppID(conn, cboDatabase.Text) == Guid.Empty)
						{
							throw new ApplicationException(string.Format("{0} is no archive database.", cboDatabase.Text));
						}
					}
					// Set only after the test connection opened and passed the id check, and
					// before AppStatus is created below.
					BTBase.TemporaryConnectionString = connection;
				}

				// A failure in this status query still lands in the catch block, which clears the
				// temporary string that was just set.
				AppStatus status = new AppStatus();
				lblApplicationStatus.Text = string.Format("Version: {0}\r\nMailboxes: {1}\r\nMessages: {2} (journaled {3})\r\nIndexed: {4} ({5})\r\n" +
					"Attachments: {6}, single instance {7} (saved {8})\r\nLast import: {9}\r\nLast journal import: {10}\r\nLast indexed: {11}\r\nDatabase size: {12}",
					status.Version, status.MailBoxes, status.TotalMessageCount, status.JournaledMessageCount, status.IndexedMessageCount,
					status.IndexedMessagePercent, status.TotalAttachmentCount, status.SingleInstanceAttachmentCount,
					status.IndexedAttachementReductionPercent, status.LastMessageImport, status.LastJournalMessageImport,
					status.LastMessageIndexed, status.DBSize);
				lblStatus.Text = "";
				SetConnected(true);
				if (ConnectionEstablished != null)
				{
					ConnectionEstablished(new PropertyCollection());
				}
			}
			catch (Exception ex)
			{
				// Any failure clears the temporary string and the status text, so no half-made
				// connection stays in place while the inputs remain unlocked.
				BTBase.TemporaryConnectionString = null;
				lblApplicationStatus.Text = "";
				lblStatus.Text = ex.Message;
			}
			Cursor = Cursors.Default;
		}

		/// <summary>
		/// Clears the temporary connection and unlocks the inputs without testing anything, so it
		/// always succeeds.
		/// </summary>
		private void cmdDisconnect_Click(object sender, EventArgs e)
		{
			BTBase.TemporaryConnectionString = null;
			lblApplicationStatus.Text = "";
			SetConnected(false);
			if (ConnectionClosed != null)
			{
				ConnectionClosed();
			}
		}

		/// <summary>
		/// Connected locks all six inputs and the Connect button and enables Disconnect; false
		/// reverses each of these.
		/// </summary>
		private void SetConnected(bool connected)
		{
			cmdConnect.Enabled = !connected;
			cmdDisconnect.Enabled = connected;
			foreach (Control control in new Control[] { chkSavedConnection, txtServer, chkWindowsAuthentication, txtUser, txtPassword, cboDatabase })
			{
				control.Enabled = !connected;
			}
		}
	}
}
