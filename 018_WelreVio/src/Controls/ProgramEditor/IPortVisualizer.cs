using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace WelreVio.Controls.ProgramEditor
{
	/// <summary>
	/// Sizes, decorates and paints port connectors; decorators add to the base size returned by
	/// GetSize.
	/// </summary>
	public interface IPortVisualizer
	{
		/// <summary>
		/// Retrieves the required size for a port connector. The size is an initial value which is modified by adding decorators.
		/// </summary>
		/// <param name="connector">The port connector for which the size should be retrieved.</param>
		/// <returns>Returns the initial size required by a port connector without decorators.</returns>
		Size GetSize(IPortConnector connector);
		/// <summary>
		/// Retrieves all decorators for a port connector.
		/// </summary>
		/// <param name="connector">The port connector for which decorators are retrieved.</param>
		/// <returns>Returns a sequence of all decorators necessary for the connector.</returns>
		IEnumerable<IDecorator<BlockPortConnector>> GetDecorators(BlockPortConnector connector);
		/// <summary>
		/// Paints the port connector.
		/// </summary>
		/// <param name="connector">The port connector to be painted.</param>
		/// <param name="targetRect">Specifies where the port connector should be drawn.</param>
		/// <param name="e">Paint event arguments.</param>
		void Paint(BlockPortConnector connector, Rectangle targetRect, PaintEventArgs e);
		/// <summary>
		/// Retrieves the canvas this visualizer supports.
		/// </summary>
		IProgramCanvas Canvas { get; }
	}
}
