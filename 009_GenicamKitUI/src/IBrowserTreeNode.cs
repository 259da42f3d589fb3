namespace GenicamKit.UI
{
	/// <summary>
	/// Represents the tree node in browsing interface
	/// </summary>
	internal interface IBrowserTreeNode
	{
		/// <summary>
		/// Display name of the tree node
		/// </summary>
		string DisplayName { get; }
		
		/// <summary>
		/// Details of the tree node
		/// </summary>
		string DetailsDescription { get; }

		/// <summary>
		/// GenTL module reference, if device is detected via GenTL
		/// </summary>
		IGenTLModule Module { get; }
			
		/// <summary>
		/// Device info from GenTL interface, if device is detected via GenTL
		/// </summary>
		GenTLDeviceInfo? DeviceInfo { get; }
	}
}
