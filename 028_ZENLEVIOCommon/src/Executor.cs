/*
 * Exposes the native execution engine (ExecutorCore) to managed code through thin static wrappers,
 * most of which call Log.Instance.Update after the native call returns. Byte arrays are pinned
 * with fixed only for the duration of each native call. UTF-16 string results are copied with
 * Marshal.PtrToStringUni, and binary results are decoded into Garmetra data using types registered
 * under a name. RunProcessStatus decodes the packed integer that RunProcess returns into a status
 * code and separate flags. The lock methods return PortStreamRef objects, which keep the native
 * stream lock until the caller unlocks or disposes them.
 */
using System;
using System.Runtime.InteropServices;
using Garmetra;
using String = System.String;
using Double = System.Double;

namespace ZENLEVIO.Common
{
    public static class Executor
    {
        /// <summary>
        /// Packs a native status integer. The low five bits (PROCESS_STATUS_MASK, 0x1F) hold one
        /// status code, and the higher bits are independent flags. For example, 0x28 gives Status
        /// PROCESS_END (0x28 &amp; 0x1F = 0x08) and IsAtBreakPoint true (bit 0x20 set), with every
        /// other flag false.
        /// </summary>
        public struct RunProcessStatus
        {
            /// <summary>
            /// Holds PROCESS_NONE with every flag bit clear, so Status reads PROCESS_NONE and all
            /// the Boolean properties read false.
            /// </summary>
            public static readonly RunProcessStatus Empty = new RunProcessStatus((int)ProcessStatus.PROCESS_NONE);

            /// <summary>
            /// This is the only writable flag. Because the type is a struct, setting it changes
            /// only the copy it is called on, so a copy stored elsewhere must be reassigned. True
            /// ORs in bit 0x20000 and false clears it, and neither touches the status code or the
            /// other flags.
            /// </summary>
            public Boolean IsErrorRethrow {
                get { return (status & (int) ProcessStatus.PROCESS_ERROR_RETHROW_BIT) != 0; }
                set
                {
                    if (value) {
                        status |= (int) ProcessStatus.PROCESS_ERROR_RETHROW_BIT;
                    }
                    else {
                        status &= ~(int) ProcessStatus.PROCESS_ERROR_RETHROW_BIT;
                    }
                }
            }

            public ProcessStatus Status
            {
                // Masking strips the flag bits so the result can be compared with the plain codes.
                // For example, 0x10008 (end plus the warning bit) yields PROCESS_END.
                get { return (ProcessStatus)(status & (int)ProcessStatus.PROCESS_STATUS_MASK);   }
            }

            public Boolean IsAtBreakPoint
            {
                get { return (status & (int)ProcessStatus.PROCESS_BREAKPOINT_BIT) != 0; }
            }

            public Boolean IsFirstBlock
            {
                get { return (status & (int)ProcessStatus.PROCESS_FIRST_BLOCK_BIT) != 0; }
            }

            public Boolean IsAtTaskBreakPoint
            {
                get { return (status & (int)ProcessStatus.PROCESS_END_OF_TASK_BIT) != 0; }
            }

            public Boolean IsProgramIterationFinished
            {
                get { return (status & (int)ProcessStatus.PROCESS_END_OF_ITERATION_BIT) != 0; }
            }

            /// <summary>
            /// The bit comes either from the native status or from RunProcessDbg, which adds it
            /// when the current thread has logged warnings.
            /// </summary>
            public Boolean WarningOccured
            {
                get { return (status & (int)ProcessStatus.PROCESS_WARNING_OCCURED_BIT) != 0; }
            }

            /// <summary>
            /// The value is stored unchanged; none of its bits are checked here.
            /// </summary>
            public RunProcessStatus(int status)
            {
                this.status = status;
            }

            Int32 status;
        }

        /// <summary>
        /// Members up to 0x1F are codes to compare after masking, not combinable flags.
        /// PROCESS_ASSERTION (0x11) shares bits with PROCESS_NONE (0x10) and PROCESS_STEP (0x01),
        /// and PROCESS_ERROR is zero, so bit tests on them give false matches. From 0x20 upward,
        /// each member is a single bit.
        /// </summary>
        [Flags]
        public enum ProcessStatus
        {
            PROCESS_ERROR				 = 0x000,
	        PROCESS_STEP				 = 0x001, 
            PROCESS_STEP_INTO			 = 0x002, 
            PROCESS_STEP_OUT			 = 0x004, 
            PROCESS_END					 = 0x008,
	        PROCESS_NONE				 = 0x010,
            PROCESS_ASSERTION		 = 0x011,
	        PROCESS_STATUS_MASK		 = 0x01F,

