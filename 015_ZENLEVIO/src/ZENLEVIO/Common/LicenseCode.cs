namespace ZENLEVIO.Common
{
	/// <summary>
	/// Result of a licence check; shares its numeric values with avl_impl.licensing.LicenseCode.
	/// </summary>
	public enum LicenseCode
	{
		Valid = 0,
		MissingKey = 1
	}

	/// <summary>
	/// Where a licence is held: a key file or a CodeMeter dongle.
	/// </summary>
	public enum LicenseContainer
	{
		Invalid = 0,
		File = 1,
		CodeMeter = 2
	}

	/// <summary>
	/// A check registered under a name in CLILicenser.callbacks.
	/// </summary>
	public delegate void LicenseCheckRequest();
}

namespace ZENLEVIO.Common.Licenser
{
	public delegate string TranslateDelegate(string msg);
}
