/// <summary>
/// State the kit keeps between calls: the licence latch, the cancellation flag and progress of
/// the running function, and the diagnostic mode switch.
/// </summary>
internal partial class Module1
{
	internal static bool hasValidLicense;

	internal static volatile bool isWorkCancelled;

	internal static float currentFunctionProgress;

	internal static bool isDiagnosticModeEnabled;
}
