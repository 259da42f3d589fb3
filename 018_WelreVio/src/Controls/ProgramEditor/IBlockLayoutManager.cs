using System.Collections.Generic;
using System.Drawing;

namespace WelreVio.Controls.ProgramEditor
{
	/// <summary>
	/// Positions a block's components and computes block widths for each compression level.
	/// </summary>
	public interface IBlockLayoutManager
	{
		/// <summary>
		/// Aligns the components of the block in the given context.
		/// </summary>
		/// <param name="location">Specifies the location of the block layout.</param>
		/// <param name="context">Defines the context of the block.</param>
		/// <param name="blockComponents">All components of the block.</param>
		void AlignComponents(Point location, BlockCollectionContext context, IEnumerable<IBlockComponent> blockComponents);
		/// <summary>
		/// Retrieves the width of block calculated with specified compression of its components.
		/// </summary>
		/// <param name="block">Specifies the block to check.</param>
		/// <param name="compression">Specifies the compression to use.</param>
		/// <returns>Returns the width of specified block, assuming the compression of its components.</returns>
		int GetBlockWidth(IBlock block, BlockCompression compression = BlockCompression.None);
		/// <summary>
		/// Retrieves the program canvas supporting this layout.
		/// </summary>
		IProgramCanvas Canvas { get; }
	}	
}