            PROCESS_BREAKPOINT_BIT       = 0x020,
            PROCESS_FIRST_BLOCK_BIT      = 0x040,
            PROCESS_END_OF_TASK_BIT      = 0x080,
            PROCESS_END_OF_ITERATION_BIT = 0x100,
            PROCESS_WARNING_OCCURED_BIT  = 0x10000,
            PROCESS_ERROR_RETHROW_BIT = 0x20000,
        };

        /// <summary>
        /// GetItemType and GetLastItemType cast native integers straight to this enum, so an
        /// unlisted number passes through as an unnamed value instead of failing.
        /// </summary>
        public enum ItemType
        {
            UNKNOWN = 0,
            INPUTS = 1,
            OUTPUTS = 2,
            REGISTERS = 3,
            FILTER = 4
        };

        /// <summary>
        /// UNKNOWN_STATUS is -1, and the rest count up from INACTIVE = 0, so SKIPPED = 1 through
        /// ABORTED = 5. GetStatus and GetLastItemStatus cast native integers to it without a range
        /// check.
        /// </summary>
        public enum ItemStatus
        {
            UNKNOWN_STATUS = -1,
            INACTIVE = 0,
            SKIPPED,
            ACTIVE,
            ACTIVE_DESYNCHRONIZED,
            DISABLED,
            ABORTED
        }
    
        /// <summary>
        /// Only Initialize uses this, to preload a library by name; a zero handle means the load
        /// failed.
        /// </summary>
        [DllImport("kernel32", EntryPoint = "LoadLibrary")]
        private static extern IntPtr LoadLibrary(string lpFileName);
        
        /// <summary>
        /// The OpenMP runtime is loaded before the engine is initialized so that the engine's
        /// dependency resolves. If it is missing, this throws instead of letting native
        /// initialization fail. Windows only: elsewhere the engine resolves its own dependencies.
        /// </summary>
        public static Int32 Initialize()
        {
            if (System.Environment.OSVersion.Platform == PlatformID.Win32NT && LoadLibrary("libiomp5md.dll") == IntPtr.Zero)
            {
                throw new System.Exception(Translator.Tr("libiomp5md.dll could not be found. Please install Intel(R) C++ Redistributables."));
            }

            // Native initialization runs only after the Windows check has passed, and its return
            // code is handed back unchanged.
            Int32 res = ExecutorCore.Initialize();
            
            // As in most wrappers here, the log update follows the native call, so it runs even
            // when the call reports failure through its result.
            Log.Instance.Update();
			return res;
        }

        /// <summary>
        /// This wrapper, like Release, SetDiagnosticMode, the enumeration and assertion setters,
        /// the timing getters and most GetLast* queries, skips Log.Instance.Update.
        /// </summary>
        public static Int32 GetEdition()
        {
            return ExecutorCore.GetEdition();
        }

        public static String GetExecutorVersion()
        {
            // PtrToStringUni copies the native UTF-16 text into a managed string, and a zero
            // pointer yields null.
            String ver = Marshal.PtrToStringUni(ExecutorCore.GetExecutorVersion());

			Log.Instance.Update();
			return ver;
        }

        public static Boolean Release()
        {
            return ExecutorCore.Release();
        }

        /// <summary>
        /// The raw pointer is passed through without being read, and interpreting it is left to the
        /// caller.
        /// </summary>
        public static IntPtr GetFiltersInfo(String libraryId)
        {
            IntPtr r = ExecutorCore.GetFiltersInfo(libraryId);
            
            Log.Instance.Update();
			return r;
        }

        public static IntPtr GetLibraryTypesDefinitionInfo(String libraryId)
        {
            IntPtr r = ExecutorCore.GetLibraryTypesDefinitionInfo(libraryId);
            
            Log.Instance.Update();
			return r;
        }

