/*
 * Converts between managed BravaRex objects and native selriren structs, and keeps the state the
 * module uses while it loads and shuts down. Read helpers build a new managed wrapper from a
 * native pointer. Write helpers copy a managed value into native storage the caller supplies and
 * return that same pointer. NativeRef helpers reject null and return the wrapper's own native
 * pointer. Loading writes a stage message into a GCHandle slot before each step, so a failure can
 * report where it happened; it also counts itself in vu, and failure or uninitialization undoes
 * that count and runs the exit callbacks. The BravaRex types add a debugger view for lists and a
 * nullable reference holder whose safe variant disposes the values it replaces or owns.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Reflection;
using System.Drawing.Imaging;
using System.Runtime.ConstrainedExecution;

#pragma warning disable 1591

#pragma warning disable 109

internal unsafe partial class Module1
{
    /// <summary>
    /// Copies value into the native struct at target through value.Marshal. It returns target
    /// unchanged, so a call can sit inside the argument list of a native call.
    /// </summary>
    internal static unsafe selriren.EdgeScanParams3D* WriteEdgeScanParams3D(selriren.EdgeScanParams3D* target, BravaRex.EdgeScanParams3D value)
    {
        value.Marshal(target);
        return target;
    }

    /// <summary>
    /// Builds a new managed EdgeScanParams from the native struct. The bool parameter is never
    /// read; it only keeps the signature the same as the other Read helpers.
    /// </summary>
    internal static unsafe BravaRex.EdgeScanParams ReadEdgeScanParams(selriren.EdgeScanParams* value, bool ignored)
    {
        return new BravaRex.EdgeScanParams(value);
    }

    internal static unsafe selriren.EdgeScanParams* WriteEdgeScanParams(selriren.EdgeScanParams* target, BravaRex.EdgeScanParams value)
    {
        value.Marshal(target);
        return target;
    }

    /// <summary>
    /// Returns the native object that the wrapper already holds rather than a copy. The wrapper
    /// therefore has to stay alive while native code uses the pointer. Null is rejected with
    /// ArgumentNullException before any dereference.
    /// </summary>
    internal static unsafe selriren.EdgeModel2* GetEdgeModel2NativeRef(BravaRex.EdgeModel2 value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        return value.GetNativeRef();
    }

    internal static unsafe selriren.EdgeModel* GetEdgeModelNativeRef(BravaRex.EdgeModel value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        return value.GetNativeRef();
    }

    internal static unsafe selriren.EdgeGoldenTemplate* GetEdgeGoldenTemplateNativeRef(BravaRex.EdgeGoldenTemplate value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        return value.GetNativeRef();
    }

    /// <summary>
    /// Reads the native Edge1D into a newly constructed managed Edge1D. Later changes to the native
    /// memory do not show through this call's result unless the constructor keeps the pointer.
    /// </summary>
    internal static unsafe BravaRex.Edge1D ReadEdge1D(selriren.Edge1D* value, bool ignored)
    {
        return new BravaRex.Edge1D(value);
    }

    internal static unsafe selriren.Edge1D* WriteEdge1D(selriren.Edge1D* target, BravaRex.Edge1D value)
    {
        value.Marshal(target);
        return target;
    }

    internal static unsafe BravaRex.DynamicThresholdParams ReadDynamicThresholdParams(selriren.DynamicThresholdParams* value, bool ignored)
    {
        return new BravaRex.DynamicThresholdParams(value);
    }

    /// <summary>
    /// Checks for null before Marshal, so a null argument fails as ArgumentNullException("value")
    /// instead of failing inside the copy.
    /// </summary>
    internal static unsafe selriren.DynamicThresholdParams* WriteDynamicThresholdParams(selriren.DynamicThresholdParams* target, BravaRex.DynamicThresholdParams value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        value.Marshal(target);
        return target;
    }

    internal static unsafe BravaRex.DrawingStyle ReadDrawingStyle(selriren.DrawingStyle* value, bool ignored)
    {
        return new BravaRex.DrawingStyle(value);
    }

    internal static unsafe selriren.DrawingStyle* WriteDrawingStyle(selriren.DrawingStyle* target, BravaRex.DrawingStyle value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        value.Marshal(target);
        return target;
    }

    /// <summary>
    /// Wraps the native model id in a new managed object. This file shows no Write counterpart for
    /// the model-id types.
    /// </summary>
    internal static unsafe BravaRex.DetectFeaturesModelId ReadDetectFeaturesModelId(selriren.DetectFeaturesModelId* value, bool ignored)
    {
        return new BravaRex.DetectFeaturesModelId(value);
    }

    internal static unsafe BravaRex.DetectAnomalies2ModelId ReadDetectAnomalies2ModelId(selriren.DetectAnomalies2ModelId* value, bool ignored)
    {
        return new BravaRex.DetectAnomalies2ModelId(value);
    }

    internal static unsafe BravaRex.DetectAnomalies1ModelId ReadDetectAnomalies1ModelId(selriren.DetectAnomalies1ModelId* value, bool ignored)
    {
        return new BravaRex.DetectAnomalies1ModelId(value);
    }

    /// <summary>
    /// Same pattern as the other NativeRef helpers: null check first, then the pointer the wrapper
    /// owns.
    /// </summary>
    internal static unsafe selriren.DataMatrixDetectionParams* GetDataMatrixDetectionParamsNativeRef(BravaRex.DataMatrixDetectionParams value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        return value.GetNativeRef();
    }

    internal static unsafe selriren.DataMatrixCodeParams* GetDataMatrixCodeParamsNativeRef(BravaRex.DataMatrixCodeParams value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        return value.GetNativeRef();
    }

    internal static unsafe BravaRex.DataMatrix ReadDataMatrix(selriren.DataMatrix* value, bool ignored)
    {
        return new BravaRex.DataMatrix(value);
    }

    internal static unsafe selriren.DataCode* GetDataCodeNativeRef(BravaRex.DataCode value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        return value.GetNativeRef();
    }

    internal static unsafe BravaRex.CoordinateSystem2D ReadCoordinateSystem2D(selriren.CoordinateSystem2D* value, bool ignored)
    {
        return new BravaRex.CoordinateSystem2D(value);
    }

    /// <summary>
    /// Writes the coordinate system into target and returns target, as WriteEdgeScanParams3D does.
    /// </summary>
    internal static unsafe selriren.CoordinateSystem2D* WriteCoordinateSystem2D(selriren.CoordinateSystem2D* target, BravaRex.CoordinateSystem2D value)
    {
        value.Marshal(target);
        return target;
    }

    internal static unsafe selriren.ConfusionTable* GetConfusionTableNativeRef(BravaRex.ConfusionTable value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        return value.GetNativeRef();
    }

    /// <summary>
    /// Returns the native pointer held by a COMModelFull wrapper, after rejecting null.
    /// </summary>
    internal static unsafe selriren.COMModelFull* GetComModelFullNativeRef(BravaRex.COMModelFull value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        return value.GetNativeRef();
    }

    internal static unsafe selriren.COMModel* GetComModelNativeRef(BravaRex.COMModel value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        return value.GetNativeRef();
    }

    internal static unsafe BravaRex.ColorThresholdParams ReadColorThresholdParams(selriren.ColorThresholdParams* value, bool ignored)
    {
        return new BravaRex.ColorThresholdParams(value);
    }

    /// <summary>
    /// Null-checked copy of the color threshold settings into the native struct at target.
    /// </summary>
    internal static unsafe selriren.ColorThresholdParams* WriteColorThresholdParams(selriren.ColorThresholdParams* target, BravaRex.ColorThresholdParams value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        value.Marshal(target);
        return target;
    }

    internal static unsafe BravaRex.ClassifyObjectModelId ReadClassifyObjectModelId(selriren.ClassifyObjectModelId* value, bool ignored)
    {
        return new BravaRex.ClassifyObjectModelId(value);
    }

    internal static unsafe BravaRex.ClassifiedRectangle ReadClassifiedRectangle(selriren.ClassifiedRectangle* value, bool ignored)
    {
        return new BravaRex.ClassifiedRectangle(value);
    }

    internal static unsafe BravaRex.ClassConfidence ReadClassConfidence(selriren.ClassConfidence* value, bool ignored)
    {
        return new BravaRex.ClassConfidence(value);
    }

    internal static unsafe BravaRex.CircleFittingField ReadCircleFittingField(selriren.CircleFittingField* value, bool ignored)
    {
        return new BravaRex.CircleFittingField(value);
    }

    /// <summary>
    /// Marshals the circle-fitting field into target and returns the same pointer for chaining.
    /// </summary>
    internal static unsafe selriren.CircleFittingField* WriteCircleFittingField(selriren.CircleFittingField* target, BravaRex.CircleFittingField value)
    {
        value.Marshal(target);
        return target;
    }

    internal static unsafe BravaRex.Circle3D ReadCircle3D(selriren.Circle3D* value, bool ignored)
    {
        return new BravaRex.Circle3D(value);
    }

    internal static unsafe selriren.Circle3D* WriteCircle3D(selriren.Circle3D* target, BravaRex.Circle3D value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        value.Marshal(target);
        return target;
    }

    internal static unsafe BravaRex.Circle2D ReadCircle2D(selriren.Circle2D* value, bool ignored)
    {
        return new BravaRex.Circle2D(value);
    }

    internal static unsafe selriren.Circle2D* WriteCircle2D(selriren.Circle2D* target, BravaRex.Circle2D value)
    {
        value.Marshal(target);
        return target;
    }

    internal static unsafe selriren.CharacterSample* GetCharacterSampleNativeRef(BravaRex.CharacterSample value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        return value.GetNativeRef();
    }

    internal static unsafe BravaRex.CharacterFeatures ReadCharacterFeatures(selriren.CharacterFeatures* value, bool ignored)
    {
        return new BravaRex.CharacterFeatures(value);
    }

    internal static unsafe selriren.CharacterFeatures* WriteCharacterFeatures(selriren.CharacterFeatures* target, BravaRex.CharacterFeatures value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        value.Marshal(target);
        return target;
    }

    /// <summary>
    /// Hands native code the buffer the ByteBuffer wrapper already owns; nothing is copied here.
    /// </summary>
    internal static unsafe selriren.ByteBuffer* GetByteBufferNativeRef(BravaRex.ByteBuffer value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        return value.GetNativeRef();
    }

    internal static unsafe BravaRex.Box3D ReadBox3D(selriren.Box3D* value, bool ignored)
    {
        return new BravaRex.Box3D(value);
    }

    internal static unsafe selriren.Box3D* WriteBox3D(selriren.Box3D* target, BravaRex.Box3D value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        value.Marshal(target);
        return target;
    }

    internal static unsafe BravaRex.Box ReadBox(selriren.Box* value, bool ignored)
    {
        return new BravaRex.Box(value);
    }

    /// <summary>
    /// Copies the Box into target through Marshal and returns target.
    /// </summary>
    internal static unsafe selriren.Box* WriteBox(selriren.Box* target, BravaRex.Box value)
    {
        value.Marshal(target);
        return target;
    }

    internal static unsafe BravaRex.BlobSplittingParams ReadBlobSplittingParams(selriren.BlobSplittingParams* value, bool ignored)
    {
        return new BravaRex.BlobSplittingParams(value);
    }

    internal static unsafe selriren.BlobSplittingParams* WriteBlobSplittingParams(selriren.BlobSplittingParams* target, BravaRex.BlobSplittingParams value)
    {
        value.Marshal(target);
        return target;
    }

    internal static unsafe BravaRex.BarcodeGradingDiagnostic ReadBarcodeGradingDiagnostic(selriren.BarcodeGradingDiagnostic* value, bool ignored)
    {
        return new BravaRex.BarcodeGradingDiagnostic(value);
    }

    internal static unsafe selriren.BarcodeGrades* GetBarcodeGradesNativeRef(BravaRex.BarcodeGrades value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        return value.GetNativeRef();
    }

    internal static unsafe BravaRex.ArcFittingField ReadArcFittingField(selriren.ArcFittingField* value, bool ignored)
    {
        return new BravaRex.ArcFittingField(value);
    }

    /// <summary>
    /// Null-checked copy into target; the pointer that comes back is the one passed in.
    /// </summary>
    internal static unsafe selriren.ArcFittingField* WriteArcFittingField(selriren.ArcFittingField* target, BravaRex.ArcFittingField value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        value.Marshal(target);
        return target;
    }

    internal static unsafe BravaRex.Arc2D ReadArc2D(selriren.Arc2D* value, bool ignored)
    {
        return new BravaRex.Arc2D(value);
    }

    internal static unsafe selriren.Arc2D* WriteArc2D(selriren.Arc2D* target, BravaRex.Arc2D value)
    {
        value.Marshal(target);
        return target;
    }

    internal static unsafe BravaRex.AnnotatedPoint2D ReadAnnotatedPoint2D(selriren.AnnotatedPoint2D* value, bool ignored)
    {
        return new BravaRex.AnnotatedPoint2D(value);
    }

    internal static unsafe selriren.AnnotatedPoint2D* WriteAnnotatedPoint2D(selriren.AnnotatedPoint2D* target, BravaRex.AnnotatedPoint2D value)
    {
        value.Marshal(target);
        return target;
    }

    internal static unsafe BravaRex.Anchor3D ReadAnchor3D(selriren.Anchor3D* value, bool ignored)
    {
        return new BravaRex.Anchor3D(value);
    }

    /// <summary>
    /// Marshals the anchor into target and returns target, the last of the Read/Write pairs in this
    /// group.
    /// </summary>
    internal static unsafe selriren.Anchor3D* WriteAnchor3D(selriren.Anchor3D* target, BravaRex.Anchor3D value)
    {
        value.Marshal(target);
        return target;
    }

    /// <summary>
    /// Used when cleanup after a load failure throws too. The resulting exception carries both the
    /// original failure and the one raised during cleanup.
    /// </summary>
    internal static void ThrowNestedHandlerException(Exception innerException, Exception nestedException)
    {
        throw new e.ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
    }

    /// <summary>
    /// Throws e.ModuleLoadException carrying only a message, with no inner exception.
    /// </summary>
    internal static void ThrowModuleLoadException(string errorMessage)
    {
        throw new e.ModuleLoadException(errorMessage);
    }

    /// <summary>
    /// Wraps the cause in e.ModuleLoadException so callers keep both the stage message and the
    /// underlying exception.
    /// </summary>
    internal static void ThrowModuleLoadExceptionWithInner(string errorMessage, Exception innerException)
    {
        throw new e.ModuleLoadException(errorMessage, innerException);
    }

    /// <summary>
    /// Adds handler to e.ModuleUninitializer._ModuleUninitializer; RegisterUnloadEvents passes
    /// OnUninitialize here.
    /// </summary>
    internal static void RegisterUninitializeHandler(EventHandler handler)
    {
        e.ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
    }

    /// <summary>
    /// Reason values 0 and 1 return false; 2 and above return true.
    /// </summary>
    internal static bool __scrt_is_safe_for_managed_code()
    {
        return __scrt_native_dllmain_reason > 1u;
    }

    [SecuritySafeCritical]
    internal static unsafe int ReleaseCookie(void* cookie)
    {
        GC.KeepAlive(int.MaxValue);
        return 0;
    }

    /// <summary>
    /// True in either of two cases: bsg() holds and vt is false, or bsh() holds, vz is false and
    /// the native startup state is uninitialized.
    /// </summary>
    [SecuritySafeCritical]
    internal static bool ShouldRunShutdown()
    {
        return (bsg() && !vt)
            || (bsh() && !vz && __scrt_current_native_startup_state == __scrt_native_startup_state.uninitialized);
    }

    internal static bool IsAppDomainInitialized()
    {
        return vr;
    }

    /// <summary>
    /// Setting Version to 0 makes OnUninitialize skip all of its work on its next call.
    /// </summary>
    internal static void ResetInitCounter()
    {
        Version = 0;
    }

    /// <summary>
    /// Clearing InitState lets a later OnUninitialize win the exchange again, so its cleanup can
    /// run one more time.
    /// </summary>
    internal static void ResetExitSignal()
    {
        InitState = 0;
    }

    internal static void ResetShuttingDownFlag()
    {
        IsInitialized = false;
    }

    internal static void ResetProgressThree()
    {
        ProgressPending = e.Progress.NotStarted;
    }

    internal static void ResetProgressOne()
    {
        ProgressCurrent = e.Progress.NotStarted;
    }

    internal static void ResetProgressFour()
    {
        ProgressFinal = e.Progress.NotStarted;
    }

    internal static void ResetProgressTwo()
    {
        ProgressPrevious = e.Progress.NotStarted;
    }

    /// <summary>
    /// Records the stage message first, so that a throw from bsk() is reported by LoadModuleSafely
    /// with this text.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe void InitializeDefaultAppDomain(e.LanguageSupport* module)
    {
        SetStoredErrorMessage((NativeHandle*)module, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        bsk();
    }

    /// <summary>
    /// Records the stage message and then subscribes OnUninitialize, the path that later decrements
    /// vu and runs the app exit callback.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void RegisterUnloadEvents(e.LanguageSupport* module)
    {
        SetStoredErrorMessage((NativeHandle*)module, "The C++ module failed to load during registration for the unload events.\n");
        RegisterUninitializeHandler(new EventHandler(OnUninitialize));
    }

    [SecurityCritical]
    internal static void RunAppExitCallback()
    {
        _app_exit_callback();
    }

    /// <summary>
    /// Runs _exit_callback and clears vt. It calls _cexit only when vw is set, then marks native
    /// startup uninitialized and clears vw so _cexit cannot run twice. vz is cleared last, and the
    /// result is always 0.
    /// </summary>
    [SecurityCritical]
    internal static unsafe int RunExitCallbacks(void* cookie)
    {
        _exit_callback();
        vt = false;
        if (vw)
        {
            _cexit();
            __scrt_current_native_startup_state = __scrt_native_startup_state.uninitialized;
            vw = false;
        }
        vz = false;
        return 0;
    }

    [SecurityCritical]
    [PrePrepareMethod]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal static void OnUninitialize(object sender, EventArgs args)
    {
        // Needs Version nonzero; the exchange sets InitState to 1 and goes on only if it was 0, so
        // concurrent or repeated calls do the work once until ResetExitSignal.
        if (Version != 0 && Interlocked.Exchange(ref InitState, 1) == 0)
        {
            // The decrement result is captured before the exit callback runs, so btb() is called
            // only by the caller whose decrement took vu to 0.
            var flag = Interlocked.Decrement(ref vu) == 0;
            RunAppExitCallback();
            if (flag)
            {
                btb();
            }
        }
    }

    /// <summary>
    /// Undoes the vu increment made by LoadModuleSafely, calling btb() when the count reaches 0.
    /// Any exception raised here is rethrown together with innerException through
    /// ThrowNestedHandlerException.
    /// </summary>
    [SecurityCritical]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [DebuggerStepThrough]
    internal static unsafe void ReleaseAfterFailure(e.LanguageSupport* module, Exception innerException)
    {
        try
        {
            bool result = Interlocked.Decrement(ref vu) == 0;
            RunAppExitCallback();
            if (result)
            {
                btb();
            }
        }
        catch (Exception nestedException) { ThrowNestedHandlerException(innerException, nestedException); }
    }

    /// <summary>
    /// Puts a fresh GCHandle with a null target into the first 8 bytes of module. This must happen
    /// before SetStoredErrorMessage or GetStoredErrorMessage touch that slot.
    /// </summary>
    [SecurityCritical]
    internal static unsafe e.LanguageSupport* AllocateStateHandle(e.LanguageSupport* module)
    {
        AllocHandleAt((NativeHandle*)module);
        return module;
    }

    /// <summary>
    /// Frees the GCHandle held in module and zeroes the slot; the stored message cannot be read
    /// after this.
    /// </summary>
    [SecurityCritical]
    internal static unsafe void FreeStateHandle(e.LanguageSupport* module)
    {
        FreeHandleAt((NativeHandle*)module);
    }

    /// <summary>
    /// Counts the module in vu, then runs bsy(module). On any failure it reverses the count when
    /// one was taken and throws e.ModuleLoadException using whichever stage message was stored
    /// last.
    /// </summary>
    [SecurityCritical]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [DebuggerStepThrough]
    internal static unsafe void LoadModuleSafely(e.LanguageSupport* module)
    {
        bool counted = false;
        RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            // Default message; steps run later by bsy may overwrite it with something more
            // specific before they fail.
            SetStoredErrorMessage((NativeHandle*)module, "The C++ module failed to load.\n");
            RuntimeHelpers.PrepareConstrainedRegions();
            // The increment and the counted flag sit in a finally block of a constrained region. A
            // thread abort cannot split them, so counted is true exactly when vu was incremented.
            try
            {
            }
            finally
            {
                Interlocked.Increment(ref vu);
                counted = true;
            }
            bsy(module);
        }
        catch (Exception exception)
        {
            // If the failure came before the increment, nothing is decremented. This keeps vu from
            // dropping below the number of successful increments.
            if (counted)
            {
                ReleaseAfterFailure(module, exception);
            }
            ThrowModuleLoadExceptionWithInner(GetStoredErrorMessage((NativeHandle*)module), exception);
        }
    }

    /// <summary>
    /// Reads the 64-bit value at handle as a GCHandle IntPtr and returns its target as a string. If
    /// the slot was never filled by AllocHandleAt, FromIntPtr throws.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe string GetStoredErrorMessage(NativeHandle* handle)
    {
        IntPtr v = new IntPtr(*(long*)handle);
        GCHandle gchandle = GCHandle.FromIntPtr(v);
        return (string)gchandle.Target;
    }

    /// <summary>
    /// Replaces the target of the existing GCHandle without allocating a new one, and returns
    /// handle so the call can be chained.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe NativeHandle* SetStoredErrorMessage(NativeHandle* handle, string t)
    {
        IntPtr v = new IntPtr(*(long*)handle);
        GCHandle gchandle = GCHandle.FromIntPtr(v);
        gchandle.Target = t;
        return handle;
    }

    /// <summary>
    /// Zeroing the slot after Free means the freed handle value is no longer kept in native memory.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeHandleAt(NativeHandle* handle)
    {
        IntPtr v = new IntPtr(*(long*)handle);
        GCHandle gchandle = GCHandle.FromIntPtr(v);
        gchandle.Free();
        *((long*)handle) = 0L;
    }

    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal static unsafe NativeHandle* AllocHandleAt(NativeHandle* handle)
    {
        // Allocates a normal handle with a null target; SetStoredErrorMessage fills it in later.
        // The IntPtr is stored as a 64-bit integer in the slot.
        IntPtr v = GCHandle.ToIntPtr(GCHandle.Alloc(null));
        *((long*)handle) = v.ToInt64();
        return handle;
    }

    /// <summary>
    /// Returns the GCHandle boxed as a ValueType when ExitListHandle is set, and null otherwise.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe ValueType GetStateValue()
    {
        if (ExitListHandle != null)
        {
            IntPtr v = new IntPtr(ExitListHandle);
            return GCHandle.FromIntPtr(v);
        }
        return null;
    }

    /// <summary>
    /// Clears ExitListHandle before passing the new value to bto.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void SetStateValue(object value)
    {
        ExitListHandle = null;
        bto(value);
    }

    /// <summary>
    /// Answers whether btp() returns non-null; IncrementRefCount uses this to decide whether a
    /// fresh state object is needed.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static bool HasStateHandle()
    {
        if (btp() == null)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// On the first call, or after the state handle is gone, it stores a new object and restarts
    /// the count at 0; the increment then makes it 1. For example, three calls leave ExitListIndex
    /// at 3.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static void IncrementRefCount()
    {
        if (!HasStateHandle())
        {
            SetStateValue(new object());
            ExitListIndex = 0;
        }
        ExitListIndex++;
    }

    /// <summary>
    /// Each call lowers ExitListIndex by one, and btq() runs only on the call that brings it to
    /// exactly 0. From 3, the third ReleaseState triggers btq().
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void DecrementRefCount()
    {
        ExitListIndex--;
        if (ExitListIndex == 0)
        {
            btq();
        }
    }

    /// <summary>
    /// Takes a reference first and then reports whether the state handle exists afterwards.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static bool TryAcquireState()
    {
        IncrementRefCount();
        return HasStateHandle();
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void ReleaseState()
    {
        DecrementRefCount();
    }

    /// <summary>
    /// Returns 1 only when the state could be acquired. The list holds 256 bytes, room for 32
    /// eight-byte function pointers, and it starts empty because begin and end are the same encoded
    /// pointer.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe int _initatexit_m()
    {
        bool num = true;
        int result = 0;
        if (TryAcquireState() == num)
        {
            IntPtr ptr = Marshal.AllocHGlobal(256);
            // The table start is stored through the Windows EncodePointer routine, so readers must
            // decode it before use.
            __onexitbegin_m = (delegate*<void>*)EncodePointer(ptr.ToPointer());
            __onexitend_m = __onexitbegin_m;
            __exit_list_size = 32uL;
            result = 1;
        }
        return result;
    }

    /// <summary>
    /// Builds the same 32-entry, 256-byte table for the app-domain list. Unlike _initatexit_m, it
    /// returns 1 even when acquiring the state fails.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe int _initatexit_app_domain()
    {
        bool num = true;
        if (TryAcquireState() == num)
        {
            IntPtr ptr = Marshal.AllocHGlobal(256);
            __onexitbegin_app_domain = (delegate*<void>*)EncodePointer(ptr.ToPointer());
            __onexitend_app_domain = __onexitbegin_app_domain;
            __exit_list_size_app_domain = 32uL;
        }
        return 1;
    }

    /// <summary>
    /// Returns the handle of the module that defines e.ThisModule, which is where
    /// ResolveMethodPointer looks up tokens.
    /// </summary>
    [DebuggerStepThrough]
    internal static ModuleHandle GetThisModuleHandle()
    {
        return typeof(e.ThisModule).Module.ModuleHandle;
    }

    /// <summary>
    /// Treats the incoming pointer value as a 32-bit metadata token, resolves it to a method in
    /// this module and returns that method's native entry point.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe delegate*<void*> ResolveMethodPointer(delegate*<void*> methodToken)
    {
        // Casting through nint to int keeps only the low 32 bits, which is the width of a metadata
        // token.
        IntPtr value = GetThisModuleHandle().ResolveMethodHandle((int)(nint)methodToken).GetFunctionPointer();
        return (delegate*<void*>)value.ToPointer();
    }
}

namespace BravaRex
{
    /// <summary>
    /// Debugger proxy for list types. The items are copied once when the view is built, so the view
    /// does not follow later changes to the source list.
    /// </summary>
    internal class SafeListDebugView
    {
        public SafeListDebugView(System.Collections.IEnumerable list)
        {

            foreach (var item in list)
            {
                this.list.Add(item);
            }
        }

        /// <summary>
        /// RootHidden makes the debugger show the array elements directly instead of an Items node.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
        public object[] Items => this.list.ToArray();

        private List<object> list = new List<object>();
    }

    public sealed class SafeListExtensions
    {
        /// <summary>
        /// Wraps collection in a new SafeList&lt;T&gt;; T has to be a reference type that
        /// implements IDisposable.
        /// </summary>
        public static SafeList<T> ToSafeList<T>(IEnumerable<T> collection) where T : class, IDisposable
        {
            return new SafeList<T>(collection);
        }
    }

    [DebuggerDisplay("{DebuggerDisplay,nq}")]
    public partial class NullableRef<T> : INullable<T> where T : class
    {
        /// <summary>
        /// Holds the current reference; it is meaningful only while hasValue is true.
        /// </summary>
        private T obj;

        /// <summary>
        /// Kept separately from obj. The constructor sets it from obj != null, so wrapping null
        /// gives an empty holder.
        /// </summary>
        private bool hasValue;

        public virtual bool HasValue => hasValue;

        /// <summary>
        /// Throws InvalidOperationException when empty instead of returning null, so callers check
        /// HasValue first.
        /// </summary>
        public virtual T Value
        {
            get
            {
                if (!HasValue)
                {
                    throw new System.InvalidOperationException("Cannot get a value from an empty NullableRef");
                }
                return obj;
            }
        }

        /// <summary>
        /// Each access creates a new empty instance, so callers never share or change one common
        /// Nil object.
        /// </summary>
        public static NullableRef<T> Nil => new NullableRef<T>();

        protected string DebuggerDisplay => HasValue ? Value.ToString() : "Empty";

        public NullableRef()
        {
        }

        public NullableRef(T obj)
        {
            this.obj = obj;
            hasValue = obj != null;
        }

        /// <summary>
        /// Returns the held value and empties the holder in finally. If the holder is already
        /// empty, Value throws and the holder stays empty.
        /// </summary>
        public T Release()
        {
            try
            {
                return Value;
            }
            finally
            {
                obj = default(T);
                hasValue = false;
            }
        }

        /// <summary>
        /// Assigning the reference it already holds does nothing and skips the hook. A different
        /// reference calls OnBeforeValueReset while the old value is still held, then stores the
        /// new one.
        /// </summary>
        public virtual void Reset(T value)
        {
            if (value == null)
            {
                throw new System.ArgumentNullException("newValue");
            }
            if (!object.ReferenceEquals(value, obj))
            {
                OnBeforeValueReset();
                obj = value;
                hasValue = true;
            }
        }

        /// <summary>
        /// Calls the hook even when the holder is empty; the hook in SafeNullableRef checks
        /// HasValue itself.
        /// </summary>
        public virtual void Reset()
        {
            OnBeforeValueReset();
            obj = default(T);
            hasValue = false;
        }

        public override bool Equals(object other)
        {
            if (other == null)
            {
                return false;
            }
            NullableRef<T> nullableRef = other as NullableRef<T>;
            if (nullableRef == null)
            {
                return false;
            }
            return Equals(nullableRef);
        }

        /// <summary>
        /// Two empty holders are equal. Holders with values compare with Value.Equals, and an empty
        /// holder never equals a full one.
        /// </summary>
        public bool Equals(NullableRef<T> other)
        {
            if (other != null && HasValue == other.HasValue && (!HasValue || Value.Equals(other.Value)))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Copies the other holder's state as-is. Unlike Reset, it does not call
        /// OnBeforeValueReset, so a previous value is replaced without that hook.
        /// </summary>
        [SpecialName]
        public void op_Assign(NullableRef<T> other)
        {
            if (other.HasValue)
            {
                obj = other.Value;
                hasValue = true;
            }
            else
            {
                obj = default(T);
                hasValue = false;
            }
        }

        /// <summary>
        /// A null T converts to an empty holder, because the constructor sets hasValue from obj !=
        /// null.
        /// </summary>
        public static implicit operator NullableRef<T>(T obj) => new NullableRef<T>(obj);

        /// <summary>
        /// Hook that runs just before the held value is replaced or cleared; it does nothing in
        /// this class.
        /// </summary>
        protected virtual void OnBeforeValueReset()
        {
        }
    }

    /// <summary>
    /// Nullable holder that owns its value: replacing, clearing or disposing the holder disposes
    /// the current value.
    /// </summary>
    public sealed class SafeNullableRef<T> : NullableRef<T>, IDisposable where T : class, IDisposable
    {
        /// <summary>
        /// Set after the first disposal pass so the held value is not disposed twice; the reference
        /// itself is not cleared.
        /// </summary>
        private bool isDisposed;

        public bool IsDisposed => isDisposed;

        public SafeNullableRef(T obj)
            : base(obj)
        {
            isDisposed = false;
        }

        public SafeNullableRef()
        {
            isDisposed = false;
        }

        private void dispose_managed()
        {
            virtual_dispose();
        }

        /// <summary>
        /// Equal only to another SafeNullableRef&lt;T&gt;, so a plain NullableRef holding the same
        /// value compares as unequal.
        /// </summary>
        public sealed override bool Equals(object other)
        {
            if (other == null)
            {
                return false;
            }
            SafeNullableRef<T> safeNullableRef = other as SafeNullableRef<T>;
            if (safeNullableRef == null)
            {
                return false;
            }
            return Equals(safeNullableRef);
        }

        public bool Equals(SafeNullableRef<T> other)
        {
            if (other != null && HasValue == other.HasValue && (!HasValue || Value.Equals(other.Value)))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Disposes the outgoing value before NullableRef.Reset swaps it, so a replaced value never
        /// stays undisposed.
        /// </summary>
        protected sealed override void OnBeforeValueReset()
        {
            if (HasValue)
            {
                ((IDisposable)Value)?.Dispose();
            }
        }

        /// <summary>
        /// Disposes the value at most once across Dispose and the finalizer, then marks the holder
        /// disposed even when it was empty.
        /// </summary>
        private void virtual_dispose()
        {
            if (!isDisposed && HasValue)
            {
                ((IDisposable)Value)?.Dispose();
            }
            isDisposed = true;
        }

        /// <summary>
        /// Both branches end up in virtual_dispose; the disposing flag only chooses the path taken.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (disposing)
            {
                dispose_managed();
            }
            else
            {
                virtual_dispose();
            }
        }

        ~SafeNullableRef()
        {
            Dispose(disposing: false);
        }

        /// <summary>
        /// Suppressing finalization after the disposal pass keeps the finalizer from running a
        /// second pass.
        /// </summary>
        public void Dispose()
        {
            Dispose(disposing: true);
            System.GC.SuppressFinalize(this);
        }
    }
}
