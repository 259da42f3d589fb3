namespace GenicamKit
{
	/// <summary>
	/// Node cache mode enumeration.
	/// </summary>
	public enum CacheMode
	{
		/// <summary>
		/// Numeric values must stay as listed so they match the underlying GenApi cache modes.
		/// </summary>
		NoCache			= 0,
		WriteThrough	= 1,
		WriteAround		= 2
	};
}
