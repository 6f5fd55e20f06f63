/*
 * Holds five log controls built with the section and shows one at a time, chosen through
 * ControlLogs. Each switch calls SelectedInView on the chosen control before docking it to fill
 * the section. The controls live in fields, so a log keeps its state between switches.
 */
using System;
using System.Windows.Forms;
using Vision.Common.Storage;

namespace Vision.Configuration
{
	/// <summary>
	/// The logs section: one log control at a time, each built with the section and loaded on its
	/// first show.
	/// </summary>
	public class Logs : DevExpress.XtraEditors.XtraUserControl
	{
		public enum LogsControl
		{
			General,
			ActiveDirectory,
			MailBoxLog,
			Indexing,
			ApplicationEventLog
		}

		private LogsControl _ControlLogs;
		/// <summary>
		/// The general and indexing logs use the same control type and differ only in the event
		/// source name they are built with.
		/// </summary>
		private SourceEventLog _GeneralLog = new SourceEventLog("ValvoLio");
		private SourceEventLog _MessageIndexing = new SourceEventLog("ValvoLio Indexing Service");
		private LogActiveDirectory _ActiveDirectoryLog = new LogActiveDirectory();
		private EventLog _ApplicationEventLog = new EventLog();
		private LogMailboxExceptions _MailboxLog = new LogMailboxExceptions();

		public Logs()
		{
			// The helper without a store: the log of every Exchange store, with each entry's owner.
			_MailboxLog.StoreHelper = new StoreHelper(StoreSource.Exchange);
			_MailboxLog.ShowOwnerColumn = true;
			// Setting the property here shows the general log from the start.
			ControlLogs = LogsControl.General;
		}

		public LogsControl ControlLogs
		{
			get { return _ControlLogs; }
			set
			{
				_ControlLogs = value;
				Control log;
				switch (value)
				{
					case LogsControl.ActiveDirectory:
						log = _ActiveDirectoryLog;
						_ActiveDirectoryLog.SelectedInView();
						break;
					case LogsControl.MailBoxLog:
						log = _MailboxLog;
						_MailboxLog.SelectedInView();
						break;
					case LogsControl.Indexing:
						log = _MessageIndexing;
						_MessageIndexing.SelectedInView();
						break;
					case LogsControl.ApplicationEventLog:
						log = _ApplicationEventLog;
						_ApplicationEventLog.SelectedInView();
						break;
					// General, and any value not listed above, falls to the general log.
					default:
						log = _GeneralLog;
						_GeneralLog.SelectedInView();
						break;
				}
				// Clearing only detaches the previous log; it stays in its field for the next
				// switch.
				Controls.Clear();
				log.Dock = DockStyle.Fill;
				Controls.Add(log);
			}
		}

		internal SourceEventLog GeneralLog
		{
			get { return _GeneralLog; }
		}

		internal SourceEventLog MessageIndexing
		{
			get { return _MessageIndexing; }
		}

		internal LogActiveDirectory ActiveDirectoryLog
		{
			get { return _ActiveDirectoryLog; }
		}

		internal EventLog ApplicationEventLog
		{
			get { return _ApplicationEventLog; }
		}

		internal LogMailboxExceptions MailboxLog
		{
			get { return _MailboxLog; }
		}
	}
}
