using System;
using System.Threading;
using Vision.Common.Timers;
using Xunit;

namespace Vision.Common.Tests
{
	public class TimerTests
	{
		/// <summary>
		/// As the service's remoting start and the index searcher use it: AutoStart off, then Set; it
		/// ticks again until the handler puts its next time far off.
		/// </summary>
		[Fact]
		public void TimerTicksAgainAfterSetTakingTheHandlersNextTime()
		{
			int fired = 0;
			using (ManualResetEvent third = new ManualResetEvent(false))
			using (CustomTimer timer = new CustomTimer(TimeSpan.Zero))
			{
				timer.TimeReached += delegate(DateTime time)
				{
					if (++fired == 3)
					{
						timer.NextTime = TimeSpan.FromHours(1);
						third.Set();
					}
				};
				timer.AutoStart = false;
				timer.Set();

				Assert.True(third.WaitOne(5000));
				Thread.Sleep(200);
				Assert.Equal(3, fired);
			}
		}
	}
}
