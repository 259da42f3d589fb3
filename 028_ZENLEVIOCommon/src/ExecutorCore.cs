/*
 * Declares the managed bindings to the native Executor.dll. Every method is an extern static
 * resolved by name to an export of that library using the cdecl convention, and StreamTimeout is
 * the only managed member. The loaded program, execution units, item instances and global
 * parameters all live on the native side. The managed side refers to them only through int unit
 * ids and raw IntPtr or void* handles that it passes back. Most imports marshal strings as UTF-16,
 * while a few set no CharSet and fall back to default ANSI marshalling.
 */
using System;
using System.Runtime.InteropServices;
using Garmetra;
using TallaRo;
using ZENLEVIO.Common;

namespace ZENLEVIO.Common
{
    /// <summary>
    /// Has no access modifier and is therefore internal, so its public members are reachable only
    /// from this assembly. No import sets EntryPoint, so each method name must match the exported
    /// name exactly. A renamed method fails with EntryPointNotFoundException on its first call, and
    /// a missing Executor.dll raises DllNotFoundException at the first call, not when the class
    /// loads.
    /// </summary>
    class ExecutorCore
    {
        /// <summary>
        /// Returns a raw int that the import does not turn into an exception, so callers must read
        /// the value themselves.
        /// </summary>
        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public extern static int Initialize();

        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public extern static int GetEdition();

        /// <summary>
        /// A bool return from a DllImport is marshalled by default as a 4-byte Win32 BOOL, so the
        /// export must return a 32-bit value. A one-byte native bool would need
        /// MarshalAs(UnmanagedType.I1). The same rule applies to every bool return and bool
        /// parameter declared below.
        /// </summary>
        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public extern static bool Release();

        /// <summary>
        /// An IntPtr return means the marshaller neither converts nor frees the native result.
        /// Reading it, and any release, is left to the caller.
        /// </summary>
        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public extern static IntPtr GetFiltersInfo(string libraryId);

        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public extern static IntPtr GetLibraryTypesDefinitionInfo(string libraryId);

        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public extern static IntPtr GetItemStats(IntPtr instancePtr, int macroInstanceId);

        /// <summary>
        /// The void* parameter makes this unsafe, so callers need an unsafe context and the project
        /// must allow unsafe code. The pointer is passed as is, without pinning, so the memory it
        /// refers to must stay fixed for the whole call.
        /// </summary>
        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public extern unsafe static bool SetProgram(void* stream);

        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public extern static IntPtr GetProgram();

        /// <summary>
        /// Mixes a raw void* with a string that is converted to a UTF-16 buffer living only for the
        /// duration of the call. The native side must copy the version text if it needs it
        /// afterwards.
        /// </summary>
        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public extern unsafe static bool LoadProgramFiles(void* files, string programVersion);

        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public extern static bool ValidateFiltersDefinitions();

        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public extern unsafe static bool LoadProgramModules(void* files);
        
        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public extern static IntPtr LoadProgramModule(string fileName);

        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public extern static bool SaveCurrentProgram(string fileName,int compressionLevel);

        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public extern static bool SaveProgram(string fileName, IntPtr stream, int compressionLevel);

        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public extern static bool InitProcess();

        /// <summary>
        /// Returns the int unit id that the per-unit imports below take as their first argument,
        /// such as RunProcess, StopExecutionUnit and the GetLast family. The managed side keeps no
        /// record of which ids are valid.
        /// </summary>
        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public extern static int CreateExecutionUnit(string entryMacroName);

        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public extern static int CreateEventHandlingUnit(string handlerName);

        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public extern static bool ResetExecutionUnit(int unitId);

        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public extern static bool ReinitExecutionUnit(int unitId);

        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public extern static bool StopExecutionUnit(int unitId);

        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public extern static int RunProcess(int unitId);

