namespace GenicamKit.UI.Tools.GenApiEditors
{
	using System.Windows.Forms;

	/// <summary>
	/// Creates the editor for a node, loaded with the node's value
	/// </summary>
	internal static class EditorsFactory
	{
		/// <summary>
		/// Returns null for node types that have no editor (categories, booleans, commands)
		/// </summary>
		public static Control CreateEditor(Node node)
		{
			IEditor editor;
			IntegerNode integerNode = node as IntegerNode;
			if (integerNode != null)
			{
				if (integerNode.GetRepresentation() == IntegerRepresentation.HexNumber)
				{
					editor = new IntegerHexEdit();
				}
				else
				{
					editor = new IntegerEdit();
				}
			}
			else if (node is FloatNode)
			{
				editor = new FloatEdit();
			}
			else if (node is StringNode)
			{
				editor = new StringEdit();
			}
			else if (node is EnumerationNode)
			{
				editor = new EnumerationEdit();
			}
			else
			{
				return null;
			}
			editor.LoadNode(node);
			return (Control)editor;
		}
	}
}
