using System;
using System.Diagnostics;

namespace WelreVio {
  /// <summary>
  /// Advanced timer with high resolution counting.
  /// </summary>
  internal class HighResolutionTimer {
    private DateTime stopWatchStartTime;
    private readonly Stopwatch stopwatch;

    /// <summary>
    /// Initializes the timer.
    /// </summary>
    public HighResolutionTimer() {
      this.stopWatchStartTime = System.DateTime.Now;
      this.stopwatch = Stopwatch.StartNew();
    }

    /// <summary>
    /// Current time including added passed time measured by high resolution stopwatch.
    /// </summary>
    public DateTime Now => stopWatchStartTime.AddTicks(stopwatch.Elapsed.Ticks);
  }
}