        /// <summary>
        /// Identifies its target by an instance pointer plus an int id rather than by a unit id, as
        /// the other item-level imports do.
        /// </summary>
        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public extern static int Rerun(IntPtr instancePtr, int instanceId);


        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public extern static bool DesynchronizeFilter(IntPtr instancePtr, int instanceExecutorId, bool processSubMacros);

        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public extern static bool IsExecutionFinished(int unitId);

        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public extern static bool IsExecutionFinishedSuccesfully(int unitId);

        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public extern static bool StopFilters();

        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public extern static bool StopProcess();

        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public extern static bool ProgramExecutionStopped();

        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public extern static bool SetFiltersCancellation();

        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public extern static bool ReleaseProgram();
        #region Data I/O
        /// <summary>
        /// Passes only a pointer and no size, so nothing on the managed side checks what the
        /// pointer refers to. Like every void* import here, it needs an unsafe caller.
        /// </summary>
        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public extern unsafe static void SetProcessInputStream(int unitId, int inputIndex, void* data);

        /// <summary>
        /// Returns void*, so the result can be used only inside unsafe code.
        /// </summary>
        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public extern unsafe static void* GetProcessOutputStream(int unitId, int outputIndex);

        /// <summary>
        /// The timeout is a plain int handed to native code. The result comes back as a raw IntPtr
        /// with no conversion.
        /// </summary>
        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public unsafe static extern IntPtr LockOutputStream(IntPtr instancePtr, int outputIndex, int macroInstanceId, int timeout);

        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public unsafe static extern IntPtr LockInputStream(IntPtr instancePtr, int inputIndex, int macroInstanceId, int timeout);

        /// <summary>
        /// IntPtr cannot be a compile-time constant, so the pointer value -1 is held in a static
        /// readonly field. It has the same type as the results of the lock imports, so it can be
        /// compared with them directly.
        /// </summary>
        public static readonly IntPtr StreamTimeout = new IntPtr(-1);

        /// <summary>
        /// Takes only the instance pointer and macro instance id, with no input or output index,
        /// unlike the two lock imports.
        /// </summary>
        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public unsafe static extern IntPtr UnlockStream(IntPtr instancePtr, int macroInstanceId);

        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public unsafe static extern IntPtr GetOutputType(IntPtr instancePtr, int outputIndex);

        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public unsafe static extern IntPtr GetInputResultingType(IntPtr instancePtr, int inputIndex);

        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetInstanceInputIndex(IntPtr instancePtr, string inputName);

        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetInstanceOutputIndex(IntPtr instancePtr, string outputName);

        /// <summary>
        /// The item pointer and the value are raw IntPtr handles, so the call cannot check that the
        /// value's type matches the input at inputIndex.
        /// </summary>
        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public extern static bool SetConstInputStream(int unitId, IntPtr itemPtr, int inputIndex, IntPtr v);
        #endregion

        #region Global parameters
        /// <summary>
        /// Global parameters are addressed by name, sent as UTF-16, while the setter below takes an
        /// IntPtr variable handle instead of a name.
        /// </summary>
        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public extern static IntPtr GetGlobalParameterPointer(string name);

        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public extern static IntPtr GetGlobalParameterType(string name);

        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public extern static IntPtr GetGlobalParameterStream(string name);

        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public extern static bool SetGlobalParameterStream(IntPtr variable, IntPtr data);

        #endregion

        /// <summary>
        /// These getters return plain ints whose codes are defined by the native library and are
        /// not mapped to an enum here.
        /// </summary>
        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public extern static int GetStatus(IntPtr itemPtr, int instanceId);

        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public extern static int GetArrayModeCount(IntPtr itemPtr, int instanceId);

        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public extern static int GetIsPassed(IntPtr itemPtr, int instanceId);

        /// <summary>
        /// Returns a raw pointer rather than a string, so no text conversion or freeing happens
        /// during the call.
        /// </summary>
        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public extern static IntPtr GetLastMacroName(int unitId);

        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public extern static int GetLastMacroInstance(int unitId);

        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public extern static int GetLastItemIndex(int unitId);

        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public extern static int GetLastItemType(int unitId);

        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public extern static int GetLastItemStatus(int unitId);

        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public extern static int GetLastMacroVariantIndex(int unitId);

        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public extern static int GetLastVariantIndex(string macroName, int macroInstanceId);

        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public extern static IntPtr GetLastItemName(int unitId);

        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public extern static bool HasMoreIterations(int unitId);

