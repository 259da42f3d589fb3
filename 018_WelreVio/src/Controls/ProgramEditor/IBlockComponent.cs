using System.Drawing;
using System.Windows.Forms;

namespace WelreVio.Controls.ProgramEditor
{
	/// <summary>
	/// Graphic part of a block that reports its size for a compression level or width and paints
	/// itself inside assigned bounds.
	/// </summary>
	public interface IBlockComponent
	{
		/// <summary>
		/// Retrieves or sets the rectangle occupied by this component.
		/// </summary>
		Rectangle Bounds { get; set; }
		/// <summary>
		/// Retrieves the size required by this component  using specified compression.
		/// </summary>
		/// <param name="compression">Compression used by the component.</param>
		/// <returns>Returns the required size.</returns>
		Size GetSize(BlockCompression compression);
		/// <summary>
		/// Retrieves the minimum size required by this component for a preferred size.
		/// </summary>
		/// <param name="preferredSize">Prefered size of a component.</param>
		/// <returns>Returns the required size.</returns>
		Size GetSize(Size preferredSize);
		/// <summary>
		/// Retrieves the height of this component for a given width.
		/// </summary>
		/// <param name="width">A desired width.</param>
		/// <returns>Returns the height of this component for a given width.</returns>
		int GetHeight(int width);
		/// <summary>
		/// Aligns the component within given rectangle.
		/// </summary>
		/// <param name="rectangle">A rectangle the component is required to fit into.</param>
		void Align(Rectangle rectangle);
		/// <summary>
		/// Paints this component.
		/// </summary>
		/// <param name="args">Contains paint arguments.</param>
		void Paint(PaintEventArgs args);
	}
}
