using System;

namespace HMI
{
	/// <summary>
	/// Provides mechanism for HMI log output.
	/// </summary>
	public static class HMILogger
	{
		/// <summary>
		/// While no provider is set, every call below is a no-op and the message is never
		/// formatted.
		/// </summary>
		private static IHMILogProvider logService;

		/// <summary>
		/// Sets the object used for logging.
		/// </summary>
		public static void SetLogProvider(IHMILogProvider logProvider) 
		{
			logService = logProvider;
		}

		/// <summary>
		/// Logs a new information message.
		/// </summary>
		public static void LogInfo(string message) 
		{
			if (logService != null)
				logService.LogInfo(message);
		}

		/// <summary>
		/// Logs a new warning message.
		/// </summary>
		public static void LogWarning(string message)
		{
			if (logService != null)
				logService.LogWarning(message);
		}

		/// <summary>
		/// Logs a new error message.
		/// </summary>
		public static void LogError(string message)
		{
			if (logService != null)
				logService.LogError(message);
		}

		/// <summary>
		/// Formats message and logs it as a new information.
		/// </summary>
		public static void FormatInfo(string format, object arg1)
		{
			if (logService != null)
				logService.LogInfo(String.Format(format, arg1));
		}

		/// <summary>
		/// Formats message and logs it as a new information.
		/// </summary>
		public static void FormatInfo(string format, object arg1, object arg2)
		{
			if (logService != null)
				logService.LogInfo(String.Format(format, arg1, arg2));
		}

		/// <summary>
		/// Formats message and logs it as a new information.
		/// </summary>
		public static void FormatInfo(string format, object arg1, object arg2, object arg3)
		{
			if (logService != null)
				logService.LogInfo(String.Format(format, arg1, arg2, arg3));
		}

		/// <summary>
		/// Formats message and logs it as a new information.
		/// </summary>
		public static void FormatInfo(string format, params object[] args)
		{
			if (logService != null)
				logService.LogInfo(String.Format(format, args));
		}

		/// <summary>
		/// Formats message and logs it as a new warning.
		/// </summary>
		public static void FormatWarning(string format, object arg1)
		{
			if (logService != null)
				logService.LogWarning(String.Format(format, arg1));
		}

		/// <summary>
		/// Formats message and logs it as a new warning.
		/// </summary>
		public static void FormatWarning(string format, object arg1, object arg2)
		{
			if (logService != null)
				logService.LogWarning(String.Format(format, arg1, arg2));
		}

		/// <summary>
		/// Formats message and logs it as a new warning.
		/// </summary>
		public static void FormatWarning(string format, object arg1, object arg2, object arg3)
		{
			if (logService != null)
				logService.LogWarning(String.Format(format, arg1, arg2, arg3));
		}

		/// <summary>
		/// Formats message and logs it as a new warning.
		/// </summary>
		public static void FormatWarning(string format, params object[] args)
		{
			if (logService != null)
				logService.LogWarning(String.Format(format, args));
		}

		/// <summary>
		/// Formats message and logs it as a new error.
		/// </summary>
		public static void FormatError(string format, object arg1)
		{
			if (logService != null)
				logService.LogError(String.Format(format, arg1));
		}

		/// <summary>
		/// Formats message and logs it as a new error.
		/// </summary>
		public static void FormatError(string format, object arg1, object arg2)
		{
			if (logService != null)
				logService.LogError(String.Format(format, arg1, arg2));
		}

		/// <summary>
		/// Formats message and logs it as a new error.
		/// </summary>
		public static void FormatError(string format, object arg1, object arg2, object arg3)
		{
			if (logService != null)
				logService.LogError(String.Format(format, arg1, arg2, arg3));
		}

		/// <summary>
		/// Formats message and logs it as a new error.
		/// </summary>
		public static void FormatError(string format, params object[] args)
		{
			if (logService != null)
				logService.LogError(String.Format(format, args));
		}

	}
}
