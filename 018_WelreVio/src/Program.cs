/*
 * Starts the desktop application and keeps it to one running instance per named mutex. Main sets
 * up the process environment, claims the mutex through CheckUniqueInstance, creates the settings
 * directory and file logging, hooks the global exception handlers and initializes settings and
 * culture. It then builds MainWindow and runs the message loop. CreateExceptionLog formats
 * exception chains for the fatal-error log entries, and ReleaseLock lets other code give up the
 * instance lock early. Failures before the window exists end Main after an error dialog.
 */
using AVSSettings = WelreVio.DRAMEVANSettings;
using System;
using System.Linq;
using System.Reflection;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using TallaRo;
using ZENLEVIO.Common;
using MessageBox = ZENLEVIO.Forms.MessageBox;

namespace WelreVio
{
	/// <summary>
	/// Contains the Main function of the application.
	/// </summary>
	internal static class AppProgram
	{
		/// <summary>
		/// Named mutex owned while this instance runs; it is null if creating it threw, and
		/// ReleaseLock sets it back to null.
		/// </summary>
		private static Mutex mutex;

		/// <summary>
		/// Unique name of an application mutex.
		/// </summary>
		private static string MutexName
		{
			get
			{
				string userSid = string.Empty;
				Version today = Assembly.GetEntryAssembly().GetName().Version;

				// Only when the entry assembly's build number is 1000 or more is the current
				// user's SID appended, so each user gets a separate mutex; otherwise userSid stays
				// empty and one name covers all users.
				if(today.Build >= 1000)
				{
					SecurityIdentifier sid = WindowsIdentity.GetCurrent().User;

					if(sid != null)
						userSid = sid.ToString();
				}

				// The Global\ prefix puts the name in the machine-wide namespace, so sessions
				// share it; spaces are stripped, e.g. product "Foo Bar" with SID S-1-5-21-1 gives
				// Global\FooBarS-1-5-21-1App.
				return @"Global\" + AVSSettings.FullProductName.Replace(" ", "") + userSid + "App";
			}
		}

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		private static void Main(string[] args)
		{
			// A value the user has already set is kept; PASSIVE asks OpenMP runtimes to let idle
			// worker threads sleep instead of spin, and it must be set before such native code
			// reads it.
			if(string.IsNullOrEmpty(Environment.GetEnvironmentVariable("OMP_WAIT_POLICY")))
			{
				Environment.SetEnvironmentVariable("OMP_WAIT_POLICY", "PASSIVE");
			}

			TD.SandDock.SandDockManager.ActivateProduct("YOUR_SANDDOCK_LICENSE_KEY");

			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);

			// A false result means another instance holds the mutex or creating it failed; the
			// user has already been warned by then.
			if(!CheckUniqueInstance(out mutex))
			{
				if(mutex != null)
					System.GC.KeepAlive(mutex);

				return;
			}

			string workingDirectory;

