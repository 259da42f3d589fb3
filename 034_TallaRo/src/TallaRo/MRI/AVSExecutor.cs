/*
 * Drives a native execution unit through repeated step calls and turns its failures into managed
 * exceptions, and locates a host installation's files. ExecutionUnit.Execute records the calling
 * thread, then loops over RunProcess until the unit reports its end or cancellation is requested.
 * Meanwhile the log handler stores any exception logged from that same thread, and the loop either
 * throws it at once or keeps it for the final check. On any exception the native unit is reset
 * before rethrowing. ExecutorSite derives the installation directory from an environment variable,
 * and the filter and log folders from the host kind.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using ZENLEVIO.Common;

namespace TallaRo.MRI
{
    class ExecutionUnit
    {
        /// <summary>
        /// Status values returned by the native step call. PROCESS_ASSERTION is 1|16 = 17, and the
        /// loop matches whole masked values, so only exact values reach a case.
        /// </summary>
        [Flags]
        public enum ProcessStatus
        {
            PROCESS_ERROR = 0,
            PROCESS_STEP = 1,
            PROCESS_STEP_INTO = 2,
            PROCESS_STEP_OUT = 4,
            PROCESS_END = 8,
            PROCESS_NONE = 16,
            PROCESS_ASSERTION = PROCESS_STEP | PROCESS_NONE
        }

        [DllImport("Executor.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern bool IsExecutionFinished(int unitId);

        [DllImport("Executor.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern bool IsExecutionFinishedSuccesfully(int unitId);

        [DllImport("Executor.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern int RunProcess(int unitId);

        [DllImport("Executor.dll", CallingConvention = CallingConvention.Cdecl,
            CharSet = CharSet.Unicode)]
        static extern bool ResetExecutionUnit(int unitId);

        [DllImport("Kernel32.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern uint GetCurrentThreadId();

        public int Id { get; }
        public string MacroName { get; }
        public bool IsCancellationPending { get; set; }
        public bool IsExecuting { get; private set; }

        /// <summary>
        /// Native id of the thread running Execute; log items from other threads are ignored. It is
        /// 0 until Execute first runs.
        /// </summary>
        private uint unitThreadId;
        /// <summary>
        /// Exception captured from the log during the current step. A step that reports neither an
        /// error nor the end clears it, so only an error from the last step before the end reaches
        /// the final check.
        /// </summary>
        private Exception pendingException;

        public ExecutionUnit(int id, string macroName)
        {
            Id = id;
            MacroName = macroName;

            // Every unit receives every log item and filters by thread id itself.
            Log.Instance.ItemAdded += LogInstance_ItemAdded;
        }

        private void LogInstance_ItemAdded(object sender, LogItemEventArgs e)
        {
            if (e.LogItem.ThreadId == unitThreadId)
                pendingException = Executor.GetExceptionFromLogEntry(e.LogItem, Id);
        }

        /// <summary>
        /// True for the listed BravaRex types, and for an AggregateException whose inner exceptions
        /// all qualify; an aggregate with no inner exceptions also qualifies, because All is true
        /// on an empty set. Such exceptions are kept until the end of the run instead of being
        /// thrown mid-loop.
        /// </summary>
        private bool IsExecutionException(Exception e)
        {
            switch (e)
            {
                case BravaRex.DomainException _:
                case BravaRex.IOException _:
                case BravaRex.LicenseException _:
                case BravaRex.RuntimeException _:
                case BravaRex.SystemException _:
                case BravaRex.AssertionException _:
                    return true;
                case AggregateException ae:
                    return ae.InnerExceptions.All(IsExecutionException);
            }
            return false;
        }

        public void Execute()
        {
            IsCancellationPending = false;
            IsExecuting = true;

            try
            {
                pendingException = null;
                // Must be captured before the first RunProcess call so that log items raised
                // during that call are matched to this unit.
                unitThreadId = GetCurrentThreadId();

                ProcessStatus status = ProcessStatus.PROCESS_NONE;
                while (status != ProcessStatus.PROCESS_END && !IsCancellationPending)
                {
                    // Only the low five bits are kept: a raw return of 40 becomes 40 & 31 = 8,
                    // which is PROCESS_END. A value that matches no case and is not PROCESS_END
                    // clears the pending exception, and the loop goes on.
                    status = (ProcessStatus)(RunProcess(Id) & 31);
                    switch (status)
                    {
                        case ProcessStatus.PROCESS_ASSERTION:
                            // An assertion stops the run at once with whatever the log reported
                            // for this step.
                            throw pendingException ?? new BravaRex.FatalException("Unknown Error");
                        case ProcessStatus.PROCESS_ERROR:
                            if (pendingException == null)
                                pendingException = new BravaRex.FatalException("Unknown Error");

                            // Any other exception aborts the run now. Execution exceptions are
                            // kept, and continue skips the clearing below so they survive into the
                            // next iteration.
                            if (!IsExecutionException(pendingException))
                                throw pendingException;
                            continue;
                    }
                    if (status != ProcessStatus.PROCESS_END)
                        pendingException = null;
                }

                // A cancelled run skips this check, so cancellation ends Execute without an error.
                if (IsExecutionFinished(Id) && !IsCancellationPending)
                {
                    if (pendingException != null)
                        throw pendingException;
                    // Reaching the end with no logged exception still fails if the native side
                    // reports an unsuccessful finish.
                    if (!IsExecutionFinishedSuccesfully(Id))
                        throw new BravaRex.FatalException("Unknown Error");
                }
            }
            catch
            {
                // Any failure, including those thrown above, resets the native unit before the
                // exception propagates with its original stack.
                ResetExecutionUnit(Id);
                throw;
            }
            finally
            {
                // Clearing the flag here keeps a cancel request from carrying over into the next
                // Execute call.
                IsCancellationPending = false;
                IsExecuting = false;
            }
        }
    }

    #region Exceptions

    public class ExecutorRuntimeError : Exception
    {
        public ExecutorRuntimeError(string message) : base(message) { }
    }

    public class ExecutorFatalError : Exception
    {
        public ExecutorFatalError(string message) : base(message) { }
    }

    public class OutdatedProgramException : Exception
    {
        public OutdatedProgramException(string message) : base(message) { }
    }
    #endregion

    /// <summary>
    /// default(ExecutorSite) has host None and reports Empty. The constructor rejects None, so only
    /// the default value is empty.
    /// </summary>
    struct ExecutorSite
    {
        enum UserFilterType
        {
            Common,
            Global,
        }

        readonly ExecutorHost host;
        public bool Empty => host == ExecutorHost.None;
        /// <summary>
        /// Requires both a variable name and a non-empty resolved directory.
        /// </summary>
        public bool EnvironmentVariableExists => !(string.IsNullOrEmpty(EnvironmentVariable) || string.IsNullOrEmpty(Directory));
        public bool DirectoryExists => !string.IsNullOrEmpty(Directory) && System.IO.Directory.Exists(Directory);
        public string EnvironmentVariable { get; }

        public string Directory
        {
            get
            {
                switch (host)
                {
                    case ExecutorHost.Professional:
                        // For Professional the value's parent is used without normalizing, so a
                        // value of C:\A\bin gives C:\A\bin\.. . For Runtime the raw value is
                        // returned, which is null when the variable is unset.
                        string path = Environment.GetEnvironmentVariable(EnvironmentVariable);
                        return !string.IsNullOrEmpty(path) ?
                            Path.Combine(path, "..") :
                            string.Empty;
                    case ExecutorHost.Runtime:
                        return Environment.GetEnvironmentVariable(EnvironmentVariable);
                }
                return string.Empty;
            }
        }

        private string GetUserFiltersDirectory(UserFilterType uft)
        {
            string hostDirName;
            switch (host)
            {
                case ExecutorHost.Professional:
                    hostDirName = "WelreVio 5.1 Professional";
                    break;
                case ExecutorHost.Runtime:
                    hostDirName = "WelreVio 5.1 Runtime";
                    break;
                default:
                    return string.Empty;
            }

            // Global filters go under the user's Documents folder and Common filters under the
            // shared public Documents folder, each followed by the host folder name, Filters and
            // x64.
            return Path.Combine(Environment.GetFolderPath(uft == UserFilterType.Global ? Environment.SpecialFolder.MyDocuments : Environment.SpecialFolder.CommonDocuments),
                hostDirName, "Filters", "x64");
        }

        public string GlobalUserFiltersDirectory => GetUserFiltersDirectory(UserFilterType.Global);
        public string CommonUserFiltersDirectory => GetUserFiltersDirectory(UserFilterType.Common);

        public string LogsDirectory
        {
            get
            {
                string hostDirName;
                switch (host)
                {
                    case ExecutorHost.Professional:
                        hostDirName = "WelreVio 5.1 Professional";
                        break;
                    case ExecutorHost.Runtime:
                        hostDirName = "WelreVio 5.1 Runtime";
                        break;
                    default:
                        return string.Empty;
                }

                // Gives LocalApplicationData\TallaRo\<host folder>\Logs; any host other than the
                // two known ones gets an empty string.
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                    Path.Combine(@"TallaRo", Path.Combine(hostDirName, "Logs")));
            }
        }

        public ExecutorSite(ExecutorHost host, string destination)
        {
            if (string.IsNullOrEmpty(destination))
                throw new ArgumentNullException(nameof(destination));
            if (host == ExecutorHost.None)
                throw new ArgumentException("Cannot create executor site for 'None' host");

            this.host = host;
            EnvironmentVariable = destination;
        }

        public override string ToString()
        {
            return host == ExecutorHost.None ? "Empty" : $"{host}, Environment Variable: {EnvironmentVariable}, Directory: {Directory}";
        }
    }
}
