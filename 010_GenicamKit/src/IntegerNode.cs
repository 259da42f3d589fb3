using GenicamLib.GenApi;

namespace GenicamKit
{
	/// <summary>
	/// Integer node class implementation.
	/// </summary>
	public sealed partial class IntegerNode : Node
	{
		/// <summary>
		/// Unmanaged pointer to the GenApi integer interface; requires unsafe compilation.
		/// </summary>
		unsafe IInteger*		m_Node;
	}
}
