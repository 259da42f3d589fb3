namespace GenicamKit
{
	/// <summary>
	/// Device information structure.
	/// </summary>
	public struct GenTLDeviceInfo
	{
		public string					Id;
		public string					Model;
		public string					DisplayName;
		/// <summary>
		/// ParentInterface is a struct copy of the interface reference, so the device info does not
		/// own the interface.
		/// </summary>
		public GenTLInterface			ParentInterface;
	};
}
