using System;
using GenicamLib.GenApi;

namespace GenicamKit
{
		/// <summary>
		/// String node class implementation.
		/// </summary>
		public sealed partial class StringNode : Node
		{
			/// <summary>
			/// Unmanaged pointer to the GenApi string interface; requires unsafe compilation.
			/// </summary>
			unsafe IString*		m_Node;
		}

}
