using GenicamLib.GenApi;

namespace GenicamKit
{
    /// <summary>
    /// Float node class implementation.
    /// </summary>
    public sealed partial class FloatNode : Node
	{
        /// <summary>
        /// Unmanaged pointer to the GenApi float interface; requires unsafe compilation.
        /// </summary>
        unsafe IFloat*		m_Node;
    }
}
