/*
 * Hosts a remote search object over a TCP .NET Remoting channel, run either as a Windows service
 * or as a console process depending on the command-line switch. Both paths call OnStart, which
 * runs InitRemotingServer on a background thread. That method reads the port, registers the
 * channel, hooks notifications on the shared searcher collection, and publishes SimpleSearcher at
 * the configured URI before starting a warm-up ping. OnStop disposes that shared collection.
 * Failures go to Log, which falls back to the event log.
 */
using System;
using System.Diagnostics;
using Vision.Content.Indexing.Searches;
using Vision.Content.Indexing.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Lifetime;
using Vision.Common.Storage;
using Vision.Tiers.Business;
using Vision.Common;
using System.Threading;
using System.ServiceProcess;

namespace Vision.Content.Search.Service
{
	public class SearchService : ServiceBase
	{
		/// <summary>
		/// One SimpleIndexSearcherCollection object enough for the entire service
		/// </summary>
		SimpleIndexSearcherCollection _Searcher = null;

		internal static bool AsService = false;

		internal static bool StopRequested = false;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		private System.Runtime.Remoting.Channels.Tcp.TcpServerChannel _Channel;


		public SearchService()
		{
			components = new System.ComponentModel.Container();
			ServiceName = Vision.Content.Search.Service.Common.ValvoLioServiceName;
		}

		private void Searcher_SearchEngineNotification(SearchEngineNotificationEventArg e)
		{
			// Only Error events carrying an Exception are logged, the two searcher-creation events
			// are echoed to the console, and any other value is ignored.
			switch (e.SearchEngineNotificationEvent)
			{
				case SearchEngineNotificationEventArg.SearchEngineNotificationEventEnum.Error:
					if (e.Error is Exception)
						Log(e.Error);
					break;
				case SearchEngineNotificationEventArg.SearchEngineNotificationEventEnum.NewSearcher:
					Console.WriteLine("Creating new Searcher object");
					break;
				case SearchEngineNotificationEventArg.SearchEngineNotificationEventEnum.NewSearcherCreated:
					Console.WriteLine("Created new Searcher object");
					break;
			}
		}

		private void InitRemotingServer()
		{
			// If the configured value is missing or not an integer, for example "abc", ToInt32
			// throws, the empty catch swallows it, and the port stays 8084.
			int port = 8084;
			try
			{
				//Get the port number from configuration
				BTConfiguration config = new BTConfiguration(true);

				try
				{
					port = System.Convert.ToInt32(config.GetTagValue(ConfigurationTags.SearchServicePort, port.ToString()));
				}
				catch {}

				//Setup the remoting server in the specified port
				_Channel = new TcpServerChannel(port);

				// The false argument registers the channel without requesting channel security.
				ChannelServices.RegisterChannel(_Channel, false);

				// The handler is attached before the warm-up thread starts, so notifications
				// raised by the first ping are seen.
				_Searcher = SimpleIndexSearcherCollection.Instance;
				_Searcher.SearchEngineNotification += new SearchEngineNotification_EventHandler(Searcher_SearchEngineNotification);
				_Searcher.Config = new BTConfiguration(true);

				// Singleton mode makes one SimpleSearcher instance serve every client call; the
				// object URI is read from configuration with no default.
				WellKnownServiceTypeEntry entry = new WellKnownServiceTypeEntry(typeof(SimpleSearcher), config.GetTagValue(ConfigurationTags.RemotingObjectUri), WellKnownObjectMode.Singleton);
				RemotingConfiguration.RegisterWellKnownServiceType(entry);
				// The ping runs on its own thread, so initialization finishes without waiting for
				// the searcher to warm up.
				Thread warmUp = new Thread(new ThreadStart(WarmUp));
				warmUp.Start();
			}
			catch (Exception ex)
			{
				// Any failure in the block, including a port that cannot be bound, is only logged,
				// so the process keeps running without a channel.
				Log(new System.Exception("Failed to initialize port " + port.ToString(), ex));
			}
		}

		void Log(Exception ex)
		{
			Log(ex, "");
		}

		void Log(Exception ex, string message)
		{
			try
			{
				// If application logging itself throws, the exception is written to the Windows
				// event log under the service name instead.
				BTApllication.LogException(ex, "");
			}
			catch
			{
				BTApllication.WriteToEventLog(Vision.Content.Search.Service.Common.ValvoLioServiceName, ex, System.Diagnostics.EventLogEntryType.Error);
			}
		}

		/// <summary>
		/// Initialize darn stuffs OK??
		/// Just to avoid cold init when the search for the first time
		/// </summary>
		private void WarmUp()
		{
			try
			{
				_Searcher.Ping();
			}
			catch (Exception ex)
			{
				Log(ex);
			}
		}

		private void RemotingServerConsoleMode()
		{
			InitRemotingServer();
		}

		#region Start/Stop Servie methods

		protected override void OnStart(string[] args)
		{
			// Initialization runs off the calling thread, so OnStart returns at once and init
			// errors never reach the service controller.
			Thread start = new Thread(new ThreadStart(InitRemotingServer));
			start.Start();
		}

		protected override void OnStop()
		{
			StopRequested = true;
			// _Searcher is still null if stop comes before the init thread assigns it or after
			// init failed early.
			if (_Searcher != null)
				_Searcher.Dispose();
			_Searcher = null;
		}

		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[MTAThread]
		public static void Main(string[] args)
		{
			// Only a single argument is examined, case-insensitively; no arguments, extra
			// arguments, or other switches make the program exit immediately.
			if (args.Length == 1)
				switch (args[0].ToUpper())
				{
					case "/I":
						//Install as service. Not applicable. Done through installation process.
						break;
					case "/U":
						//Uninstall as service. Not applicable. Done through installation process.
						break;
					case "/R":
						//Run as console
						RunServiceConsole();
						break;
                    case "/S":
						//Run as service
						RunService();
						break;
					case "/?":
					case "/H":
						//help
						break;
				}
		}

		static void RunServiceConsole()
		{
			SearchService ServiceMain = new SearchService();
			// OnStart is called directly to reuse the service startup path; Console.ReadLine then
			// blocks until a line is entered.
			ServiceMain.OnStart(new string[] {});
			Console.WriteLine("Press any key to stop.");
			Console.ReadLine();
			ServiceMain.OnStop();
		}

		static void RunService()
		{
			AsService = true;
			// ServiceBase.Run blocks until the service controller stops the service.
			ServiceBase.Run(new SearchService());
		}
	}
}
