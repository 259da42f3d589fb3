using WelreVio.Program;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace WelreVio.Controls.ProgramEditor
{
	/// <summary>
	/// Where a breakpoint decoration is placed relative to its block.
	/// </summary>
	public enum BreakPointDecoratorPosition
	{
		None,
		BeforeBlock,
		AfterBlock
	}

	/// <summary>
	/// Visual block on the program canvas with ports, connectors, components and layout.
	/// </summary>
	public interface IBlock : IProgramViewElement, IAccessibleHost, ISelectableProgramElement
	{
		/// <summary>
		/// The external margins of this block.
		/// </summary>
		Padding Margin { get; }
		/// <summary>
		/// The physical rectangle occupied by the block.
		/// </summary>
		Rectangle ActiveRect { get; }
		/// <summary>
		/// The external rectangle occupied by the block.
		/// </summary>
		Rectangle BoundingRect { get; }
		/// <summary>
		/// The width of the block.
		/// </summary>
		int Width { get; }
		/// <summary>
		/// The icon for this block.
		/// </summary>
		BlockTypeIcon Icon { get; }
		/// <summary>
		/// The state of the block.
		/// </summary>
		BlockState State { get; }
		/// <summary>
		/// The background color of the block.
		/// </summary>
		Color BackgroundColor { get; }
		/// <summary>
		/// Retrieves all ports in this block.
		/// </summary>
		IEnumerable<Port> Ports { get; }
		/// <summary>
		/// Retrieves all port connectors in this block.
		/// </summary>
		IEnumerable<BlockPortConnector> Connectors { get; }
		/// <summary>
		/// Retrieves all components (Graphic elements of the block) in this block.
		/// </summary>
		IEnumerable<IBlockComponent> Components { get; }
		/// <summary>
		/// Retrieves the layout manager for this block.
		/// </summary>
		IBlockLayoutManager LayoutManager { get; }
		/// <summary>
		/// Determines whether a error tip should be displayed above the block.
		/// </summary>
		bool Erroneous { get; set; }
		/// <summary>
		/// Sets new position and width of the block.
		/// </summary>
		/// <param name="position">The position of the block.</param>
		/// <param name="width">The width of the block.</param>
		void Align(Point position, int width);
		/// <summary>
		/// Found and retrieves the index of the block. The index is a position of the block in array of blocks belonging to the same parent element.
		/// </summary>
		/// <returns>Returns zero-based index of the block.</returns>
		int FindBlockIndex();
		/// <summary>
		/// Retrieves the program editor supporting this block.
		/// </summary>
		IProgramCanvas Canvas { get; }
		/// <summary>
		/// Retrieves a value indicating the view this block belongs to.
		/// </summary>
		IProgramView View { get; }
		/// <summary>
		/// Retrieves or sets a reference to region in which this block exists.
		/// </summary>
		Region ParentRegion { get; set; }
		/// <summary>
		/// Retrieves a port visualizer to be used in this block.
		/// </summary>
		IPortVisualizer PortVisualizer { get; }
		/// <summary>
		/// Determines whether this block provides a short connectionLines drawing.
		/// </summary>
		bool CanUseShortConnections { get; }
	}
}
