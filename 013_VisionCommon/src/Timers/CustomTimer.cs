using System;

namespace Vision.Common.Timers
{
	/// <summary>
	/// Fires NextTime after Set. With AutoStart (the default) it sets itself again after each
	/// TimeReached, taking the NextTime that the handler may have changed; without, it fires once.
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
				if (_AutoStart)
					Set();
			}
		}
	}
}
