using System;
using System.Threading;

namespace WelreVio.Execution
{
	/// <summary>
	/// Raises ForegroundIdle from a background timer, outside the UI thread's message processing,
	/// while anyone listens. Listeners use it to post a message that wakes an idle message loop
	/// when they hold work that the loop's own Idle event would not pick up.
	/// </summary>
	internal static class Win32IdleDetector
	{
		private const int IntervalMilliseconds = 100;
		private static readonly object stateLock = new object();
		private static Action foregroundIdle;
		private static Timer timer;

		public static event Action ForegroundIdle
		{
			add
			{
				lock(stateLock)
				{
					foregroundIdle += value;
					if(timer == null)
						timer = new Timer(_ => foregroundIdle?.Invoke(), null, IntervalMilliseconds, IntervalMilliseconds);
				}
			}
			remove
			{
				lock(stateLock)
				{
					foregroundIdle -= value;
					if(foregroundIdle == null && timer != null)
					{
						timer.Dispose();
						timer = null;
					}
				}
			}
		}
	}
}
