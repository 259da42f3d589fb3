using System;
using System.Runtime.CompilerServices;

/// <summary>
/// State of the module's start and shutdown that the C runtime helpers in Module1 keep.
/// </summary>
internal enum __scrt_native_startup_state
{
	uninitialized,
	initializing,
	initialized
}

internal partial class Module1
{
	/// <summary>
	/// Reason of the last native DllMain call; managed code may run only once it is above 1.
	/// </summary>
	internal static uint __scrt_native_dllmain_reason;

	internal static __scrt_native_startup_state __scrt_current_native_startup_state;

	/// <summary>
	/// Whether the process-wide and the app-domain initializations ran, whether the native
	/// runtime was started here, and whether the app domain is initialized.
	/// </summary>
	internal static bool vt;

	internal static bool vz;

	internal static bool vw;

	internal static bool vr;

	/// <summary>
	/// Count of the app domains that still use the module.
	/// </summary>
	internal static int vu;

	internal static int Version;

	internal static int InitState;

	internal static bool IsInitialized;

	internal static e.Progress ProgressPending;

	internal static e.Progress ProgressCurrent;

	internal static e.Progress ProgressFinal;

	internal static e.Progress ProgressPrevious;

	/// <summary>
	/// Handle of the module's per-domain state object, and the number of its users.
	/// </summary>
	internal static unsafe void* ExitListHandle;

	internal static int ExitListIndex;

	/// <summary>
	/// The process-wide exit list: its encoded start, its end and its capacity.
	/// </summary>
	[FixedAddressValueType]
	internal static unsafe delegate*<void>* __onexitbegin_m;

	[FixedAddressValueType]
	internal static unsafe delegate*<void>* __onexitend_m;

	[FixedAddressValueType]
	internal static ulong __exit_list_size;
}