        /// <summary>
        /// The log update runs before the null check, so it happens whether or not the engine
        /// returned stats.
        /// </summary>
        public static Garmetra.Struct GetItemStats(IntPtr instancePtr, Int32 macroInstanceId)
        {
            IntPtr stats = ExecutorCore.GetItemStats(instancePtr, macroInstanceId);
            Log.Instance.Update();
            unsafe
            {
                if (stats == IntPtr.Zero)
                {
                    return null;
                }

                // No buffer length is known here, so the reader is given int.MaxValue as its limit
                // and reads according to the registered "InstanceStats" type.
                var reader = new Garmetra.Reader((byte*)stats, int.MaxValue);
                var data = Garmetra.Type.Env.GetType("InstanceStats").ReadDataFromBinary(reader);
                return data.asStruct();
            }

        }
        /// <summary>
        /// Private; the stream pointer must stay pinned for the whole call, and SetProgramData is
        /// its only caller here.
        /// </summary>
        unsafe static bool SetProgram(void* stream)
        {
            bool r = ExecutorCore.SetProgram(stream);
            Log.Instance.Update();
			return r;
        }

        unsafe public static Boolean SetProgramData(Byte[] programData)
        {
            // Pinning keeps the garbage collector from moving the array during the native call. A
            // null or empty array pins to a null pointer, which is passed on as it is.
            fixed (Byte* data = programData)
            {
                return SetProgram(data);
            }
        }

        public static void SetDiagnosticMode(Boolean useDiagnosticsMode)
        {
            ExecutorCore.SetDiagnosticMode(useDiagnosticsMode);
        }

        public static Boolean IsReversedEnumerationDirection()
        {
            return ExecutorCore.IsReversedEnumerationDirection();
        }

        public static void SetReversedEnumerationDirection(Boolean reversedEnumerationDirection)
        {
            ExecutorCore.SetReversedEnumerationDirection(reversedEnumerationDirection);
        }

        public static void SetAssertionErrorThrowingMode(Boolean throwErrorOnAssertion)
        {
            ExecutorCore.SetAssertionErrorThrowingMode(throwErrorOnAssertion);
        }

        public static void SetGenerateDataForVisualization(Boolean enabled) {
            ExecutorCore.SetGenerateDataForVisualization(enabled);
        }

        public static Boolean AnythingUpdatedInLastLoadedProgram()
        {
            return ExecutorCore.AnythingUpdatedInLastLoadedProgram();
        }

        public static IntPtr GetProgram()
        {
            IntPtr r = ExecutorCore.GetProgram();
            Log.Instance.Update();
			return r;
        }

        /// <summary>
        /// The files pointer is valid only inside the fixed block, so the native call and its
        /// result capture both happen within it.
        /// </summary>
        unsafe public static Boolean LoadProgramFromFiles(Byte[] fileList, String programVersion)
        {
            fixed (Byte* files = fileList)
            {
                var r = ExecutorCore.LoadProgramFiles(files, programVersion);
                Log.Instance.Update();
                return r;
            }
        }

        public static Boolean ValidateFiltersDefinitions()
        {
            Boolean res = ExecutorCore.ValidateFiltersDefinitions();
            Log.Instance.Update();
			return res;
        }

        unsafe public static Boolean LoadProgramModules(Byte[] fileList)
        {
            // The result is captured inside the fixed block and returned after unpinning, so the
            // log update runs with the array no longer pinned.
            Boolean r;
            fixed (Byte* files = fileList)
            {
                r = ExecutorCore.LoadProgramModules(files);
            }
            Log.Instance.Update();
            return r;
        }

        public static IntPtr LoadProgramModule(String fileName)
        {
            IntPtr r = ExecutorCore.LoadProgramModule(fileName);
            Log.Instance.Update();
            return r;
        }
        /// <summary>
        /// The pinned pointer is converted to IntPtr for the native signature, and it is valid only
        /// while the fixed block lasts.
        /// </summary>
        unsafe public static Boolean SaveProgram(String fileName, Byte[] programData, Int32 compressionLevel)
        {
            Boolean r;
            fixed (Byte* data = programData)
            {
                r = ExecutorCore.SaveProgram(fileName, (IntPtr)data, compressionLevel);
            }
            Log.Instance.Update();
			return r;
        }

        public static Boolean InitProcess()
        {
            Boolean r = ExecutorCore.InitProcess();
            Log.Instance.Update();
			return r;
        }

        public static Int32 CreateExecutionUnit(String entryMacroName)
        {
            Int32 res= ExecutorCore.CreateExecutionUnit(entryMacroName);
            Log.Instance.Update();
			return res;
        }

        public static Int32 CreateEventHandlingUnit(String handlerName)
        {
            Int32 res = ExecutorCore.CreateEventHandlingUnit(handlerName);
            Log.Instance.Update();
			return res;
        }

