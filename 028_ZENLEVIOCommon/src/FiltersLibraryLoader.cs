using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using TallaRo;

namespace ZENLEVIO.Common
{
  /// <summary>
  /// Helper static class for loading and unloading filter libraries.
  /// </summary>
  public static class FiltersLibraryLoader
  {
    #region Structures, delegates, events, etc.

    /// <summary>
    /// Delegate definition for getting library's display name function.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate IntPtr GetDisplayNameDelegate();

    /// <summary>
    /// Signature of the optional TypeDefinitionFileName export. It returns a pointer to a UTF-16
    /// string, or null when the library has none.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate IntPtr GetTypeDefinitionFileNameDelegate();

    /// <summary>
    /// Delegate definition for library loaded event.
    /// </summary>
    /// <param name="sender">sender of the event</param>
    /// <param name="e">event data</param>
    public delegate void LibraryLoadedEventHandler(object sender, LibraryLoadedEventArgs e);

    /// <summary>
    /// Delegate definition for library before unload event.
    /// </summary>
    /// <param name="sender">sender of the event</param>
    /// <param name="e">event data</param>
    public delegate void LibraryEventHandler(object sender, LibraryEventArgs e);

    /// <summary>
    /// Information about library handle and function references.
    /// </summary>
    private struct LoadedLibrary
    {
      public IntPtr handle;
      public Library functions;
      public string fullPath;
      public string displayName;
      public bool localUserFiltersLibrary;
      public string typeDefinitionFilePath;
      public UserFiltersLibraryDescription infoFromAvproj;
    }

    /// <summary>
    /// Information about the library event.
    /// </summary>
    public class LibraryEventArgs : EventArgs
    {
      /// <summary>
      /// Name of the library.
      /// </summary>
      public string LibraryName { get; internal set; }

      /// <summary>
      /// Handle of the library module in the Windows OS.
      /// </summary>
      public IntPtr LibraryHandle { get; internal set; }

      /// <summary>
      /// Library function pointers.
      /// </summary>
      public Library LibraryFunctions { get; internal set; }

      /// <summary>
      /// Directory from which the library was loaded.
      /// </summary>
      public string LibrarySourceDirectory { get; internal set; }

      /// <summary>
      /// Full path of the library.
      /// </summary>
      public string LibraryFullPath { get; internal set; }

      /// <summary>
      /// True if this is local user filters library.
      /// </summary>
      public bool LocalUserFiltersLibrary { get; internal set; }

      /// <summary>
      /// Description of the library from the .avproj file. If the library was loaded independently (not through .avproj file),
      /// the property is an empty object.
      /// </summary>
      public UserFiltersLibraryDescription InfoFromAvproj { get; internal set; }

      /// <summary>
      /// True iff the library is loaded as part of .avproj file loading.
      /// </summary>
      public bool LoadingAvprojInProgress { get; internal set; }
    }

    /// <summary>
    /// Information about the library loaded event.
    /// </summary>
    public class LibraryLoadedEventArgs : LibraryEventArgs
    {
      /// <summary>
      /// Flag indicating whether the library has been loaded successfully.
      /// By default set to true. If set to false in event handler,
      /// the ongoing library loading will be aborted immediately.
      /// </summary>
      public bool LibraryLoadedOK { get; set; }
    }

    #endregion

    private static readonly Dictionary<string, LoadedLibrary> LoadedLibraries = new Dictionary<string, LoadedLibrary>();

    /// <summary>
    /// Event registered when a library has been loaded. Fired before resolving types and creating filter libraries.
    /// </summary>
    public static event LibraryLoadedEventHandler LibraryLoaded;

    /// <summary>
    /// Event registered before a library is being unloaded.
    /// </summary>
    public static event LibraryEventHandler BeforeLibraryUnload;

    #region DLL calls

