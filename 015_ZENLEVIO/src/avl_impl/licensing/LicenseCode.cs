namespace avl_impl.licensing
{
	/// <summary>
	/// Licence check codes of the native licensing library (same values as ZENLEVIO.Common.LicenseCode).
	/// </summary>
	public enum LicenseCode
	{
		Valid = 0,
		MissingKey = 1
	}
}
