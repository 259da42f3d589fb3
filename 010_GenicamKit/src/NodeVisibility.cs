namespace GenicamKit
{
	/// <summary>
	/// Defines the visibility of a node.
	/// </summary>
	public enum NodeVisibility
	{
		/// <summary>
		/// Ordered from least to most restricted; comparisons such as visibility &lt;= Expert rely
		/// on this order.
		/// </summary>
		Beginner		= 0,
		Expert			= 1,
		Guru			= 2,
		Invisible		= 3,
	};
}
