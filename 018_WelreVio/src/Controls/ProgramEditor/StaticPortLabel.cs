/*
 * Port label that shows fixed text, the port name unless a subclass overrides Text. It is measured
 * in the block port font with padding on every side and painted through PortPainter.
 */
using System.Drawing;
using System.Windows.Forms;

using WelreVio.Program;

namespace WelreVio.Controls.ProgramEditor
{
	using TallaRo.Controls;
	using TallaRo.Controls.Drawing;
	using TallaRo.ProgramEditor.Drawing;

	internal class StaticPortLabel : IPortLabel
	{
		public int Padding => HighDPIHelper.Rescale(2);
		public Port Port { get; }
		public virtual string Text => Port.Name;

		public StaticPortLabel(Port port)
		{
			Port = port;
		}

		public Size GetSize(BlockCompression compression)
		{
			// Full compression measures against the minimum port width; any other compression is
			// unconstrained. The padding is added on both sides of each axis, so a padding of 2
			// adds 4 to width and height.
			var proposedSize = compression == BlockCompression.Full ? new Size(BlockPortConnector.MinimumWidth, 0) : Size.Empty;
			var size = TextRenderer.MeasureText(Text, EditorFonts.BlockPort, proposedSize, TextFormatFlags.NoPadding);

			size.Width += (Padding * 2);
			size.Height += (Padding * 2);
			return size;
		}

		public virtual void Paint(Rectangle rect, PaintEventArgs args)
		{
			PortPainter.PaintText(Port, Text, rect, args);
		}
	}
}
