/*
 * Loads a native library through kernel32 and collects a fixed set of its exported entry points
 * into a Library structure. Before loading, the process Path is extended with a Deps_Win32 or
 * Deps_x64 folder beside the library's directory, so that the library's own dependencies can be
 * found. Path is restored right after the load. The module handle goes back to the caller, who can
 * release it with FreeLibrary.
 */
using System;
using System.IO;
using System.Linq;

namespace TallaRo.MRI
{
    internal class LibraryLoader
    {
        [System.Runtime.InteropServices.DllImport("kernel32.dll", SetLastError = true,
           CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        private static extern IntPtr LoadLibrary(string fileName);

        /// <summary>
        /// Internal so that callers can free the handle they get back from GetLibraryFunctions.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("kernel32.dll")]
        internal static extern void FreeLibrary(IntPtr handle);

        [System.Runtime.InteropServices.DllImport("kernel32.dll", SetLastError = true)]
        private static extern IntPtr GetProcAddress(IntPtr handle, string procName);

        /// <summary>
        /// Returns the previous Path only when Path was actually changed. It returns null when the
        /// directory does not exist, is already listed (compared case-insensitively), or any
        /// exception occurs, so null means there is nothing to restore.
        /// </summary>
        private static string AddDllDirectoryToPath(string dllFileName)
        {
            try
            {
                var directory = Path.GetDirectoryName(dllFileName);

                if (!Directory.Exists(directory))
                    return null;

                var oldPath = Environment.GetEnvironmentVariable("Path");
                if (!string.IsNullOrEmpty(oldPath))
                {
                    var paths = oldPath.Split(Path.PathSeparator);
                    if (paths.Contains(directory, StringComparer.OrdinalIgnoreCase))
                        return null;
                }
                else
                    oldPath = string.Empty;

                // For example, a Path of "C:\A" and a directory of "D:\lib" give "C:\A;D:\lib;".
                // An empty Path gives a value that starts with ';'.
                var newPath = oldPath + ';' + directory + ';';
                Environment.SetEnvironmentVariable("Path", newPath);
                return oldPath;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static ZENLEVIO.Common.Library GetLibraryFunctions(string path, out IntPtr module)
        {
            // IntPtr.Size is 4 in a 32-bit process, which selects the Win32 dependency folder; any
            // other size selects x64.
            var quiet = IntPtr.Size == 4 ? "Win32" : "x64";
            var oldPath =
                AddDllDirectoryToPath(
                    Path.Combine(Path.GetDirectoryName(path), $@"..\Deps_{quiet}\"));

            try
            {
                // The finally block restores Path even if LoadLibrary throws, so the extended Path
                // is in effect only for this load.
                module = LoadLibrary(path);
            }
            finally
            {
                if (oldPath != null) // restore original Path variable
                    Environment.SetEnvironmentVariable("Path", oldPath);
            }

            // A zero handle means the load failed; module is still assigned (zero) before the
            // exception is thrown.
            if (module == IntPtr.Zero)
                throw new Exception("Cannot load library");

            // GetProcAddress yields IntPtr.Zero for exports the library lacks, and none are
            // checked here. Some export names differ from their field names, for example
            // IsExecutionDiagnosticMode fills fExecutionDiagnosticMode.
            return new ZENLEVIO.Common.Library
            {
                fInitialize = GetProcAddress(module, "Initialize"),
                fGetEdition = GetProcAddress(module, "GetEdition"),
                fFinalize = GetProcAddress(module, "Finalize"),
                fFiltersInfo = GetProcAddress(module, "FiltersInfo"),
                fResetLibrary = GetProcAddress(module, "ResetLibrary"),
                fAddType = GetProcAddress(module, "AddType"),
                fRemoveUserTypes = GetProcAddress(module, "RemoveUserTypes"),
                fTypeDefinitionFileName = GetProcAddress(module, "TypeDefinitionFileName"),
                fCreate = GetProcAddress(module, "Create"),
                fDelete = GetProcAddress(module, "Delete"),
                fSetInputStream = GetProcAddress(module, "SetInputStream"),
                fGetOutputStream = GetProcAddress(module, "GetOutputStream"),
                fInvoke = GetProcAddress(module, "Invoke"),
                fReset = GetProcAddress(module, "Reset"),
                fStop = GetProcAddress(module, "Stop"),
                fRelease = GetProcAddress(module, "Release"),
                fProgramExecutionStopped = GetProcAddress(module, "ProgramExecutionStopped"),
                fSetTypeParam = GetProcAddress(module, "SetTypeParam"),
                fTryReleaseOutputBlobs = GetProcAddress(module, "TryReleaseOutputBlobs"),
                fDoesOutputHaveFlagSpace = GetProcAddress(module, "DoesOutputHaveFlagSpace"),
                fGetErrorType = GetProcAddress(module, "GetErrorType"),
                fSetFilterCancellationFlag = GetProcAddress(module, "SetFilterCancellationFlag"),
                fExecutionDiagnosticMode = GetProcAddress(module, "IsExecutionDiagnosticMode"),
                fSetExecutionDiagnosticMode = GetProcAddress(module, "SetExecutionDiagnosticMode"),
                fSetReversedEnumerationDirection = GetProcAddress(module, "SetExecutionReversedEnumerationDirection"),
                fInit = GetProcAddress(module, "Init"),
                fSetErrorThrowingOnAssertion = GetProcAddress(module, "SetAssertionErrorThrowingMode"),
                fIsErrorThrowingOnAssertion = GetProcAddress(module, "IsErrorThrowingOnAssertion")
            };
        }
    }
}
