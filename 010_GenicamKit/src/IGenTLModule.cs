namespace GenicamKit
{
	/// <summary>
	/// Defines the common set of functions for a GenTL compatible module.
	/// </summary>
	public interface IGenTLModule
	{
		bool	IsOpened();
		string	GetID();
		string	GetDisplayName();

		// generic interface
		GenNodeSet	ModuleNodeSet
		{
			// Read-only; callers reach the module's GenApi features through this node set.
			get;
		}
	};

}
