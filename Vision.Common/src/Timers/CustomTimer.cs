using System;

namespace Vision.Common.Timers
{
	/// <summary>
	/// Fires NextTime after Set, and sets itself again after each TimeReached, taking the NextTime
	/// that the handler may have changed. It never starts before Set, whatever AutoStart says: its
	/// callers turn AutoStart off and then Set it.
	/// </summary>
	public class CustomTimer : SpecialTimer
	{
		private TimeSpan _NextTime;
		private bool _AutoStart = true;

		public CustomTimer(TimeSpan nextTime)
		{
			_NextTime = nextTime;
		}

		public TimeSpan NextTime
		{
			get { return _NextTime; }
			set { _NextTime = value; }
		}

		public bool AutoStart
		{
			get { return _AutoStart; }
			set { _AutoStart = value; }
		}

		public void Set()
		{
			Set(DateTime.Now + _NextTime);
		}

		protected override void OnTimeReached(DateTime time)
		{
			try
			{
				base.OnTimeReached(time);
			}
			finally
			{
				Set();
			}
		}
	}
}
