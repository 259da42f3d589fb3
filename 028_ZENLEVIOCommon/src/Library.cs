using System;
using System.Runtime.InteropServices;

namespace ZENLEVIO.Common
{
    /// <summary>
    /// Export table of a filter library, filled by FiltersLibraryLoader from the library's exports
    /// and handed to Executor.AddLibrary. A missing optional export is IntPtr.Zero.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct Library
    {
        public IntPtr fInitialize;
        public IntPtr fGetEdition;
        public IntPtr fFiltersInfo;
        public IntPtr fFinalize;
        public IntPtr fResetLibrary;
        public IntPtr fAddType;
        public IntPtr fRemoveUserTypes;
        public IntPtr fTypeDefinitionFileName;
        public IntPtr fCreate;
        public IntPtr fDelete;
        public IntPtr fSetInputStream;
        public IntPtr fGetOutputStream;
        public IntPtr fReset;
        public IntPtr fSetTypeParam;
        public IntPtr fTryReleaseOutputBlobs;
        public IntPtr fDoesOutputHaveFlagSpace;
        public IntPtr fGetErrorType;
        public IntPtr fInvoke;
        public IntPtr fInit;
        public IntPtr fStop;
        public IntPtr fRelease;
        public IntPtr fProgramExecutionStopped;
        public IntPtr fExecutionDiagnosticMode;
        public IntPtr fSetFilterCancellationFlag;
        public IntPtr fSetExecutionDiagnosticMode;
        public IntPtr fSetReversedEnumerationDirection;
        public IntPtr fSetErrorThrowingOnAssertion;
        public IntPtr fIsErrorThrowingOnAssertion;
    }
}
