using System.Runtime.InteropServices;

namespace ZENLEVIO.Common {
	/// <summary>
	/// Simple class that can measure time.
	/// Uses QueryPerformanceCounter method.
	/// Measurement error is of the order of 1 us.
	/// </summary>
	public class Clock {
		/// <summary> QueryPerformanceCounter through Stopwatch (which reads it on Windows), so the clock also runs where kernel32 is not there. </summary>
		private static short QueryPerformanceCounter(ref long x) { x = System.Diagnostics.Stopwatch.GetTimestamp(); return 1; }
		/// <summary> QueryPerformanceFrequency through Stopwatch. </summary>
		private static short QueryPerformanceFrequency(ref long x) { x = System.Diagnostics.Stopwatch.Frequency; return 1; }
		/// <summary> Start moment. </summary>
		private double start;
		/// <summary> Time measurement accuracy, i.e 1/f, where f is frequency. </summary>
		private double accuracy;
		/// <summary>
		/// Constructor, starts the clock.
		/// </summary>
		public Clock() {
			// If the frequency is not positive, accuracy stays 0 and every time reads as 0.
			long f = 0L;
			//f is number of cycles per second (frequency)
			if(QueryPerformanceFrequency(ref f) != 0)
				//if some error occured, probably because method is not supported on this computer,
				//there is nothing we can do...
				if(f>0)
					//the time interval between 2 cycles is 1/frequency
					accuracy=1.0/f;
			Start();
		}
		/// <summary> (Re)starts the clock. </summary>
		public void Start() {
			long moment = 0L;
			QueryPerformanceCounter(ref moment);
			// Times are kept in seconds. For example, at 10,000,000 ticks per second a count of
			// 25,000,000 is 2.5 s.
			start = moment * accuracy;
		}
		/// <summary> Restarts the clock. </summary>
		/// <returns>How much time has elapsed.</returns>
		public double Restart() {
			long end = 0L;
			QueryPerformanceCounter(ref end);
			double endD = end * accuracy;
			double elapsed = endD - start;
			// The same reading ends one interval and starts the next, so no time falls between
			// consecutive intervals.
			start = endD;
			return elapsed;
		}
		/// <summary> Time elapsed since start. </summary>
		public double Time {
			get {
				long moment = 0L;
				QueryPerformanceCounter(ref moment);
				return moment * accuracy - start;
			}
		}
		/// <summary> Measurement accuracy, 1/frequency. </summary>
		public double Accuracy { get { return accuracy; } }
	}
}