        /// <summary>
        /// Each timing total comes back as an 8-byte double for the given unit, with no unit of
        /// time stated in the signature.
        /// </summary>
        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public extern static double GetTotalNativeTime(int unitId);

        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public extern static double GetTotalItemTime(int unitId);

        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public extern static double GetTotalRunProcessTime(int unitId);

        /// <summary>
        /// These three address an item by macro name plus int indices, with the name sent as
        /// UTF-16.
        /// </summary>
        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public extern static IntPtr GetItemPointer(string macroName, int variantIndex, int instanceIndex);

        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public extern static int GetItemType(string macroName, int variantIndex, int instanceIndex);

        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public extern static int GetItemsCount(string macroName, int variantIndex);

        /// <summary>
        /// Sets no CharSet, so the string is marshalled as an ANSI char* under the default rules,
        /// unlike the UTF-16 imports around it. Characters outside the system code page may not
        /// survive that conversion.
        /// </summary>
        [DllImport("Executor.dll", CallingConvention = CallingConvention.Cdecl)]
        public extern static IntPtr ParseRValue(string val);

        /// <summary>
        /// The data is passed as a pointer plus an explicit size because an IntPtr carries no
        /// length. dataSize must match the buffer the pointer refers to.
        /// </summary>
        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public extern static IntPtr ReadAvdataFileData(IntPtr data, int dataSize, string requiredDataType, string fileName);

        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public extern static IntPtr ReadAvdataFileType(IntPtr data, int dataSize, string fileName);

        /// <summary>
        /// As with the reader, the size is passed next to the pointer, and the type name and file
        /// name are sent as UTF-16.
        /// </summary>
        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public extern static bool SaveAvdataToFile(IntPtr data, int size, string fileName, string typeName, int compressionLevel);
      
        /// <summary>
        /// These setters return void, so the caller gets no success flag back from the native side.
        /// </summary>
        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public extern static void SetDiagnosticMode(bool useDiagnosticsMode);
        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public extern static bool IsReversedEnumerationDirection();
        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public extern static void SetReversedEnumerationDirection(bool reversedEnumerationDirection);
        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public extern static void SetAssertionErrorThrowingMode(bool throwErrorOnAssertion);
        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public extern static void SetGenerateDataForVisualization(bool enabled);
        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public extern static bool IsLastEnumerationFinished(int unitId);
        /// <summary>
        /// Passes library by reference, so the native side receives a pointer to the caller's
        /// value. Any fields it writes are visible to the caller after the call returns.
        /// </summary>
        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public extern static bool AddLibrary(string name, string typeDefFile, ref Library library);
        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public extern static bool ValidateChangesAvinfoContent();
        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public extern static bool RemoveLibrary(string name);
        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public extern static bool AnythingUpdatedInLastLoadedProgram();
        /// <summary>
        /// Also sets no CharSet, but it takes only a pointer, so string marshalling does not apply.
        /// </summary>
        [DllImport("Executor.dll", CallingConvention = CallingConvention.Cdecl)]
        public extern static void FreeMemory(IntPtr p);

        /// <summary>
        /// Sets no CharSet either, but it returns a raw IntPtr, so no string conversion takes
        /// place.
        /// </summary>
        [DllImport("Executor.dll", CallingConvention = CallingConvention.Cdecl)]
        public extern static IntPtr GetExecutorVersion();
       
        /// <summary>
        /// Needs both a unit id and an instance pointer, so the caller must already hold results
        /// from CreateExecutionUnit and from an item lookup.
        /// </summary>
        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public extern static bool AddVirtualOutput(int unitId, IntPtr instancePtr, int baseOutputIndex,
             string propertyName);

        /// <summary>
        /// Declared internal rather than public. Because the class itself is internal, these have
        /// the same reach as the public imports.
        /// </summary>
        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        internal extern static IntPtr ComputeHash(string name);

        [DllImport("Executor.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        internal extern static IntPtr GetFullCallStack(int unitId);
    }
}
