/*
 * An exception that carries a LicenseCode, or only a message string.
 */
using System;

namespace ZENLEVIO.Common
{
	public class LicenseException : Exception
	{
		private LicenseCode code;
		private string message;

		public LicenseException(avl_impl.licensing.LicenseCode errCode)
		{
			// The cast keeps the numeric value of the other enum unchanged.
			code = (LicenseCode)errCode;
		}

		public LicenseException(LicenseCode errCode)
		{
			code = errCode;
		}

		public LicenseException(string message_)
			: base(message_)
		{
			message = message_;
		}
	}
}
