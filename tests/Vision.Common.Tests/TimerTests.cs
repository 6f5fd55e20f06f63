using System;
using System.Threading;
using Vision.Common.Timers;
using Xunit;

namespace Vision.Common.Tests
{
	public class TimerTests
	{
		[Fact]
		public void AutoStartSetsTheTimerAgainUntilTurnedOff()
		{
			int fired = 0;
			using (ManualResetEvent third = new ManualResetEvent(false))
			using (CustomTimer timer = new CustomTimer(TimeSpan.Zero))
			{
				timer.TimeReached += delegate(DateTime time)
				{
					if (++fired == 3)
					{
						timer.AutoStart = false;
						third.Set();
					}
				};
				timer.Set();

				Assert.True(third.WaitOne(5000));
				Thread.Sleep(200);
				Assert.Equal(3, fired);
			}
		}
	}
}