        public static Boolean ResetExecutionUnit(Int32 unitId)
        {
            Boolean res = ExecutorCore.ResetExecutionUnit(unitId);
            Log.Instance.Update();
            return res;
        }

        public static bool ReinitExecutionUnit(int unitId)
        {
            Boolean res = ExecutorCore.ReinitExecutionUnit(unitId);
            Log.Instance.Update();
            return res;
        }

        public static Boolean StopExecutionUnit(Int32 unitId)
        {
            Boolean res = ExecutorCore.StopExecutionUnit(unitId);
            Log.Instance.Update();
			return res;
        }

        /// <summary>
        /// The packed status is wrapped unchanged, with no warning bit added, unlike in
        /// RunProcessDbg.
        /// </summary>
        public static RunProcessStatus RunProcess(Int32 unitId)
        {
            Int32 status = ExecutorCore.RunProcess(unitId);
            Log.Instance.Update();
            return new RunProcessStatus(status);
        }

        /// <summary>
        /// This makes the same native call as RunProcess, but checks for thread warnings before
        /// Log.Instance.Update. If warnings were logged, bit 0x10000 is ORed in: native 0x08
        /// becomes 0x10008, so Status stays PROCESS_END and WarningOccured reads true.
        /// </summary>
        public static RunProcessStatus RunProcessDbg(Int32 unitId)
        {
            Int32 status = ExecutorCore.RunProcess(unitId);
            
            if (Log.HasThreadLoggedWarnings())
            {
                status |= (Int32)ProcessStatus.PROCESS_WARNING_OCCURED_BIT;
            }

            Log.Instance.Update();
            return new RunProcessStatus(status);
        }

        /// <summary>
        /// Only the status code is returned, because the mask drops flags such as breakpoint or
        /// end-of-iteration; for example, 0x108 yields PROCESS_END.
        /// </summary>
        public static Executor.ProcessStatus Rerun(IntPtr ptr, int instanceId)
        {
            Int32 status = ExecutorCore.Rerun(ptr, instanceId);
            Log.Instance.Update();
            return (Executor.ProcessStatus)(status & (int)ProcessStatus.PROCESS_STATUS_MASK);
        }

        /// <summary>
        /// This wraps the native DesynchronizeFilter call; processSubMacros is passed through
        /// unchanged.
        /// </summary>
        public static bool SetDesyncFilterFlag(IntPtr ptr, int instanceExecutorId, bool processSubMacros)
        {
            var result = ExecutorCore.DesynchronizeFilter(ptr, instanceExecutorId, processSubMacros);
            Log.Instance.Update();
            return result;
        }

        public static Boolean IsExecutionFinished(Int32 unitId)
        {
            return ExecutorCore.IsExecutionFinished(unitId);
        }

        public static Boolean IsExecutionFinishedSuccessfully(Int32 unitId)
        {
            return ExecutorCore.IsExecutionFinishedSuccesfully(unitId);
        }

        public static Boolean StopFilters()
        {
            Boolean res = ExecutorCore.StopFilters();
            Log.Instance.Update();
			return res;
        }

        public static Boolean SetFiltersCancellation()
        {
            Boolean res = ExecutorCore.SetFiltersCancellation();
            Log.Instance.Update();
            return res;
        }

        public static Boolean StopProcess()
        {
            Boolean res = ExecutorCore.StopProcess();
            Log.Instance.Update();
			return res;
        }

        public static Boolean ProgramExecutionStopped()
        {
            Boolean res = ExecutorCore.ProgramExecutionStopped();
            Log.Instance.Update();
			return res;
        }

        public static Boolean ReleaseProgram()
        {
            Boolean r = ExecutorCore.ReleaseProgram();
            Log.Instance.Update();
			return r;
        }

        /// <summary>
        /// A zero pointer from the parser yields null. No path in this method calls
        /// Log.Instance.Update.
        /// </summary>
        unsafe public static Garmetra.Struct ParseRValue(String text)
        {
            IntPtr ptr = ExecutorCore.ParseRValue(text);
            if (ptr == IntPtr.Zero) {return null;}

            try
            {
                Garmetra.Type t = Garmetra.Type.Env.GetType("RValue");
                var reader = new Garmetra.Reader((byte*)ptr, int.MaxValue);
                var data = t.ReadDataFromBinary(reader);
                // The deep copy is made while the native buffer still exists, before the finally
                // block frees it.
                if (Garmetra.Type.CheckForBlobs(data)) {
                    data = data.CloneDepth();
                }

                return data.asStruct();
            }
            finally
            {
                // The native memory must be released by the module that allocated it.
                ExecutorCore.FreeMemory(ptr);
            }
        }

