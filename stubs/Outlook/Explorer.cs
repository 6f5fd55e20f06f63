// Stand-in for Outlook's object model (Microsoft.Office.Interop.Outlook, not served on NuGet): the
// explorer, Outlook's main window, as a WinForms form whose command bars sit one below the other at
// its top.
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Outlook
{
	public class Explorer : Form
	{
		private CommandBars _CommandBars;

		public Explorer()
		{
			Text = "Inbox - Microsoft Outlook";
			Size = new Size(900, 600);
			Panel bars = new Panel();
			bars.Dock = DockStyle.Top;
			bars.AutoSize = true;
			Controls.Add(bars);
			_CommandBars = new CommandBars(bars);
		}

		public CommandBars CommandBars
		{
			get{ return _CommandBars;}
		}
	}
}
