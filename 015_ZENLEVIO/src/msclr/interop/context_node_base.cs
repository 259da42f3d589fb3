/*
 * A base for the marshaling helpers, holding a shared static flag that starts as true.
 */
namespace msclr.interop
{
	internal class context_node_base
	{
		public context_node_base()
		{
		}

		public static bool _Needs_Context = true;
	}
}
