namespace GenicamKit
{
	/// <summary>
	/// Node access mode enumeration.
	/// </summary>
	public enum NodeAccessMode
	{
		/// <summary>
		/// Values are not ordered by capability: RW is 4 while RO is 3, so do not compare modes
		/// numerically.
		/// </summary>
		NI			= 0x00,	// !Readable && !Writeable = Unimplemented
		NA			= 0x01, // !Readable && !Writeable = Not available
		RW			= 0x04, // Readable && Writeable   = Read Write
		RO			= 0x03, // Readable && !Writeable  = Read Only
		WO			= 0x02, // !Readable && Writeable  = Write Only
	};
}
