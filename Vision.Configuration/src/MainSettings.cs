/*
 * Shows one of two settings pages, picked through ControlSettings and docked to fill the control.
 * Each page is created the first time it is picked and is then reused, so the values typed into it
 * survive switching. The constructor picks Exchange, so the Exchange property is set from the
 * start, while FullTextIndex stays null until that page has been picked once.
 */
using System;
using System.Windows.Forms;

namespace Vision.Configuration
{
	/// <summary>
	/// The main settings section: the Exchange archiving page or the full-text index page, each
	/// built on first show.
	/// </summary>
	public class MainSettings : DevExpress.XtraEditors.XtraUserControl
	{
		public enum SettingsControl
		{
			Exchange,
			FulltextIndex
		}

		private SettingsControl _ControlSettings;
		private MainSettingsExchange _Exchange;
		private MainSettingsFullTextIndex _FullTextIndex;

		public MainSettings()
		{
			ControlSettings = SettingsControl.Exchange;
		}

		public SettingsControl ControlSettings
		{
			get { return _ControlSettings; }
			set
			{
				_ControlSettings = value;
				Control page;
				if (value == SettingsControl.Exchange)
				{
					page = _Exchange ?? (_Exchange = new MainSettingsExchange());
				}
				else
				{
					page = _FullTextIndex ?? (_FullTextIndex = new MainSettingsFullTextIndex());
				}
				// Clearing removes the previous page from view but keeps its object in its field
				// for the next switch back.
				Controls.Clear();
				page.Dock = DockStyle.Fill;
				Controls.Add(page);
			}
		}

		internal MainSettingsExchange Exchange
		{
			get { return _Exchange; }
		}

		internal MainSettingsFullTextIndex FullTextIndex
		{
			get { return _FullTextIndex; }
		}
	}
}
