/*
 * Measures a running loop: it accumulates run time and counts iterations. A UI timer refreshes a
 * smoothed iterations-per-second value every 250 ms. OnExecutionStarted must come first, because
 * it creates the clock that every other method reads. Time between a stop and the next start is
 * left out of both figures.
 */
using System;
using System.Management;
using System.Windows.Forms;

namespace WelreVio {
  /// <summary>
  /// Represents execution timer. This class counts each loop iteration.
  /// </summary>
  internal class ExecutionTime {
    private DateTime? lastTime;

    /// <summary>
    /// Accumulated seconds of running time; OnExecutionStarted moves lastTime forward, so paused
    /// spans are never added.
    /// </summary>
    private double loopTime;
    public double LoopTime => 
      loopTime;

    /// <summary>
    /// Null until a refresh has measured at least one iteration.
    /// </summary>
    private double? iterationsPerSecond;
    public double? IterationsPerSecond => 
      iterationsPerSecond;

    private DateTime? lastIterationEndTimestamp;
    private DateTime? executionStopTimestamp;
    /// <summary>
    /// Paused milliseconds not yet removed from a rate window; a refresh subtracts them and resets
    /// this.
    /// </summary>
    private double millisInPauseState;

    private HighResolutionTimer highResolutionTimer;

    /// <summary>
    /// Initializes new erased instance of execution timer.
    /// </summary>
    public ExecutionTime() {
      Reset();
      refreshingTimer.Interval = RefreshingInterval;
      refreshingTimer.Tick += (sender, args) => RefreshIterationsPerSecond();
    }

    /// <summary>
    /// This Windows Forms timer raises Tick on the UI thread.
    /// </summary>
    private readonly Timer refreshingTimer = new Timer();
    private int iterationsCount;

    /// <summary>
    /// Erases timer. All variables are set to their initial values.
    /// </summary>
    public void Reset() {
      loopTime = 0;
      iterationsPerSecond = null;
      lastTime = null;
      lastIterationEndTimestamp = null;
      executionStopTimestamp = null;
      millisInPauseState = 0;
      this.iterationsCount = 0;
      this.lastRefreshTime = null;
      this.lastRefreshIterationsCount = 0;
      this.lastRefreshDisplayedIps = null;
    }



    /// <summary>
    /// Processes <c>Execution.Started</c> event.
    /// </summary>
    public void OnExecutionStarted() {
      highResolutionTimer = new HighResolutionTimer();
      var now = highResolutionTimer.Now;
      lastTime = now;
      if (this.lastIterationEndTimestamp == null)
        this.lastIterationEndTimestamp = now;
      if (this.executionStopTimestamp != null) {
        // Adds the pause that just ended so the next rate window can exclude it.
        this.millisInPauseState += (now - this.executionStopTimestamp.Value).TotalMilliseconds;
      }
      this.refreshingTimer.Start();
      // The first refresh after a Reset only records the baseline count and time.
      this.RefreshIterationsPerSecond();
    }

    /// <summary>
    /// Processes <c>Execution.Stopped</c> event.
    /// </summary>
    public void OnExecutionStopped() {
      this.executionStopTimestamp = this.highResolutionTimer.Now;
      this.refreshingTimer.Stop();
    }

    /// <summary>
    /// Processes timer's <c>Tick</c> event.
    /// </summary>
    public void OnExecutionTimerTick() {
      UpdateLoopTime();
    }

    private const int RefreshingInterval = 250;

    private DateTime? lastRefreshTime;
    private int lastRefreshIterationsCount;
    private double? lastRefreshDisplayedIps = 0;

    /// <summary>
    /// Computes the rate over the window since the previous refresh, minus paused time. It then
    /// blends the result with the last shown value.
    /// </summary>
    private void RefreshIterationsPerSecond() {
      DateTime now = highResolutionTimer.Now;
      if (lastRefreshTime != null) {
        TimeSpan elapsedTime = now.Subtract(lastRefreshTime.Value);
        int elapsedIterations = iterationsCount - lastRefreshIterationsCount;
        // Returns without moving the baseline, so the window keeps growing until an iteration
        // completes.
        if (elapsedIterations == 0)
          return;
        elapsedTime = elapsedTime.Subtract(TimeSpan.FromMilliseconds(millisInPauseState));
        var newIps = elapsedIterations * 1000d / elapsedTime.TotalMilliseconds;
        var factor = 0.0;
        var value = newIps;
        if (lastRefreshDisplayedIps != null) {
          if (newIps <= 1)
            factor = 0.1;
          else {
            var newMax = Math.Max(newIps, lastRefreshDisplayedIps.Value);
            var newMin = Math.Min(newIps, lastRefreshDisplayedIps.Value);
            // Bigger jumps get less smoothing: 100 shown and 150 measured give q = 1.5, factor
            // 0.8, and 80 + 30 = 110; a 12-fold jump gives factor 0, so the new rate shows as is.
            var q = newMax / newMin;
            if (q > 10)
              factor = 0;
            else if (q > 5)
              factor = 0.1;
            else if (q > 3)
              factor = 0.2;
            else if (q > 2)
              factor = 0.5;
            else if (q > 1.5)
              factor = 0.7;
            else
              factor = .8;
          }
          value = lastRefreshDisplayedIps.Value * factor + (1 - factor) * newIps;
        }
        iterationsPerSecond = value;
        lastRefreshDisplayedIps = value;
        // The pause has now been subtracted, so it must not be subtracted again in the next
        // window.
        millisInPauseState = 0;
        executionStopTimestamp = null;
      }
      lastRefreshIterationsCount = iterationsCount;
      lastRefreshTime = now;
    }

    /// <summary>
    /// Updates timer informations.
    /// Called at macrofilters loop end.
    /// </summary>
    public void OnIterationCompleted() {
      this.iterationsCount++;
      DateTime now = highResolutionTimer.Now;
      UpdateLoopTime();
      this.lastIterationEndTimestamp = now;
    }

    private void UpdateLoopTime() {
      if (!lastTime.HasValue)
        return;
      DateTime now = highResolutionTimer.Now;
      loopTime += (now - lastTime.Value).TotalSeconds;
      lastTime = now;
    }
  }
}
