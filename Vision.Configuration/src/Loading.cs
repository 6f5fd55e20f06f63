/*
 * Shows a centred "Loading..." label above a marquee progress bar along the bottom edge.
 */
using System;
using System.Windows.Forms;

namespace Vision.Configuration
{
	/// <summary>
	/// Shown in place of a list while it loads.
	/// </summary>
	public class Loading : DevExpress.XtraEditors.XtraUserControl
	{
		public Loading()
		{
			Label text = new Label();
			text.Text = "Loading...";
			text.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			text.Dock = DockStyle.Fill;
			DevExpress.XtraEditors.MarqueeProgressBarControl progress = new DevExpress.XtraEditors.MarqueeProgressBarControl();
			progress.Dock = DockStyle.Bottom;
			// WinForms docks the last added control first, so the progress bar takes the bottom
			// strip and the fill label gets the space above it.
			Controls.Add(text);
			Controls.Add(progress);
		}
	}
}
