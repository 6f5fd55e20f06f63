/*
 * Runs the service either under the service control manager or in a console mode picked by a
 * single command-line switch. OnStart hands off to Start on a new thread, which launches the
 * pre-init collection and sets four CustomTimers whose handlers start the mailbox, journaling and
 * index jobs and bring up the remoting server. The mailbox and journaling handlers check the
 * license grace period and whether their job is already running, then call RunSetupCheck before
 * starting it. RunSetupCheck shares one session and a failure counter across all calls. OnStop
 * sets the static stop flag, disposes the timers, server and session, then stops every job and
 * waits for all of them.
 */
using System;
using System.Threading;

using System.Xml.Xsl;

using System.Net;
using System.Diagnostics;
using System.ServiceProcess;
using System.Windows.Forms;

using Vision.Remoting;

using ValvoLio.License.Client;
using ValvoLio.Exchange.ADHocImports;

using Vision.Common;
using Vision.Common.Storage;
using Vision.Common.Timers;
using Vision.Common.Archiving;

using Vision.Tiers.Business;
using Vision.Tiers.Business.BPArchiving;

using Vision.MAPI;
using Vision.MAPI.Wrap.Common;
using Vision.MAPI.Wrap.Client;
using Vision.MAPI.CSharp.Client;


using Vision.Exchange.Archiving;
using Vision.Tiers.Presentation;
using Vision.Tiers.Presentation.PrPProperties.PrPSetup;
using Vision.MAPI.Seamonkey;


namespace Vision.Service.ESM
{
	public class Go : System.ServiceProcess.ServiceBase 
	{
		#region members

		/// <summary>
		/// Set only by RunService, so it is true only when the process runs under the service
		/// control manager.
		/// </summary>
		internal static bool AsService = false;
		internal static bool _StopRequested = false;
		/// <summary>
		/// Reads as true as soon as the license grace period has expired, even if OnStop never ran,
		/// so anything checking this property sees a stop request in that case.
		/// </summary>
		internal static bool StopRequested
		{
			get
			{
				if( License.GracePeriodExpired ) return true;
				return _StopRequested;
			}
		}

		/// <summary>
		/// Consecutive failed setup checks, used only in the log message; each successful check
		/// resets it to zero.
		/// </summary>
		private int _SetUpCheckErrors = 0;

		/// Required designer variable.
		private System.ComponentModel.Container components = null;

		private CustomTimer _ESMTimer;
		private CustomTimer _JournalingTimer;
		private CustomTimer _RemotingInit;
		private CustomTimer _IndexTimer;

		private Vision.Remoting.Server _RemotingServer = null;

		private CSCSession _MAPISession = null;

		#endregion
		#region constructors

		public Go()
		{
			this.components = new System.ComponentModel.Container();

			this.ServiceName = ESM.Common.ServiceName;
		}

		#endregion
		#region protected functions

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}

