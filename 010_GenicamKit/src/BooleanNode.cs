using System;
using GenicamLib.GenApi;

namespace GenicamKit
{
	/// <summary>
	/// Boolean node class implementation.
	/// </summary>
	public sealed partial class BooleanNode : Node
	{
		/// <summary>
		/// Unmanaged pointer to the GenApi boolean interface; requires unsafe compilation.
		/// </summary>
		unsafe IBoolean*		m_Node;
	}
}