    [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
    private static extern IntPtr LoadLibrary(string fileName);

    [DllImport("kernel32.dll")]
    private static extern void FreeLibrary(IntPtr handle);

    [DllImport("kernel32.dll", SetLastError = true)]
    private static extern IntPtr GetProcAddress(IntPtr handle, string procName);

    [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
    private static extern bool SetDllDirectory(string lpPathName);

    /// <summary>
    /// Load function pointers from the library dll file.
    /// </summary>
    /// <param name="handle">loaded library module handle</param>
    /// <returns>structure with function pointers</returns>
    private static Library GetLibraryFunctionsFromDll(IntPtr handle)
    {
      Library functions;

      functions.fInitialize = GetLibraryFunction(handle, "Initialize", false);
      functions.fGetEdition = GetLibraryFunction(handle, "GetEdition", true);
      functions.fFiltersInfo = GetLibraryFunction(handle, "FiltersInfo", false);
      functions.fFinalize = GetLibraryFunction(handle, "Finalize", false);
      functions.fResetLibrary = GetLibraryFunction(handle, "ResetLibrary", true);
      functions.fAddType = GetLibraryFunction(handle, "AddType", true);
      functions.fRemoveUserTypes = GetLibraryFunction(handle, "RemoveUserTypes", true);
      functions.fTypeDefinitionFileName = GetLibraryFunction(handle, "TypeDefinitionFileName", true);
      functions.fCreate = GetLibraryFunction(handle, "Create", false);
      functions.fDelete = GetLibraryFunction(handle, "Delete", false);
      functions.fSetInputStream = GetLibraryFunction(handle, "SetInputStream", false);
      functions.fGetOutputStream = GetLibraryFunction(handle, "GetOutputStream", false);
      functions.fReset = GetLibraryFunction(handle, "Reset", true);
      functions.fSetTypeParam = GetLibraryFunction(handle, "SetTypeParam", false);
      functions.fTryReleaseOutputBlobs = GetLibraryFunction(handle, "TryReleaseOutputBlobs", true);
      functions.fDoesOutputHaveFlagSpace = GetLibraryFunction(handle, "DoesOutputHaveFlagSpace", true);
      functions.fGetErrorType = GetLibraryFunction(handle, "GetErrorType", true);
      functions.fInvoke = GetLibraryFunction(handle, "Invoke", false);
      functions.fInit = GetLibraryFunction(handle, "Init", false);
      functions.fStop = GetLibraryFunction(handle, "Stop", false);
      functions.fRelease = GetLibraryFunction(handle, "Release", true);
      // GetProcAddress is called directly here, so a missing ProgramExecutionStopped export leaves
      // a zero pointer instead of throwing.
      functions.fProgramExecutionStopped =
        GetProcAddress(handle, "ProgramExecutionStopped"); // do not throw if not present
      functions.fExecutionDiagnosticMode = GetLibraryFunction(handle, "IsExecutionDiagnosticMode", false);
      functions.fSetFilterCancellationFlag = GetLibraryFunction(handle, "SetFilterCancellationFlag", true);
      functions.fSetExecutionDiagnosticMode = GetLibraryFunction(handle, "SetExecutionDiagnosticMode", false);
      functions.fSetReversedEnumerationDirection = GetLibraryFunction(handle, "SetExecutionReversedEnumerationDirection", true);
      functions.fSetErrorThrowingOnAssertion = GetLibraryFunction(handle, "SetAssertionErrorThrowingMode", true);
      functions.fIsErrorThrowingOnAssertion = GetLibraryFunction(handle, "IsErrorThrowingOnAssertion", true);

      // A present Reset export marks a library built for the older interface, so loading stops
      // here. This runs after every other export is resolved, so a library that is both old and
      // missing a required export fails with EntryPointNotFoundException first.
      if (functions.fReset != IntPtr.Zero)
      {
        throw new InvalidOperationException(
          "Library is prepared for older version of WelreVio (with Reset function present).");
      }

      return functions;
    }

    #endregion


    /// <summary>
    /// Returns display name of the specified library. If the library is not loaded or has no display name
    /// the original fileName is returned.
    /// </summary>
    /// <param name="libraryName">library name to return display name for</param>
    /// <returns>display name of the library</returns>
    public static string GetLibraryDisplayName(string libraryName)
    {
      LoadedLibrary lib;
      // The lookup uses the name as given and is not lower-cased, so a mixed-case name misses and
      // is returned unchanged.
      if (LoadedLibraries.TryGetValue(libraryName, out lib))
        return lib.displayName;

      return libraryName;
    }

    /// <summary>
    /// Checks whether some other library with the same name is loaded.
    /// </summary>
    /// <param name="libraryNameWithExtension">Library file name with extension</param>
    /// <returns>true if library checked is allowed to be loaded, false otherwise</returns>
    public static bool IsLibraryAllowedToBeLoaded(string libraryNameWithExtension)
    {
      return !IsLibaryLoaded(libraryNameWithExtension);
    }

    /// <summary>
    /// Checks whether a library with specified name and extension is loaded.
    /// </summary>
    /// <param name="libraryNameWithExtension">Library file name with extension</param>
    /// <returns>true if library is loaded, false otherwise</returns>
    public static bool IsLibaryLoaded(string libraryNameWithExtension)
    {
      // The name is lower-cased to match the dictionary keys built in LoadLibraryFrom. A null
      // argument throws NullReferenceException.
      return LoadedLibraries.ContainsKey(libraryNameWithExtension.ToLowerInvariant());
    }

    /// <summary>
    /// Get library function included in the DLL. Optionally do not throw if not present.
    /// </summary>
    /// <param name="handle"></param>
    /// <param name="name"></param>
    /// <param name="ignoreError"></param>
    /// <returns></returns>
    private static IntPtr GetLibraryFunction(IntPtr handle, string name, bool ignoreError = false)
    {
      IntPtr result = GetProcAddress(handle, name);
      if (result == IntPtr.Zero && !ignoreError)
        throw new EntryPointNotFoundException(string.Format("Public export function \"{0}\" not found.", name));
      return result;
    }

    /// <summary>
    /// Gets a full path to the local directory for caching loaded libraries.
    /// </summary>
    /// <returns>full path to the cache directory</returns>
    private static string GetLibraryCachePath()
    {
      // The cache directory must be set through SetLoadedLibraryCacheDirectory before any load
      // with copyLocal. The directory is created on first use.
      if (string.IsNullOrEmpty(_libraryCachePath))
        throw new InvalidOperationException("Loaded library cache directory path not set in repository library loader.");
      try
      {
        if (!Directory.Exists(_libraryCachePath))
          Directory.CreateDirectory(_libraryCachePath);
      }
      catch (Exception ex)
      {
        throw new IOException("Unable to create local loaded libraries cache directory. " + ex.Message, ex);
      }

      return _libraryCachePath;
    }

    /// <summary>
    /// Directory path used for caching loaded libraries. Needs to be the same throughout all conputer programs using these libraries.
    /// </summary>
    private static string _libraryCachePath;

    /// <summary>
    /// Sets the directory used for caching loaded libraries.
    /// </summary>
    /// <param name="path">path to the cache directory</param>
    public static void SetLoadedLibraryCacheDirectory(string path)
    {
      if ((string.IsNullOrEmpty(path)) || (!Path.IsPathRooted(path)))
        throw new ArgumentException("Invalid loaded library cache path specified.");

      // Only trailing backslashes are trimmed, and a non-rooted or empty path is rejected.
      _libraryCachePath = path.TrimEnd(Path.DirectorySeparatorChar);
    }

    /// <summary>
    /// Load a library from specified path.
    /// </summary>
    /// <param name="sourceFileFullPath">tull path to the library file.</param>
    /// <param name="globalUserFiltersLibrary">True if this is a global user filter library (loaded automatically)</param>
    /// <param name="localUserFiltersLibrary">True if this is a local user filter library (loaded from avproj)</param>
    /// <param name="copyLocal">indicates whether the library should be copied to a local directory before being loaded</param>
    /// <param name="infoFromAvproj">Structure copied from the avproj file. UserFiltersLibraryDescription.Empty should be used if the library is not loaded from avproj.</param>
    /// <param name="loadingAvprojInProgress">True iff the library is loaded as part of .avproj file loading.</param>
    /// <returns>True if the library has been loaded to the stream processing engine, false otherwise</returns>
    public static bool LoadLibraryFrom(string sourceFileFullPath, bool globalUserFiltersLibrary, bool localUserFiltersLibrary, bool copyLocal, UserFiltersLibraryDescription infoFromAvproj, bool loadingAvprojInProgress = false)
    {
      string libraryName = Path.GetFileName(sourceFileFullPath);

      // we use lower case as ids for avoiding collisions when same library is loaded from different places (e.g., two different avl installations)
      libraryName = string.IsNullOrEmpty(libraryName) ? string.Empty : libraryName.ToLowerInvariant();

      // Only one library per file name may be loaded, regardless of its directory. For example,
      // loading C:\A\f.dll and then D:\B\F.DLL throws on the second call.
      if (LoadedLibraries.ContainsKey(libraryName))
        throw new IOException(Translator.Tr("Library {0} has already been loaded.", libraryName));

      string libraryFileToLoad = sourceFileFullPath;
      if (copyLocal)
      {
        bool copyNeeded = true;

        var libraryCopyFileName = Path.Combine(GetLibraryCachePath(), libraryName);

        if (File.Exists(libraryCopyFileName))
        {
          // Library with the same name has been copied into the same cache directory.
          DateTime sourceFileLastWrite = File.GetLastWriteTime(sourceFileFullPath);
          // The copy is reused only when its last-write time matches the source exactly, so any
          // change to the source triggers a fresh copy. File.Copy normally preserves the source
          // timestamp on the copy, which is what lets this comparison succeed on later loads.
          if (File.GetLastWriteTime(libraryCopyFileName).CompareTo(sourceFileLastWrite) == 0)
          {
            // Orginal and copy have both the same name and timestamp.
            // We assume that they are the same file so that there is no need to copy.
            copyNeeded = false;
          }
        }

        if (copyNeeded)
        {
          // First copy to a cache path to avoid issues with locking the original files
          try { File.Copy(sourceFileFullPath, libraryCopyFileName, true); }
          catch (Exception ex) { throw new IOException(string.Format(Translator.Tr("Unable to load filter library \"{0}\". {1}"), sourceFileFullPath, ex.Message)); }
        }

        libraryFileToLoad = libraryCopyFileName;
      }

      string pathToRestore = null;
      if ((localUserFiltersLibrary) || (globalUserFiltersLibrary))
      {
        // Directory containing the DLL being loaded has to be set before loading a user filter library in order to be able 
        // to find all its dependency DLLs which are locally delivered together with the user filters library.
        SetDllDirectory("");

        // Also add AVL dir, so that the user can load libs from AVL dir, e.g. libraries typically included in AVL installation
        // such as OpenCV Filters, Tensorflow Filters, etc
        SetLoadDllsAlsoFromAvlDirectory();
        // This captures Path as it was before any directory was appended. The Deps call below
        // returns the already-modified Path, so it only becomes the restore value when this call
        // returned null.
        pathToRestore = AddDllDirectoryToPath(sourceFileFullPath);
      }

      // Load the dependency to system runtime DLLs
      string platform = (IntPtr.Size == 4) ? "Win32" : "x64";
      // The Deps directory sits next to the library's folder and is named after the process
      // bitness. For example, a 64-bit process loading C:\Libs\Bin\A.dll adds
      // C:\Libs\Bin\..\Deps_x64\. The path is derived from the source location, not the cache
      // copy, so dependencies resolve even when the DLL itself was copied.
      var temporaryDllDir = AddDllDirectoryToPath(Path.Combine(Path.GetDirectoryName(sourceFileFullPath), @"..\Deps_" + platform + @"\"));
      if (string.IsNullOrEmpty(pathToRestore))
        pathToRestore = temporaryDllDir;
      var handle = IntPtr.Zero;
      var loadError = 0;
      try
      {
        handle = LoadLibrary(libraryFileToLoad);
        loadError = Marshal.GetLastWin32Error();
      }
      finally
      {
        // The finally block always clears the directory set by SetDllDirectory, even when
        // LoadLibrary throws, so later loads in the process do not search the user library or AVL
        // directory. Path is restored to the value saved by the first AddDllDirectoryToPath call
        // that actually changed it, which also removes the Deps directory added afterwards.
        if (pathToRestore != null)
          Environment.SetEnvironmentVariable("Path", pathToRestore);
        SetDllDirectory(null);
      }

      if (handle == IntPtr.Zero)
      {
        // GetLastWin32Error is read right after LoadLibrary, before the cleanup and the bitness
        // analysis below run, because those calls could overwrite the thread's last error.
        var ex = new Win32Exception(loadError);

        // Check bitness problems
        bool? libIs64bit = null;
        bool? loaderIs64bit = null;
        string avlVerReq = "";
        // Analysis failures are swallowed, so a file that cannot be parsed simply skips the
        // bitness and version checks. The load then ends with the generic Win32 error thrown
        // below.
        try
        {
          libIs64bit = DllBitsAnalyzer.IsUnmanagedDll64Bit(libraryFileToLoad);
          loaderIs64bit = PlatformInfo.Is64BitOperatingSystem && !PlatformInfo.IsWow64_32bitProcess();
          avlVerReq = DllBitsAnalyzer.GetAVLRequirement(libraryFileToLoad);
        }
        catch { }

        // A bitness mismatch is logged and returns false instead of throwing, so callers such as
        // LoadLibrariesFromDirectory simply skip the file.
        if (libIs64bit != null && loaderIs64bit != null)
        {
          // Check bitness issues
          if (libIs64bit.Value && loaderIs64bit.Value == false)
          {
            string bitnessMsg = string.Format(Translator.Tr("Unable to load 64-bit library \"{0}\" to 32-bit application."), libraryFileToLoad);
            Log.Instance.WriteMessage(LogLevel.Info, bitnessMsg);
            return false;
          }
          else
            if (libIs64bit.Value == false && loaderIs64bit.Value)
          {
            string bitnessMsg = string.Format(Translator.Tr("Unable to load 32-bit library \"{0}\" to 64-bit application."), libraryFileToLoad);
            Log.Instance.WriteMessage(LogLevel.Info, bitnessMsg);
            return false;
          }
        }

        if (!string.IsNullOrEmpty(avlVerReq))
        {
          // The running version is compared using three parts (major.minor.build), so the
          // library's requirement must match that string exactly.
          string curAvlVer = Assembly.GetExecutingAssembly().GetName().Version.ToString(3);
          if (avlVerReq != curAvlVer)
          {
            throw new IOException(Environment.NewLine + Environment.NewLine + Translator.Tr("The library was compiled for use in WelreVio {0}, cannot load it in {1} version.", avlVerReq, curAvlVer));
          }
        }

        // Check caused by missing dependencies
        string possibleCauses = string.Empty;
        if (ex.NativeErrorCode == 127 /*"The specified procedure could not be found."*/ || ex.NativeErrorCode == 128)
        {
          possibleCauses = string.Format("\r\n\r\n{0}\r\n{1}\r\n{2}", Translator.Tr("Possible causes of this exception include but are not limited to:"),
            Translator.Tr("    - missing Microsoft Visual C++ Redistributable package in a proper edition and bitness,"),
            Translator.Tr("    - using a User Filter library compiled against a different version of WelreVio."));
        }

        throw new IOException(string.Format("{0} {1}{2}", Translator.Tr("Win32 error:"), ex.Message, possibleCauses));
      }

      // stop iff:
      // - has less exports
      // - needed export not found
      var loadLib = new LoadedLibrary();
      // The handle must be freed on every failure path from this point on. Missing required
      // exports, an exception from the type-definition call, and rejection by Executor all release
      // it before leaving.
      try
      {
        loadLib.handle = handle;
        loadLib.functions = GetLibraryFunctionsFromDll(handle);
        loadLib.fullPath = sourceFileFullPath;
        loadLib.infoFromAvproj = infoFromAvproj;
        loadLib.localUserFiltersLibrary = localUserFiltersLibrary;
        loadLib.typeDefinitionFilePath = string.Empty;

        if (loadLib.functions.fTypeDefinitionFileName != IntPtr.Zero)
        {
          var methodPtr = (GetTypeDefinitionFileNameDelegate)Marshal.GetDelegateForFunctionPointer(loadLib.functions.fTypeDefinitionFileName, typeof(GetTypeDefinitionFileNameDelegate));
          var resultPtr = methodPtr();
          if (resultPtr != IntPtr.Zero)
          {
            string tddPath = Marshal.PtrToStringUni(resultPtr);
            var fileInfo = new FileInfo(sourceFileFullPath);

            // The type definition path returned by the library is resolved against the source
            // file's directory, not the cache directory.
            if (!string.IsNullOrEmpty(tddPath) && fileInfo.Directory != null)
            {
              string fullPath = Path.Combine(fileInfo.Directory.FullName, tddPath);
              loadLib.typeDefinitionFilePath = fullPath;
            }
          }
        }

        // add library to the executor
        if (!Executor.AddLibrary(libraryName, loadLib.typeDefinitionFilePath, ref loadLib.functions))
        {
          FreeLibrary(handle);
          Log.Instance.WriteMessage(LogLevel.Error, Translator.Tr("Unable to load filters library \"{0}\".", libraryName));
          return false;
        }
      }
      catch
      {
        FreeLibrary(handle);
        throw;
      }

      // get display name
      try
      {
        var sym = GetProcAddress(loadLib.handle, "GetDisplayName");
        if (sym == IntPtr.Zero)
          loadLib.displayName = libraryName;
        else
        {
          var methodPtr = (GetDisplayNameDelegate)Marshal.GetDelegateForFunctionPointer(sym, typeof(GetDisplayNameDelegate));
          loadLib.displayName = Marshal.PtrToStringAnsi(methodPtr());
        }
      }
      catch
      {
        loadLib.displayName = libraryName;
      }
      // The entry is registered before the LibraryLoaded event fires, because
      // UnloadLibraryFrom(string) finds libraries by searching this dictionary for the path. If
      // this line came after the event, a rejected library could not be unloaded and its handle
      // would leak.
      LoadedLibraries.Add(libraryName, loadLib);

      // send event after the library has been loaded and added to Executor
      bool loadedOK = false;
      // LoadedLibraryOK starts true, and a handler can set it to false to reject the library. If a
      // handler throws, loadedOK stays false and the finally block unloads the library before the
      // exception propagates. Note that the method still returns true when a handler rejects the
      // library, even though the library has already been unloaded.
      try { loadedOK = OnLibraryLoaded(libraryName, Path.GetDirectoryName(sourceFileFullPath), loadLib, loadingAvprojInProgress); }
      finally
      {
        if (!loadedOK)
          UnloadLibraryFrom(loadLib.fullPath);
      }

      return true;
    }

    /// <summary>
    /// Adds path to the directory containing the given file, so that its dependencies are looked up there (first).
    /// </summary>
    /// <param name="dllFileName"></param>
    /// <returns>The path setting of the environment, or null if there was no need to set it.</returns>
    private static string AddDllDirectoryToPath(string dllFileName)
    {
      try
      {
        string dllDir = Path.GetDirectoryName(dllFileName);
        if (!Directory.Exists(dllDir))
          return null;

        // Add this directory to PATH environment variable. This will help find the dependencies of our library.
        string currentPath = Environment.GetEnvironmentVariable("Path");
        if (!string.IsNullOrEmpty(currentPath))
        {
          // If the directory is already on Path, null is returned, which tells the caller there is
          // nothing to restore.
          if (currentPath.Split(Path.PathSeparator).Contains(dllDir, StringComparer.OrdinalIgnoreCase))
            return null;
        }
        else
        {
          currentPath = string.Empty;
        }

        // The directory is appended to the end, so it is searched after every existing Path entry.
        // For example, "C:\X" becomes "C:\X;D:\Lib;".
        string newPath = currentPath + ";" + dllDir + ";";
        Environment.SetEnvironmentVariable("Path", newPath);

        // This returns the Path value from before the change, so the caller can put it back.
        return currentPath;
      }
      catch (Exception)
      {
        return null;
      }
    }

    private static void SetLoadDllsAlsoFromAvlDirectory()
    {
      if (!IsAvlInstalled())
        return;

      var avlBinDir = GetAvlBinDirectory();
      if (!string.IsNullOrEmpty(avlBinDir))
      {
        SetDllDirectory(avlBinDir);
      }
    }

    /// <summary>
    /// Returns AVL bin directory path or null if no environment variable present (that is AVL not installed).
    /// </summary>
    /// <returns></returns>
    private static string GetAvlBinDirectory()
    {
      var thisVersion = typeof(FiltersLibraryLoader).Assembly.GetName().Version;
      // A build number of 1000 or above selects the "_T" suffix; otherwise the suffix is
      // major_minor. For example, version 4.11.x reads AVL_PATH4_11, and any build at 1000 or
      // above reads AVL_PATH_T.
      string verStr = (thisVersion.Build >= 1000) ? "_T" : string.Format("{0}_{1}", thisVersion.Major, thisVersion.Minor);

      string avlPath = Environment.GetEnvironmentVariable("AVL_PATH" + verStr);
      if (string.IsNullOrEmpty(avlPath))
        return null;

      // The x64 bin folder is always used, whatever the bitness of the process.
      return avlPath + "\\bin\\x64";
    }

    /// <summary>
    /// AVL is installed iff it's environment variable is present.
    /// </summary>
    /// <returns></returns>
    private static bool IsAvlInstalled()
    {
      return !string.IsNullOrEmpty(GetAvlBinDirectory());
    }

    /// <summary>
    /// Loads a single user filters library from file.
    /// </summary>
    /// <param name="dllFullPath">Path to the library file.</param>
    /// <param name="infoFromAvproj">Structure copied from the avproj file. Pass UserFiltersLibraryDescription.Empty if the library has been loaded user user request rather than from avproj file.</param>
    /// <param name="loadingAvprojInProgress">True iff the library is loaded as part of .avproj file loading.</param>
    /// <param name="copyLocal">Whether the library should be copied to local directory before being loaded.</param>
    /// <returns></returns>
    public static bool LoadLocalUserFiltersLibraryFromFile(string dllFullPath, UserFiltersLibraryDescription infoFromAvproj, bool loadingAvprojInProgress, bool copyLocal)
    {
      try
      {
        return LoadLibraryFrom(dllFullPath, globalUserFiltersLibrary: false, localUserFiltersLibrary: true, copyLocal: copyLocal, infoFromAvproj: infoFromAvproj, loadingAvprojInProgress: loadingAvprojInProgress);
      }
      catch (Exception ex)
      {
        string erMsg = string.Format(Translator.Tr("Unable to load filter library \"{0}\". {1}"), dllFullPath, ex.Message);
        Log.Instance.WriteMessage(LogLevel.Error, erMsg);
        // The original exception is wrapped only through its message; the original stack trace and
        // type are not kept.
        throw new Exception(erMsg);
      }
    }

    /// <summary>
    /// Loads all user filters' libraries from the specified directory.
    /// </summary>
    /// <param name="directoryPath">absolute path to the directory</param>
    /// <param name="globalUserFiltersLibrary">True if this is a global user filter library (loaded automatically)</param>
    /// <param name="copyLocal">indicates whether the libraries should be copied to a local directory before being loaded</param>
    /// <returns>true if at least one library has been loaded, false otherwise</returns>
    public static bool LoadLibrariesFromDirectory(string directoryPath, bool globalUserFiltersLibrary, bool copyLocal)
    {
      var ok = false;
      if (!Directory.Exists(directoryPath))
        return false;

      // The extra EndsWith filter drops matches from the "*.dll" pattern whose extension only
      // begins with ".dll", which the Windows search can return. For example, "a.dll_old" is
      // excluded.
      foreach (string dllLibrary in Directory.GetFiles(directoryPath, "*.dll", SearchOption.TopDirectoryOnly).Where((i) => i.ToLowerInvariant().EndsWith(".dll")).ToArray())
      {
        // Each file is loaded in its own try block, so one failing library is logged and the rest
        // of the folder still loads.
        try
        {
          if (LoadLibraryFrom(dllLibrary, globalUserFiltersLibrary, localUserFiltersLibrary: false, copyLocal: copyLocal, infoFromAvproj: UserFiltersLibraryDescription.Empty))
            ok = true;
        }
        catch (Exception ex)
        {
          string erMsg = string.Format(Translator.Tr("Unable to load filter library \"{0}\". {1}"), dllLibrary, ex.Message);
          Log.Instance.WriteMessage(LogLevel.Error, erMsg);
        }
      }

      return ok;
    }

    /// <summary>
    /// Unloads all local user filters' libraries. Returns true if at least one libray has been unloaded.
    /// </summary>
    /// <returns>true if at least one library has been unloaded, false otherwise</returns>
    public static bool UnloadLocalUserFiltersLibraries()
    {
      // The program is released before any library is freed, so nothing that is still executing
      // refers to code being unloaded.
      Executor.ReleaseProgram();

      // ToList takes a snapshot of the matching entries, because UnloadLibraryFrom removes entries
      // from LoadedLibraries while the loop runs.
      var userLibs = LoadedLibraries.Where((lib) => lib.Value.localUserFiltersLibrary).ToList();
      var ok = false;
      if (userLibs.Any())
      {
        foreach (var lib in userLibs)
        {
          UnloadLibraryFrom(lib);
          ok = true;
        }
      }

      return ok;
    }

    /// <summary>
    /// Loads all local user filters' libraries from files gathered in the AVProj file.
    /// </summary>
    /// <param name="avprojDirectory">directory path where AVProj file is placed</param>
    /// <param name="copyLocal">copy local dll before loading</param>
    /// <param name="librariesFromAvproj">list of local user filter libraries' dll names</param>
    /// <param name="loadingResults">Returned result of loading individual libraries</param>
    /// <returns>true if at least one library has been loaded, false otherwise</returns>
    public static bool LoadLocalUserFilterLibraries(string avprojDirectory, bool copyLocal, List<UserFiltersLibraryDescription> librariesFromAvproj, out Dictionary<UserFiltersLibraryDescription, bool> loadingResults)
    {
      var ok = false;
      loadingResults = new Dictionary<UserFiltersLibraryDescription, bool>();

      if ((avprojDirectory != null) && (librariesFromAvproj != null))
      {
        foreach (var libDesc in librariesFromAvproj)
        {
          var fullPath = Path.Combine(avprojDirectory, libDesc.Path64);
          fullPath = Path.GetFullPath(fullPath);

          // A missing file aborts the whole loop by throwing, so libraries listed later are not
          // attempted and loadingResults holds only the earlier entries.
          if (!File.Exists(fullPath))
          {
            string message = "Cannot load user filter library from location '" + fullPath + "'. The file does not exist.";
            Log.Warning(message);
            throw new FileNotFoundException(message);
          }

          bool loadedLocally = false;
          loadedLocally = LoadLocalUserFiltersLibraryFromFile(fullPath, libDesc, loadingAvprojInProgress: true, copyLocal: copyLocal);

          if (loadedLocally)
            ok = true;

          // Adding the same description twice throws ArgumentException.
          loadingResults.Add(libDesc, loadedLocally);
        }
      }

      return ok;
    }

    /// <summary>
    /// Unloads all filter libraries.
    /// </summary>
    public static void UnloadAll()
    {
      // ToList takes a snapshot because each unload removes its entry from the dictionary during
      // the loop.
      foreach (var lib in LoadedLibraries.ToList())
        UnloadLibraryFrom(lib);

      LoadedLibraries.Clear();
    }

    /// <summary>
    /// Unloads a library loaded from the specified path.
    /// </summary>
    /// <param name="libraryFileFullPath">full path to the library file</param>
    /// <returns>true if the library has been unloaded, false otherwise</returns>
    public static bool UnloadLibraryFrom(string libraryFileFullPath)
    {
      foreach (var lib in LoadedLibraries)
      {
        if (string.Equals(lib.Value.fullPath, libraryFileFullPath, StringComparison.OrdinalIgnoreCase))
        {
          // Returning immediately after the unload is required, because the dictionary being
          // enumerated has just been modified. Continuing the foreach would throw.
          UnloadLibraryFrom(lib);
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Unloads the specified library and removes it from the collection of loaded libraries.
    /// The function does not check the library name.
    /// </summary>
    /// <param name="lib">library to unload</param>
    private static void UnloadLibraryFrom(KeyValuePair<string, LoadedLibrary> lib)
    {
      // The event fires while the handle and function pointers are still valid, so handlers can
      // still call into the library. After that, the program is released and the library is
      // removed from Executor before FreeLibrary unmaps the code.
      OnBeforeLibraryUnload(lib.Key, lib.Value);

      Executor.ReleaseProgram();
      Executor.RemoveLibrary(lib.Key);

      FreeLibrary(lib.Value.handle);

      LoadedLibraries.Remove(lib.Key);
    }

    /// <summary>
    /// Fires BeforeLibraryUnload event.
    /// </summary>
    private static void OnBeforeLibraryUnload(string libraryFileName, LoadedLibrary library)
    {
      if (BeforeLibraryUnload != null)
      {
        var eventData = new LibraryEventArgs
        {
          LibraryName = libraryFileName,
          LibraryHandle = library.handle,
          LibraryFunctions = library.functions,
          LibrarySourceDirectory = Path.GetDirectoryName(library.fullPath),
          LibraryFullPath = library.fullPath,
          InfoFromAvproj = library.infoFromAvproj,
          LoadingAvprojInProgress = false
        };

        BeforeLibraryUnload(null, eventData);
      }
    }

    /// <summary>
    /// Fires LibraryLoaded event.
    /// </summary>
    private static bool OnLibraryLoaded(string libraryFileName, string librarySourceDir, LoadedLibrary library, bool loadingAvprojInProgress)
    {
      if (LibraryLoaded != null)
      {
        var eventData = new LibraryLoadedEventArgs
        {
          LibraryName = libraryFileName,
          LibraryHandle = library.handle,
          LibraryFunctions = library.functions,
          LibrarySourceDirectory = librarySourceDir,
          LibraryFullPath = library.fullPath,
          InfoFromAvproj = library.infoFromAvproj,
          LoadingAvprojInProgress = loadingAvprojInProgress,
          LocalUserFiltersLibrary = library.localUserFiltersLibrary,
          LibraryLoadedOK = true
        };
        LibraryLoaded(null, eventData);
        return eventData.LibraryLoadedOK;
      }
      else
        return true;
    }
  }
}
