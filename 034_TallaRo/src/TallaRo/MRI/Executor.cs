/*
 * A static facade over the native Executor.dll. Load picks the first executor site whose directory
 * exists and initializes the native executor once. It registers filter libraries from several
 * directories, then loads a program chosen by file extension and prepares the native process.
 * After that, InitMacro creates execution units by macro name, Execute runs them, and Unload stops
 * and frees everything. The state flags, the loadedLibs table, the units list and a log queue
 * guarded by a semaphore are shared by all members. Error and fatal log entries are turned into
 * typed exceptions when ProcessLog drains the queue.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml;
using System.IO;
using System.Text;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using Garmetra;
using BravaRex;
using ZENLEVIO.Common;

using Platform = WelreVio.CodeGeneration.PlatformTarget;
using OSProperties = WelreVio.CodeGeneration.OSProperties;
using Environment = System.Environment;
using Path = System.IO.Path;

namespace TallaRo.MRI
{
	public static class Executor
	{
		#region External functions
		/// <summary>
		/// These entry points are resolved on the first call, so InitExecutor must call
		/// SetDllDirectory before any of them runs. Otherwise Executor.dll is searched for on the
		/// default DLL path.
		/// </summary>
		[DllImport("Executor.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern void FreeMemory(IntPtr p);
		[DllImport("Executor.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern long ReleaseProgram();
		[DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
		private static extern bool AddLibrary(string name, string typeDefFile, ref Library library);
		[DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
		private static extern long RemoveLibrary(string name);
		[DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
		private static extern unsafe long LoadProgramFiles(void* programFiles, string version);
		[DllImport("Executor.dll", CallingConvention = CallingConvention.Cdecl)]
		internal static extern int Initialize();
		[DllImport("Executor.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern bool IsInitialized();
		[DllImport("Executor.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern bool AnythingUpdatedInLastLoadedProgram();
		[DllImport("Executor.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern unsafe void SetProcessInputStream(int unitId, int inputIndex, void* data);
		[DllImport("Executor.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern unsafe void* GetProcessOutputStream(int unitId, int outputIndex);
		[DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
		private static extern bool InitProcess();
		[DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
		private static extern int CreateExecutionUnit(string entryMacroName);
		[DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
		public static extern bool ResetExecutionUnit(int unitId);
		[DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
		private static extern bool ReinitExecutionUnit(int unitId);
		[DllImport("Executor.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern bool StopProcess();
		[DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
		public static extern bool StopExecutionUnit(int unitId);
		[DllImport("Executor.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern bool ProgramExecutionStopped();
		[DllImport("Executor.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern bool Release();
		[DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
		private static extern ulong GetMacrofilterSignatureHash(string macroName);
		[DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
		public static extern bool HasMoreIterations(int unitId);
		[DllImport("Executor.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern bool SetFiltersCancellation();
		[DllImport("Executor.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern bool ResetFiltersCancellation();
		[DllImport("Executor.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern unsafe bool SetProgram(void* stream);
		[DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
		private static extern unsafe bool LoadModules(void* files);
		[DllImport("Executor.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void SetDiagnosticMode(bool useDiagnosticsMode);
		[DllImport("Executor.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern void SetAssertionErrorThrowingMode(bool throwErrorOnAssertion);
		[DllImport("Executor.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern bool IsDiagnosticMode();
		[DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr GetFullCallStack(int unitId);
		[DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
		internal static extern IntPtr ComputeHash(string name);
		#endregion

		#region Fields and Consts
		/// <summary>
		/// Maps a library file name without its extension to the native handle from LibraryLoader.
		/// The key is used for the duplicate check in LoadLibrary and for RemoveLibrary in Unload.
		/// </summary>
		private static readonly Dictionary<string, IntPtr> loadedLibs = new Dictionary<string, IntPtr>();
		/// <summary>
		/// Order matters: Load and ExecutorAssembliesDirectory take the first site whose directory
		/// exists, so Professional is chosen over Runtime when both are present.
		/// </summary>
		private static readonly List<ExecutorSite> executorSites = new List<ExecutorSite>
		{
			new ExecutorSite(ExecutorHost.Professional, "AVS_PROFESSIONAL_SDK5_1"),
			new ExecutorSite(ExecutorHost.Runtime, "AVS_RUNTIME_PATH5_1"),
		};
		/// <summary>
		/// Flags are added with bitwise OR as initialization advances (LogInitialized, Initialized,
		/// FiltersLoaded, ProgramLoaded). Unload resets them all at once.
		/// </summary>
		private static ExecutorState state = ExecutorState.Uninitialized;
		/// <summary>
		/// Matches text such as "[Runtime Error] Macrofilter 'Main' not found in Load." and
		/// captures the bracketed error type, the item type, the item name and an optional method.
		/// The final dot matches any character.
		/// </summary>
		private static readonly Regex macroNotFoundRegex = new Regex(@"(?<errorType>\[[\w\s\d]+\])\s+(?<itemType>[_\d\w]+) '(?<itemName>[_\d\w]+)' not found( in (?<method>[\w_\d]+))?.", RegexOptions.Compiled);
		/// <summary>
		/// Holds only the file name of the last file passed to Load, for use in rebuilt "not found"
		/// messages.
		/// </summary>
		private static string currentProjectFile = string.Empty;
		/// <summary>
		/// Created by the first InitExecutor call and filled by the log's ItemAdded handler. It is
		/// drained by ProcessLog and cleared by Execute, and every access is made while
		/// messagesSemaphore is held.
		/// </summary>
		private static Queue<LogItem> logMessages;
		/// <summary>
		/// A semaphore with count one works as a non-reentrant lock around logMessages, so code
		/// that already holds it must not wait on it again.
		/// </summary>
		private static readonly SemaphoreSlim messagesSemaphore = new SemaphoreSlim(1, 1);
		#endregion

		#region Methods
		[DllImport("Kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		private static extern bool SetDllDirectory(string path);
		#endregion
		/// <summary>
		/// Execution units registered by InitMacro. InitExecutor assigns a new list on each call,
		/// so units from an earlier session are dropped.
		/// </summary>
		private static List<ExecutionUnit> units;

		/// <summary>
		/// Returns true only when the caller's hash equals the signature hash that the native
		/// executor reports for the named macrofilter.
		/// </summary>
		public static bool CheckMacro(string macroName, ulong signatureHash)
		{
			return signatureHash == Executor.GetMacrofilterSignatureHash(macroName);
		}

		/// <summary>
		/// Loads filter library located in the given path.
		/// </summary>
		/// <param name="dllPath">Path of the library to load.</param>
		/// <returns> True on success, otherwise false.</returns>
		private static unsafe bool LoadLibrary(string dllPath)
		{
		    Library lib;
		    GetFunctionsInfoDelegate getFiltersInfo;
			try
			{
				// The key is the bare file name, so "C:\Filters\Vision.dll" becomes "Vision". An
				// empty name, or a name already in loadedLibs, returns false before anything is
				// loaded.
				var libName = Path.GetFileNameWithoutExtension(dllPath);
                // 1.2.4.3962 - The library with specified name has been already loaded. 
				// Loading more than one library with equal name may case AV to crash.
				if (string.IsNullOrEmpty(libName)
					|| loadedLibs.ContainsKey(libName))
				{
					return false;
				}
				var pathPtr = Marshal.StringToHGlobalUni(dllPath);
				IntPtr libraryPtr;
				// Returns the library's function table and its native handle. The handle is kept
				// so Unload can free it.
				lib = LibraryLoader.GetLibraryFunctions(dllPath, out libraryPtr);
				var typedefPath = string.Empty;
				// The type definition file is optional. When the library names one, it is resolved
				// against the DLL's own folder; otherwise an empty path is passed to AddLibrary.
				if (lib.fTypeDefinitionFileName != IntPtr.Zero)
				{
					var filenameptr = ((GetTypeDefinitionFileNameDelegate) Marshal.GetDelegateForFunctionPointer(lib.fTypeDefinitionFileName,
						typeof (GetTypeDefinitionFileNameDelegate)))();
					if (filenameptr != IntPtr.Zero)
					{
						var filename = Marshal.PtrToStringUni(filenameptr);
						var dir = new FileInfo(dllPath).Directory;
						if (!string.IsNullOrEmpty(filename) && dir != null)
						{
							typedefPath = Path.Combine(dir.FullName, filename);
						}
					}
				}
				AddLibrary(libName, typedefPath, ref lib);
				// Recording the handle here is what lets Unload remove and free this library
				// later.
				loadedLibs.Add(libName, libraryPtr);
				Marshal.FreeHGlobal(pathPtr);
			}
			catch
			{
				return false;
			}
		    // The second stage only reads the filter count for the log message. A null info
		    // pointer returns false although the library was already registered above. A read
		    // failure still returns true, with a shorter message.
		    getFiltersInfo = (GetFunctionsInfoDelegate) Marshal.GetDelegateForFunctionPointer(lib.fFiltersInfo,
		        typeof (GetFunctionsInfoDelegate));
			try
			{
				var infoPtr = getFiltersInfo();
				if (infoPtr == IntPtr.Zero)
				{
					return false;
				}
				// The reader is given int.MaxValue as its length because the native buffer size is
				// not known here; the FiltersInfo type decides how much is read.
				var filtersInfo =
					Garmetra.Type.Env.GetType("FiltersInfo").ReadDataFromBinary(new Garmetra.Reader((byte*)
						infoPtr, int.MaxValue)).asList();
				TryWriteMessage(LogLevel.Info,
					string.Format("Loaded {0} filters from [{1}] library.", filtersInfo.Count,
						dllPath));
			}
			catch
			{
				TryWriteMessage(LogLevel.Info, string.Format("Loaded [{0}] library.", dllPath));
			}
			return true;
		}


		private static void LoadLibrariesFromDir(string filtersDir, bool throwOnNoLibraryLoaded)
		{
			// A "*.dll" search pattern can also match longer extensions that begin with ".dll", so
			// the Where filter keeps only names that really end in ".dll", compared
			// case-insensitively.
			var libraries = Directory.GetFiles(filtersDir, "*.dll").Where(i => i.ToLowerInvariant().EndsWith(".dll")).ToArray();
			var libLoaded = 0;
			for (var i = 0; i < libraries.Length; ++i)
			{
				if (LoadLibrary(libraries[i]))
				{
					++libLoaded;
				}
			}

			// Throws only when the caller asks for it and not one file loaded. For example, three
			// DLLs that all fail throw here, while two failures and one success do not.
			if (libLoaded == 0
				&& throwOnNoLibraryLoaded)
			{
				throw new ApplicationException("Couldn't load any filter library.");
			}
		}

		/// <summary>
		/// Wraps a single .avcode or .avlib path in a one-item FileList and serializes it. It then
		/// passes the bytes with the first three parts of this assembly's version, for example
		/// "5.1.2".
		/// </summary>
		private static unsafe void LoadSingleAvcode(string program)
		{
			var filesList = Garmetra.Type.Env.NewData("FileList").asStruct();
			filesList["Files"].asList().Add(new Garmetra.String(program));

			var t = filesList.Type;
			var writer = new Writer();
			t.WriteDataToBinary(writer, filesList);

			// fixed pins the exported byte array so the pointer stays valid during the native
			// call. ProcessLog then throws the first error the load wrote to the log.
			fixed (byte* filesListPtr = writer.ExportData())
			{
				LoadProgramFiles(filesListPtr, Assembly.GetExecutingAssembly().GetName().Version.ToString(3));
				ProcessLog();
			}
		}

		/// <summary>
		/// Pins the serialized program bytes for the native SetProgram overload and returns its
		/// result.
		/// </summary>
		private static unsafe bool SetProgram(byte[] programData)
		{
			fixed (byte* programDataPtr = programData)
			{
				return SetProgram(programDataPtr);
			}
		}

		/// <summary>
		/// Pins a serialized FileList for the native LoadModules overload and returns its result.
		/// </summary>
		public static unsafe bool LoadModules(byte[] fileList)
		{
			fixed (byte* fileListPtr = fileList)
			{
				return LoadModules(fileListPtr);
			}
		}
		/// <summary>
		/// Loads a packaged executable: it registers the user filter libraries for the current
		/// platform, sets the embedded program, then loads the module files that exist on disk.
		/// </summary>
		private static ProgramLoadResult LoadAVExe(string avexePath)
		{
			string programPath = null;
			XmlDocument settingsXml = null;
			byte[] program = null;
			List<UserFiltersLibraryDescription> userFiltersLibraries = null;
			List<string> modules = null;
			string edition = null;
			uint? revision = null;
			AVExeExtractor.ExtractExeFile(avexePath, out program, out settingsXml, out userFiltersLibraries, out modules,
				out programPath, ref edition, ref revision);
		    if (userFiltersLibraries != null)
		    {
		        foreach (var library in userFiltersLibraries)
		        {
		            var libraryPath = string.Empty;
					var platform = OSProperties.Platform;
					// Only x64 and x86 pick a path. On any other platform the path stays empty and
					// the library is skipped.
					if (platform == Platform.x64)
					{
						libraryPath = library.Path64;
					}
					else if (platform == Platform.x86)
					{
						libraryPath = library.Path32;
					}
		            if (!string.IsNullOrEmpty(libraryPath))
		            {
		                if (File.Exists(libraryPath))
		                {
		                    // A false result, such as for a duplicate name, is ignored here. Only
		                    // a path that is set but missing on disk stops the load with an
		                    // exception.
		                    LoadLibrary(libraryPath);
		                }
		                else
		                {
		                    throw new FileNotFoundException("Couldn't find User Filter library path " + libraryPath);
		                }
		            }
		        }
		    }
			// The program is set only after every user filter library has been registered.
			SetProgram(program);

			if (modules != null)
			{
				// Missing modules are counted rather than reported. LoadModules runs only if at
				// least one listed file exists: for example, 3 listed and 3 missing skips it,
				// while 3 listed and 2 missing loads the remaining one.
				var notFoundFileCount = 0;
				var filesList = Garmetra.Type.Env.NewData("FileList").asStruct();
				foreach (var module in modules)
				{
					if (File.Exists(module))
					{
						filesList["Files"].asList().Add(new Garmetra.String(module));
					}
					else
					{
						++notFoundFileCount;
					}
				}
				if (notFoundFileCount < modules.Count)
				{
					var t = filesList.Type;
					var writer = new Garmetra.Writer();
					t.WriteDataToBinary(writer, filesList);
					LoadModules(writer.ExportData());
				}
			}

			// Throws on the first error entry logged during the load, so "Loaded program." is
			// written only when none occurred.
			ProcessLog();
			TryWriteMessage(LogLevel.Info, "Loaded program.");
			return AnythingUpdatedInLastLoadedProgram() ? ProgramLoadResult.Ok | ProgramLoadResult.Updated : ProgramLoadResult.Ok;
		}

		/// <summary>
		/// Rejects the Lite and OpenCV editions case-insensitively. It then builds one FileList
		/// with the main program first, followed by the modules, with every path resolved against
		/// the project's folder.
		/// </summary>
		private static unsafe ProgramLoadResult LoadProject(string projectPath)
		{
			var loadPath = Path.GetDirectoryName(projectPath);
			var project = AVSProject.FromXml(projectPath);
			foreach (var edition in new[] { "Lite", "OpenCV" })
			{
				if (project.Edition.ToLower() == edition.ToLower())
				{
					throw new InvalidEditionException(string.Format(
						"This project was created in {0} edition, it cannot be loaded in Macrofilter Runner Interface", edition));
				}
			}
            var filesList = Garmetra.Type.Env.NewData("FileList").asStruct();
            
			// Load main program file.
			filesList["Files"].asList().Add(new Garmetra.String(Path.Combine(loadPath, project.Program)));

			// Load modules.
			var modules = project.GetFiles(AVSProject.ProjectFileType.Module).ToList();
			if (modules != null)
			{
				for (var i = 0; i < modules.Count; ++i)
				{
					filesList["Files"].asList().Add(new Garmetra.String(Path.Combine(loadPath, modules[i])));
				}
            }
			
			// Load user filters.
			var userFilters = project.GetFiles(AVSProject.ProjectFileType.UserFilter).ToList();
			if (userFilters != null)
			{
				for (var i = 0; i < userFilters.Count; ++i)
				{
					// User filter libraries are registered before the program files are handed to
					// the native side. LoadLibrary's false result is ignored.
					LoadLibrary(Path.Combine(loadPath, userFilters[i]));
				}
			}

            var t = filesList.Type;
            var writer = new Garmetra.Writer();
            t.WriteDataToBinary(writer, filesList);

            fixed (byte* filesListPtr = writer.ExportData())
			{
				// Unlike LoadSingleAvcode, the version passed here comes from the project file
				// rather than from the assembly.
				LoadProgramFiles(filesListPtr, project.Version);
				ProcessLog();
			}
			
			var result = ProgramLoadResult.Ok;
			if (AnythingUpdatedInLastLoadedProgram())
			{
				result |= ProgramLoadResult.Updated;
			}
			return result;
		}

		#region Executor Management

		internal static void InitExecutor(ExecutorSite executorSite)
		{
			// The managed flag catches a second call in this process. The IsInitialized check
			// below also catches a native executor that is already initialized.
			if ((state & ExecutorState.Initialized) != 0)
			{
				throw new Exception("Executor is already initialized. In an application, executor may be initialized once only.");
			}
			units = new List<ExecutionUnit>();
            // dir is the folder of this assembly and is used only in the "Starting in" log
            // message.
            var uri = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
            var dir = Path.GetDirectoryName(Uri.UnescapeDataString(uri.Path));
            // Must run before the first Executor.dll call (IsInitialized below) so that the DLL is
            // found in the site directory.
            if (!SetDllDirectory(executorSite.Directory))
            {
                throw new Exception("Couldn't set up executor directory.");
			}
			try
			{
				if (IsInitialized())
				{
					throw new Exception("Executor is already initialized. In an application, executor may be initialized once only.");
				}
			}
			catch (BadImageFormatException e)
			{
				throw new BadImageFormatException(
					string.Format(
						"Couldn't load Executor.dll due to target platform mismatch.\nLibrary used: {0}\nProcess platform: {1}",
						Path.Combine(executorSite.Directory, "Executor.dll"), IntPtr.Size == 8 ? "64 bit" : "32 bit"), e);
			}
			ZENLEVIO.Common.Log.Instance.SetDirectory(executorSite.LogsDirectory);
			ZENLEVIO.Common.Log.Instance.SetWritingToFile(true);
			// The handler is attached only once, because logMessages survives Unload. A second
			// subscription would queue every log item twice.
			if (logMessages == null)
			{
				logMessages = new Queue<LogItem>();
				ZENLEVIO.Common.Log.Instance.ItemAdded += (sender, li) =>
				{
					messagesSemaphore.Wait();
					try { logMessages.Enqueue(li.LogItem); }
					finally { messagesSemaphore.Release(); }
				};
			}
			// Set before Initialize so that TryWriteMessage already writes during native startup.
			state |= ExecutorState.LogInitialized;
			TryWriteMessage(LogLevel.Info, string.Format("Starting in {0}", dir));
			// Errors logged since this moment become the details of a failed initialization.
			var startTime = DateTime.Now;
			// -2 is a general failure and -1 a licence failure. Every other return value is
			// treated as success.
			switch (Initialize())
			{
				case -2:
					var logMessage = ZENLEVIO.Common.Log.Instance.GetRecentErrors(startTime);
					Exception innerException = null;
					if (!string.IsNullOrEmpty(logMessage))
					{
						innerException = new Exception(logMessage);
					}
					throw new Exception("Cannot initialize Executor.", innerException);
				case -1:
					var licenseLogMessage = ZENLEVIO.Common.Log.Instance.GetRecentErrors(startTime);
					throw new ZENLEVIO.Common.LicenseException(string.IsNullOrEmpty(licenseLogMessage) ? "No valid license found by an executor module." : licenseLogMessage);
			}
			// Filter libraries are registered from up to four folders in this order: common, deep
			// learning (64-bit only), global, then the site's Filters folder. A name seen earlier
			// wins over later duplicates. Only the last folder throws if none of its libraries
			// load.
			state |= ExecutorState.Initialized;
			// Load libraries.
			if (Directory.Exists(executorSite.CommonUserFiltersDirectory))
			{
				LoadLibrariesFromDir(executorSite.CommonUserFiltersDirectory, false);
			}
			if (Environment.Is64BitProcess)
			{
				var dlPath = DeepLearningLocator.GetPathFromRegistry();
				if (!string.IsNullOrEmpty(dlPath))
				{
					LoadLibrariesFromDir(Path.Combine(dlPath, "Filters"), false);
				}
			}
			if (Directory.Exists(executorSite.GlobalUserFiltersDirectory))
			{
				LoadLibrariesFromDir(executorSite.GlobalUserFiltersDirectory, false);
			}
            var executableFiltersDir = Path.Combine(executorSite.Directory, "Filters");
		    if (Directory.Exists(executableFiltersDir))
		    {
                LoadLibrariesFromDir(executableFiltersDir, true);
            }
			state |= ExecutorState.FiltersLoaded;
		}

        /// <summary>
        /// Loads the file into executor. At the moment it allows for .avcode, .avlib, .avexe and .avproj path extensions.
        /// </summary>
        /// <param name="file">A path with one of the specified extensions.</param>
        /// <returns>Ok, combined with Updated if some macrofilters have been updated while loading.</returns>
        private static ProgramLoadResult Load(string file, ExecutorSite executorSite, bool skipInitialization = false)
		{
            // Path.Combine returns the second argument when it is rooted, so absolute paths pass
            // through unchanged and relative ones are resolved against the current directory.
            file = System.IO.Path.Combine(Directory.GetCurrentDirectory(), file);
            if (!File.Exists(file))
            {
                throw new ArgumentException(string.Format("Couldn't find file {0}", file));
            }
			currentProjectFile = Path.GetFileName(file);

            // skipInitialization lets a caller load into an executor that InitExecutor has already
            // set up.
            if (!skipInitialization)
            {
				InitExecutor(executorSite);
			}
			var result = ProgramLoadResult.Ok;
			// The working directory is switched to the file's folder only for the load itself, and
			// the finally block restores it even when the load throws.
			var currentDir = Directory.GetCurrentDirectory();
			var fileDir = Path.GetDirectoryName(file);
		    if (!string.IsNullOrEmpty(fileDir) && Directory.Exists(fileDir))
		    {
		        Directory.SetCurrentDirectory(fileDir);
		    }
		    try
			{
				// The extension is compared in lower case, so ".AVPROJ" is accepted. For .avcode
				// and .avlib files the result stays Ok, without the Updated check.
				switch (Path.GetExtension(file).ToLower())
				{
					case ".avcode":
					case ".avlib":
						LoadSingleAvcode(file);
						break;

					case ".avproj":
                        result = LoadProject(file);
						break;

					case ".avexe":
						result = LoadAVExe(file);
						break;

					default:
						throw new FileLoadException($"'{file}' is not a valid input format for the Macrofilter .NET Interface.");
				}
			}
			finally
			{
				Directory.SetCurrentDirectory(currentDir);
			}
			// InitProcess runs only after the program is loaded; if it fails, Load throws instead
			// of returning a result.
			state |= ExecutorState.ProgramLoaded;
            if (!InitProcess())
			{
				throw new Exception("Unable to initialize executor process.");
			}

			return result;
		}

		public static ProgramLoadResult Load(string file)
		{
			// Takes the first site whose directory exists. If none qualifies, the message explains
			// whether no variable is set at all or whether the variables point to missing folders.
			var executorSite = executorSites.FirstOrDefault(s => s.DirectoryExists);
			if (executorSite.Empty)
			{
				var messageBuilder = new StringBuilder("Couldn't locate TallaRo Executor directory");
				messageBuilder.AppendLine();
				messageBuilder.AppendLine();
				if (executorSites.Count(s => s.EnvironmentVariableExists) == 0)
				{
					messageBuilder.Append(
						"There is neither 'AVS_PROFESSIONAL_SDK5_1' (TallaRo Studio Professional) nor 'AVS_RUNTIME_PATH5_1' (TallaRo Executor) environment variable present in the system.");
				}
				else if (executorSites.Count(s => s.DirectoryExists) == 0)
				{
					messageBuilder.AppendLine("None of the directories pointed by the existing environment variables exist.");
					messageBuilder.AppendLine();
					messageBuilder.AppendLine("Detected TallaRo variables:");
					foreach (var executorUnit in executorSites.Where(s => s.EnvironmentVariableExists))
					{
						messageBuilder.AppendLine("  - " + executorUnit.EnvironmentVariable + " (" + executorUnit.Directory + ") ");
					}
					messageBuilder.AppendLine();
					messageBuilder.AppendLine("If you have recently installed one of TallaRo products, try to log out to refresh environment variables for current OS user.");
				}
				throw new Exception(messageBuilder.ToString());
			}
			return Load(file, executorSite);
		}

		public static void Unload()
		{
			// Returns without doing anything unless InitExecutor has got past the native
			// Initialize call.
			if ((state & ExecutorState.Initialized) == 0)
			{
				return;
			}
			// Cancellation is raised natively and on each executing unit before the program is
			// released, so running units are stopped first.
			SetFiltersCancellation();
			foreach (var unit in units.Where(u => u.IsExecuting))
			{
				unit.IsCancellationPending = true;
				StopExecutionUnit(unit.Id);
			}
			ReleaseProgram();
			// Libraries are removed from the executor and then freed. loadedLibs is cleared so the
			// same names can be loaded again after re-initialization.
			if ((state & ExecutorState.FiltersLoaded) > 0)
			{
				foreach (var loadedLib in loadedLibs)
				{
					RemoveLibrary(loadedLib.Key);
					LibraryLoader.FreeLibrary(loadedLib.Value);
					TryWriteMessage(LogLevel.Info, string.Format("Unloaded [{0}] library.", loadedLib.Key));
				}
				loadedLibs.Clear();
			}
			Release();

			state = ExecutorState.Uninitialized;
		}

		internal static void ProcessLogItem(LogItem logMessage, int? unitId)
		{
			// Info and warning entries give null and pass silently; error and fatal entries are
			// thrown.
			var executorException = GetExceptionFromLogEntry(logMessage, unitId);
			if (executorException != null)
			{
				throw executorException;
			}
		}

		private static void ProcessLog()
		{
			// A throw from ProcessLogItem ends the loop at the first error; the finally block
			// still releases the lock, and the remaining entries stay queued.
			messagesSemaphore.Wait();
			try
			{
				ZENLEVIO.Common.Log.Instance.Update();
				LogItem logMessage;
				while (TryDequeLogMessage(out logMessage))
				{
					ProcessLogItem(logMessage, null);
				}
			}
			finally
			{
				messagesSemaphore.Release();
			}
		}

		internal static Exception GetExceptionFromLogEntry(LogItem logMessage, int? unitId)
		{
			// Only Error and Fatal entries produce an exception.
			if (logMessage.Level != LogLevel.Error && logMessage.Level != LogLevel.Fatal)
			{
				return null;
			}
			var message = logMessage.Message;
			if (message.Contains("not found"))
			{
				message = RebuildErrorMessage(message);
			}
			// With a unit id, the native call stack for that unit is appended to the message if
			// one is available.
			if (unitId != null)
			{
				var callStackPtr = GetFullCallStack(unitId.Value);
				if (callStackPtr != IntPtr.Zero)
				{
					message += $"\r\nCall stack: {Marshal.PtrToStringUni(callStackPtr)}";
				}
			}
			switch (logMessage.Level)
			{
				case LogLevel.Error:
					return GetExceptionFromLogEntry(message);
				case LogLevel.Fatal:
					return new FatalException(message);
			}

			return null;
		}
			
		private static Exception GetExceptionFromLogEntry(string message)
		{
			// The bracketed prefix selects the exception type. A message with no known prefix
			// becomes a FatalException.
			if (message.StartsWith("[Runtime Error]"))
			{
				return new RuntimeException(message);
			}
			if (message.StartsWith("[Domain Error]"))
			{
				return new DomainException(message);
			}
			if (message.StartsWith("[IO Error]"))
			{
				return new BravaRex.IOException(message);
			}
			if (message.StartsWith("[License Error]"))
			{
				return new ZENLEVIO.Common.LicenseException(message);
			}
			if (message.StartsWith("[System Error]"))
			{
				return new BravaRex.SystemException(message);
			}
			if (message.StartsWith("[Assertion Error]"))
			{
				return new AssertionException(message);
			}
			return new FatalException(message);
		}

		/// <summary>
		/// Rewrites recognized "not found" messages. "[Runtime Error] Macrofilter 'Main' not found
		/// in Load." becomes "... Macrofilter 'Main' not found in prog.avcode." when
		/// currentProjectFile is "prog.avcode". Filter items get a text that also mentions
		/// licensing. Anything else is returned unchanged.
		/// </summary>
		private static string RebuildErrorMessage(string message)
		{
			var match = macroNotFoundRegex.Match(message);
			if (match.Success)
			{
				if (match.Groups["itemType"].Value == "Macrofilter")
				{
					return string.Format("{0} Macrofilter '{1}' not found in {2}.", match.Groups["errorType"].Value,
						match.Groups["itemName"].Value, currentProjectFile);
				}
				else if (match.Groups["itemType"].Value == "Filter")
				{
					return string.Format("{0} Filter '{1}' does not exist or there is no valid license for it.",
						match.Groups["errorType"].Value, match.Groups["itemName"].Value);
				}
			}
			return message;
		}

		#endregion

		public static string ExecutorAssembliesDirectory
		{
			get
			{
				// Uses the same first-existing-directory rule as Load.
				return executorSites.FirstOrDefault(s => s.DirectoryExists).Directory;
			}
		}

		/// <summary>
		/// Gets or sets whether diagnostic mode is on.
		/// </summary>
		public static bool DiagnosticMode
		{
			get { return IsDiagnosticMode(); }
			set
			{
				SetDiagnosticMode(value);
				// Draining the log right away turns an error raised by the mode change into an
				// exception at this point.
				ProcessLog();
			}
		}

		/// <summary>
		/// Cancels all executing units.
		/// </summary>
		public static void Exit()
		{
			// Unlike Unload, this only raises cancellation flags. It does not stop units or
			// release the program.
			foreach (var unit in units)
			{
				unit.IsCancellationPending = true;
			}
			SetFiltersCancellation();
		}

		/// <summary>
		/// Prepares macrofilter for execution.
		/// </summary>
		/// <param name="macroName">Main macro name.</param>
		public static int InitMacro(string macroName)
		{
			// The unit is registered before ProcessLog runs, so it stays in units even when
			// ProcessLog throws for this macro.
			var unitId = CreateExecutionUnit(macroName);
			units.Add(new ExecutionUnit(unitId, macroName));
			ProcessLog();
			return unitId;
		}

		public static void ReinitMacro(int unitId)
		{
			var unit = units.Where(u => u.Id == unitId).FirstOrDefault();
			if (unit == null)
			{
				throw new ArgumentException($"The execution unit {unitId} has not been registered.");
			}
			// A unit that is executing is left as it is. Otherwise the native cancellation flag is
			// cleared first, so the reinitialized unit does not start out cancelled.
			if (!unit.IsExecuting)
			{
				ResetFiltersCancellation();
				if (!ReinitExecutionUnit(unitId))
				{
					throw new ApplicationException("Unable to reinitialize macrofilter '" + unit.MacroName + "'.");
				}
			}
		}

		public static void Execute(int unitId)
		{
			var unit = units.Where(u => u.Id == unitId).FirstOrDefault();
			if (unit == null)
			{
				throw new ArgumentException($"The execution unit {unitId} has not been registered.");
			}
			if (unit.IsExecuting)
			{
				throw new ArgumentException("The " + unit.MacroName + " is already executing. There can be only one execution thread for each macrofilter.");
			}
			// Entries queued before this run are dropped, so errors reported during it belong to
			// this unit.
			try
			{
				messagesSemaphore.Wait();
				logMessages.Clear();
			}
			finally
			{
				messagesSemaphore.Release();
			}
			unit.Execute();
		}

		/// <summary>
		/// Writes message to log file. Nothing is written if the log was not initialized yet.
		/// </summary>
		/// <param name="logLevel">Report severity level.</param>
		/// <param name="message">Message.</param>
		/// <returns>True on success, otherwise false.</returns>
		public static bool TryWriteMessage(LogLevel logLevel, string message)
		{
			// Returns false without writing until InitExecutor has set LogInitialized, and
			// otherwise returns the log's own result.
			return ((state & ExecutorState.LogInitialized) > 0) && ZENLEVIO.Common.Log.Instance.WriteMessage(logLevel, message, null);
		}

		/// <summary>
		/// Takes no lock itself, so callers must hold messagesSemaphore.
		/// </summary>
		internal static bool TryDequeLogMessage(out LogItem item)
		{
			if (logMessages.Any())
			{
				item = logMessages.Dequeue();
				return true;
			}
			item = null;
			return false;
		}

		/// <summary>
		/// The type definition callback uses the cdecl convention; GetFunctionsInfoDelegate below
		/// has no attribute and so uses the platform default.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		private delegate IntPtr GetTypeDefinitionFileNameDelegate();

		private delegate IntPtr GetFunctionsInfoDelegate();
	}
}