        /// <summary>
        /// A null array pins to a null pointer, but data.Length then throws NullReferenceException
        /// before the native call. An empty array passes a null pointer with length 0.
        /// </summary>
        public static IntPtr ReadAvdataFileData(Byte[] data, String requiredDataType, String fileName)
        {
            unsafe
            {
                fixed (Byte* d = data)
                {
                    IntPtr r = ExecutorCore.ReadAvdataFileData((IntPtr)d, data.Length, requiredDataType, fileName);
                    Log.Instance.Update();
                    return r;
                }
            }
        }

        /// <summary>
        /// The same pinning and length rules as ReadAvdataFileData apply; a zero result pointer
        /// becomes a null string.
        /// </summary>
        public static String ReadAvdataFileType(Byte[] data, String fileName)
        {
            unsafe
            {
                fixed (Byte* d = data)
                {
                    var r = ExecutorCore.ReadAvdataFileType((IntPtr)d, data.Length, fileName);
                    Log.Instance.Update();
                    return Marshal.PtrToStringUni(r);
                }
            }
        }

        /// <summary>
        /// The same pinning and length rules as ReadAvdataFileData apply to the data being saved.
        /// </summary>
        public static Boolean SaveAvdataToFile(Byte[] data, String fileName, String fileType, Int32 compressionLevel)
        {
            unsafe
            {
                fixed (Byte* d = data)
                {
                    Boolean r = ExecutorCore.SaveAvdataToFile((IntPtr)d, data.Length, fileName, fileType,
                        compressionLevel);
                    Log.Instance.Update();
                    return r;
                }
            }
        }

        /// <summary>
        /// Only the pointer is passed, with no length, and it stays pinned just for the native
        /// call; the log update follows after unpinning.
        /// </summary>
        public static void SetProcessInputStream(Int32 unitId, Int32 inputIndex, Byte[] data)
        {
            unsafe
            {
                fixed (Byte* d = data)
                {
                    ExecutorCore.SetProcessInputStream(unitId, inputIndex, d);
                }
            }
            
            Log.Instance.Update();
        }

        /// <summary>
        /// There are three outcomes. Null means the native StreamTimeout sentinel came back, and
        /// the log is not updated. PortStreamRef.Empty means the native pointer was zero. Otherwise
        /// the result is a reference that holds the lock until Unlock or Dispose.
        /// </summary>
        public static PortStreamRef LockOutputStream(IntPtr instancePtr, Int32 outputIndex, Int32 macroInstanceId,
                                                     Garmetra.Type type, Int32 timeout)
        {
            IntPtr stream = ExecutorCore.LockOutputStream(instancePtr, outputIndex, macroInstanceId, timeout);
            if (stream == ExecutorCore.StreamTimeout)
            {
                return null;
            }

            if (stream == IntPtr.Zero)
            {
                Log.Instance.Update();
                return PortStreamRef.Empty;
            }

            // Despite its name, the flag stays true until the PortStreamRef exists. If the log
            // update or the constructor throws (an ArgumentNullException for a null type with a
            // nonzero stream), the finally block releases the lock. Once construction succeeds,
            // the returned object owns the lock.
            bool success = true;
            try
            {
                Log.Instance.Update();
                PortStreamRef result = new PortStreamRef(instancePtr, macroInstanceId, type, stream);
                success = false;
                return result;
            }
            finally 
            {
                if (success) {
                    ExecutorCore.UnlockStream(instancePtr, macroInstanceId);
                }
            }
        }

        /// <summary>
        /// This mirrors LockOutputStream for an input port, with the same three outcomes and the
        /// same unlock when construction fails.
        /// </summary>
        public static PortStreamRef LockInputStream(IntPtr instancePtr, Int32 inputIndex, Int32 macroInstanceId,
                                                    Garmetra.Type type, Int32 timeout)
        {
            IntPtr stream = ExecutorCore.LockInputStream(instancePtr, inputIndex, macroInstanceId, timeout);
            if (stream == ExecutorCore.StreamTimeout)
            {
                return null;
            }

            if (stream == IntPtr.Zero)
            {
                Log.Instance.Update();
                return PortStreamRef.Empty;
            }

            bool success = true;
            try
            {
                Log.Instance.Update();
                PortStreamRef result = new PortStreamRef(instancePtr, macroInstanceId, type, stream);
                success = false;
                return result;
            }
            finally 
            {
                if (success) {
                    ExecutorCore.UnlockStream(instancePtr, macroInstanceId);
                }
            }
        }

