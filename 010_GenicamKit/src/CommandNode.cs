using GenicamLib.GenApi;

namespace GenicamKit
{
	/// <summary>
	/// Command node class implementation.
	/// </summary>
	public sealed partial class CommandNode : Node
	{
		/// <summary>
		/// Unmanaged pointer to the GenApi command interface; requires unsafe compilation.
		/// </summary>
		unsafe ICommand*		m_Node;
	}
}
