/*
 * A fixed-size dialog that searches the network for SQL Server instances right after it appears
 * and lists them in an editable combo box. SelectedServer returns the combo box's text, so a typed
 * name counts as well as a picked one. The label shows the initial caption during the search, is
 * cleared on success, and shows the error message on failure.
 */
using System;
using System.Data;
using System.Data.Sql;
using System.Drawing;
using System.Windows.Forms;

namespace NSIS
{
    /// <summary>
    /// Lists the SQL Server instances on the network; a name can also be typed.
    /// </summary>
    public class ListServers : Form
    {
        private ComboBox _Servers = new ComboBox();
        private Label _Status = new Label();

        public ListServers(string caption, string initCaption, string okCaption, string cancelCaption)
        {
            Text = caption;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(360, 110);

            _Status.Text = initCaption;
            _Status.SetBounds(10, 10, 340, 20);
            _Servers.SetBounds(10, 35, 340, 21);

            Button ok = new Button();
            ok.Text = okCaption;
            ok.DialogResult = DialogResult.OK;
            ok.SetBounds(190, 75, 75, 25);
            Button cancel = new Button();
            cancel.Text = cancelCaption;
            cancel.DialogResult = DialogResult.Cancel;
            cancel.SetBounds(275, 75, 75, 25);
            AcceptButton = ok;
            CancelButton = cancel;

            Controls.AddRange(new Control[] { _Status, _Servers, ok, cancel });
        }

        public string SelectedServer
        {
            // Returns "" when nothing was picked or typed.
            get { return _Servers.Text; }
        }

        /// <summary>
        /// The network is searched once the window shows, under the initial caption.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            Cursor = Cursors.WaitCursor;
            // The search blocks the UI thread, so the window is painted first to show the caption
            // and the wait cursor.
            Refresh();
            try
            {
                foreach (DataRow row in SqlDataSourceEnumerator.Instance.GetDataSources().Rows)
                {
                    string instance = row["InstanceName"] as string;
                    // For example, ServerName "SRV1" with InstanceName "SQLEXPRESS" gives
                    // "SRV1\SQLEXPRESS", while a default instance (null or empty name) gives just
                    // "SRV1".
                    _Servers.Items.Add(string.IsNullOrEmpty(instance) ? row["ServerName"] : row["ServerName"] + "\\" + instance);
                }
                _Status.Text = "";
            }
            catch (Exception ex)
            {
                // Rows added before the failure stay in the list.
                _Status.Text = ex.Message;
            }
            finally
            {
                // Restores the cursor after both success and failure.
                Cursor = Cursors.Default;
            }
        }
    }
}