        public static String GetOutputType(IntPtr instancePtr, Int32 outputIndex)
        {
            String t = Marshal.PtrToStringUni(ExecutorCore.GetOutputType(instancePtr, outputIndex));
            Log.Instance.Update();
			return t;
        }

        public static String GetInputResultingType(IntPtr instancePtr, Int32 inputIndex)
        {
            String t = Marshal.PtrToStringUni(ExecutorCore.GetInputResultingType(instancePtr, inputIndex));
            Log.Instance.Update();
			return t;
        }

        /// <summary>
        /// The native index is returned unchanged and is the value the index parameters of the
        /// stream methods take.
        /// </summary>
        public static Int32 GetInstanceInputIndex(IntPtr instancePtr, String input_name)
        {
            Int32 res = ExecutorCore.GetInstanceInputIndex(instancePtr, input_name);
            Log.Instance.Update();
			return res;
        }

        public static Int32 GetInstanceOutputIndex(IntPtr instancePtr, String output_name)
        {
            Int32 res = ExecutorCore.GetInstanceOutputIndex(instancePtr, output_name);
            Log.Instance.Update();
			return res;
        }

        /// <summary>
        /// The value pointer v is handed to the native side unchanged.
        /// </summary>
        public static Boolean SetConstInputStream(Int32 unitId, IntPtr itemPtr, Int32 inputIndex, IntPtr v)
        {
            Boolean success = ExecutorCore.SetConstInputStream(unitId, itemPtr, inputIndex, v);
            Log.Instance.Update();
			return success;
        }

        public static Boolean AddVirtualOutput(Int32 unitId, IntPtr instancePtr, Int32 baseOutputIndex, String propertyName)
        {
            Boolean success = ExecutorCore.AddVirtualOutput(unitId, instancePtr, baseOutputIndex, propertyName);
            Log.Instance.Update();
			return success;
        }

        public static IntPtr GetGlobalParameterPointer(String name)
        {
            IntPtr r = ExecutorCore.GetGlobalParameterPointer(name);
            Log.Instance.Update();
			return r;
        }

        public static String GetGlobalParameterType(String name)
        {
            String t = Marshal.PtrToStringUni(ExecutorCore.GetGlobalParameterType(name));
            Log.Instance.Update();
			return t;
        }

        public static IntPtr GetGlobalParameterStream(String name)
        {
            IntPtr r = ExecutorCore.GetGlobalParameterStream(name);
            Log.Instance.Update();
			return r;
        }

        /// <summary>
        /// Both pointers go to the native call as they are; no pinning or copying happens here.
        /// </summary>
        public static Boolean SetGlobalParameterStream(IntPtr variable, IntPtr data)
        {
            Boolean res= ExecutorCore.SetGlobalParameterStream(variable, data);
            Log.Instance.Update();
			return res;
        }

        /// <summary>
        /// The native integer is cast without a check, and -1 maps to UNKNOWN_STATUS.
        /// </summary>
        public static ItemStatus GetStatus(IntPtr itemPtr, Int32 instanceId)
        {
            var status = (ItemStatus)ExecutorCore.GetStatus(itemPtr, instanceId);
            Log.Instance.Update();
			return status;
        }

        public static Int32 GetArrayModeCount(IntPtr itemPtr, Int32 instanceId)
        {
            Int32 cnt = ExecutorCore.GetArrayModeCount(itemPtr, instanceId);
            Log.Instance.Update();
			return cnt;
        }

        public static Int32 GetIsPassed(IntPtr itemPtr, Int32 instanceId)
        {
            Int32 res = ExecutorCore.GetIsPassed(itemPtr, instanceId);
            Log.Instance.Update();
			return res;
        }

        public static Int32 GetLastMacroVariantIndex(Int32 unitId)
        {
            return ExecutorCore.GetLastMacroVariantIndex(unitId);
        }

        public static Int32 GetLastVariantIndex(String macroName, Int32 macroInstanceId)
        {
            Int32 idx = ExecutorCore.GetLastVariantIndex(macroName, macroInstanceId);
            Log.Instance.Update();
			return idx;
        }

