/*
 * Routes log messages through one process-wide logger that is created lazily. The logger is either
 * a managed SimpleLogger or a NativeLogger that forwards every call to logger.dll via P/Invoke.
 * The static Logger class picks the implementation the first time Instance is read, and all Log
 * calls go through that instance. Both implementations deliver entries through the LogEvent event:
 * SimpleLogger raises it directly inside each call, while NativeLogger registers a native sink
 * whose callback converts the native timestamp and then raises it. The native logger is disposed
 * at process exit, which removes that sink.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Diagnostics;
using System.Configuration;
using System.Dynamic;

namespace TallaRo
{
    public enum LogLevel
    {
        Trace = 1,
        Debug = 2,
        Pass = 3,
        Info = 4,
        Warning = 5,
        Error = 6,
        Fatal = 7,
        OFF = 8,
        /// <summary>
        /// Alias of Warning with the same value 5, so the two names compare equal.
        /// </summary>
        Warn = 5,
    }

    public enum LoggerType
    {
        Native,
        Simple
    }

    /// <summary>
    /// Signature that LogEvent subscribers receive; time is local time and threadId is the OS
    /// thread id.
    /// </summary>
    public delegate void LogCallback(LogLevel level, string message, DateTime time,
                                    string ns, uint threadId);

    public interface ILogger
    {
        void L(LogLevel level, string message, string ns);
        void L(LogLevel level, string message, string ns,
               string file, string func, int line);

        void Sync();

        bool HasThreadLoggedWarnings();

        void SetLogLevel(LogLevel level);
        LogLevel GetLogLevel();

        void SetDirectory(string dir);
        void SetWritingToFile(bool val);

        event LogCallback LogEvent;

        LoggerType Type { get; }
    }

    public static class Logger
    {
        private static ILogger instance = null;
        private static IDisposable dinstance = null;

        /// <summary>
        /// Picks the implementation on first access and returns the same object on every later
        /// access.
        /// </summary>
        public static ILogger Instance
        {
            get
            {
                if (instance == null)
                {
                    //try to load using settings
                    Configuration config = ConfigurationManager.OpenExeConfiguration(typeof(Logger).Assembly.Location);
                    if( config != null )
                    {
                        // The setting is read from the configuration file of the assembly that
                        // contains Logger.
                        var setting = config.AppSettings.Settings["LoggerType"];

                        // Only the exact, case-sensitive value "Simple" selects SimpleLogger; a
                        // missing key or any other value falls through to NativeLogger.
                        if (setting != null && setting.Value == "Simple")
                            instance = new SimpleLogger();
                    }

                    if(instance == null)
                    {
                        var cs = new NativeLogger();

                        instance = cs;
                        dinstance = cs;

                        // ILogger has no Dispose, so dinstance keeps the IDisposable reference
                        // used here to remove the native sink when the process exits.
                        AppDomain.CurrentDomain.ProcessExit +=
                            (sender, e) => dinstance?.Dispose();
                    }

                    if (instance == null)
                        throw new System.ApplicationException("Could not load any logger");

                }

                return instance;
            }
        }

        public static void Log(LogLevel level, string message, string ns)
        {
            Instance.L(level, message, ns);
        }
        public static void Log(LogLevel level, string message, string ns,
               string file, string func, int line)
        {
            Instance.L(level, message, ns, file, func, line);
        }

        /// <summary>
        /// Because of Conditional("DEBUG"), calls to this method are removed from callers compiled
        /// without the DEBUG symbol, along with the evaluation of their arguments.
        /// </summary>
        [Conditional("DEBUG")]
        public static void LogDebug(LogLevel level, string message, string ns)
        {
            Instance.L(level, message, ns);
        }
        /// <summary>
        /// The compiler fills file, func and line with the caller's source path, member name and
        /// line number unless the caller passes them.
        /// </summary>
        [Conditional("DEBUG")]
        public static void LogDebug(LogLevel level, string message, string ns,
                                    [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            Instance.L(level, message, ns, file, func, line);
        }
    }

    [System.Security.SuppressUnmanagedCodeSecurity()]
    class SimpleLogger : ILogger
    {
        /// <summary>
        /// Returns the OS thread id, matching the kind of id that the native sink passes to
        /// NativeCB.
        /// </summary>
        [DllImport("Kernel32.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern UInt32 GetCurrentThreadId();
        /// <summary>
        /// Does no level filtering, which is consistent with GetLogLevel always reporting Trace;
        /// with no subscribers the message is simply dropped.
        /// </summary>
        public void L(LogLevel level, string message, string ns)
        {
            LogEvent?.Invoke(level, message, DateTime.Now,
                     ns, GetCurrentThreadId());
        }
        /// <summary>
        /// file, func and line are accepted but not passed to subscribers, because LogCallback has
        /// no parameters for them.
        /// </summary>
        public void L(LogLevel level, string message, string ns,
               string file, string func, int line)
        {
            LogEvent?.Invoke(level, message, DateTime.Now, ns, GetCurrentThreadId());
        }

        public void Sync()
        {
        }

        public bool HasThreadLoggedWarnings() => false;

        public void SetLogLevel(LogLevel level)
        {
        }

        public LogLevel GetLogLevel() => LogLevel.Trace;

        public void SetDirectory(string dir)
        {
        }
        public void SetWritingToFile(bool val)
        {
        }

        public event LogCallback LogEvent;

        public LoggerType Type
        {
            get
            {
                return LoggerType.Simple;
            }
        }

    };

#pragma warning disable IDE1006 // Naming Styles
    /// <summary>
    /// Native sink signature. Strings arrive as UTF-16, and ns comes before message, unlike the
    /// order in LogCallback.
    /// </summary>
    delegate bool LoggerCallback(byte level, [MarshalAs(UnmanagedType.LPWStr)] string ns, [MarshalAs(UnmanagedType.LPWStr)] string message,
                                 UInt64 stamp, uint threadId, IntPtr ptr);

    delegate bool LoggerFilter(byte level, [MarshalAs(UnmanagedType.LPWStr)] string ns, [MarshalAs(UnmanagedType.LPWStr)] string message,
                               UInt64 stamp, IntPtr ptr);
#pragma warning restore IDE1006 // Naming Styles

    [System.Security.SuppressUnmanagedCodeSecurity()]
    class NativeLogger : ILogger, IDisposable
    {
        /// <summary>
        /// Holding the delegate in a field keeps it reachable while native code holds its function
        /// pointer; without this, the garbage collector could free it and a later native call would
        /// crash.
        /// </summary>
        LoggerCallback nativeCallback = null;
        /// <summary>
        /// Handle returned by NativeAddSink; it is needed to unregister the same sink in Dispose.
        /// </summary>
        byte sinkIndex = 0;

        [DllImport("logger.dll", EntryPoint = "LoggerLogU16")]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool NativeL(LogLevel level, [MarshalAs(UnmanagedType.LPWStr)] string message, [MarshalAs(UnmanagedType.LPWStr)] string ns);
        [DllImport("logger.dll", EntryPoint = "LoggerLogDU16")]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool NativeL(LogLevel level, [MarshalAs(UnmanagedType.LPWStr)] string message, [MarshalAs(UnmanagedType.LPWStr)] string ns, [MarshalAs(UnmanagedType.LPWStr)] string file, [MarshalAs(UnmanagedType.LPWStr)] string func);
        [DllImport("logger.dll", EntryPoint = "LoggerSync")]
        private static extern void NativeSync();
        [DllImport("logger.dll", EntryPoint = "LoggerHasThreadLoggedWarnings")]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool NativeHasThreadLoggedWarnings();
        [DllImport("logger.dll", EntryPoint = "LoggerSetLogLevel")]
        private static extern void NativeSetLogLevel(LogLevel level);
        /// <summary>
        /// The native level comes back as a single byte and is read as LogLevel.
        /// </summary>
        [DllImport("logger.dll", EntryPoint = "LoggerGetLogLevel")]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern LogLevel NativeGetLogLevel();
        [DllImport("logger.dll", EntryPoint = "LoggerSetDirectoryU16")]
        private static extern void NativeSetDirectory([MarshalAs(UnmanagedType.LPWStr)] string dir);
        [DllImport("logger.dll", EntryPoint = "LoggerWriteToFile")]
        private static extern void NativeWriteToFile([MarshalAs(UnmanagedType.I1)] bool val);
        [DllImport("logger.dll", EntryPoint = "LoggerAddSinkU16")]
        private static extern byte NativeAddSink(LoggerCallback cb, System.IntPtr data);
        [DllImport("logger.dll", EntryPoint = "LoggerRemoveSink")]
        private static extern void NativeRemoveSink(byte index);

        /// <summary>
        /// The bool result of the native call is discarded.
        /// </summary>
        public void L(LogLevel level, string message, string ns)
        {
            NativeL(level, message, ns);
        }
        /// <summary>
        /// The native entry point takes the file and function but not the line number, so line is
        /// not forwarded.
        /// </summary>
        public void L(LogLevel level, string message, string ns,
        string file, string func, int line)
        {
            NativeL(level, message, ns, file, func);
        }

        public void Sync()
        {
            NativeSync();
        }

        public bool HasThreadLoggedWarnings()
        {
            return NativeHasThreadLoggedWarnings();
        }

        public void SetLogLevel(LogLevel level)
        {
            NativeSetLogLevel(level);
        }

        public LogLevel GetLogLevel()
        {
            return NativeGetLogLevel();
        }

        public void SetDirectory(string dir)
        {
            NativeSetDirectory(dir);
        }
        public void SetWritingToFile(bool val)
        {
            NativeWriteToFile(val);
        }

        public event LogCallback LogEvent;

        public LoggerType Type
        {
            get
            {
                return LoggerType.Native;
            }
        }

        /// <summary>
        /// Registers NativeCB as a sink as soon as the logger is constructed, so LogEvent
        /// subscribers receive native entries from then on. The data pointer is zero and NativeCB
        /// ignores it.
        /// </summary>
        public NativeLogger()
        {
            nativeCallback = NativeCB;
            sinkIndex = NativeAddSink(nativeCallback, System.IntPtr.Zero);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        bool _disposed = false;

        /// <summary>
        /// The _disposed flag makes repeated calls harmless, so the sink is removed at most once.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            if (disposing)
            {
                // free managed resources
                NativeRemoveSink(sinkIndex);
            }

            _disposed = true;
        }

        bool NativeCB(byte level, string ns, string message,
                       UInt64 stamp, uint threadId, IntPtr ptr)
        {
            DateTime ret;
            // The stamp is treated as 100-nanosecond ticks since 1970-01-01. For example, a stamp
            // of 10000000 gives 00:00:01 on that day; ToLocalTime then treats the unspecified Kind
            // as UTC and shifts the result to local time.
            var time = new DateTime(1970, 1, 1);
            time = time.AddTicks((long)stamp);
            ret = time.ToLocalTime();

            // Casts the byte back to LogLevel and swaps ns and message into the order LogCallback
            // expects. The callback always returns true.
            LogEvent?.Invoke((LogLevel)level, message, ret, ns, threadId);
            return true;
        }
    }
}