			try
			{
				// Logging is pointed at its directory only after that directory exists, and before
				// any handler below can write to the log.
				CreateAVSDirectory();
				Log.Instance.SetDirectory(AVSSettings.LogDirectory);
				Log.Instance.SetWritingToFile(true);

				workingDirectory = System.Windows.Forms.Application.StartupPath;
			}
			catch(Exception ex)
			{
				MessageBox.Show(null, "", Translator.Tr("Application was unable to start correctly"), ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			Application.ThreadException += ApplicationThreadException;
			AppDomain.CurrentDomain.UnhandledException += AppDomainUnhandledException;

			try
			{
				InitNumberFormatSymbols();

				MainWindow mainWindow;

				try
				{
					// Settings must be initialized before the UI culture is chosen, since
					// Translator may depend on them; any failure stops the start-up.
					AVSSettings.Init();
					Translator.SetCurrentThreadUICulture();
				}
				catch(Exception ex)
				{
					MessageBox.Show(null, "", Translator.Tr("Application was unable to start correctly"), ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}

				Log.Instance.WriteMessage(LogLevel.Info, Translator.Tr("Working directory: {0}", workingDirectory));

				if(args.Length > 0)
				{
					// Any argument at all turns these options on or off; exceptions are silenced
					// unless --dragPEExceptionsOut is present.
					AVSSettings.Instance.Options.SilenceExceptions = !args.Contains("--dragPEExceptionsOut");
					AVSSettings.Instance.Options.ShowExceptionCallStack = args.Contains("--showExceptionCallStack");
				}

				try
				{
					mainWindow = new MainWindow();
				}
				catch(Exception ex)
				{
					StringBuilder sb = new StringBuilder();
					
					// A LicenseException gets only its message in the dialog; other exceptions
					// also show inner message and stack traces as details.
					if(!(ex is LicenseException))
					{
						sb.AppendLine("[Main exception]");
						sb.AppendLine(ex.Message);
						sb.AppendLine();
						if(ex.InnerException != null)
						{
							sb.AppendLine("[Internal exception]");
							sb.AppendLine(ex.InnerException.Message);
							sb.AppendLine();
						}
						if(!string.IsNullOrEmpty(ex.StackTrace))
						{
							sb.AppendLine("[Main exception stack trace]");
							sb.AppendLine("--------------------");
							sb.AppendLine(ex.StackTrace);
							sb.AppendLine();
						}
						if(ex.InnerException != null && !string.IsNullOrEmpty(ex.InnerException.StackTrace))
						{
							sb.AppendLine("[Internal exception stack trace]");
							sb.AppendLine("--------------------");
							sb.AppendLine(ex.InnerException.StackTrace);
						}
					}
					MessageBox.Show(null, "", Translator.Tr("Application could not start correctly"), ex.Message + Environment.NewLine + Environment.NewLine + Translator.Tr("If problem can not be solved please contact with support@vendor.example."), sb.ToString(), MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}

				// Reading Handle creates the native window, so the steps below run against a
				// window that already exists before Application.Run.
				if(!mainWindow.IsHandleCreated)
				{
					//Force Handle to be created
					mainWindow.Handle.ToString();
				}

				// Being started with arguments skips the splash screen.
				if(args.Length > 0)
				{
					mainWindow.HideSplash();
				}

				mainWindow.CommandLineArguments = args;
				mainWindow.PrepareToLoadInitialProgram();

				mainWindow.DeinitializeSplash();

				if(!CheckNetFullInstalled())
				{
					string msg = Translator.Tr(".NET Framework Full cannot be detected. WelreVio may malfunction, especially when advanced features like HMI editor is used. Please, reinstall .NET Framework");
					Log.Instance.WriteMessage(LogLevel.Warning, msg);
					System.Windows.Forms.MessageBox.Show(msg, Translator.Tr("Error"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
				}

                Application.AddMessageFilter(new MouseWheelFilter());

                Application.Run(mainWindow);

				// Runs only after the message loop ends normally, i.e. once the main window has
				// closed.
				WelreVio.Expressions.VerificationContext.FinalizeSubsystem();
			}
			catch(Exception ex)
			{
				Log.Instance.WriteMessage(LogLevel.Error, "FATAL EXCEPTION IN MAIN: " + CreateExceptionLog(ex));
				Log.Instance.FlushLogToFile();
				// The log is flushed first so the entry survives; throw; rethrows with the
				// original stack trace.
				throw;
			}

			// Keeps the mutex referenced until the end of Main, so the lock lasts for the whole
			// run.
			if(mutex != null)
				System.GC.KeepAlive(mutex);
		}

		static bool CheckNetFullInstalled()
		{
			// Walks NDP\v4\Full in HKLM; a missing key, an NDP or v4 key without subkeys, or an
			// absent Install value all give false, and only Install equal to "1" gives true.
			using(RegistryKey key = RegistryKey.OpenRemoteBaseKey(RegistryHive.LocalMachine, "").OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\"))
			{
				if(key == null || key.SubKeyCount < 1)
				{
					return false;
				}

				using(RegistryKey fwKey = key.OpenSubKey(@"v4"))
				{
					if(fwKey == null || fwKey.SubKeyCount < 1)
					{
						return false;
					}

					using(RegistryKey v4Key = fwKey.OpenSubKey(@"Full"))
					{
						if(v4Key == null)
						{
							return false;
						}

						string install = v4Key.GetValue("Install", string.Empty).ToString();
						if(string.IsNullOrEmpty(install))
						{
							return false;
						}

						if(install == "1")
						{
							return true;
						}

						return false;
					}
				}
			}
		}

		/// <summary>
		/// Initializes CultureInfo.NumberFormat's NegativeInfinitySymbol, PositiveInfinitySymbol and NaNSymbol in accordance with invariant culture.
		/// </summary>
		static void InitNumberFormatSymbols()
		{
			// The current culture is cloned because it may be read-only; afterwards, e.g.,
			// double.PositiveInfinity formats as "+INF" on this thread.
			System.Globalization.CultureInfo newCulture = System.Threading.Thread.CurrentThread.CurrentCulture.Clone() as System.Globalization.CultureInfo;
			System.Globalization.NumberFormatInfo nfi = newCulture.NumberFormat;
			nfi.NaNSymbol = "NaN";
			nfi.PositiveInfinitySymbol = "+INF";
			nfi.NegativeInfinitySymbol = "-INF";
			System.Threading.Thread.CurrentThread.CurrentCulture = newCulture;
		}

		/// <summary>
		/// Must run on the thread that owns the mutex and only once after a successful
		/// CheckUniqueInstance, since it leaves the field null.
		/// </summary>
		internal static void ReleaseLock()
		{
			mutex.ReleaseMutex();
			mutex.Dispose();
			mutex = null;
		}

		static bool CheckUniqueInstance(out Mutex m)
		{
			bool mutexCreated;

			try
			{
				// initiallyOwned is true, so a new mutex is owned at once; if the name already
				// exists, mutexCreated is false and this instance does not own it.
				m = new Mutex(true, MutexName, out mutexCreated);
			}
			catch(Exception)
			{
				m = null;
				// Any failure to create the mutex, such as denied access, is handled like an
				// existing instance.
				mutexCreated = false;
			}

			if(!mutexCreated)
			{
				Log.Instance.WriteMessage(LogLevel.Info, Translator.Tr("WelreVio is already running"));

				// Settings are initialized here because on this path Main returns before its own
				// Init call, and the warning text is translated.
				AVSSettings.Init();

				MessageBox.Show(Translator.Tr("WelreVio is already running"),
					Translator.Tr("Only one instance of WelreVio is allowed at a time."),
					MessageBoxButtons.OK,
					MessageBoxIcon.Warning);

				return false;
			}
			return true;
		}

		private static void CreateAVSDirectory()
		{
			System.IO.Directory.CreateDirectory(AVSSettings.SettingsDirectory);
			Environment.SetEnvironmentVariable("AVSUserDir", AVSSettings.SettingsDirectory, EnvironmentVariableTarget.Process);
		}

		/// <summary>
		/// Builds "[TypeName]: "message"", then the stack trace if any, then "Inner exception: "
		/// and the inner exception formatted the same way, down the whole inner chain; a null
		/// exception gives "Unknown exception".
		/// </summary>
		private static string CreateExceptionLog(Exception ex)
		{
			if(ex == null)
				return "Unknown exception";

			string typeName = ex.GetType().Name;
			string message = string.Format("[{0}]: \"{1}\"", typeName, ex.Message);

			if(!string.IsNullOrEmpty(ex.StackTrace))
				message += Environment.NewLine + ex.StackTrace;

			if(ex.InnerException != null)
				message += Environment.NewLine + "Inner exception: " + CreateExceptionLog(ex.InnerException);

			return message;
		}

		public static void ApplicationThreadException(object sender, ThreadExceptionEventArgs e)
		{
			// Out-of-memory errors get an extra log line before the general entry.
			if(e.Exception is OutOfMemoryException) {
				Log.Instance.WriteMessage(LogLevel.Fatal, "Out of memory error. Please restart the application.");
			}

			Log.Instance.WriteMessage(LogLevel.Fatal, "UNHANDLED EXCEPTION IN MAIN APPLICATION THREAD: " + CreateExceptionLog(e.Exception));
			Log.Instance.FlushLogToFile();

			// Handling this event keeps the UI thread's message loop running, so the user is asked
			// to save work and restart.
			System.Windows.Forms.MessageBox.Show(
				Translator.Tr("An unhandled exception occurred in application (see event log for details). Please save your work in a separate location and restart WelreVio environment."), 
				"ERROR", 
				MessageBoxButtons.OK, 
				MessageBoxIcon.Error);
		}

		private static void AppDomainUnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			if (e.ExceptionObject is OutOfMemoryException)
			{
				Log.Instance.WriteMessage(LogLevel.Fatal, "Out of memory error. Please restart the application.");
			}

			// ExceptionObject may not be an Exception; the as cast then gives null, which is
			// logged as "Unknown exception". No dialog is shown here.
			Exception ex = e.ExceptionObject as Exception;
			Log.Instance.WriteMessage(LogLevel.Fatal, "UNHANDLED EXCEPTION IN FOREGROUND THREAD: " + CreateExceptionLog(ex));
			Log.Instance.FlushLogToFile();
		}
	}
}