        /// <summary>
        /// A zero pointer from the engine gives null rather than an empty string.
        /// </summary>
        public static String GetLastMacroName(Int32 unitId)
        {
            return Marshal.PtrToStringUni(ExecutorCore.GetLastMacroName(unitId));
        }

        public static Int32 GetLastMacroInstance(Int32 unitId)
        {
            return ExecutorCore.GetLastMacroInstance(unitId);
        }

        public static Int32 GetLastItemIndex(Int32 unitId)
        {
            return ExecutorCore.GetLastItemIndex(unitId);
        }

        public static ItemType GetLastItemType(Int32 unitId)
        {
            return (ItemType)ExecutorCore.GetLastItemType(unitId);
        }

        public static ItemStatus GetLastItemStatus(Int32 unitId)
        {
            return (ItemStatus)ExecutorCore.GetLastItemStatus(unitId);
        }

        public static String GetLastItemName(Int32 unitId)
        {
            return Marshal.PtrToStringUni(ExecutorCore.GetLastItemName(unitId));
        }

        public static Boolean HasMoreIterations(Int32 unitId)
        {
            return ExecutorCore.HasMoreIterations(unitId);
        }

        public static Boolean IsLastEnumerationFinished(Int32 unitId)
        {
            return ExecutorCore.IsLastEnumerationFinished(unitId);
        }

        public static Double GetTotalNativeTime(Int32 unitId)
        {
            return ExecutorCore.GetTotalNativeTime(unitId);
        }

        public static Double GetTotalItemTime(Int32 unitId)
        {
            return ExecutorCore.GetTotalItemTime(unitId);
        }

        public static Double GetTotalRunProcessTime(Int32 unitId)
        {
            return ExecutorCore.GetTotalRunProcessTime(unitId);
        }

        /// <summary>
        /// The library is passed by reference, so the native call can write into the caller's
        /// variable.
        /// </summary>
        public static Boolean AddLibrary(String name, String typeDefFile, ref Library library)
        {
            Boolean res = ExecutorCore.AddLibrary(name, typeDefFile, ref library);
            Log.Instance.Update();
			return res;
        }

        public static Boolean RemoveLibrary(String shortFileNameLowerCase)
        {
            Boolean res = ExecutorCore.RemoveLibrary(shortFileNameLowerCase);
            Log.Instance.Update();
			return res;
        }

        public static Boolean ValidateChangesAvinfoContent()
        {
            Boolean res = ExecutorCore.ValidateChangesAvinfoContent();
            Log.Instance.Update();
			return res;
        }

        public static IntPtr GetItemPointer(String macroName, Int32 variantIndex, Int32 instanceIndex)
        {
            IntPtr r = ExecutorCore.GetItemPointer(macroName, variantIndex, instanceIndex);
            Log.Instance.Update();
			return r;
        }

        public static ItemType GetItemType(String macroName, Int32 variantIndex, Int32 instanceIndex)
        {
            Int32 t = ExecutorCore.GetItemType(macroName, variantIndex, instanceIndex);
            Log.Instance.Update();
			return (ItemType)t;
        }

        public static Int32 GetItemsCount(String macroName, Int32 variantIndex)
        {
            Int32 cnt = ExecutorCore.GetItemsCount(macroName, variantIndex);
            Log.Instance.Update();
			return cnt;
        }

        /// <summary>
        /// A zero native pointer becomes an empty string rather than null.
        /// </summary>
        public static String ComputePasswordHash(String password)
        {
            IntPtr retValue = ExecutorCore.ComputeHash(password);
            Log.Instance.Update();
			if (retValue != IntPtr.Zero)
            {
                return Marshal.PtrToStringUni(retValue);
            }

            return "";
        }

        /// <summary>
        /// As in ComputePasswordHash, a zero pointer becomes an empty string.
        /// </summary>
        public static String GetFullCallstack(Int32 unitId)
        {
            var retValue = ExecutorCore.GetFullCallStack(unitId);
            Log.Instance.Update();

            return retValue != IntPtr.Zero ? Marshal.PtrToStringUni(retValue) : "";
        }

        /// <summary>
        /// Lets callers release native memory through the same module that allocated it; no log
        /// update follows.
        /// </summary>
        public static void FreeMemory(IntPtr p)
        {
            ExecutorCore.FreeMemory(p);
        }
    }
}
