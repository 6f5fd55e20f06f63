/*
 * Runs a background pass over all journaling accounts, one pass at a time. Start launches Run on a
 * new thread. Run claims _Running under a lock, queues one MBXManagement per journaling object
 * into an MBXThreads pool capped by the configured thread count, and polls it every 100 ms until
 * Process returns false. Stop forwards to the pool, and WaitUntilStopped spins until _Running
 * clears. A failed run sets LastRunError, which ClearLastError reports once.
 */
using System;
using System.Threading;
using System.Data;

namespace Vision.Service.ESM
{
	internal class JournalAccountsJob
	{
		#region Variables
        private static bool _EnableForcedPriority = false;
        private static ThreadPriority _SavedPriority;

		private static MBXThreads _JournalAccountThreads = null;
		private static readonly Object _LockCheck = new Object();
		private static bool _Running = false;
		private static bool LastRunError = false;
		#endregion

		public static bool IsRunning
		{
			get {return _Running;}
		}

		private JournalAccountsJob(){}

		private static void Run()
		{
			bool started = false;
			try
			{
				Monitor.Enter(_LockCheck);
				try
				{
					if (_Running)
						return;
					_Running = true;
					// started marks that this call owns _Running, so a call that returned early
					// never clears the flag of a pass that is still running.
					started = true;
					LastRunError = false;
				}
				finally
				{
					Monitor.Exit(_LockCheck);
				}
				Setup setup = new Setup();

				_JournalAccountThreads = new MBXThreads();
				_JournalAccountThreads.MaxThreads = setup.SyncThreadsJournalAccounts;
				// get all accounts from AD
				Vision.Tiers.Business.Management.BTMBXManagement btmbx = new Vision.Tiers.Business.Management.BTMBXManagement();
                DataTable journalingObjects = btmbx.NLGetADJournalingObjects();
                foreach (DataRow dr in journalingObjects.Rows)
                {
                    _JournalAccountThreads.Add(new MBXManagement(dr, true));
                }

				do
				{
					Thread.Sleep(100);
				} while(_JournalAccountThreads.Process());

			}
			catch (Exception ex)
			{
				LastRunError = true;
				Common.LogException(ex, "Journals archiving");
			}
			finally
			{
				if (started)
					_Running = false;
				GC.Collect();
			}
		}

		public static void Stop()
		{
			if (_Running && _JournalAccountThreads != null)
				_JournalAccountThreads.Stop();
		}
		public static void WaitUntilStopped()
		{
			while(_Running)
			{
				Thread.Sleep(10);
			}
		}

		public static void Start()
		{
			// Run checks _Running again under the lock, so if two Start calls both pass this
			// check, only one pass runs.
			if (!_Running)
			{
				Thread t = new Thread(new ThreadStart(Run));
				t.Start();
			}
		}
        internal static void ForcePriority(ThreadPriority p)
        {
            _EnableForcedPriority = true;
            // Saves the current thread's priority so that ReleaseForcedPriority, called later on
            // the same thread, can restore it.
            _SavedPriority = Thread.CurrentThread.Priority;
            Thread.CurrentThread.Priority = p;
        }
        internal static void ReleaseForcedPriority()
        {
            _EnableForcedPriority = false;
            Thread.CurrentThread.Priority = _SavedPriority;
        }

		public static bool ClearLastError()
		{
			if(LastRunError)
			{
				LastRunError = false;
				return true;
			}
			return false;
		}
	}
}
