// Stand-in for the native licence service behind CLILicenser: that service cannot be had here,
// so it holds no key and knows no computer id; every check it stands for answers "no licence".
namespace ZENLEVIO.Common
{
	public static partial class CLILicenser
	{
		/// <summary>
		/// Folder of the licence key; the service is absent, so there is none.
		/// </summary>
		private static string KeyPath_()
		{
			return string.Empty;
		}

		/// <summary>
		/// Computer id the service reads for registration; the service is absent, so there is none.
		/// </summary>
		private static string AppCompId_()
		{
			return string.Empty;
		}

		/// <summary>
		/// Hands a licence key to the service to be checked and stored; the service is absent, so
		/// no key is ever accepted.
		/// </summary>
		public static VerificationResult RegisterKey(string key)
		{
			return new VerificationResult { errorCode = LicenseCode.MissingKey, details = Licenser.TranslatorProvider.Tr("The license service is not available.") };
		}

		/// <summary>
		/// Drops the check registered under this name.
		/// </summary>
		public static void UnRegisterChecker(string name)
		{
			callbacks.Remove(name);
		}
	}
}
