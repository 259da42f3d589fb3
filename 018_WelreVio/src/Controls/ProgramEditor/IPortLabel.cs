using System.Drawing;
using System.Windows.Forms;

namespace WelreVio.Controls.ProgramEditor
{
	/// <summary>
	/// Provides interface for port label implementations.
	/// </summary>
	public interface IPortLabel
	{
		/// <summary>
		/// The text assosciated with the label.
		/// </summary>
		string Text { get; }
		/// <summary>
		/// Paints the port label.
		/// </summary>
		/// <param name="rect">Specifies the rectangle occupied by the label in virtual coordinates.</param>
		/// <param name="args">Contains data required for drawing.</param>
		void Paint(Rectangle rect, PaintEventArgs args);
		/// <summary>
		/// Retrieves the size required by this component.
		/// </summary>
		/// <param name="compression">Compression used by the component.</param>
		/// <returns>Returns the required size.</returns>
		Size GetSize(BlockCompression compression);
	}
}
