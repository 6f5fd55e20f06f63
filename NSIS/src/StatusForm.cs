using System.Drawing;
using System.Windows.Forms;

namespace NSIS
{
    /// <summary>
    /// A small window that tells what the installer waits for.
    /// </summary>
    public class StatusForm : Form
    {
        private Label _Message = new Label();

        public StatusForm()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ControlBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(360, 80);
            _Message.Dock = DockStyle.Fill;
            _Message.TextAlign = ContentAlignment.MiddleCenter;
            Controls.Add(_Message);
        }

        /// <summary>
        /// Shows the window with the text and paints it at once, as the caller goes on working.
        /// </summary>
        public void Show(string title, string message)
        {
            Text = title;
            _Message.Text = message;
            Show();
            Refresh();
        }
    }
}
