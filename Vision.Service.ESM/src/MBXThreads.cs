using System;
using System.Collections.Generic;

namespace Vision.Service.ESM
{
	/// <summary>
	/// The mailboxes of one job run, archived in the order added with at most MaxThreads of them at a
	/// time. The job calls Process until it returns false.
	/// </summary>
	internal class MBXThreads
	{
		private Queue<MBXManagement> _Waiting = new Queue<MBXManagement>();
		private List<MBXManagement> _Running = new List<MBXManagement>();
		private int _MaxThreads = 1;

		internal int MaxThreads
		{
			get { return _MaxThreads; }
			set { _MaxThreads = value; }
		}

		internal void Add(MBXManagement mailbox)
		{
			lock (this)
			{
				_Waiting.Enqueue(mailbox);
			}
		}

		/// <summary>
		/// Drops the mailboxes that are done and starts waiting ones while fewer than MaxThreads run;
		/// false once none is left.
		/// </summary>
		internal bool Process()
		{
			lock (this)
			{
				_Running.RemoveAll(delegate(MBXManagement mailbox) { return !mailbox.IsAlive; });
				while (_Waiting.Count > 0 && _Running.Count < _MaxThreads)
				{
					MBXManagement mailbox = _Waiting.Dequeue();
					_Running.Add(mailbox);
					mailbox.Start();
				}
				return _Running.Count > 0 || _Waiting.Count > 0;
			}
		}

		/// <summary>
		/// No waiting mailbox starts any more; the running ones are told to stop.
		/// </summary>
		internal void Stop()
		{
			lock (this)
			{
				_Waiting.Clear();
				foreach (MBXManagement mailbox in _Running)
				{
					mailbox.Stop();
				}
			}
		}
	}
}
