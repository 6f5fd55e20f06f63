/*
 * Registers an archive store for every manageable mailbox of each enabled directory domain whose
 * Exchange mailbox GUID has no store yet. Start runs Run on a new thread unless one is alive, Stop
 * sets a flag that Run checks before each mailbox, and WaitUntilStopped polls every 10 ms until
 * the thread ends. A failing mailbox is logged and skipped; a failure outside one is logged and
 * ends the pass.
 */
using System;
using System.Data;
using System.Threading;
using Vision.Common;
using Vision.Common.ActiveDirectory;
using Vision.Common.Storage;
using Vision.Exchange.Archiving;
using Vision.Tiers.Business;
using Vision.Tiers.Business.Management;

namespace Vision.Service.ESM
{
	/// <summary>
	/// Registers, on a thread of its own, the archive store of every managed mailbox that has none
	/// yet, from the directory alone, so that its owner finds the archive before the mailbox's first
	/// run.
	/// </summary>
	internal class MBXPreInitCollection
	{
		/// <summary>
		/// Only one worker exists; once it has finished, IsRunning is false and Start may launch a
		/// new one.
		/// </summary>
		private static Thread _Thread = null;
		private static bool _StopRequested = false;

		public static bool IsRunning
		{
			get { return _Thread != null && _Thread.IsAlive; }
		}

		private MBXPreInitCollection()
		{
		}

		public static void Start()
		{
			if (!IsRunning)
			{
				_StopRequested = false;
				_Thread = new Thread(new ThreadStart(Run));
				_Thread.Start();
			}
		}

		public static void Stop()
		{
			_StopRequested = true;
		}

		public static void WaitUntilStopped()
		{
			while (IsRunning)
			{
				Thread.Sleep(10);
			}
		}

		private static void Run()
		{
			try
			{
				BTMBXManagement mbxman = new BTMBXManagement();
				foreach (DataRow domain in mbxman.GetActiveDirectoryDomains().Rows)
				{
					// A domain with no Enabled value counts as enabled; only an explicit false
					// skips it.
					if (domain["Enabled"] != DBNull.Value && !Convert.ToBoolean(domain["Enabled"]))
						continue;

					foreach (DataRow row in mbxman.GetActiveDirectoryManagableMailboxes(Convert.ToInt32(domain["Identifier"])).Rows)
					{
						// Checked once per mailbox, so a stop takes effect between mailboxes, not
						// during one.
						if (_StopRequested || Go.StopRequested)
							return;

						try
						{
							ADUser user = MBXManagement.FindUser(row);
							if (user != null && user.ExchangeMailboxGUID != null && !StoreExists(new Guid(user.ExchangeMailboxGUID)))
							{
								ItemPrimaryKey2 storeID;
								// The login name is the UPN, or the SAM account name when the UPN
								// is empty.
								MultiPurpose.Instance().AddStore(user.ObjectSid, LoginOrigin.Exchange, user.UPN != "" ? user.UPN : user.SAMAccountName, user.DisplayName, user.ExchangeMailboxGUID, out storeID);
							}
						}
						catch (Exception ex)
						{
							Common.LogException(ex, row["DN"].ToString());
						}
					}
				}
			}
			catch (Exception ex)
			{
				Common.LogException(ex, "Mailbox pre-initialization");
			}
		}

		private static bool StoreExists(Guid storeKey)
		{
			using (BTStore btStore = new BTStore(true))
			{
				return btStore.GetStore(storeKey).Rows.Count > 0;
			}
		}
	}
}
