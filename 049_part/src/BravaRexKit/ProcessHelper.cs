namespace BravaRexKit
{
	/// <summary>
	/// Cancels the kit function that runs now and reads its progress; the running function polls
	/// the flag and reports the progress.
	/// </summary>
	public static class ProcessHelper
	{
		public static float CurrentProgressValue
		{
			get { return Module1.GetProgressValue(); }
		}

		public static void CancelCurrentWork()
		{
			Module1.isWorkCancelled = true;
		}

		public static void ResetIsCurrentWorkCancelled()
		{
			Module1.isWorkCancelled = false;
		}
	}
}
