/* Stand-in for Executor.dll, the native execution engine that ZENLEVIO.Common.ExecutorCore
 * (028) imports. The engine holds the licence check: Initialize answers -1 ("no valid licence")
 * always. The other functions give plain answers (0, false, NULL, nothing done) so calling code
 * runs; none of them executes a program or passes a licence check.
 * Built with gcc into libExecutor.so beside the studio assembly (build/WelreVio/WelreVio.csproj). */
#define EXPORT __attribute__((visibility("default")))

EXPORT int Initialize(void) { return -1; /* no valid licence, always */ }
EXPORT int GetEdition(void) { return 0; }
EXPORT int Release(void) { return 1; }
EXPORT void* GetFiltersInfo(const unsigned short* libraryId) { return 0; }
EXPORT void* GetLibraryTypesDefinitionInfo(const unsigned short* libraryId) { return 0; }
EXPORT void* GetItemStats(void* instancePtr, int macroInstanceId) { return 0; }
EXPORT int SetProgram(void* stream) { return 0; }
EXPORT void* GetProgram(void) { return 0; }
EXPORT int LoadProgramFiles(void* files, const unsigned short* programVersion) { return 0; }
EXPORT int ValidateFiltersDefinitions(void) { return 0; }
EXPORT int LoadProgramModules(void* files) { return 0; }
EXPORT void* LoadProgramModule(const unsigned short* fileName) { return 0; }
EXPORT int SaveCurrentProgram(const unsigned short* fileName, int compressionLevel) { return 0; }
EXPORT int SaveProgram(const unsigned short* fileName, void* stream, int compressionLevel) { return 0; }
EXPORT int InitProcess(void) { return 0; }
EXPORT int CreateExecutionUnit(const unsigned short* entryMacroName) { return 0; }
EXPORT int CreateEventHandlingUnit(const unsigned short* handlerName) { return 0; }
EXPORT int ResetExecutionUnit(int unitId) { return 0; }
EXPORT int ReinitExecutionUnit(int unitId) { return 0; }
EXPORT int StopExecutionUnit(int unitId) { return 0; }
EXPORT int RunProcess(int unitId) { return 0; }
EXPORT int Rerun(void* instancePtr, int instanceId) { return 0; }
EXPORT int DesynchronizeFilter(void* instancePtr, int instanceExecutorId, int processSubMacros) { return 0; }
EXPORT int IsExecutionFinished(int unitId) { return 0; }
EXPORT int IsExecutionFinishedSuccesfully(int unitId) { return 0; }
EXPORT int StopFilters(void) { return 0; }
EXPORT int StopProcess(void) { return 0; }
EXPORT int ProgramExecutionStopped(void) { return 0; }
EXPORT int SetFiltersCancellation(void) { return 0; }
EXPORT int ReleaseProgram(void) { return 0; }
EXPORT void SetProcessInputStream(int unitId, int inputIndex, void* data) { }
EXPORT void* GetProcessOutputStream(int unitId, int outputIndex) { return 0; }
EXPORT void* LockOutputStream(void* instancePtr, int outputIndex, int macroInstanceId, int timeout) { return 0; }
EXPORT void* LockInputStream(void* instancePtr, int inputIndex, int macroInstanceId, int timeout) { return 0; }
EXPORT void* UnlockStream(void* instancePtr, int macroInstanceId) { return 0; }
EXPORT void* GetOutputType(void* instancePtr, int outputIndex) { return 0; }
EXPORT void* GetInputResultingType(void* instancePtr, int inputIndex) { return 0; }
EXPORT int GetInstanceInputIndex(void* instancePtr, const unsigned short* inputName) { return 0; }
EXPORT int GetInstanceOutputIndex(void* instancePtr, const unsigned short* outputName) { return 0; }
EXPORT int SetConstInputStream(int unitId, void* itemPtr, int inputIndex, void* v) { return 0; }
EXPORT void* GetGlobalParameterPointer(const unsigned short* name) { return 0; }
EXPORT void* GetGlobalParameterType(const unsigned short* name) { return 0; }
EXPORT void* GetGlobalParameterStream(const unsigned short* name) { return 0; }
EXPORT int SetGlobalParameterStream(void* variable, void* data) { return 0; }
EXPORT int GetStatus(void* itemPtr, int instanceId) { return 0; }
EXPORT int GetArrayModeCount(void* itemPtr, int instanceId) { return 0; }
EXPORT int GetIsPassed(void* itemPtr, int instanceId) { return 0; }
EXPORT void* GetLastMacroName(int unitId) { return 0; }
EXPORT int GetLastMacroInstance(int unitId) { return 0; }
EXPORT int GetLastItemIndex(int unitId) { return 0; }
EXPORT int GetLastItemType(int unitId) { return 0; }
EXPORT int GetLastItemStatus(int unitId) { return 0; }
EXPORT int GetLastMacroVariantIndex(int unitId) { return 0; }
EXPORT int GetLastVariantIndex(const unsigned short* macroName, int macroInstanceId) { return 0; }
EXPORT void* GetLastItemName(int unitId) { return 0; }
EXPORT int HasMoreIterations(int unitId) { return 0; }
EXPORT double GetTotalNativeTime(int unitId) { return 0.0; }
EXPORT double GetTotalItemTime(int unitId) { return 0.0; }
EXPORT double GetTotalRunProcessTime(int unitId) { return 0.0; }
EXPORT void* GetItemPointer(const unsigned short* macroName, int variantIndex, int instanceIndex) { return 0; }
EXPORT int GetItemType(const unsigned short* macroName, int variantIndex, int instanceIndex) { return 0; }
EXPORT int GetItemsCount(const unsigned short* macroName, int variantIndex) { return 0; }
EXPORT void* ParseRValue(const unsigned short* val) { return 0; }
EXPORT void* ReadAvdataFileData(void* data, int dataSize, const unsigned short* requiredDataType, const unsigned short* fileName) { return 0; }
EXPORT void* ReadAvdataFileType(void* data, int dataSize, const unsigned short* fileName) { return 0; }
EXPORT int SaveAvdataToFile(void* data, int size, const unsigned short* fileName, const unsigned short* typeName, int compressionLevel) { return 0; }
EXPORT void SetDiagnosticMode(int useDiagnosticsMode) { }
EXPORT int IsReversedEnumerationDirection(void) { return 0; }
EXPORT void SetReversedEnumerationDirection(int reversedEnumerationDirection) { }
EXPORT void SetAssertionErrorThrowingMode(int throwErrorOnAssertion) { }
EXPORT void SetGenerateDataForVisualization(int enabled) { }
EXPORT int IsLastEnumerationFinished(int unitId) { return 0; }
EXPORT int AddLibrary(const unsigned short* name, const unsigned short* typeDefFile, void* library) { return 0; }
EXPORT int ValidateChangesAvinfoContent(void) { return 0; }
EXPORT int RemoveLibrary(const unsigned short* name) { return 0; }
EXPORT int AnythingUpdatedInLastLoadedProgram(void) { return 0; }
EXPORT void FreeMemory(void* p) { }
EXPORT void* GetExecutorVersion(void) { return 0; }
EXPORT int AddVirtualOutput(int unitId, void* instancePtr, int baseOutputIndex, const unsigned short* propertyName) { return 0; }
EXPORT void* ComputeHash(const unsigned short* name) { return 0; }
EXPORT void* GetFullCallStack(int unitId) { return 0; }
EXPORT int IsInitialized(void) { return 0; }
EXPORT int IsDiagnosticMode(void) { return 0; }
EXPORT int ResetFiltersCancellation(void) { return 0; }
EXPORT int LoadModules(void* files) { return 0; }
EXPORT unsigned long long GetMacrofilterSignatureHash(const unsigned short* macroName) { return 0; }
EXPORT int LoadProgramDescr(void* files, const unsigned short* programVersion, void** programDescription, void** avdataFileList) { *programDescription = 0; *avdataFileList = 0; return 0; }
EXPORT int ReleaseProgramDescr(void* programDescription, void* avdataFileList) { return 0; }
EXPORT short CheckAvdataHeader(void* data, unsigned int size) { return 0; }
EXPORT short GetAvdataHeaderLength(void* data, unsigned int size, unsigned int* length) { return 0; }
EXPORT int GetAvdataVersion(void* data, unsigned short* version) { *version = 0; return 0; }
EXPORT int GetAvdataContentVersion(void* data, int* major, int* minor, int* build) { *major = *minor = *build = 0; return 0; }
