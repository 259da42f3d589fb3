/*
 * Command-line tool that updates one project file to the current format and returns the outcome as
 * a process exit code. Main parses the arguments into the shared options field, then DoUpdate
 * validates them. DoUpdate sets the native DLL search directory, initializes logging, Executor.dll
 * and the filter repository, and then runs a ProgramUpdater. It releases the native parts before
 * returning. Progress and errors go to the console, either as plain text or as "[PROGRESS]" lines
 * for another process to read.
 */
using TallaRo;
using WelreVio.Repository;
using ZENLEVIO.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace WelreVio.BackwardCompatibility
{
    class Program
    {
        /// <summary>
        /// Values Main returns as the process exit code; every successful path returns 0 and every
        /// caught exception returns -1.
        /// </summary>
        private enum ExitCode
        {
            UpdateSucceded = 0,
            InvalidArguments = 1,
            InitalizationFailed = 2,
            UpdateFailed = 3,
            AlreadyUpdated = 4,
            AccessDenied = 5,

            UnknownError = -1
        }

        /// <summary>
        /// Set only by InitRepository, so DoUpdate must call Init with the Library target before
        /// building a ProgramUpdater.
        /// </summary>
        static IRepository repository;
        /// <summary>
        /// Assigned once in Main before DoUpdate runs; DoUpdate and ReportProgress read it, so no
        /// progress can be reported before parsing.
        /// </summary>
        private static UpdateOptions options;

        private struct UpdateOptions
        {
            public string ProjectPath;
            public bool OutputProgress;
            public bool GenerateLog;
            public string OutputDirectory;
            public string ExecutorDirectory;
            public bool ExecutorLogging;

            /// <summary>
            /// Also requires the project file to exist, so a mistyped path fails here with
            /// InvalidArguments rather than inside the updater.
            /// </summary>
            public bool IsValid { get => !string.IsNullOrEmpty(ProjectPath) && File.Exists(ProjectPath); }

            /// <summary>
            /// A null ProjectPath makes IsValid false, so returning this from GetOptions turns into
            /// exit code 1 in DoUpdate.
            /// </summary>
            public readonly static UpdateOptions Invalid = new UpdateOptions() { ProjectPath = null };
        }

        /// <summary>
        /// The handler registered first catches exceptions thrown outside this call stack, such as
        /// on other threads, which the catch below cannot see.
        /// </summary>
        public static int Main(string[] args)
        {
            AppDomain.CurrentDomain.UnhandledException += AppDomainUnhandledException;

            options = GetOptions(args);
            try
            {
                return DoUpdate();
            }
            catch (Exception ex)
            {
                Console.WriteLine("Unhandled exception: " + ex.Message);
                return (int)ExitCode.UnknownError;
            }
        }

        private static int DoUpdate()
        {
            // Executor and Library are always set and Log only with -el; the same value is passed
            // to Release, so exactly what was initialized is torn down.
            InitTarget target = 0;
            if (options.ExecutorLogging)
            {
                target |= InitTarget.Log;
            }

            target |= InitTarget.Executor | InitTarget.Library;


            if (!options.IsValid)
            {
                return (int)ExitCode.InvalidArguments;
            }

            // Must run before Init, because the first call to an Executor.dll import loads the
            // library and this call changes the directory it is searched in.
            if (!string.IsNullOrEmpty(options.ExecutorDirectory) && System.IO.Directory.Exists(options.ExecutorDirectory))
            {
                SetDllDirectory(options.ExecutorDirectory);
            }

            ReportProgress(0, Translator.Tr("Initializing update process") + "...");
            // Init prints its own reason; failures before this point need no release because
            // nothing native has been loaded yet.
            if (!Init(target))
            {
                return (int)ExitCode.InitalizationFailed;
            }

            try
            {
                ReportProgress(0, Translator.Tr("Analyzing project") + "...");
                ProgramUpdater updater = new ProgramUpdater(options.ProjectPath, repository, options.OutputDirectory);
                // A project that could not be loaded leaves the updater without a project, so it
                // also reports false here and the tool exits with AlreadyUpdated.
                if (!updater.IsUpdateNeeded)
                {
                    return (int)ExitCode.AlreadyUpdated;
                }

                // Attached only after the need check; the updater passes it to the loaded project,
                // which supplies percentage and message.
                updater.UpdateProgressChanged += (s, e) => ReportProgress(e.ProgressPercentage, (string)e.UserState);

                if (updater.Update(options.GenerateLog))
                {
                    ReportProgress(100, Translator.Tr("Update succeed."));
                    return (int)ExitCode.UpdateSucceded;
                }

                ReportProgress(100, Translator.Tr("Update failed."));
                return (int)ExitCode.UpdateFailed;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return (int)ExitCode.UnknownError;
            }
            finally
            {
                // This finally runs for every return inside the try, including AlreadyUpdated. A
                // failing Release is only printed, so the exit code chosen above is kept.
                try
                {
                    Release(target);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }
        }

        /// <summary>
        /// Recurses through inner exceptions. For example, an outer IOException wrapping a
        /// FormatException yields "[IOException]: \"msg\"", its stack trace, then "Inner exception:
        /// [FormatException]: ...".
        /// </summary>
        private static string CreateExceptionLog(Exception ex)
        {
            if (ex == null)
            {
                return "Unknown exception";
            }

            string logText = string.Format("[{0}]: \"{1}\"", ex.GetType().Name, ex.Message);

            if (!string.IsNullOrEmpty(ex.StackTrace))
                logText += Environment.NewLine + ex.StackTrace;

            if (ex.InnerException != null)
            {
                logText += Environment.NewLine + "Inner exception: " + CreateExceptionLog(ex.InnerException);
            }

            return logText;
        }

        [DllImport("Executor.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int Initialize();

        [DllImport("Executor.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool Release();

        /// <summary>
        /// Windows API that adds one directory to the DLL search path for later library loads.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool SetDllDirectory(string path);

        /// <summary>
        /// ExceptionObject need not be an Exception, in which case the cast yields null and the log
        /// reads "Unknown exception".
        /// </summary>
        private static void AppDomainUnhandledException(object sender, System.UnhandledExceptionEventArgs e)
        {
            Console.WriteLine("Unhandled exception in updater thread: " + CreateExceptionLog(e.ExceptionObject as Exception));
        }

        /// <summary>
        /// With -op, progress 42 and message "Analyzing" print as "[PROGRESS] 42 Analyzing";
        /// without it only the message is printed.
        /// </summary>
        private static void ReportProgress(int progress, string message)
        {
            if (!options.OutputProgress)
            {
                Console.WriteLine(message);
            }
            else
            {
                Console.WriteLine(string.Format("[PROGRESS] {0} {1}", progress, message));
            }
        }

        /// <summary>
        /// Value flags take the argument after their first occurrence. For {"-p"} the index 0 is
        /// not less than Count - 1 = 0, so no path is read.
        /// </summary>
        private static UpdateOptions GetOptions(string[] args)
        {
            if (args.Length == 0)
            {
                Console.WriteLine("Projects updater. Usage: avspu -p <avproj_path> [-o outputDir] [-l] [-e] [-el]\n"
                                + "\t-p Updates whole Project\n"
                                + "\t-l Generates update log (with -p flag only)\n"
                                + "\t-o Output directory, where updated files will be saved\n"
                                + "\t-e Sets Executor.dll directory.\n"
                                + "\t-el Turns on Executor.dll logging");
                return UpdateOptions.Invalid;
            }

            UpdateOptions options;
            options = new UpdateOptions();

            List<string> argsList = args.ToList();

            // The following element is taken as-is even if it is another flag: "-o -p x" sets
            // OutputDirectory to "-p".
            int index = argsList.IndexOf("-o");
            if (index >= 0 && index < argsList.Count - 1)
            {
                options.OutputDirectory = argsList[index + 1];
            }
            else
            {
                options.OutputDirectory = null;
            }

            index = argsList.IndexOf("-e");
            if (index >= 0 && index < argsList.Count - 1)
            {
                options.ExecutorDirectory = argsList[index + 1];
            }
            else
            {
                options.ExecutorDirectory = null;
            }

            index = argsList.IndexOf("-p");
            if (index >= 0 && index < argsList.Count - 1)
            {
                options.ProjectPath = argsList[index + 1];
            }
            else
            {
                // A missing -p yields Invalid even when other options were parsed, so DoUpdate
                // exits with InvalidArguments.
                Console.WriteLine(".");
                return UpdateOptions.Invalid;
            }

            // These switches match anywhere in the argument list and need no value.
            options.OutputProgress = args.Any(a => a == "-op");
            options.GenerateLog = args.Any(a => a == "-l");
            options.ExecutorLogging = args.Any(a => a == "-el");

            return options;
        }

        [Flags]
        enum InitTarget
        {
            Executor = 1,
            Library = 2,
            Log = 4,
            All = Executor | Library | Log
        }

        /// <summary>
        /// Steps run in the order Log, Executor, Library, and each runs only when its bit is in
        /// target. Any exception returns false.
        /// </summary>
        private static bool Init(InitTarget target = InitTarget.All)
        {
            try
            {
                if ((target & InitTarget.Log) > 0)
                {
                    ZENLEVIO.Common.Log.Instance.SetDirectory(DRAMEVANSettings.LogDirectory);
                    ZENLEVIO.Common.Log.Instance.SetWritingToFile(true);
                }

                if ((target & InitTarget.Executor) > 0)
                {
                    // Only -1 and -2 are treated as failures; any other return value lets
                    // initialization continue.
                    int success = Initialize();
                    switch (success)
                    {
                        case -1:
                            Console.WriteLine(Translator.Tr("No valid license found by an executor module."));
                            return false;

                        case -2:
                            Console.WriteLine(Translator.Tr("Couldn't initialize Executor."));
                            return false;
                    }
                }

                if ((target & InitTarget.Library) > 0 && !InitRepository())
                {
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Loads the filter libraries and publishes NativeFiltersRepository.Instance into the
        /// repository field; any exception is printed and reported as false.
        /// </summary>
        private static bool InitRepository()
        {
            try
            {
                WelreVio.Repository.NativeFiltersRepository.InitRepository();
                // Unloads any libraries already loaded, so repeated initialization starts from an
                // empty set.
                FiltersLibraryLoader.UnloadAll();
                // Looks for a "Filters" folder beside the executing assembly first, and falls back
                // to the current working directory when it is absent.
                string rootLibraryDirectory = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Filters");

                if (!Directory.Exists(rootLibraryDirectory))
                {
                    rootLibraryDirectory = Path.Combine(Directory.GetCurrentDirectory(), "Filters");
                }

                FiltersLibraryLoader.LoadLibrariesFromDirectory(rootLibraryDirectory, false, false);
                repository = NativeFiltersRepository.Instance;
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Undoes Library before Executor, the reverse of the order used in Init; the Log bit is
        /// not acted on here.
        /// </summary>
        private static void Release(InitTarget target)
        {
            if ((target & InitTarget.Library) > 0)
            {
                NativeFiltersRepository.CloseRepository();
                FiltersLibraryLoader.UnloadAll();
            }

            if ((target & InitTarget.Executor) > 0)
            {
                Release();
            }
        }
    }
}
