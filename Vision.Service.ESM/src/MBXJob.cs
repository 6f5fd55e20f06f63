/*
 * Runs mailbox archiving as a single background pass guarded by a static lock and the _Running
 * flag. Start launches Run on a new thread; when archiving is enabled in Setup, Run queues one
 * MBXManagement per manageable mailbox of each enabled Active Directory domain into MBXThreads,
 * then polls MBXThreads.Process every 100 ms until it returns false. Stop asks the queued threads
 * to end, and WaitUntilStopped blocks until Run has cleared _Running. A failed run sets
 * LastRunError, which ClearLastError reports once.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Threading;
using Vision.Common;
using Vision.Common.Threading;
using Vision.Common.Exchange;
using Vision.Tiers.Business.Management;
using Vision.Common.MBXManagement;

namespace Vision.Service.ESM
{
	/// <summary>
	///		This class represents a thread that manage the timing of the Check!!!.
	///		
	/// </summary>
	internal class MBXJob
	{
		static private bool _EnableForcedPriority = false;
		static private MBXThreads _UserThreads = null;

		static readonly object _LockCheck = new Object();

		static private bool _Running = false;
		static public bool IsRunning
		{
			get
			{
				return _Running;
			}
		}
		static private bool LastRunError = false;

		static private System.Threading.ThreadPriority _SavedPriority;

		private MBXJob()
		{
		}

		static private void Run()
		{
			// Only the call that set _Running owns it, so a call that returns early from the lock
			// leaves the active run's flag untouched in finally.
			bool acquired = false;
			try
			{
				lock (_LockCheck)
				{
					if (_Running)
					{
						return;
					}
					else
					{
						_Running = true;
						acquired = true;
					}
					LastRunError = false;
				}
				Setup setup = new Setup();
				if (setup.ICSIsEnabled)
				{
					// backup
					_UserThreads = new MBXThreads();
					BTMBXManagement mbxman = new BTMBXManagement();
					// Disposable object
					DataTable domains = mbxman.GetActiveDirectoryDomains();
					foreach (DataRow row in domains.Rows)
					{
						// is the domain level of authentication enabled
						bool authenticationEnabled = (row["Enabled"] != DBNull.Value) ? (bool)row["Enabled"] : true;
						if (authenticationEnabled)
						{
							// Disposable object
							DataTable mailboxes = mbxman.GetActiveDirectoryManagableMailboxes((int)row["Identifier"]);
							foreach (DataRow mailboxrow in mailboxes.Rows)
							{
								_UserThreads.Add(new MBXManagement(mailboxrow, false));
							}
						}
					}

					// Starting at now means the first pass, after the 100 ms sleep, already
					// rereads the settings; later rechecks come every 15 seconds.
					DateTime checkDate = DateTime.Now;

					//
					// do the work until the work is done
					do
					{
						Thread.Sleep(100);

						// to make sure we dont make this staff just one loop 
						if (DateTime.Now > checkDate)
						{
							checkDate = DateTime.Now.AddSeconds(15);
							//
							// check if still enabled
							if (!setup.ICSIsEnabled)
							{
								// Disabling only stops the threads; the loop still runs until
								// Process returns false.
								_UserThreads.Stop();
							}
							else
							{
								if (!_EnableForcedPriority)
								{
									Process.GetCurrentProcess().PriorityClass = setup.ICSThreadPriority;
								}
								_UserThreads.MaxThreads = setup.ICSThreadCount;
							}
						}
					}
					while (_UserThreads.Process());
				}
			}
			catch (Exception ex)
			{
				LastRunError = true;
				Common.LogException(ex, "Mailbox archiving");
			}
			finally
			{
				if (acquired)
				{
					_Running = false;
				}
				GC.Collect();
			}
		}
		static public void Stop()
		{
			if (_Running)
			{
				if (_UserThreads != null)
				{
					_UserThreads.Stop();
				}
			}
		}
		static public void WaitUntilStopped()
		{
			while (_Running)
			{
				Thread.Sleep(10);
			}
		}
		static public void Start()
		{
			// The unlocked check can let two threads start, but the lock in Run lets only one of
			// them proceed.
			if (!_Running)
			{
				Thread thread = new Thread(new ThreadStart(Run));
				thread.Start();
			}
		}

		/// <summary>
		/// Sets the calling thread's priority and keeps Run from overriding the process priority
		/// class; ReleaseForcedPriority restores the saved value on whichever thread calls it, so
		/// call both from the same thread.
		/// </summary>
		static internal void ForcePriority(ThreadPriority p)
		{
			// save the priority
			_EnableForcedPriority = true;
			_SavedPriority = Thread.CurrentThread.Priority;
			Thread.CurrentThread.Priority = p;
		}

		static internal void ReleaseForcedPriority()
		{
			_EnableForcedPriority = false;
			Thread.CurrentThread.Priority = _SavedPriority;
		}

		static public bool ClearLastError()
		{
			if (LastRunError)
			{
				LastRunError = false;
				return true;
			}
			else
			{
				return false;
			}
		}
	}
}
