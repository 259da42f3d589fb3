using System;

namespace GenicamKit
{
	/// <summary>
	/// Integer representation type enumeration.
	/// </summary>
	///
	public enum IntegerRepresentation
	{
		/// <summary>
		/// Undefined is -1 so that zero stays a valid Linear value.
		/// </summary>
		Undefined		= -1,
		Linear			= 0,
		Logarithmic		= 1,
		Boolean			= 2,
		PureNumber		= 3,
		HexNumber		= 4,
		IPV4Address		= 5,
		MACAddress		= 6,
	};

	/// <summary>
	/// Float representation type enumeration.
	/// </summary>
	///
	public enum FloatRepresentation
	{
		/// <summary>
		/// Value 2 is skipped; Boolean has no float counterpart, keeping the shared numbers aligned
		/// with IntegerRepresentation.
		/// </summary>
		Undefined		= -1,
		Linear			= 0,
		Logarithmic		= 1,
		PureNumber		= 3,
	};
}
