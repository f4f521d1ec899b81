/*
 * Tests a timer class by counting its callbacks and timing them with a Stopwatch, then sleeping
 * long enough to see what happened. A one-shot timer must fire once after its due time. A periodic
 * timer must stop counting once Dispose returns, and after that boChange must throw
 * UserTimerException. Calling boChange on a timer created stopped must arm it, and an infinite due
 * time must cancel a pending fire. The timing bounds are wide so a busy machine does not fail the
 * tests.
 */
using System.Diagnostics;
using System.Threading;
using UserThreading;
using UserThreading.Exceptions;
using Xunit;

namespace Tests.Bus
{
  /// <summary>
  /// 015 UserTimer on the mmTimer stand-in.
  /// </summary>
  public class UserTimerTests
  {
    [Fact]
    public void OneShot_FiresOnceAfterDueTime()
    {
      int sdwCount = 0;
      long sqwFiredMs = -1;
      Stopwatch clWatch = Stopwatch.StartNew();
      using (new UserTimer(s => { sqwFiredMs = clWatch.ElapsedMilliseconds; Interlocked.Increment(ref sdwCount); }, null, 100, 0))
      {
        Thread.Sleep(700);
        Assert.Equal(1, sdwCount);
        // The window of 95 to 700 ms accepts a slightly early fire or a late one, but rules out a
        // fire at creation.
        Assert.InRange(sqwFiredMs, 95, 700);
      }
    }

    [Fact]
    public void Periodic_RepeatsUntilDisposed()
    {
      int sdwCount = 0;
      UserTimer clTimer = new UserTimer(s => Interlocked.Increment(ref sdwCount), null, 20, 20);
      Thread.Sleep(500);
      clTimer.Dispose();
      int sdwAtDispose = sdwCount;
      // With a 20 ms period, up to about 25 fires fit into 500 ms, so 5 to 30 still passes on a
      // slow scheduler.
      Assert.InRange(sdwAtDispose, 5, 30);

      Thread.Sleep(200);
      // The count is unchanged 200 ms after it was sampled, so no callback ran after Dispose
      // returned.
      Assert.Equal(sdwAtDispose, sdwCount);
      Assert.Throws<UserTimerException>(() => clTimer.boChange(10, Timeout.Infinite));
    }

    [Fact]
    public void Change_RearmsStoppedTimerAndStopsRunningOne()
    {
      int sdwCount = 0;
      using (UserTimer clTimer = new UserTimer(s => Interlocked.Increment(ref sdwCount), null, Timeout.Infinite, Timeout.Infinite))
      {
        Thread.Sleep(150);
        Assert.Equal(0, sdwCount);

        Assert.True(clTimer.boChange(50, Timeout.Infinite));
        Thread.Sleep(600);
        Assert.Equal(1, sdwCount);

        // A running timer is cancelled by an infinite due time.
        clTimer.boChange(1000, Timeout.Infinite);
        clTimer.boChange(Timeout.Infinite, Timeout.Infinite);
        // 1300 ms is well past the cancelled 1000 ms due time, so a fire would have been counted.
        Thread.Sleep(1300);
        Assert.Equal(1, sdwCount);
      }
    }
  }
}
