using System;
using System.Threading;

namespace Vision.Common.Timers
{
	/// <summary>
	/// Raises TimeReached once at the time it was set to, on a thread-pool thread.
	/// </summary>
	public abstract class SpecialTimer : IDisposable
	{
		public delegate void TimeReachedEventHandler(DateTime time);

		public event TimeReachedEventHandler TimeReached;

		private Timer _Timer;
		private bool _Disposed;

		protected SpecialTimer()
		{
			_Timer = new Timer(new TimerCallback(Elapsed));
		}

		/// <summary>
		/// Replaces any earlier setting; a time already past fires at once.
		/// </summary>
		protected void Set(DateTime time)
		{
			lock (this)
			{
				if (_Disposed)
					return;
				TimeSpan due = time - DateTime.Now;
				_Timer.Change(due > TimeSpan.Zero ? due : TimeSpan.Zero, Timeout.InfiniteTimeSpan);
			}
		}

		protected virtual void OnTimeReached(DateTime time)
		{
			TimeReachedEventHandler handler = TimeReached;
			if (handler != null)
				handler(time);
		}

		private void Elapsed(object state)
		{
			if (!_Disposed)
				OnTimeReached(DateTime.Now);
		}

		public void Dispose()
		{
			lock (this)
			{
				_Disposed = true;
				_Timer.Dispose();
			}
		}
	}
}