			base.Dispose( disposing );
		}

		#endregion
		#region remoting

		/// <summary>
		/// Reads the port from the ESMRemotingPort tag with 8085 as the default; if the value
		/// cannot be converted, for example "abc", the inner catch keeps 8085. On any other failure
		/// a half-built server is disposed and the field set back to null, which is the condition
		/// RemotingInit_TimeReached tests before calling this again.
		/// </summary>
		public void InitRemotingServer()
		{
			try
			{
				BTConfiguration conf = new BTConfiguration( true );

				IPHostEntry phe = Dns.GetHostEntry( Dns.GetHostName() );
				conf.SetTagValue( ConfigurationTags.ESMHost, phe.HostName );
				conf.SetTagValue( ConfigurationTags.DESCRIPTION, ESM.Common.ServiceName );

				int port = 8085;
				try
				{
					port = Convert.ToInt32( conf.GetTagValue( ConfigurationTags.ESMRemotingPort, port.ToString() ));
				}
				catch{}

				_RemotingServer = new Vision.Remoting.Server( port );
				_RemotingServer.RegisterObject( typeof( ADHocImports ));
			}
			catch( Exception ex )
			{
				if( null != _RemotingServer )
				{
					_RemotingServer.Dispose();
					_RemotingServer = null;
				}

				string message = string.Format( "Initializing remoting server failed with error: {0}", ex.Message );
				ESM.Common.LogException( new Exception( message, ex ), "" );
			}
		}

		#endregion
		#region console

		public void RemotingServerConsoleMode()
		{
			InitRemotingServer();
		}

		/// <summary>
		/// Runs one mailbox job from the console at the configured process priority and prints the
		/// elapsed time; when the setup check fails, nothing runs.
		/// </summary>
		public void MBXConsoleMode()
		{
			Setup sc = new Setup();
			Process.GetCurrentProcess().PriorityClass = sc.ICSThreadPriority;

			if( RunSetupCheck() )
			{
				if( !MBXJob.IsRunning )
				{
					DateTime started = DateTime.Now;

					MBXJob.Start();

					// Only Hours, Minutes and Seconds are printed, so a run of 1 day, 2 hours and
					// 3 minutes shows as 02:03:00.
					TimeSpan ts = new TimeSpan( DateTime.Now.Ticks );
					ts = ts.Subtract( new TimeSpan( started.Ticks ) );

					Console.WriteLine( string.Format( "{0}:{1}:{2}", ts.Hours.ToString("00"), ts.Minutes.ToString("00"), ts.Seconds.ToString("00") ) );
				}
				else
				{
					Console.WriteLine( string.Format( "Process already running!") );
				}
			}

		}
		/// <summary>
		/// Unlike the other console modes, starts pre-init without a setup check.
		/// </summary>
		public void MBXPreinitConsoleMode()
		{
			if( !MBXPreInitCollection.IsRunning )
			{
				MBXPreInitCollection.Start();
			}
		}

		public void JournalingAccountsConsoleMode()
		{
			if( RunSetupCheck() )
			{
				if( !JournalAccountsJob.IsRunning )
				{
					DateTime started = DateTime.Now;

					JournalAccountsJob.Start();

					TimeSpan ts = new TimeSpan( DateTime.Now.Ticks );
					ts = ts.Subtract( new TimeSpan( started.Ticks ) );

					Console.WriteLine( string.Format( "{0}:{1}:{2}", ts.Hours.ToString("00"), ts.Minutes.ToString("00"), ts.Seconds.ToString("00") ) );
				}
				else
				{
					Console.WriteLine( string.Format( "Process already running!") );
				}
			}

		}

		#endregion
		#region private functions

		/// <summary>
		/// Returns true only if the session exists or can be created and the setup check passes.
		/// The session is created once, reused by later checks and disposed in OnStop. On failure
		/// it logs with the running count and returns false; a third failure in a row, for example,
		/// logs "failed 3 times".
		/// </summary>
		private bool RunSetupCheck()
		{
			bool bRet = false;

			try
			{
				if( null == _MAPISession ) _MAPISession = new CSCSession();

				BTConfiguration.RunESMSetupCheck();

				this._SetUpCheckErrors = 0;

				bRet = true;
			}
			catch( Exception ex )
			{
				++this._SetUpCheckErrors;

				Exception exTmp = new Exception( string.Format( "Basic setup check has failed {0} {1}.", this._SetUpCheckErrors, (this._SetUpCheckErrors > 1 ? "times" : "time") ), ex );
				ESM.Common.LogException( exTmp, "" );
			}

			return bRet;
		}
		#endregion
		#region on start / on stop

		protected override void OnStart(string[] args)
		{
			// Start runs on its own thread so OnStart returns to the service control manager
			// without waiting for pre-init and timer setup.
			Thread start	= new Thread( new ThreadStart( Start ) );
			start.Start();
		}

		protected void Start()
		{
			MBXPreInitCollection.Start();

			// The mailbox timer gets a zero TimeSpan, while remoting, journaling and indexing get
			// 1 second, 30 seconds and 1 minute.
			_ESMTimer = new CustomTimer( new TimeSpan() );
			_ESMTimer.TimeReached += new SpecialTimer.TimeReachedEventHandler(ESMTimer_TimeReached);
			_ESMTimer.Set();

			_RemotingInit = new CustomTimer( new TimeSpan( 0 , 0 , 1 ) );
			_RemotingInit.TimeReached += new SpecialTimer.TimeReachedEventHandler( RemotingInit_TimeReached );
			_RemotingInit.AutoStart = false;
			_RemotingInit.Set();

			_JournalingTimer = new CustomTimer( new TimeSpan( 0 , 0  , 30 ) );
			_JournalingTimer.TimeReached += new SpecialTimer.TimeReachedEventHandler( JournalingTimer_TimeReached );
			_JournalingTimer.Set();

			_IndexTimer = new CustomTimer( new TimeSpan( 0 , 1 , 0 ) );
			_IndexTimer.TimeReached += new SpecialTimer.TimeReachedEventHandler( IndexTimer_TimeReached );
			_IndexTimer.Set();
		}

		private void RemotingInit_TimeReached( DateTime Time )
		{
			if( null == _RemotingServer )
				InitRemotingServer();
		}

		/// <summary>
		/// NextTime is set to the error retry interval before any attempt. A cleared-error failure,
		/// a failed setup check or an exception therefore leaves that retry interval in place, and
		/// only a successful start replaces it with Setup.StartInterval minutes. If the job is
		/// already running, NextTime is left unchanged. After the grace period expires, the handler
		/// only reschedules itself every 30 seconds.
		/// </summary>
		public void ESMTimer_TimeReached( DateTime time )
		{
			try
			{
				if( !License.GracePeriodExpired )
				{
					// if there is no job running:
					if( !MBXJob.IsRunning )
					{
						_ESMTimer.NextTime = BTConfiguration.WindowsServiceStartIntervalOnError;
						try
						{
							// When ClearLastError returns true, the && short-circuits, so
							// RunSetupCheck is not called and no job starts on this tick.
							if( !MBXJob.ClearLastError() && this.RunSetupCheck() )
							{
								Setup sc = new Setup();
								// StartInterval counts minutes, so a value of 15 gives 00:15:00.
								TimeSpan	interval = new TimeSpan( 0 , sc.StartInterval , 0 );

								_ESMTimer.NextTime = interval;
								MBXJob.Start();
							}
						}
						catch( Exception ex )
						{
							ESM.Common.LogException( ex, "" );
						}
					}
				}
				else
					_ESMTimer.NextTime = new TimeSpan( 0, 0, 30 );
			}
			catch( Exception ex )
			{
				ESM.Common.LogException( ex, "" );
			}
		}

		/// <summary>
		/// Same scheduling as ESMTimer_TimeReached, but for the journaling job and with
		/// StartIntervalJournalAccounts minutes as the interval after a successful start.
		/// </summary>
		public void JournalingTimer_TimeReached( DateTime time )
		{
			try
			{
				if( !License.GracePeriodExpired )
				{
					// if there is no job running:
					if( !JournalAccountsJob.IsRunning )
					{
						_JournalingTimer.NextTime = BTConfiguration.WindowsServiceStartIntervalOnError;
						try
						{
							if( !JournalAccountsJob.ClearLastError() && this.RunSetupCheck() )
							{
								Setup sc = new Setup();
								TimeSpan	interval = new TimeSpan( 0 , sc.StartIntervalJournalAccounts , 0 );

								_JournalingTimer.NextTime = interval;
								JournalAccountsJob.Start();
							}
						}
						catch( Exception ex )
						{
							ESM.Common.LogException( ex, "" );
						}
					}
				}
				else
					_JournalingTimer.NextTime = new TimeSpan( 0, 0, 30 );
			}
			catch( Exception ex )
			{
				ESM.Common.LogException( ex, "" );
			}
		}

		/// <summary>
		/// Indexes what was archived since, every Setup.StartInterval (full-text settings) minutes.
		/// </summary>
		public void IndexTimer_TimeReached( DateTime time )
		{
			try
			{
				// Thirty seconds is set first and replaced only when the index job actually
				// starts. An expired license, a running job or an exception therefore rechecks
				// after 30 seconds, and exceptions go to the index job's own log.
				_IndexTimer.NextTime = new TimeSpan( 0, 0, 30 );
				if( !License.GracePeriodExpired && !IndexJob.IsRunning )
				{
					_IndexTimer.NextTime = new TimeSpan( 0, new Vision.Content.Indexing.Setup( new PTConfiguration() ).StartInterval, 0 );
					IndexJob.Start();
				}
			}
			catch( Exception ex )
			{
				IndexJob.LogException( ex );
			}
		}

		/// <summary>
		/// The stop flag is set before anything is torn down. Timers, remoting server and session
		/// are disposed and nulled, then every job is told to stop before any is waited on, so the
		/// four jobs wind down together rather than one after another.
		/// </summary>
		protected override void OnStop()
		{
			Go._StopRequested = true;

			// Pumps pending messages once before disposal. Without a display (Mono) WinForms cannot
			// start and there are none.
			try { Application.DoEvents(); } catch( TypeInitializationException ) {}

			if( null != _ESMTimer ) _ESMTimer.Dispose();
			if( null != _JournalingTimer ) _JournalingTimer.Dispose();
			if( null != _RemotingInit ) _RemotingInit.Dispose();
			if( null != _IndexTimer ) _IndexTimer.Dispose();
			if( null != _RemotingServer ) _RemotingServer.Dispose();

			if( null != this._MAPISession ) this._MAPISession.Dispose();

			_RemotingInit = null;
			_IndexTimer = null;
			_JournalingTimer = null;
			_RemotingServer = null;
			_ESMTimer = null;

			this._MAPISession = null;

			GC.Collect();

			MBXPreInitCollection.Stop();
			MBXJob.Stop();
			JournalAccountsJob.Stop();
			IndexJob.Stop();

			MBXPreInitCollection.WaitUntilStopped();
			MBXJob.WaitUntilStopped();
			JournalAccountsJob.WaitUntilStopped();
			IndexJob.WaitUntilStopped();
		}

		#endregion
		#region public functions

		[MTAThread]
		public static void Main(string[] args)
		{
			// Only exactly one argument is acted on; with none or several, Main returns without
			// doing anything. The switch is upper-cased, so "/console" matches "/CONSOLE".
			if( 1 == args.Length )
			{
				bool bExtendedCheck = true;
				string cmdline = args[0].ToUpper();
				// With an expired local license, the console switches are logged and blocked. /S
				// is only logged and still starts the service. Any other switch passes this check
				// and is then ignored by the second switch.
				switch( cmdline ) 
				{
					case( "/I" ):
					case( "/CONSOLE" ):
					case( "/RMBX" ):
					case( "/RJOURNALS" ):
					case( "/REMOTING" ):
					case( "/PREINIT" ):
						if( true == License.LocalExpired )
						{
							ESM.Common.LogEventLogException( License.InvalidLicenseReason);
							bExtendedCheck = false;
						}
						break;

					case( "/S" ):
						if( true == License.LocalExpired )
							ESM.Common.LogEventLogException( License.InvalidLicenseReason);
						break;

					default:
						// do nothing
						break;
				}
				
				if( bExtendedCheck )
				{
					switch( cmdline ) 
					{
						case( "/I" ):
						case( "/CONSOLE" ):
							RunServiceConsole();
							break;
						case( "/S" ):
							RunService();
							break;
						case( "/RMBX" ):
							RunMBXConsole();
							break;
						case( "/RJOURNALS" ):
							RunJournalingAccountsConsole();
							break;
						case( "/REMOTING" ):
							RunRemotingServerConsole();
							break;
						case( "/PREINIT" ):
							RunPreinitConsoleMode();
							break;
						case( "/U" ):
							case( "/?" ):
							case( "/H" ):
						default:
							// do nothing
							break;
					}
				}
			}
		}

		#endregion
		#region private functions
	
		/// <summary>
		/// Drives the service in the foreground: OnStart, a blocking Console.ReadLine, then OnStop,
		/// which stops every job and waits for it.
		/// </summary>
		private static void RunServiceConsole()
		{
			Go sc = new Go();
			sc.OnStart( new string[]{} );
			Console.WriteLine( "Press any key to stop." );
			Console.ReadLine();
			sc.OnStop();
		}
		private static void RunService()
		{
			Go.AsService = true;
			// ServiceBase.Run does not return until the service control manager stops the service.
			ServiceBase.Run( new Go() );
		}
		
		private static void RunMBXConsole()
		{
			Go sc = new Go();
			sc.MBXConsoleMode();
		}
		private static void RunJournalingAccountsConsole()
		{
			Go sc = new Go();
			sc.JournalingAccountsConsoleMode();
			Console.WriteLine( "Press any key to stop." );
			Console.ReadLine();
		}
		/// <summary>
		/// The Console.ReadLine calls here and below keep Main from returning until a line is
		/// entered.
		/// </summary>
		private static void RunRemotingServerConsole()
		{
			Go sc = new Go();
			sc.RemotingServerConsoleMode();
			Console.ReadLine();
		}
		private static void RunPreinitConsoleMode()
		{
			Go sc = new Go();
			sc.MBXPreinitConsoleMode();
			Console.ReadLine();
		}
		#endregion
	}
}
